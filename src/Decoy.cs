using UnityEngine;

public class Decoy : Trap {

    private GameObject cameraView;
    private GameObject showExplosion;

    protected override void Start()
    {
        triggerAfterRoomSwitch = true;
        //create two variables for the prefabs for the used traps
        cameraView = TrapSingleton.Instance.deathCamera;
        showExplosion = TrapSingleton.Instance.explosionParticals;
    }

    /// <summary>
    /// The explosion is networked to every player; the death camera is a local object on this
    /// client only.
    /// </summary>
    protected override void Trigger()
    {
        //spawn a particle
        PhotonNetwork.Instantiate(showExplosion.name, transform.position, transform.rotation, 0);
        //shows a camera above the dying player
        Instantiate(cameraView, transform.position, GameManager.Instance.player.transform.rotation);
        //shows that a player has died
        TrapSingleton.Instance.ShowDeathMessage("Decoy");
        //handles the death of the player
        GameManager.Instance.player.GetComponent<ThirdPersonUserControl>().onDeath();
        // Identifies the dying player by the view ID of its PhotonView.
        GameManager.Instance.onDeath(GameManager.Instance.player.GetPhotonView().viewID);
    }
}
