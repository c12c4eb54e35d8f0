// Stand-in for the types of the Photon PUN classic client that the game calls: PhotonView,
// Photon.MonoBehaviour and Photon.PunBehaviour, PhotonPlayer, RoomInfo and Room, RoomOptions,
// TypedLobby, PhotonTargets, PunRPC, PhotonLogLevel and GameObject.GetPhotonView().
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public enum PhotonTargets { All, Others, MasterClient }
public enum PhotonLogLevel { ErrorsOnly }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public class ServerSettings
{
    public string AppID;
}

public class PhotonPlayer
{
    public int ID { get; internal set; }
    public string name { get; set; } = "";
}

public class RoomInfo
{
    public string name { get; internal set; }
    public int playerCount { get; internal set; }
    public byte maxPlayers { get; internal set; }
    public override string ToString() { return "Room: '" + name + "' " + playerCount + "/" + maxPlayers + " players"; }
}

public class Room : RoomInfo
{
    internal int masterId;
}

public class RoomOptions
{
    public byte MaxPlayers;
}

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();
}

public static class PhotonGameObjectExtensions
{
    public static PhotonView GetPhotonView(this GameObject go) { return go.GetComponent<PhotonView>(); }
}

public class PhotonView : UnityEngine.MonoBehaviour
{
    /// <summary>Scene views get theirs in the scene (below 1000); instantiated ones owner × 1000 + n.</summary>
    public int viewID;
    internal int ownerId;

    public PhotonPlayer owner { get { return PhotonNetwork.Player(ownerId); } }

    /// <summary>A scene object is the master client's; an instantiated one its creator's.</summary>
    public bool isMine { get { return ownerId == 0 ? PhotonNetwork.isMasterClient : ownerId == PhotonNetwork.player.ID; } }

    public static PhotonView Get(Component component) { return component.GetComponent<PhotonView>(); }

    public static PhotonView Find(int viewID)
    {
        return Host.objects.SelectMany(g => g.components.OfType<PhotonView>()).FirstOrDefault(v => v.viewID == viewID);
    }

    /// <summary>All runs the method here at once and on the others; MasterClient runs it here when this client is the master.</summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (PhotonNetwork.room == null) { Debug.LogError("PhotonView.RPC(" + methodName + ") can only be sent in a room"); return; }
        if (target == PhotonTargets.All || target == PhotonTargets.MasterClient && PhotonNetwork.isMasterClient) Execute(methodName, parameters);
        if (target != PhotonTargets.MasterClient || !PhotonNetwork.isMasterClient)
            PhotonNetwork.SendRpc(viewID, methodName, target == PhotonTargets.MasterClient ? "master" : "others", parameters);
    }

    /// <summary>Calls every [PunRPC] method of that name on the view's object, active or not.</summary>
    internal void Execute(string methodName, object[] parameters)
    {
        bool found = false;
        foreach (UnityEngine.MonoBehaviour script in gameObject.GetComponents<UnityEngine.MonoBehaviour>())
        {
            MethodInfo m = Host.Method(script.GetType(), methodName);
            if (m == null || !m.IsDefined(typeof(PunRPC))) continue;
            found = true;
            Host.Send(script, methodName, parameters);
        }
        if (!found) Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" marked with the [PunRPC] attribute");
    }
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
    }

    /// <summary>PUN's callbacks, called on every active script that has them; these do nothing until overridden.</summary>
    public class PunBehaviour : MonoBehaviour
    {
        public virtual void OnConnectedToMaster() { }
        public virtual void OnDisconnectedFromPhoton() { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnLeftRoom() { }
        public virtual void OnPhotonRandomJoinFailed(object[] codeAndMsg) { }
        public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer) { }
        public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) { }
    }
}
