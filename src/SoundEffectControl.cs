/*
 * Plays one sound effect at a time through the object's AudioSource, from clips loaded out of
 * Resources/Audio/SoundEffects, chosen by name or at random. Volume is soundEffectsVolume times
 * masterVolume from SettingsSingleton, set at Start and reapplied while updateAudio is raised.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class SoundEffectControl : MonoBehaviour {

    public AudioSource soundEffects;
    public List<AudioClip> SoundEffectsClips;

    // Use this for initialization
    void Start()
    {
        soundEffects = GetComponent<AudioSource>();
        // For example, effects 0.5 and master 0.8 give a volume of 0.4.
        soundEffects.volume = 1.0f * SettingsSingleton.Instance.soundEffectsVolume * SettingsSingleton.Instance.masterVolume;
        loadSoundEffects();
    }

    // Update is called once per frame
    void Update()
    {
        if (SettingsSingleton.Instance.updateAudio)
        {
            soundEffects.volume = 1.0f * SettingsSingleton.Instance.soundEffectsVolume * SettingsSingleton.Instance.masterVolume;
            // The flag is cleared one second after it is seen, so the volume follows slider
            // changes during that second.
            Invoke("stopAudioUpdate", 1.0f);
        }
    }

    public void stopAudioUpdate()
    {
        SettingsSingleton.Instance.updateAudio = false;
    }

    void loadSoundEffects()
    {
        AudioClip[] clips = Resources.LoadAll<AudioClip>("Audio/SoundEffects");
        foreach (var clip in clips)
        {
            SoundEffectsClips.Add(clip);
        }
    }

    public void playAudio(string audioName)
    {
        foreach (var clip in SoundEffectsClips)
        {
            if (clip.name == audioName)
            {
                soundEffects.clip = clip;
                soundEffects.Play();
            }
        }
    }

    public void playRandomAudio()
    {
        int randomAudio = Random.Range(0, SoundEffectsClips.Count);
        soundEffects.clip = SoundEffectsClips[randomAudio];
        soundEffects.Play();
    }
}
