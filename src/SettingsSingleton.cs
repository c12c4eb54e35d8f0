/*
 * Holds the player's audio, resolution, full-screen and quality settings for the session and
 * stores them as JSON. The first instance to wake becomes Instance, loads the file, survives scene
 * loads and applies the stored resolution and quality level. setSettings edits its fields and
 * calls saveData, and the audio controllers read the volumes and the updateAudio flag.
 */
#pragma warning disable CS0108 // Member hides inherited member; missing new keyword
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.IO;

public class SettingsSingleton : MonoBehaviour
{

    /// <summary>
    /// Raised when a volume slider changes; SoundEffectControl and musicControl reapply volumes
    /// while it is set and clear it shortly after.
    /// </summary>
    public bool updateAudio;

    public float masterVolume = 1.0f;
    public float backgroundVolume = 1.0f;
    public float soundEffectsVolume = 1.0f;

    public int resx = 1920;
    public int resy = 1080;
    public bool fullScreen;

    public int graphicsSettings = 5;

    private static SettingsSingleton _instance { get; set; }

    public static SettingsSingleton Instance
    {
        get
        {
            return _instance;
        }
    }

    // Use this for initialization
    void Awake()
    {
        // Later instances leave Instance unchanged and skip loading.
        if (Instance == null)
        {
            _instance = this;
            loadData();
            DontDestroyOnLoad(this);
            setScreenSettings();
            setGraphicsSettings();
        }
    }

    public void saveData()
    {
        settingSave s = new settingSave();
        s.masterVolume = this.masterVolume;
        s.backgroundVolume = this.backgroundVolume;
        s.soundEffectsVolume = this.soundEffectsVolume;

        s.resx = this.resx;
        s.resy = this.resy;

        s.fullScreen = this.fullScreen;

        s.graphicsSettings = this.graphicsSettings;

        File.WriteAllText(Application.persistentDataPath + "/settingsInfo.json", JsonUtility.ToJson(s));
    }

    void checkData() {
        // A width or height of 0 read from the file is replaced by 1920 or 1080 respectively.
        if (resx == 0)
        {
            resx = 1920;
        }

        if (resy == 0) {
            resy = 1080;
        }
    }

    void loadData()
    {
        // Without a saved file the field initialisers stay in effect: full volume, 1920 by 1080,
        // windowed, quality level 5.
        if (File.Exists(Application.persistentDataPath + "/settingsInfo.json"))
        {
            settingSave s = JsonUtility.FromJson<settingSave>(File.ReadAllText(Application.persistentDataPath + "/settingsInfo.json"));

            this.masterVolume = s.masterVolume;
            this.backgroundVolume = s.backgroundVolume;
            this.soundEffectsVolume = s.soundEffectsVolume;

            this.resx = s.resx;
            this.resy = s.resy;

            this.fullScreen = s.fullScreen;

            this.graphicsSettings = s.graphicsSettings;

            checkData();
        }
    }

    public void setScreenSettings()
    {
        Screen.SetResolution(this.resx, this.resy, this.fullScreen);
    }

    /// <summary>
    /// These overloads apply the given values without storing them in the fields.
    /// </summary>
    public void setScreenSettings(int resx, int resy, bool resFullscreen) {
        Screen.SetResolution(resx, resy, resFullscreen);
    }

    public void setGraphicsSettings() {
        QualitySettings.SetQualityLevel(graphicsSettings);
    }

    public void setGraphicsSettings(int graphicSetting)
    {
        QualitySettings.SetQualityLevel(graphicSetting);
    }

}
