// Stand-in for PUN classic's PhotonNetwork: the calls the game makes, talking JSON lines over TCP to the
// relay server of stubs/PhotonServer at the address of the setting PHOTON_SERVER (default
// localhost:5055). Incoming messages are handled on the frame loop, held while a scene load is pending,
// and their callbacks go to every active script that has the method.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public static class PhotonNetwork
{
    public static PhotonLogLevel logLevel;
    public static bool autoJoinLobby = true;
    public static bool automaticallySyncScene;
    public static readonly ServerSettings PhotonServerSettings = new ServerSettings();
    public static readonly PhotonPlayer player = new PhotonPlayer();

    public static bool connected { get; private set; }
    public static bool insideLobby { get; private set; }
    public static Room room { get; private set; }
    public static bool isMasterClient { get { return room != null && room.masterId == player.ID; } }
    public static string playerName { get { return player.name; } set { player.name = value; } }

    static TcpClient socket;
    static StreamWriter writer;
    static readonly ConcurrentQueue<JsonObject> inbox = new ConcurrentQueue<JsonObject>();
    static readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    static readonly Dictionary<int, string> sentTransforms = new Dictionary<int, string>();
    static RoomInfo[] roomList = new RoomInfo[0];
    static int lastViewNumber, frame;

    static PhotonNetwork()
    {
        Host.BeforeUpdate += Service;
        Host.AfterFrame += SendTransforms;
    }

    public static RoomInfo[] GetRoomList() { return roomList; }

    internal static PhotonPlayer Player(int id) { return id == player.ID ? player : players.FirstOrDefault(p => p.ID == id); }

    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (socket != null) { Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'."); return false; }
        string[] address = (Environment.GetEnvironmentVariable("PHOTON_SERVER") ?? "localhost:5055").Split(':');
        try
        {
            socket = new TcpClient(address[0], int.Parse(address[1]));
        }
        catch (SocketException e)
        {
            socket = null;
            Debug.LogError("Connect to the Photon server failed: " + e.Message);
            return false;
        }
        writer = new StreamWriter(socket.GetStream()) { AutoFlush = true };
        StreamReader reader = new StreamReader(socket.GetStream());
        new Thread(() =>
        {
            try
            {
                for (string line; (line = reader.ReadLine()) != null;) inbox.Enqueue((JsonObject)JsonNode.Parse(line));
            }
            catch (IOException) { }
            inbox.Enqueue(new JsonObject { ["op"] = "disconnected" });
        }) { IsBackground = true }.Start();
        return Send(new JsonObject { ["op"] = "connect", ["app"] = PhotonServerSettings.AppID, ["version"] = gameVersion });
    }

    static bool Send(JsonObject message)
    {
        if (writer == null) { Debug.LogError("Operation " + message["op"] + " needs a connection to the Photon server"); return false; }
        try
        {
            lock (writer) writer.WriteLine(message.ToJsonString());
            return true;
        }
        catch (IOException) { return false; }
    }

    static bool Join(string op, string roomName, RoomOptions options)
    {
        return Send(new JsonObject { ["op"] = op, ["room"] = roomName, ["max"] = options == null ? 0 : options.MaxPlayers, ["name"] = player.name });
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby) { return Join("create", roomName, roomOptions); }
    public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby) { return Join("joinOrCreate", roomName, roomOptions); }
    public static bool JoinRoom(string roomName) { return Join("join", roomName, null); }
    public static bool JoinRandomRoom() { return Join("random", null, null); }

    public static bool LeaveRoom()
    {
        if (room == null) { Debug.LogWarning("PhotonNetwork.LeaveRoom() is not possible: not in a room"); return false; }
        return Send(new JsonObject { ["op"] = "leave" });
    }

    public static bool LeaveLobby()
    {
        if (!insideLobby) return false;
        insideLobby = false;
        return Send(new JsonObject { ["op"] = "leaveLobby" });
    }

    /// <summary>
    /// automaticallySyncScene is never read in this stub, so LoadLevel only loads the scene here;
    /// in PUN, with that flag set, the master client's LoadLevel also makes the other clients in
    /// the room load the same scene.
    /// </summary>
    public static void LoadLevel(string levelName) { SceneManager.LoadScene(levelName); }

    /// <summary>Loads the prefab from Resources by name; every client makes it with the same view IDs.</summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
    {
        GameObject prefab = Resources.Load<GameObject>(prefabName);
        if (room == null || prefab == null) { Debug.LogError("PhotonNetwork.Instantiate(" + prefabName + ") needs a room and the prefab in Resources"); return null; }
        JsonArray ids = new JsonArray();
        foreach (PhotonView v in prefab.GetComponentsInChildren<PhotonView>(true)) ids.Add(player.ID * 1000 + ++lastViewNumber);
        JsonObject message = new JsonObject { ["op"] = "inst", ["prefab"] = prefabName, ["owner"] = player.ID, ["ids"] = ids, ["pos"] = Encode(position), ["rot"] = Encode(rotation) };
        Send(message);
        return Spawn(message);
    }

    static GameObject Spawn(JsonObject message)
    {
        GameObject prefab = Resources.Load<GameObject>((string)message["prefab"]);
        bool active = prefab.activeSelf;
        // Made inactive so the views have their IDs and owner before Awake runs.
        prefab.SetActive(false);
        GameObject go = Object.Instantiate(prefab, (Vector3)Decode(message["pos"]), (Quaternion)Decode(message["rot"]));
        prefab.SetActive(active);
        PhotonView[] views = go.GetComponentsInChildren<PhotonView>(true);
        for (int i = 0; i < views.Length; i++)
        {
            views[i].viewID = (int)message["ids"][i];
            views[i].ownerId = (int)message["owner"];
        }
        go.SetActive(active);
        return go;
    }

    public static void Destroy(GameObject targetGo)
    {
        PhotonView view = targetGo.GetPhotonView();
        if (view == null || view.ownerId == 0 || !view.isMine) { Debug.LogError("PhotonNetwork.Destroy: only the owner destroys a networked object"); return; }
        Object.Destroy(targetGo);
        Send(new JsonObject { ["op"] = "destroy", ["ids"] = new JsonArray(targetGo.GetComponentsInChildren<PhotonView>(true).Select(v => (JsonNode)v.viewID).ToArray()) });
    }

    internal static void SendRpc(int viewID, string method, string to, object[] parameters)
    {
        Send(new JsonObject { ["op"] = "rpc", ["to"] = to, ["view"] = viewID, ["method"] = method, ["args"] = new JsonArray(parameters.Select(Encode).ToArray()) });
    }

    // Every fifth frame the owner sends the place of what it instantiated, where it has changed.
    static void SendTransforms()
    {
        if (room == null || ++frame % 5 != 0) return;
        foreach (PhotonView v in Object.FindObjectsOfType<PhotonView>().Where(v => v.ownerId == player.ID && v.transform.parent == null))
        {
            JsonObject message = new JsonObject { ["op"] = "tf", ["view"] = v.viewID, ["pos"] = Encode(v.transform.position), ["rot"] = Encode(v.transform.rotation), ["scale"] = Encode(v.transform.localScale) };
            string text = message.ToJsonString();
            if (sentTransforms.TryGetValue(v.viewID, out string last) && last == text) continue;
            sentTransforms[v.viewID] = text;
            Send(message);
        }
    }

    static void Callback(string name, params object[] args)
    {
        foreach (UnityEngine.MonoBehaviour script in Object.FindObjectsOfType<UnityEngine.MonoBehaviour>()) Host.Send(script, name, args);
    }

    static void Service()
    {
        while (Host.pendingScene == null && inbox.TryDequeue(out JsonObject message)) Handle(message);
    }

    static void Handle(JsonObject m)
    {
        switch ((string)m["op"])
        {
            case "connected":
                connected = true;
                Callback("OnConnectedToMaster");
                if (autoJoinLobby) Send(new JsonObject { ["op"] = "joinLobby" });
                break;
            // PUN calls OnJoinedLobby here and OnReceivedRoomListUpdate when the list changes;
            // this stub only stores the flag and the list, which scripts read through GetRoomList.
            case "joinedLobby":
                insideLobby = true;
                roomList = Rooms(m);
                break;
            case "rooms":
                roomList = Rooms(m);
                break;
            case "joined":
                insideLobby = false;
                player.ID = (int)m["actor"];
                room = new Room { name = (string)m["room"], maxPlayers = (byte)(int)m["max"], masterId = (int)m["master"] };
                players.Clear();
                players.AddRange(m["players"].AsArray().Select(p => new PhotonPlayer { ID = (int)p["id"], name = (string)p["name"] }).Where(p => p.ID != player.ID));
                room.playerCount = players.Count + 1;
                lastViewNumber = 0;
                sentTransforms.Clear();
                Callback("OnJoinedRoom");
                break;
            case "failed":
                object[] codeAndMsg = { (int)m["code"], (string)m["message"] };
                // Only a failed random join reaches scripts; a failed create or join is just
                // logged, where PUN calls OnPhotonCreateRoomFailed or OnPhotonJoinRoomFailed with
                // the same code and message.
                if ((string)m["kind"] == "random") Callback("OnPhotonRandomJoinFailed", (object)codeAndMsg);
                else Debug.LogError("Joining room failed: " + codeAndMsg[1]);
                break;
            case "playerJoined":
                PhotonPlayer newPlayer = new PhotonPlayer { ID = (int)m["id"], name = (string)m["name"] };
                players.Add(newPlayer);
                room.playerCount = players.Count + 1;
                Callback("OnPhotonPlayerConnected", newPlayer);
                break;
            case "playerLeft":
                PhotonPlayer gone = Player((int)m["id"]);
                players.Remove(gone);
                room.playerCount = players.Count + 1;
                // The new master is stored, but no OnMasterClientSwitched is called, unlike PUN,
                // which calls it when the master leaves.
                room.masterId = (int)m["master"];
                Callback("OnPhotonPlayerDisconnected", gone);
                break;
            case "left":
                room = null;
                players.Clear();
                Callback("OnLeftRoom");
                if (autoJoinLobby) Send(new JsonObject { ["op"] = "joinLobby" });
                break;
            case "inst":
                Spawn(m);
                break;
            case "destroy":
                foreach (JsonNode id in m["ids"].AsArray())
                    if (PhotonView.Find((int)id) is PhotonView gonePiece) Object.Destroy(gonePiece.gameObject);
                break;
            case "tf":
                if (PhotonView.Find((int)m["view"]) is PhotonView moved)
                {
                    moved.transform.position = (Vector3)Decode(m["pos"]);
                    moved.transform.rotation = (Quaternion)Decode(m["rot"]);
                    moved.transform.localScale = (Vector3)Decode(m["scale"]);
                }
                break;
            case "rpc":
                PhotonView view = PhotonView.Find((int)m["view"]);
                if (view == null) Debug.LogError("Received RPC \"" + m["method"] + "\" for view ID " + m["view"] + " that does not exist here");
                else view.Execute((string)m["method"], m["args"].AsArray().Select(Decode).ToArray());
                break;
            case "disconnected":
                connected = insideLobby = false;
                room = null;
                socket = null;
                writer = null;
                Callback("OnDisconnectedFromPhoton");
                break;
        }
    }

    static RoomInfo[] Rooms(JsonObject m)
    {
        return m["rooms"].AsArray().Select(r => new RoomInfo { name = (string)r["name"], playerCount = (int)r["count"], maxPlayers = (byte)(int)r["max"] }).ToArray();
    }

    // RPC arguments and places travel as {"type": value}.
    static JsonNode Encode(object value)
    {
        // Only these six types can be sent and anything else throws, while PUN also serializes
        // types such as byte, long, double, Vector2, arrays and PhotonPlayer.
        switch (value)
        {
            case int i: return new JsonObject { ["int"] = i };
            case float f: return new JsonObject { ["float"] = f };
            case bool b: return new JsonObject { ["bool"] = b };
            case string s: return new JsonObject { ["string"] = s };
            case Vector3 v: return new JsonObject { ["vector3"] = new JsonArray(v.x, v.y, v.z) };
            case Quaternion q: return new JsonObject { ["quaternion"] = new JsonArray(q.x, q.y, q.z, q.w) };
            default: throw new ArgumentException("PhotonNetwork can't send a " + value.GetType());
        }
    }

    static object Decode(JsonNode node)
    {
        KeyValuePair<string, JsonNode> pair = node.AsObject().First();
        float[] n = pair.Value is JsonArray a ? a.Select(x => (float)x).ToArray() : null;
        switch (pair.Key)
        {
            case "int": return (int)pair.Value;
            case "float": return (float)pair.Value;
            case "bool": return (bool)pair.Value;
            case "string": return (string)pair.Value;
            case "vector3": return new Vector3(n[0], n[1], n[2]);
            default: return new Quaternion(n[0], n[1], n[2], n[3]);
        }
    }
}
