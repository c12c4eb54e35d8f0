/*
 * Holds one static local-player GameObject reference, shared by all code.
 */
using UnityEngine;

public class PlayerManager : MonoBehaviour
{

	public static GameObject LocalPlayerInstance;

}
