/*
 * Lists every room in the Photon lobby as text rows made from a prefab under a panel. A timer
 * polls every three seconds while the client is inside the lobby. Each poll rebuilds the room
 * list, destroys the old rows and creates new ones.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

public class DisplayRoomList : Photon.PunBehaviour
{

    public RectTransform myPanel;
    public GameObject myTextPrefab;
    private GameObject newText;

    private List<string> roomList;
    private List<GameObject> roomListItems;


	void Start () {
        roomList = new List<string>();
        roomListItems = new List<GameObject>();
		InvokeRepeating("FetchRoomList", 1f, 3f);
	}

    void FetchRoomList () {

        if (PhotonNetwork.insideLobby) {
            roomList = new List<string>();
            RoomInfo[] myroomList = PhotonNetwork.GetRoomList();
            foreach (RoomInfo game in myroomList) {
                // Rows show the RoomInfo's ToString text, not only its name.
                roomList.Add(game.ToString());
            }

            RefreshList();
        }

    }

    void RefreshList () {
        ClearList();

        foreach (string roomName in roomList) {
            GameObject newText = Instantiate(myTextPrefab) as GameObject;
            newText.transform.SetParent(myPanel);
            // SetParent keeps the world scale, so the local scale is reset to one to match the
            // panel.
            newText.transform.localScale = new Vector3(1f, 1f, 1f);
            newText.GetComponent<Text>().text = roomName.ToString();
            roomListItems.Add(newText);
        }
    }

    void ClearList () {
        foreach (GameObject item in roomListItems) {
            Destroy(item);
        }
        roomListItems = new List<GameObject>();
    }


}
