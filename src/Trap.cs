using UnityEngine;
using Photon;

/// <summary>
/// Base for traps. It triggers only when triggerAfterRoomSwitch is set and a collider tagged Player
/// enters.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public abstract class Trap : PunBehaviour
{

    protected abstract void Start();
    protected abstract void Trigger();

    protected bool triggerAfterRoomSwitch;

    protected void OnTriggerEnter(Collider col)
    {
        if(triggerAfterRoomSwitch){
        
            if (col.gameObject.CompareTag("Player")){

                Trigger();
            }
        }
    }

    /// <summary>
    /// Sent to all clients; each removes the object of that view on its own screen.
    /// </summary>
    [PunRPC]
    public void NetworkDestroy(int viewID)
    {
        Destroy(PhotonView.Find(viewID).gameObject);
    }
}
