/*
 * Runs one networked two-player match in the scene. Start spawns the local player through Photon,
 * frozen, with camera and minimap; on the master client it also gives random Pickup crates one
 * detonator and two inverted-control effects and shows the trap locations. Update holds the player
 * still until a second Player-tagged object appears, then TryStartGame exchanges a Ready RPC. Once
 * both sides are ready, ShowMessage plays a timed countdown whose last step unfreezes the player
 * and starts its timer. Other RPCs show a kill cam or hide the other player after a death, and
 * Escape toggles the pause overlay and cursor lock.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.Linq;
using UnitySampleAssets.Cameras;
using UnityEngine.SceneManagement;

public class GameManager : Photon.PunBehaviour
{

    /// <summary>
    /// Assigned in Start only when connected; ThirdPersonUserControl and this class's own Update
    /// reach the manager and the local player through it.
    /// </summary>
    public static GameManager Instance;
    public GameObject playerPrefab;
    public GameObject player2;
    public PhotonView[] players;
    public GameObject ActiveCam;
    public GameObject player;
    public GameObject level;
    public bool gameStarted = false;
    int actionIndex = 0;
    /// <summary>
    /// Steps of the start countdown, read in order by ShowMessage through actionIndex; the last
    /// step falls into the go/default branch that releases the player, so it has to stay last.
    /// </summary>
    string[] actions = new string[] { "bomb", "detonator", "goal", "go" };
    public GameObject minimap;
    public GameObject killCamCanvas;
    public Texture2D yourRoom;
    public Texture2D enemyRoom;
    public bool timerStarted;
    private bool twoPlayers;
    /// <summary>
    /// self_ready is set once this client has sent its Ready RPC; other_ready is set when the other
    /// client's Ready arrives.
    /// </summary>
    private bool self_ready;
    private bool other_ready;
    
    public GameObject overlay;
    public GameObject settings;
    public MessageManager messageManager;
    public Janitor janitor;
    GameObject killCam;

    //TRAPS
    public List<GameObject> crateList;
    public GameObject[] traps;
    public GameObject trapLocations;
    public GameObject soundEffects;
    public Transform thirdPerson;

    #region UNITY

    void Start()
    {
        messageManager = FindObjectOfType<MessageManager>();
        janitor = FindObjectOfType<Janitor>();
        twoPlayers = false;
        if (PhotonNetwork.connected)
        {
            loadTraps();   
            settings.gameObject.SetActive(false);
            Instance = this; // set the Instance
            
            overlay.transform.FindChild("RoomName").GetComponent<Text>().text = "Room name: " + PhotonNetwork.room.name;
            if (playerPrefab == null)
            { // check if we are able to fetch the reference in the inspector
                Debug.LogError("No player prefab in the gameManager", this);
            }
            else
            {
                
                // ThirdPersonUserControl.Awake sets LocalPlayerInstance for the object this client
                // owns, so once a player exists a later Start skips spawning another.
                if (PlayerManager.LocalPlayerInstance == null)
                {
                    Sprite player1_sprite = Resources.Load<Sprite>("UI/ingame_minimap_icon_player1");
                    Sprite player2_sprite = Resources.Load<Sprite>("UI/ingame_minimap_icon_player2");
                    if (PhotonNetwork.isMasterClient)
                    {
                        // The master client spawns at (0, 2, -2) and the other client, with the
                        // player2 prefab, at (0, 2, 3), so the two start apart.
                        player = PhotonNetwork.Instantiate(playerPrefab.name, new Vector3(0f, 2f, -2f), Quaternion.identity, 0);
                        
                        player.GetComponent<ThirdPersonUserControl>().enabled = true;
                        // Freezing zeroes moveSpeed and the speed multiplier; the countdown's go
                        // step restores them.
                        player.GetComponent<ThirdPersonUserControl>().FreezeAllMotorFunctions();
                        GameObject[] crates;
                        crates = GameObject.FindGameObjectsWithTag("Pickup");
                        foreach (var crate in crates)
                        {
                            crateList.Add(crate);
                        }
                        player.transform.FindChild("Minimap_object").GetComponent<SpriteRenderer>().sprite = player1_sprite;
                        // The int Range excludes its maximum, so with 5 crates index is 0 to 4.
                        int index = UnityEngine.Random.Range(0, crateList.Count);
                        // The detonator crate is removed from the list so the inverted-control
                        // picks below cannot land on it. Three crates are taken in all, so the
                        // list must hold at least three.
                        crateList[index].GetComponent<randomPickupCreate>().currentEffect = randomPickupCreate.crateEffect.detonator;
                        crateList.RemoveAt(index);

                        for (int i = 0; i <= 1; i++)
                        {
                            // Each pick is removed from the list, so two different crates get
                            // inverted controls.
                            index = UnityEngine.Random.Range(0, crateList.Count);
                            crateList[index].GetComponent<randomPickupCreate>().currentEffect = randomPickupCreate.crateEffect.invertedControls;
                            crateList.RemoveAt(index);
                        }



                    }
                    else
                    {
                        player = PhotonNetwork.Instantiate(player2.name, new Vector3(0f, 2f, 3f), Quaternion.identity, 0);
                        player.transform.FindChild("Minimap_object").GetComponent<SpriteRenderer>().sprite = player2_sprite;

                    }
                    player.GetComponent<ThirdPersonUserControl>().enabled = true;
                    player.GetComponent<ThirdPersonCharacter>().enabled = true;

                    //set up the camera
                    thirdPerson = GameObject.FindGameObjectWithTag("MainCamera").transform;
                    // The scene camera tagged MainCamera is enabled along with its audio listener
                    // for the local view.
                    thirdPerson.GetComponent<Camera>().enabled = true;
                    thirdPerson.GetComponent<AudioListener>().enabled = true;
                    // ContinueGame flips the FreeLookCam cursor lock and hides the overlay and
                    // settings panels, so the match opens with no menu shown.
                    ContinueGame();
                    // The minimap is created 60 units above the origin and turned 90 degrees about
                    // x, so it looks straight down.
                    minimap = (GameObject)Instantiate(Resources.Load("Prefabs/Minimap"), new Vector3(0, 60, 0), Quaternion.Euler(90,0,0));
                    GameObject.Find("Minimap Image").GetComponent<Canvas>().sortingOrder = 51;


                    // Frozen again after the components above are enabled; Update also keeps
                    // moveSpeed at 0 each frame until both players are ready.
                    player.GetComponent<ThirdPersonUserControl>().FreezeAllMotorFunctions();

                    if (PhotonNetwork.isMasterClient)
                    {
                        // Only the master client sees the trap locations.
                        trapLocations.SetActive(true);
                    }

                }
                else 
                {
                    Debug.Log("Ignoring scene load");
                }
            }
        }
        else
        {

            Debug.LogError("Not connected to a room... Please check your internet connection", this);
            // Without a connection there is no room to spawn into, so the client goes back to the
            // Lobby scene.
            PhotonNetwork.LoadLevel("Lobby");


        }

    }

    void loadTraps()
    {
        // Loads every GameObject prefab under a Resources/Prefabs/Traps folder into traps.
        traps = Resources.LoadAll <GameObject>("Prefabs/Traps");
        //Create an array of all the prefabs in case I want to increase my trap pool
    }



    void Update()
    {

        // Runs each frame until the ready handshake sets twoPlayers, which ends the waiting logic.
        if (!twoPlayers)
        {
            // Counts every object tagged Player, local or remote; more than one means the opponent
            // has spawned.
            int players = GameObject.FindGameObjectsWithTag("Player").Length;
            if (player != null)
            {
                // ThirdPersonCharacter.Start sets moveSpeed from initialMoveSpeed, which can run
                // after the freeze in Start; zeroing it here each frame keeps the player still
                // until the countdown ends.
                Instance.player.GetComponent<ThirdPersonCharacter>().moveSpeed = 0;
            }
            if (players > 1)
            {
                GameObject waiting = GameObject.FindGameObjectWithTag("Waiting");
                if (waiting)
                {
                    Destroy(waiting);
                }
                // Called every frame while waiting, but TryStartGame sends Ready only once.
                TryStartGame();
            }
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape flips the overlay and always closes settings, so pressing it from the
            // settings panel brings the overlay back.
            overlay.SetActive(!overlay.activeSelf);

            closeSettings();
        }
        // Checked every frame: the cursor is free while either menu is visible, and hidden and
        // locked otherwise.
        if (overlay.activeSelf || settings.activeSelf)
        {
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
        }
        else
        {
            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;
        }

    }
    #endregion
    public void closeSettings()
    {
        settings.SetActive(false);
    }

    [PunRPC]
    public void displayMessage(string msg)
    {
        messageManager.DisplayMessage(msg, false);
    }

    public void callKillCam()
    {
        // Sends this client's player position and rotation to the other clients, where
        // activateKillCam places the kill cam.
        photonView.RPC("activateKillCam", PhotonTargets.Others, player.transform.position, player.transform.rotation);
    }

    [PunRPC]
    public void activateKillCam(Vector3 playerPosition, Quaternion playerRotation)
    {
        // The prefab comes from TrapSingleton; the instance is handed to the janitor and hidden
        // after 10 seconds by closeKillcam.
        var prefab = TrapSingleton.Instance.killCam;
        
        killCam = (GameObject)Instantiate(prefab, playerPosition, playerRotation);
        killCamCanvas.SetActive(true);
        janitor.ObjectToDestroy(killCam);
        Invoke("closeKillcam", 10.0f);

    }
    public void closeKillcam()
    {
        // killCam is null until a kill cam has been shown, and a destroyed Unity object also
        // compares equal to null, so this check covers both cases.
        if(killCam != null)
        {
            killCam.SetActive(false);
        }
        killCamCanvas.SetActive(false);
    }

    #region PUN CALLBACKS

    public void ContinueGame()
    {
        // lockCursor is flipped rather than set, so each call reverses the previous state.
        player.transform.Find("FreeLookCameraRig").GetComponentInChildren<FreeLookCam>().lockCursor = !player.transform.Find("FreeLookCameraRig").GetComponentInChildren<FreeLookCam>().lockCursor;
        Cursor.visible = false;
        overlay.SetActive(false);
        settings.SetActive(false);
    }
    public void Navigate_Settings()
    {
        overlay.SetActive(false);
        settings.SetActive(true);
    }
    public void Navigate_Menu()
    {
        LeaveRoom();
        SceneManager.LoadScene("Launcher");
    }
    public void Navigate_Exit()
    {
        Application.Quit();
    }

    public void ToggleVolume()
    {
        AudioListener.pause = !AudioListener.pause;
    }

    public void onDeath(int id)
    {
        // Passes the dead player's PhotonView id so the other clients can find the same object in
        // hideOtherPlayer.
        photonView.RPC("hideOtherPlayer", PhotonTargets.Others, id);
    }

    [PunRPC]
    public void hideOtherPlayer(int id)
    {
        GameObject[] allPlayers = GameObject.FindGameObjectsWithTag("Player");
        GameObject trapPlayer = null;
        foreach(GameObject p in allPlayers)
        {
            
            if (p.GetPhotonView().viewID == id )
            {
                trapPlayer = p;
            }
        }
        if (trapPlayer != null)
        {
            // The player is hidden by disabling every skinned and plain mesh renderer under it,
            // not by deactivating the object.
            SkinnedMeshRenderer[] list = trapPlayer.transform.GetComponentsInChildren<SkinnedMeshRenderer>();
            foreach (SkinnedMeshRenderer smr in list)
            {
                smr.enabled = false;
            }
            MeshRenderer[] list2 = trapPlayer.transform.GetComponentsInChildren<MeshRenderer>();
            foreach (MeshRenderer smr in list2)
            {
                smr.enabled = false;
            }
            trapPlayer.GetComponent<ThirdPersonCharacter>().m_MoveSpeedMultiplier = 0;
            trapPlayer.GetComponent<ThirdPersonCharacter>().moveSpeed = 0;

            // Zeroed speeds stop it moving, and the 0.01 scale shrinks its colliders along with
            // the body.
            trapPlayer.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        }
        else
        {
            Debug.LogError("I'm sorry, but an error has occurred. No other player was found");
        }
    }

    public override void OnLeftRoom()
    {
        SceneManager.LoadScene("Lobby");
    }
    public void LeaveRoom()
    {
        PhotonNetwork.LeaveRoom();
    }
    void LoadArena()
    {
        if (!PhotonNetwork.isMasterClient)
        {
            Debug.LogError("PhotonNetwork : Trying to Load a level but we are not the master Client");
        }
        // The scene name carries the player count, e.g. 2 players load "Room for 2". A non-master
        // client only logs an error; the load still runs.
        PhotonNetwork.LoadLevel("Room for " + PhotonNetwork.room.playerCount);
    }
    public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        messageManager.DisplayMessage(newPlayer.name + " has joined your room", false);
    }

    [PunRPC]
    public void startTimer()
    {
        // ShowMessage also calls this directly, so the local timer starts without a network
        // message.
        player.GetComponent<PlayerTimer>().timerStarted = true;
    }
    public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        messageManager.DisplayMessage("Player left the room! Ending the game", false);
        // The 3-second delay leaves the message on screen before the room is left.
        Invoke("LeaveRoom", 3f);
    }
    #endregion
    void TryStartGame()
    {
        // self_ready guards the RPC so it is sent once even though Update calls this every frame.
        if (!self_ready)
        {
            self_ready = true;
            photonView.RPC("Ready", PhotonTargets.Others);
        }

        // The other client's Ready can arrive before or after this one's; the countdown starts on
        // the first frame that sees both flags.
        if (self_ready && other_ready)
        {
            // Setting twoPlayers stops Update from calling this again, so the countdown starts
            // only once.
            twoPlayers = true;

            ShowMessage();
        }
    }
    [PunRPC]
    public void Ready()
    {
        other_ready = true;
    }

    //GameEvents/////////////////////////////////////////////////
    void ShowMessage()
    {
        // Each step schedules the next one two seconds later until the last index: with four
        // actions, indices 0 to 2 schedule a follow-up and index 3 does not, so messages appear at
        // 0, 2, 4 and 6 seconds.
        if (actionIndex < actions.Length - 1)
        {
            Invoke("ShowMessage", 2);
        }

        string message = string.Empty;
        switch (actions[actionIndex])
        {
            case "bomb":
                message = "STUCK TO A TIMEBOMB?";
                break;
            case "detonator":
                message = ("FIND THE HIDDEN DEAD-O-NATOR");
                break;
            case "goal":
                message = ("BEFORE YOUR OPPONENT DOES!");
                break;
            case "go":
            default:
                message = "GO";
                // The go step restores the speed values frozen at spawn and starts the local
                // timer.
                player.GetComponent<ThirdPersonUserControl>().ResumeAllMotorFunctions();
                startTimer();
                timerStarted = true;
                Instance.player.GetComponent<ThirdPersonCharacter>().moveSpeed = Instance.player.GetComponent<ThirdPersonUserControl>().initialMoveSpeed;
                break;
        }
        messageManager.DisplayMessage(message, true);

        // The increment happens now, so the call invoked two seconds later reads the next action.
        actionIndex++;
    }

}
