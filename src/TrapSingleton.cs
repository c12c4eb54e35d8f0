using UnityEngine;

/// <summary>
/// Scene holder of the prefabs that the traps, the player timer and the game manager spawn, and of
/// the death message every trap shows. Instance is set in Awake, before any trap's Start reads it.
/// </summary>
public class TrapSingleton : MonoBehaviour
{
    public static TrapSingleton Instance;

    public GameObject deathCamera;
    public GameObject explosionParticals;
    public GameObject crocodileSwingPrefab;
    public GameObject crocodileEatCatPrefab;
    public GameObject fistPrefab;
    public GameObject geyserPrefab;
    public GameObject killCam;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Tells this player and the other one which trap killed this player, and shows the spot on the
    /// other player's kill camera.
    /// </summary>
    public void ShowDeathMessage(string trap)
    {
        GameManager.Instance.messageManager.createMessagesForBothPlayers("You were killed by the " + trap, PhotonNetwork.playerName + " was killed by the " + trap);
        GameManager.Instance.callKillCam();
    }
}
