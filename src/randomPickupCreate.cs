using UnityEngine;
using Photon;

/// <summary>
/// Crate effect. GameManager sets the effects on the master's copies only, so the master passes them
/// on to the other player's copies when that player joins. Each client applies an effect to its own
/// player when that player finds the crate, and only once.
/// </summary>
public class randomPickupCreate : PunBehaviour
{
    public enum crateEffect { none, detonator, invertedControls }

    public crateEffect currentEffect = crateEffect.none;

    public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        if (PhotonNetwork.isMasterClient)
        {
            photonView.RPC("setEffect", PhotonTargets.Others, (int)currentEffect);
        }
    }

    [PunRPC]
    public void setEffect(int effect)
    {
        currentEffect = (crateEffect)effect;
    }

    void OnTriggerEnter(Collider other)
    {
        if (currentEffect == crateEffect.none || !other.gameObject.CompareTag("Player") || !other.gameObject.GetPhotonView().isMine)
        {
            return;
        }

        PlayerTimer timer = other.gameObject.GetComponent<PlayerTimer>();
        if (currentEffect == crateEffect.detonator)
        {
            // The finder wins: the master claims the win itself, the other player has the master lose.
            if (PhotonNetwork.isMasterClient)
            {
                timer.MasterWin();
            }
            else
            {
                timer.photonView.RPC("MasterLose", PhotonTargets.MasterClient);
            }
        }
        else
        {
            timer.invertedControls = true;
        }
        currentEffect = crateEffect.none;
    }
}
