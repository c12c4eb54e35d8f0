/*
 * Queues objects for later removal in two lists, one for local Unity objects and one for
 * network-instantiated ones, and destroys a whole list on request with Destroy or
 * PhotonNetwork.Destroy. Objects register themselves, as DeleteOnRoomSwitch does in its Start, and
 * the lists exist only once Janitor's own Start has run.
 */
using UnityEngine;
using Photon;
using System.Collections.Generic;

public class Janitor : PunBehaviour {
    List<GameObject> objectsToDestroy;
    List<GameObject> photonObjectsToDestroy;

    // Use this for initialization
    void Start () {
        objectsToDestroy = new List<GameObject>();
        photonObjectsToDestroy = new List<GameObject>();
    }

    public void ObjectToDestroy(GameObject obj) {
        objectsToDestroy.Add(obj);
    }

    public void PhotonObjectToDestroy(GameObject obj){
        photonObjectsToDestroy.Add(obj);
    }

    public void DisposeAllObjects(){
        for (int i = objectsToDestroy.Count - 1; i >= 0; i--){
            // Objects already destroyed elsewhere compare equal to null in Unity and are skipped.
            if (objectsToDestroy[i] != null) {
                Destroy(objectsToDestroy[i]);
            }
        }
        objectsToDestroy.Clear();
    }

    public void DisposeAllPhotonObjects()
    {
        for (int i = photonObjectsToDestroy.Count - 1; i >= 0; i--)
        {
            if (photonObjectsToDestroy[i] != null)
            {
                PhotonNetwork.Destroy(photonObjectsToDestroy[i]);
            }
        }
        photonObjectsToDestroy.Clear();
    }

}
