using UnityEngine;

public class pickTrap : MonoBehaviour { 

	/// <summary>
	/// Destroys itself when any collider enters the trigger, whatever that collider is.
	/// </summary>
	void OnTriggerEnter (Collider other) {
    Debug.Log("PickUp");
    Destroy(this.gameObject);
	}

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
