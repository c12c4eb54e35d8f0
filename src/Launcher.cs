/*
 * Main-menu button handlers. Start makes the mouse cursor visible and unlocked, and the buttons
 * load the lobby, settings or credits scene or quit the application.
 */
using UnityEngine;
using Photon;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class Launcher : MonoBehaviour {
	// Use this for initialization

    public Launcher(){

    }

    public void Start(){
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;
    }

    public void StartButton(){
        SceneManager.LoadScene("Lobby");
    }

    public void ExitButton(){
        // Has no effect when running in the editor.
        Application.Quit();
    }

    public void loadSettings(){
        SceneManager.LoadScene("SettingsScreen");
    }

    public void Credits()
    {
        SceneManager.LoadScene("Credits");
    }
}
