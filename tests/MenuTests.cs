/*
 * Drives the launcher through its menus, the credits links, the settings screen and the
 * player-name field, and checks what each step shows, saves or requests. Every test starts from
 * Game.Launch. Game.Frames lets scene loads and UI updates happen before the asserts. The tests
 * that change SettingsSingleton or Host.QuitRequested put them back at the end, so later tests
 * start from the same state.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    [Fact]
    public void J1_MainMenuOpensEachScreenAndExitQuits()
    {
        // Each button is tried on a fresh launch, because a click leaves the launcher for another
        // scene.
        foreach ((string button, string scene) in new[] { ("Start", "Lobby"), ("Settings", "SettingsScreen"), ("Credits", "Credits") })
        {
            Game.Launch();
            Assert.True(Cursor.visible);
            Game.Do("click " + button);
            // The new scene is only checked after one frame, since the load does not finish inside
            // the click.
            Game.Frames(1);
            Assert.Equal(scene, Game.Scene);
        }
        Game.Launch();
        Game.Do("click Exit");
        Assert.True(Host.QuitRequested);
        // The flag is shared by every test, so it is cleared here or it would stay set.
        Host.QuitRequested = false;
    }

    [Fact]
    public void J2_CreditsOpenEachPageAndGoHome()
    {
        Game.Launch();
        Game.Do("click Credits");
        Game.Frames(1);
        StringWriter printed = new StringWriter();
        TextWriter console = Console.Out;
        // Each link click writes its page address to the console, so output goes to this writer
        // for the checks. The real writer is put back before any assert can fail.
        Console.SetOut(printed);
        Game.Do("click Web", "click Facebook", "click Instagram", "click Twitter", "click Youtube", "click Home");
        Console.SetOut(console);
        foreach (string page in new[] { "studio.example", "facebook.com", "instagram.com", "twitter.com", "youtube.com" }) Assert.Contains(page, printed.ToString());
        Game.Frames(1);
        Assert.Equal("Launcher", Game.Scene);
    }

    [Fact]
    public void J3_VolumesApplyAtOnceScreenWaitsForApplyAndIsSaved()
    {
        Game.Launch();
        Game.Do("click Settings");
        Game.Frames(2);
        Game.Do("set MasterVolumeSlider 0.5", "set BackgroundVolumeSlider 0.8", "set Resolutions 1280 x 720", "set Graphics Simple", "set FullScreen on");
        Game.Frames(1);
        // Volumes multiply by master. Music is 0.5 × 0.8 = 0.4, and sound effects are 0.5 × 1 with
        // their slider still at 1.
        Assert.Equal(0.4f, GameObject.Find("Music").GetComponent<AudioSource>().volume, 3);
        Assert.Equal(0.5f, GameObject.Find("SoundEffects").GetComponent<AudioSource>().volume, 3);
        // Screen settings must not change before Apply, so the width is still 1920 and the window
        // is not fullscreen.
        Assert.Equal((1920, false), (Screen.width, Screen.fullScreen));
        Game.Do("click Apply");
        Assert.Equal((1280, 720, true, 2), (Screen.width, Screen.height, Screen.fullScreen, QualitySettings.GetQualityLevel()));
        string file = Path.Combine(Application.persistentDataPath, "settingsInfo.json");
        Assert.Contains("\"resx\":1280", File.ReadAllText(file));
        // Back also saves, so the new sound-effects value reaches the file without pressing Apply.
        Game.Do("set SoundEffectsVolumeSlider 0.2", "click Back");
        Assert.Contains("\"soundEffectsVolume\":0.2", File.ReadAllText(file));
        Game.Frames(1);
        Assert.Equal("Launcher", Game.Scene);
        // These singleton values carry over to later tests, so they go back to their defaults.
        SettingsSingleton.Instance.resx = 1920;
        SettingsSingleton.Instance.masterVolume = SettingsSingleton.Instance.backgroundVolume = SettingsSingleton.Instance.soundEffectsVolume = 1;
    }

    [Fact]
    public void J3_SavedSettingsComeBackAtTheNextStartAndAZeroSizeFallsBack()
    {
        string data = Game.NewFolder();
        // A saved width and height of 0 has to fall back to 1920x1080, while fullscreen, quality
        // and volume load as written.
        File.WriteAllText(Path.Combine(data, "settingsInfo.json"), "{\"masterVolume\":0.5,\"resx\":0,\"resy\":0,\"fullScreen\":true,\"graphicsSettings\":2}");
        using Peer peer = new Peer(data);
        string screen = peer.Show();
        Assert.Contains("screen: 1920x1080 fullscreen, quality 2", screen);
        Assert.Contains("audio Music: silent, volume 0.50", screen);
    }

    [Fact]
    public void J3_TheResolutionShownIsTheCurrentWidthsOptionOrTheFirst()
    {
        // 1366 matches its own option exactly. 800 matches none, so the dropdown falls back to its
        // first entry, "1024 x 576".
        foreach ((int width, string option) in new[] { (1366, "1366 x 768"), (800, "1024 x 576") })
        {
            Game.Launch();
            SettingsSingleton.Instance.resx = width;
            Game.Do("click Settings");
            Game.Frames(2);
            Dropdown resolutions = GameObject.Find("Resolutions").GetComponent<Dropdown>();
            Assert.Equal(option, resolutions.options[resolutions.value].text);
        }
        SettingsSingleton.Instance.resx = 1920;
    }

    [Fact]
    public void J4_TheTypedNameIsTheNetworkNameAndIsBackAtTheNextStart()
    {
        Game.Launch();
        Game.Do("type PlayerName Ann");
        // The network name gets a trailing space, but the saved field text shown at the next start
        // does not have it.
        Assert.Equal("Ann ", PhotonNetwork.playerName);
        Game.Frames(1);
        using Peer peer = new Peer(Application.persistentDataPath);
        Assert.Contains("input PlayerName: \"Ann\"", peer.Show());
    }
}
