/*
 * Serializable copy of the saved settings; JsonUtility converts its public fields to and from
 * JSON.
 */
using System;

[Serializable]
class settingSave
{
    public float masterVolume = 1.0f;
    public float backgroundVolume = 1.0f;
    public float soundEffectsVolume = 1.0f;

    public int resx = 1920;
    public int resy = 1080;
    public bool fullScreen;

    public int graphicsSettings = 5;
}
