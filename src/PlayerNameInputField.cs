using UnityEngine;
using Photon;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(UnityEngine.UI.InputField))]
public class PlayerNameInputField : MonoBehaviour {

    #region Private Constants

    // Store the {PlayerPrefs key} to avoid typos
    static string playernamePref = "PlayerName";
    static string roomNamePref = "funRoom";

    #endregion

    #region MonoBehaviour CallBacks
    /// <summary>
    /// MonoBehaviour method called on GameObject by Unity during initialization phase.
    /// </summary>
    void Start () {
		string defaultName = string.Empty;
		InputField _inputField = this.GetComponent<InputField>();
		if (_inputField != null){
			if (PlayerPrefs.HasKey(playernamePref)){
				defaultName = PlayerPrefs.GetString(playernamePref);
				_inputField.text = defaultName;
			}
		}

		// Without a saved name, the network name is set to the empty string.
		PhotonNetwork.playerName = defaultName;
	}
	#endregion

	public void SetPlayerName(string value)
	{
		// #Important
		PhotonNetwork.playerName = value + " "; // force a trailing space string in case value is an empty string, else playerName would not be updated.
		// The name is stored without the trailing space, e.g. "Ann" is "Ann " on the network but
		// "Ann" in PlayerPrefs.
		PlayerPrefs.SetString(playernamePref, value);
	}
}
