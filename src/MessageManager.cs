/*
 * Shows one on-screen text message at a time. DisplayMessage, callable locally or as an RPC,
 * removes the current messages, instantiates a text prefab under MessagePanel and restarts a
 * 5-second countdown that Update runs. When the countdown reaches zero the panel is cleared and
 * the countdown starts again.
 */
using UnityEngine;
using Photon;
using System.Collections.Generic;
using UnityEngine.UI;

public class MessageManager : Photon.MonoBehaviour {
	public RectTransform MessagePanel; // the Grid GameObject, which has the GridLayoutGroup component
	
	public GameObject textPrefab;
	GameObject newText;

	List<GameObject> MessageItems;

	/// <summary>
	/// The panel is cleared textDuration seconds after the last message arrived.
	/// </summary>
	float timeRemaining;
	float textDuration;

	// Use this for initialization
	void Start () {
		MessageItems = new List<GameObject>();

		textDuration = 5.0f;
		timeRemaining = textDuration;

	}

	void Update(){
		textTimer ();
	}

	void textTimer(){
		timeRemaining -= Time.deltaTime;
		if (timeRemaining <= 0.0f) {
			ClearList ();
			timeRemaining = textDuration;
		}
	}
	[PunRPC]
	public void DisplayMessage(string msg, bool big){
		int size = 25 ;
		if(big == true){
			size = 75;
		}
		// The size is set on the prefab itself so the instance created below inherits it: 75 for
		// big messages, 25 otherwise.
		textPrefab.GetComponent<Text> ().fontSize = size;
		ClearList ();
		timeRemaining = textDuration;
		GameObject message = Instantiate (textPrefab);
		createMesssage (msg, message);
	}

	public void createMessagesForBothPlayers(string message1, string message2){
		DisplayMessage (message1, false);
		// The sender sees message1 and every other client sees message2.
		photonView.RPC ("DisplayMessage", PhotonTargets.Others,message2, false);
	}

	public void createMesssage(string msg, GameObject textObject){
		textObject.transform.SetParent(MessagePanel);
		// Scale is reset after reparenting so the text shows at its normal size inside the panel.
		textObject.transform.localScale = new Vector3(1.0f,1.0f, 1.0f);
		textObject.GetComponent<Text> ().text = msg.ToString();
		textObject.GetComponent<Text> ().color = Color.white;
		MessageItems.Add(textObject);
	}

	private void ClearList(){
		foreach (var go in MessageItems)
			Destroy (go);

		MessageItems = new List<GameObject>();
	} 

}
