/*
 * Backs the settings screen. Volume changes are written straight into SettingsSingleton and raise
 * updateAudio so they take effect at once. Resolution, full-screen and quality choices stay in
 * local fields until applyChanges applies them to the screen, stores them in SettingsSingleton and
 * saves the file. Start copies the current values and sets the sliders, dropdowns and toggles
 * found by child name under allSettings.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class setSettings : MonoBehaviour {
    public GameObject allSettings;

    GameManager gameManager;
    int resx;
    int resy;
    bool fullscreen;
    int graphicsSetting;

    /// <summary>
    /// Set by any resolution, quality or window-mode choice; applyChanges does nothing while it is
    /// false.
    /// </summary>
    bool changes;

    // Use this for initialization
    void Start () {
        gameManager = GameManager.Instance;

        resx = SettingsSingleton.Instance.resx;
        resy = SettingsSingleton.Instance.resy;
        fullscreen = SettingsSingleton.Instance.fullScreen;

        graphicsSetting = SettingsSingleton.Instance.graphicsSettings;
        setToggles();
    }

    // Update is called once per frame
    void Update () {
    }

    /// <summary>
    /// Slider callbacks: each change is stored immediately rather than waiting for applyChanges.
    /// </summary>
    public void setMasterControl(float volume) {
        SettingsSingleton.Instance.masterVolume = volume;
        SettingsSingleton.Instance.updateAudio = true;
    }

    public void setBackgroundMusic(float volume)
    {
        SettingsSingleton.Instance.backgroundVolume = volume;
        SettingsSingleton.Instance.updateAudio = true;
    }

    public void setSoundEffectVolume(float volume)
    {
        SettingsSingleton.Instance.soundEffectsVolume = volume;
        SettingsSingleton.Instance.updateAudio = true;
    }

    /// <summary>
    /// Maps a dropdown index to a 16:9 size, so option 3 gives 1366 by 768. An index outside 0 to 5
    /// keeps the previous size but still marks changes.
    /// </summary>
    public void setResolution(int option) {
        changes = true;
        switch (option) {
            case 0:
                resx = 1024;
                resy = 576;
                break;
            case 1:
                resx = 1152;
                resy = 648;
                break;
            case 2:
                resx = 1280;
                resy = 720;
                break;
            case 3:
                resx = 1366;
                resy = 768;
                break;
            case 4:
                resx = 1600;
                resy = 900;
                break;
            case 5:
                resx = 1920;
                resy = 1080;
                break;
        }
    }

    public void setGraphics(int option) {
        graphicsSetting = option;
        changes = true;
    }

    public void setFullscreen(bool active) {
        fullscreen = true;
        changes = true;
    }

    public void setWindowedScreen (bool active) {
        fullscreen = false;
        changes = true;
    }

    public void applyChanges() {
        if (changes) {
            setNewSettings();
        }
    }

    void setNewSettings() {
        // Resolution and quality are applied first, then copied into SettingsSingleton so saveData
        // writes the new values.
        SettingsSingleton.Instance.setScreenSettings(resx, resy, fullscreen);
        SettingsSingleton.Instance.setGraphicsSettings(graphicsSetting);

        //new resolution
        SettingsSingleton.Instance.resx = resx;
        SettingsSingleton.Instance.resy = resy;

        SettingsSingleton.Instance.fullScreen = fullscreen;

        SettingsSingleton.Instance.graphicsSettings = graphicsSetting;

        SettingsSingleton.Instance.saveData();
    }

    void setToggles(){
        allSettings.transform.Find("MasterVolumeSlider").GetComponent<Slider>().value = SettingsSingleton.Instance.masterVolume;
        allSettings.transform.Find("BackgroundVolumeSlider").GetComponent<Slider>().value = SettingsSingleton.Instance.backgroundVolume;
        allSettings.transform.Find("SoundEffectsVolumeSlider").GetComponent<Slider>().value = SettingsSingleton.Instance.soundEffectsVolume;

        // resSetOption turns the current width back into the dropdown index.
        allSettings.transform.Find("Resolutions").GetComponent<Dropdown>().value = resSetOption();

        allSettings.transform.Find("Graphics").GetComponent<Dropdown>().value = graphicsSetting;
        
        if (fullscreen)
        {
            allSettings.transform.Find("FullScreen").GetComponent<Toggle>().isOn = true;
            allSettings.transform.Find("Windowed").GetComponent<Toggle>().isOn = false;
        }
        else {
            allSettings.transform.Find("FullScreen").GetComponent<Toggle>().isOn = false;
            allSettings.transform.Find("Windowed").GetComponent<Toggle>().isOn = true;
        }
    }

    public void goBack()
    {
        // Saves only what SettingsSingleton holds: volumes are already there, but staged display
        // choices not yet applied are not written.
        SettingsSingleton.Instance.saveData();
        // In the game scene GameManager closes the settings; elsewhere the player returns to the
        // Launcher scene.
        if(SceneManager.GetActiveScene().name == "Room for 4") {
            GameManager.Instance.closeSettings();
        } else{
            SceneManager.LoadScene("Launcher");
        }
    }

    public int resSetOption() {
        // Inverse of setResolution, matched on width only: 1600 gives 4, and any width not in the
        // list, such as 2560, gives 0.
        int setting = 0;

        switch (resx)
        {
            case 1024:
                setting = 0;
                break;
            case 1152:
                setting = 1;
                break;
            case 1280:
                setting = 2;
                break;
            case 1366:
                setting = 3;
                break;
            case 1600:
                setting = 4;
                break;
            case 1920:
                setting = 5;
                break;
        }
        return setting;
    }

}
