using UnityEngine;
using Photon;

public class DeleteOnRoomSwitch : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Janitor creates its lists in its own Start, so that Start must run before this one.
        GameManager.Instance.janitor.ObjectToDestroy(this.gameObject);
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
