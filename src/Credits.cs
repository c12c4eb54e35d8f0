/*
 * Button handlers for the credits screen. Home returns to the Launcher scene, and the other
 * methods open the studio website and its social-media pages in the system browser through
 * Application.OpenURL.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Credits : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
     
   }

    public void Home()
    {
        // Loads in single mode, so the credits scene is unloaded.
        SceneManager.LoadScene("Launcher");
    }

    public void Web()
    {
        Application.OpenURL("http://studio.example");
    }

    public void Facebook()
    {
        Application.OpenURL("https://www.facebook.com/examplegame/");
    }

    public void Instagram()
    {
        Application.OpenURL("https://www.instagram.com/examplegame/");
    }

    public void Twitter()
    {
        Application.OpenURL("https://twitter.com/examplegame");
    }

    public void Youtube()
    {
        Application.OpenURL("https://www.youtube.com/c/examplestudio");
    }
}
