/*
 * Hit zone of the crocodile swing. When a Player-tagged collider enters, only the client owning
 * that player spawns the networked eat animation and a local death camera and runs the player's
 * death routine, while every client destroys the swing's parent object.
 */
using UnityEngine;
using Photon;

public class CrocodileSwing : MonoBehaviour
{
    private GameObject cameraView;
    private GameObject crocodileEatCatPrefab;

    void Start()
    {
        cameraView = TrapSingleton.Instance.deathCamera;
        crocodileEatCatPrefab = TrapSingleton.Instance.crocodileEatCatPrefab;   
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.CompareTag("Player"))
        {
            if (GameManager.Instance.player.GetPhotonView().viewID == col.gameObject.GetPhotonView().viewID) // check on which local player this is using the viewID
            {              
               
                Vector3 spawnPosition = transform.position;
                // The death camera sits two units back along z from the swing; the eat prefab
                // keeps the unshifted position.
                spawnPosition.z = spawnPosition.z - 2;
              
                PhotonNetwork.Instantiate(crocodileEatCatPrefab.name, transform.position, transform.parent.transform.rotation, 0);
                Instantiate(cameraView, spawnPosition, GameManager.Instance.player.transform.rotation);

                GameManager.Instance.player.GetComponent<ThirdPersonUserControl>().onDeath();
            }

            Destroy(transform.parent.gameObject);
        }
    }

}
