using UnityEngine;

/// <summary>
/// Runs in the editor too, snapping the object to the grid and pinning its height to trapHeight
/// every frame.
/// </summary>
[ExecuteInEditMode]
public class Grid : MonoBehaviour {

    float x;
    float z;

    public float cell_size = 1.0f;
    public float trapHeight = 1.0f;
    
    // Use this for initialization
    void Start () {
        x = 0;
        z = 0;
    }
	
	// Update is called once per frame
	void Update () {
	// Snaps to the nearest multiple, e.g. 2.6 with cell_size 0.5 gives 2.5.
	x = Mathf.Round(transform.position.x / cell_size) * cell_size;
    z = Mathf.Round(transform.position.z / cell_size) * cell_size;

        transform.position = new Vector3(x,trapHeight,z);
    }
}
