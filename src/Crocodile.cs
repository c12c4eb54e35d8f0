/*
 * Trap that, when a Player-tagged collider enters, spawns a networked crocodile swing at its own
 * position and rotation, then asks every client to remove the trap through NetworkDestroy.
 */
using UnityEngine;
using Photon;

public class Crocodile : Trap
{
    private GameObject crocodileSwingPrefab;

    protected override void Start()
    {
        triggerAfterRoomSwitch = true;
        crocodileSwingPrefab = TrapSingleton.Instance.crocodileSwingPrefab;
    }

    protected override void Trigger()
    {
        PhotonNetwork.Instantiate(crocodileSwingPrefab.name, transform.position, transform.rotation, 0);

        photonView.RPC("NetworkDestroy", PhotonTargets.All, photonView.viewID);
    }
}
