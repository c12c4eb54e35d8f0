/*
 * Shows up to five rooms that are not full in the Photon lobby. It reuses the existing child
 * blocks under a panel instead of creating new ones. A repeating timer refreshes the room list
 * while the client is inside the lobby. It then hides every block and turns one back on for each
 * room that still has space, writing that room's name into it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

public class DisplayRoomBlocks : Photon.PunBehaviour
{

    
    public RectTransform roomBlockPanel;
    public GameObject roomBlockPrefab;

    List<RoomInfo> roomInfoList;


	private void Start () {
        ClearPanel();
		InvokeRepeating("FetchRooms", 1f, 2f);
	}

    void FetchRooms () {
        if (PhotonNetwork.insideLobby) {
            // Outside the lobby, the previous list is kept and redrawn unchanged.
            roomInfoList = new List<RoomInfo>();
            RoomInfo[] myroomList = PhotonNetwork.GetRoomList();
            foreach (RoomInfo game in myroomList) {
                roomInfoList.Add(game);
            }
        }
        DisplayRooms();
    }

    void DisplayRooms () {
        ClearPanel();
        int index = 0;
        if (roomInfoList != null && roomInfoList.Count > 0) {
            foreach (RoomInfo game in roomInfoList) {
                // Full rooms take no slot. Of seven rooms with two full, the other five fill
                // children 0 to 4, and any further open room returns early.
                if (game.playerCount != game.maxPlayers) {
                    if (index < 5) {
                        Transform myChild = roomBlockPanel.GetChild(index);
                        myChild.gameObject.SetActive(true);
                        myChild.FindChild("Room name").GetComponent<Text>().text = game.name.ToString();
                        index = index + 1;
                    }
                    else { return; }
                }
            }
        }
    }

    void ClearPanel () {
        foreach (Transform child in roomBlockPanel) {
            child.gameObject.SetActive(false);
        }
    }
}
