/*
 * Shows the time left stored under the PlayerPrefs key timer, printing 0 for a negative value,
 * frees the cursor, and offers a return to the Lobby scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TimeView : MonoBehaviour {
    private Text score;

    void Start()
    {
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;
        score = GetComponent<Text>();
        if (PlayerPrefs.GetFloat("timer") < 0.0f)
        {
            score.text = "Time left: 0";
        }
        else
        {
            score.text = "Time left: " + PlayerPrefs.GetFloat("timer");
        }
        
	}
    public void toMainMenu()
    {
        SceneManager.LoadScene("Lobby");
    }
	
}
