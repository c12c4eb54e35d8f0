using UnityEngine;

public class Fist : Trap{
    // GameObject: camera shown above the player that is killed
    private GameObject cameraView;
    // GameObject: the prefab of the fist trap
    private GameObject fistPrefab;

    protected override void Start()
    {
        triggerAfterRoomSwitch = true;
        cameraView = TrapSingleton.Instance.deathCamera;
        //gets the prefab of the fist
        fistPrefab = TrapSingleton.Instance.fistPrefab;
    }

    protected override void Trigger()
    {
        //place the fist at floor level under the player
        Vector3 target = GameManager.Instance.player.transform.localPosition;
        // Keeps the player's x and z but forces the height to 0, so (4, 2.5, -3) becomes (4, 0,
        // -3) at floor level.
        target.y = 0.0f;

        //make it impossible for a player to move
        GameManager.Instance.player.GetComponent<ThirdPersonUserControl>().FreezeAllMotorFunctions();
        //show a camera above the player that is killed
        Instantiate(cameraView, transform.position, GameManager.Instance.player.transform.rotation);
        //spawn the fist
        PhotonNetwork.Instantiate(fistPrefab.name, target, transform.rotation, 0);

        SoundEffectControl soundEffect = GameManager.Instance.soundEffects.GetComponent<SoundEffectControl>();
        soundEffect.playAudio("vuistuitvloer");
        soundEffect.gameObject.transform.position = transform.position;

        PhotonView photonView = PhotonView.Get(this);
        // PhotonTargets.All also runs NetworkDestroy on this client, passing this trap's view ID.
        photonView.RPC("NetworkDestroy", PhotonTargets.All, photonView.viewID);
    }
}
