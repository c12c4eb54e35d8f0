/*
 * Room-list entry button that joins the room named by its label.
 */
using UnityEngine;
using Photon;
using UnityEngine.UI;

public class RoomBlock : PunBehaviour {
    public Text roomName;

    public void JoinClickedRoom(){
        PhotonNetwork.JoinRoom(roomName.text.ToString());
    }
}
