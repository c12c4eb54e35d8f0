// Stand-in for the Photon cloud: a relay server on loopback for the stand-in PUN client
// (stubs/Photon). One JSON object a line each way. Worlds are kept apart by app ID and game version;
// each has a lobby with the room list and rooms with a master client, player events, RPCs to the others
// or the master, networked instantiations (kept for players who join later, removed with their owner),
// destroys and transform updates.
// Start: dotnet run --project stubs/PhotonServer [port]   (or the setting PHOTON_PORT; default 5055)
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;

int port = args.Length > 0 ? int.Parse(args[0]) : int.TryParse(Environment.GetEnvironmentVariable("PHOTON_PORT"), out int p) ? p : 5055;
TcpListener listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine("Photon server stand-in listening on 127.0.0.1:" + port);
while (true)
{
    Peer peer = new Peer(listener.AcceptTcpClient());
    new Thread(peer.Run) { IsBackground = true }.Start();
}

class GameRoom
{
    public string name, world;
    public int max, master, nextActor = 1;
    public readonly List<Peer> players = new List<Peer>();
    public readonly List<JsonObject> instantiated = new List<JsonObject>();
}

class Peer
{
    static readonly object gate = new object();
    static readonly List<Peer> peers = new List<Peer>();
    static readonly List<GameRoom> rooms = new List<GameRoom>();

    readonly TcpClient client;
    readonly StreamWriter writer;
    string world, name = "";
    int actor;
    bool inLobby;
    GameRoom room;

    public Peer(TcpClient client)
    {
        this.client = client;
        writer = new StreamWriter(client.GetStream()) { AutoFlush = true };
    }

    public void Run()
    {
        lock (gate) peers.Add(this);
        try
        {
            StreamReader reader = new StreamReader(client.GetStream());
            for (string line; (line = reader.ReadLine()) != null;)
                lock (gate) Handle((JsonObject)JsonNode.Parse(line));
        }
        catch (IOException) { }
        lock (gate)
        {
            Leave();
            peers.Remove(this);
        }
        client.Close();
    }

    void Send(JsonObject message)
    {
        try { writer.WriteLine(message.ToJsonString()); }
        catch (IOException) { }
    }

    void Handle(JsonObject m)
    {
        string op = (string)m["op"];
        if (m["name"] != null) name = (string)m["name"];
        switch (op)
        {
            case "connect":
                world = m["app"] + "/" + m["version"];
                Send(new JsonObject { ["op"] = "connected" });
                break;
            case "joinLobby":
                inLobby = true;
                Send(new JsonObject { ["op"] = "joinedLobby", ["rooms"] = RoomList() });
                break;
            case "leaveLobby":
                inLobby = false;
                break;
            case "create":
            case "joinOrCreate":
            case "join":
            case "random":
                JoinRoom(op, (string)m["room"], (int?)m["max"] ?? 0);
                break;
            case "leave":
                Leave();
                Send(new JsonObject { ["op"] = "left" });
                break;
            case "inst":
                room?.instantiated.Add(m);
                ToOthers(m);
                break;
            case "destroy":
                room?.instantiated.RemoveAll(i => m["ids"].AsArray().Any(id => (int)id == (int)i["ids"][0]));
                ToOthers(m);
                break;
            case "rpc":
                if ((string)m["to"] == "master") room?.players.Find(r => r.actor == room.master)?.Send(m);
                else ToOthers(m);
                break;
            case "tf":
                ToOthers(m);
                break;
        }
    }

    void ToOthers(JsonObject m)
    {
        if (room == null) return;
        foreach (Peer other in room.players.Where(o => o != this)) other.Send(m);
    }

    IEnumerable<GameRoom> World() { return rooms.Where(r => r.world == world); }

    JsonArray RoomList()
    {
        return new JsonArray(World().Select(r => (JsonNode)new JsonObject { ["name"] = r.name, ["count"] = r.players.Count, ["max"] = r.max }).ToArray());
    }

    void JoinRoom(string op, string roomName, int max)
    {
        if (room != null) return;
        // The stub keeps no open or visible flag on a room, so a random join takes the first room
        // of the world in creation order that has space, and the lobby lists every room. The
        // Photon cloud leaves closed rooms out of random matching and hidden rooms out of both.
        GameRoom target = op == "random" ? World().FirstOrDefault(r => r.max == 0 || r.players.Count < r.max) : World().FirstOrDefault(r => r.name == roomName);
        if (op == "random" && target == null) { Fail(op, 32760, "No match found"); return; }
        if (op == "join" && target == null) { Fail(op, 32758, "Game does not exist"); return; }
        if (op == "create" && target != null) { Fail(op, 32766, "A game with the specified id already exist."); return; }
        if (target == null)
        {
            target = new GameRoom { name = roomName ?? Guid.NewGuid().ToString(), world = world, max = max };
            rooms.Add(target);
        }
        else if (target.max > 0 && target.players.Count >= target.max) { Fail(op, 32765, "Game full"); return; }

        room = target;
        inLobby = false;
        actor = room.nextActor++;
        if (room.players.Count == 0) room.master = actor;
        room.players.Add(this);
        Send(new JsonObject
        {
            ["op"] = "joined", ["room"] = room.name, ["max"] = room.max, ["actor"] = actor, ["master"] = room.master,
            ["players"] = new JsonArray(room.players.Select(r => (JsonNode)new JsonObject { ["id"] = r.actor, ["name"] = r.name }).ToArray())
        });
        foreach (JsonObject i in room.instantiated) Send(i);
        ToOthers(new JsonObject { ["op"] = "playerJoined", ["id"] = actor, ["name"] = name });
        LobbyChanged();
    }

    void Fail(string kind, int code, string message)
    {
        Send(new JsonObject { ["op"] = "failed", ["kind"] = kind, ["code"] = code, ["message"] = message });
    }

    // The master passes to the first who stays; what the leaver instantiated goes with it.
    void Leave()
    {
        if (room == null) return;
        GameRoom left = room;
        left.players.Remove(this);
        room = null;
        if (left.master == actor && left.players.Count > 0) left.master = left.players[0].actor;
        JsonObject[] owned = left.instantiated.Where(i => (int)i["owner"] == actor).ToArray();
        foreach (JsonObject i in owned) left.instantiated.Remove(i);
        foreach (Peer other in left.players)
        {
            if (owned.Length > 0) other.Send(new JsonObject { ["op"] = "destroy", ["ids"] = new JsonArray(owned.SelectMany(i => i["ids"].AsArray().Select(id => (JsonNode)(int)id)).ToArray()) });
            other.Send(new JsonObject { ["op"] = "playerLeft", ["id"] = actor, ["master"] = left.master });
        }
        if (left.players.Count == 0) rooms.Remove(left);
        LobbyChanged();
    }

    void LobbyChanged()
    {
        foreach (Peer other in peers.Where(o => o.inLobby && o.world == world)) other.Send(new JsonObject { ["op"] = "rooms", ["rooms"] = RoomList() });
    }
}
