using UnityEngine;

public class Geyser : Trap{
  private GameObject geyserPrefab;
  public Vector3 target;
  private float speed;
  public bool triggered;
    
    protected override void Start (){
        triggerAfterRoomSwitch = true;
        //gets the prefab of the geyser
        geyserPrefab = TrapSingleton.Instance.geyserPrefab;
    }

    
  protected override void Trigger(){
    
    // The player is frozen before its position is read, so the geyser appears where the player
    // stands.
    GameManager.Instance.player.GetComponent<ThirdPersonUserControl>().FreezeAllMotorFunctions();
    //gets the position of the player
    Vector3 target = GameManager.Instance.player.transform.localPosition;
    SoundEffectControl soundEffect = GameManager.Instance.soundEffects.GetComponent<SoundEffectControl>();
    soundEffect.playAudio("geiser");
    // The sound source is moved to the trap, not to the player.
    soundEffect.gameObject.transform.position = transform.position;
    //creates a geyser at the position of the player
    PhotonNetwork.Instantiate(geyserPrefab.name, target, transform.rotation, 0);
  }
}
