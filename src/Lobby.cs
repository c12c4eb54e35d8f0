/*
 * Connects to Photon and gets the player into a room. Start connects with the application ID at
 * serverList[2]. Connect then either joins or creates the room named in roomName, or joins a
 * random one, and a failed random join creates a new unnamed room. Once any room is joined, the
 * game scene is loaded through PhotonNetwork so the other clients follow it.
 */
using UnityEngine;
using Photon;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Lobby : PunBehaviour {

    public string[] serverList;
    private const string _gameVersion = "1";

    public Text roomName;
    public GameObject createRoomOverlay;

    public byte maxPlayers = 2;

    // Use this for initialization
    void Awake(){
        PhotonNetwork.logLevel = PhotonLogLevel.ErrorsOnly;
        PhotonNetwork.autoJoinLobby = true;
        // With scene sync on, clients in the room load whatever level the master client loads
        // through PhotonNetwork.LoadLevel.
        PhotonNetwork.automaticallySyncScene = true;

        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;
    }

    void Start()
    {
        ConnectToLobby(2);
    }

    public void Connect(int serverNumber = 0){
        // When not yet connected this only starts the connection; OnConnectedToMaster is empty, so
        // the same call joins no room.
        if (PhotonNetwork.connected) createJoinRoom();
        else ConnectToLobby(serverNumber);
    }

    void ConnectToLobby(int serverNumber = 2){
        //Connects to a already made lobby room
        PhotonNetwork.PhotonServerSettings.AppID = serverList[serverNumber];
        PhotonNetwork.ConnectUsingSettings(_gameVersion);

    }

    //First stage once connected to a random lobby
    public override void OnConnectedToMaster(){
    }

    public override void OnDisconnectedFromPhoton(){
    }

    public override void OnJoinedRoom(){
        PhotonNetwork.LoadLevel("Room for 4");
    }

    public override void OnPhotonRandomJoinFailed(object[] codeAndMsg){
        // A room is created only while the room list holds at most 10 entries; with 11 or more the
        // player is sent back to the Launcher.
        if (PhotonNetwork.GetRoomList().Length <= 10){
            RoomOptions roomOps = new RoomOptions();
            roomOps.MaxPlayers = maxPlayers;
            // A null name lets the server assign a unique room name.
            PhotonNetwork.CreateRoom(null, roomOps, null);
        } else {
            Debug.LogError("There are no rooms available");
            SceneManager.LoadScene("Launcher");
        }
    }

    public void disconnect(){
        PhotonNetwork.LeaveLobby();
        PhotonNetwork.LeaveRoom();
    }

    void createJoinRoom(){
        if (roomName.text.ToString() != string.Empty){
            RoomOptions roomOps = new RoomOptions();
            roomOps.MaxPlayers = maxPlayers;

            PhotonNetwork.JoinOrCreateRoom(roomName.text.ToString(), roomOps, TypedLobby.Default);
        } else {
            JoinRandomRoom();
        }
    }

    public void BackToMenu() {
        SceneManager.LoadScene("Launcher");
    }

    //When you want to join a room create a RoomOptions instance if you want to add more things to the rooms.
    public void JoinRandomRoom() { 
        PhotonNetwork.JoinRandomRoom();
    }

    public void CreateRoomOverlayToggle() {
        createRoomOverlay.SetActive(!createRoomOverlay.activeInHierarchy);
    }

    public void CreateRoom() {
        if (roomName.text.ToString() != string.Empty)
        {
            RoomOptions roomOps = new RoomOptions();
            roomOps.MaxPlayers = maxPlayers;

            PhotonNetwork.JoinOrCreateRoom(roomName.text.ToString(), roomOps, TypedLobby.Default);
        }
    }

}
