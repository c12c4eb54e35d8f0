/*
 * Trap that kills the local player on contact. It spawns a networked explosion and a local death
 * camera, shows a death message, plays an explosion sound at the trap and reports the death to
 * GameManager with the player's view ID.
 */
using UnityEngine;
using Photon;

public class BananaPeel : Trap
{
    private GameObject cameraView;
    private GameObject showExplosion;

    protected override void Start()
    {
        // Trap.OnTriggerEnter ignores every collision until this flag is true.
        triggerAfterRoomSwitch = true;
        cameraView = TrapSingleton.Instance.deathCamera;
        showExplosion = TrapSingleton.Instance.explosionParticals;
    }

    protected override void Trigger()
    {
        PhotonNetwork.Instantiate(showExplosion.name, transform.position, transform.rotation, 0);
        Instantiate(cameraView, transform.position, GameManager.Instance.player.transform.rotation);

        TrapSingleton.Instance.ShowDeathMessage("Bananapeel");

        GameManager.Instance.player.GetComponent<ThirdPersonUserControl>().onDeath();

        SoundEffectControl soundEffects = GameManager.Instance.soundEffects.GetComponent<SoundEffectControl>();
        soundEffects.playAudio("banaan_explosie");
        soundEffects.gameObject.transform.position = transform.position;

        GameManager.Instance.onDeath(GameManager.Instance.player.GetPhotonView().viewID);
    }
}
