/*
 * Background-music player. Start loads every clip from Resources/Audio/Music and sets the
 * AudioSource volume to backgroundVolume times masterVolume, and playAudio starts a clip by name.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class musicControl : MonoBehaviour
{
    public AudioSource music;
    public List<AudioClip> musicNumbers;

    // Use this for initialization
    void Start()
    {
        music = GetComponent<AudioSource>();
        music.volume = 1.0f * SettingsSingleton.Instance.backgroundVolume * SettingsSingleton.Instance.masterVolume;
        loadMusicNumbers();
    }

    // Update is called once per frame
    void Update()
    {
        // While updateAudio is raised the volume is reapplied every frame. This clears the flag
        // after half a second and SoundEffectControl clears the same flag after one second, so
        // whichever delayed clear fires first ends the refresh for both.
        if (SettingsSingleton.Instance != null && SettingsSingleton.Instance.updateAudio)
        {
            music.volume = 1.0f * SettingsSingleton.Instance.backgroundVolume * SettingsSingleton.Instance.masterVolume;
            Invoke("stopAudioUpdate", 0.5f);
        }    
    }

    public void stopAudioUpdate()
    {
        SettingsSingleton.Instance.updateAudio = false;
    }

    void loadMusicNumbers() {
        AudioClip[] clips = Resources.LoadAll<AudioClip>("Audio/Music");
        foreach (var clip in clips)
        {
            musicNumbers.Add(clip);
        }
    }

    public void playAudio(string audioName)
    {
        foreach (var clip in musicNumbers)
        {
            if (clip.name == audioName)
            {
                music.clip = clip;
                music.Play();
            }
        }
    }
}
