using UnityEngine;
using System.Collections;

/// <summary>
/// Removes its object two seconds after it starts.
/// </summary>
public class destructPhysics : MonoBehaviour {

	// Use this for initialization
	IEnumerator Start () {
		yield return new WaitForSeconds(2.0f);
		Destroy (this.gameObject);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
