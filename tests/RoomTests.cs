/*
 * Tests behaviour inside a room: messages for each side, message timing and size, the pause menu,
 * sound playback with volume scaling, and cleanup and grid snapping. Game.Match opens a room with
 * a second peer. Game.Alone opens one for this player only. The frame counts give networking,
 * animations and timers time to run before each check.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RoomTests
{
    [Fact]
    public void J12_ThisPlayerAndTheOtherGetTheirOwnMessage()
    {
        using Peer peer = Game.Match("j12");
        GameManager.Instance.messageManager.createMessagesForBothPlayers("mine", "theirs");
        Game.Frames(1);
        Assert.Equal("mine", Game.Message);
        // The other player's text is only checked on the peer, which waits until the quoted string
        // appears there.
        peer.WaitFor("\"theirs\"");
    }

    [Fact]
    public void J12_OneMessageAtATimeSmallOrBigEachShownItsFullFiveSeconds()
    {
        Game.Alone("j12b");
        MessageManager messages = GameManager.Instance.messageManager;
        // Two frames let the room and its message manager finish starting before any message is
        // sent.
        Game.Frames(2);
        messages.DisplayMessage("first", true);
        Game.Frames(1);
        // Passing true gives the big 75-point font. Passing false gives 25.
        Assert.Equal(75, GameObject.Find("Messages").GetComponentInChildren<Text>().fontSize);
        Game.Frames(200);
        messages.DisplayMessage("second", false);
        Game.Frames(1);
        Text[] shown = GameObject.Find("Messages").GetComponentsInChildren<Text>();
        // Single() requires exactly one Text, so the second message replaces the first and is
        // never shown next to it.
        Assert.Equal(("second", 25), (shown.Single().text, shown[0].fontSize));
        Game.Frames(200);
        // The second message is still shown 200 frames after it appeared and is gone 60 frames
        // later. Its display time therefore falls between 201 and 261 frames.
        Assert.Equal("second", Game.Message);
        Game.Frames(60);
        Assert.Equal("", Game.Message);
    }

    [Fact]
    public void J13_EscapeOpensThePauseMenuAndItsButtonsWork()
    {
        Game.Alone("j13");
        Game.Frames(2);
        // The cursor is hidden while playing and shows only while a menu is open.
        Assert.False(Cursor.visible);
        Game.Do("key Escape");
        Game.Frames(1);
        Assert.Equal("Room name: j13", Game.Text("RoomName"));
        Assert.True(Cursor.visible);
        Game.Do("click Settings");
        Game.Frames(1);
        // Settings replaces the pause overlay instead of opening on top of it.
        Assert.Null(GameObject.Find("Overlay"));
        Game.Do("click Back");
        Game.Frames(1);
        Assert.Null(GameObject.Find("SettingsPanel"));
        // Back from settings returns to play, not to the pause overlay, so the cursor hides again.
        Assert.False(Cursor.visible);
        Game.Do("key Escape");
        Game.Frames(1);
        // Escape while settings are open closes them as well.
        Game.Do("click Settings", "key Escape");
        Game.Frames(1);
        Assert.Null(GameObject.Find("SettingsPanel"));
        Game.Do("click Volume");
        // The Volume button toggles AudioListener.pause. Exit clears it before asking to quit.
        Assert.True(AudioListener.pause);
        Game.Do("click Volume", "click Exit");
        Assert.False(AudioListener.pause);
        Assert.True(Host.QuitRequested);
        Host.QuitRequested = false;
        Game.Do("click Continue");
        Game.Frames(1);
        Assert.Null(GameObject.Find("Overlay"));
        Game.Do("key Escape");
        Game.Frames(1);
        Game.Do("click Menu");
        // Leaving for the menu means both loading the Launcher and leaving the room, so the test
        // waits for both.
        Game.Until(() => Game.Scene == "Launcher" && PhotonNetwork.room == null);
    }

    [Fact]
    public void J15_EffectsAndMusicPlayFromResourcesAtTheirSettingTimesMaster()
    {
        Game.Alone("j15");
        Game.Frames(2);
        SoundEffectControl effects = GameObject.Find("SoundEffects").GetComponent<SoundEffectControl>();
        // The effect clips are loaded at start, and only these three names are accepted.
        Assert.Equal(new[] { "banaan_explosie", "geiser", "vuistuitvloer" }, effects.SoundEffectsClips.Select(c => c.name).OrderBy(n => n));
        effects.playAudio("geiser");
        Assert.Equal(("geiser", true), (effects.soundEffects.clip.name, effects.soundEffects.isPlaying));
        effects.playRandomAudio();
        Assert.Contains(effects.soundEffects.clip, effects.SoundEffectsClips);
        musicControl music = GameObject.Find("Music").GetComponent<musicControl>();
        music.playAudio("theme");
        Assert.Equal(("theme", true), (music.music.clip.name, music.music.isPlaying));
        Game.Do("key Escape");
        Game.Frames(1);
        Game.Do("click Settings", "set MasterVolumeSlider 0.5", "set SoundEffectsVolumeSlider 0.4");
        Game.Frames(1);
        // Effects are master × effects, 0.5 × 0.4 = 0.2. Music is master × background, 0.5 × 1 =
        // 0.5.
        Assert.Equal((0.2f, 0.5f), (effects.soundEffects.volume, music.music.volume));
        // The sliders go back to 1 so later tests hear full volume.
        Game.Do("set MasterVolumeSlider 1", "set SoundEffectsVolumeSlider 1");
    }

    [Fact]
    public void J16_JanitorEffectsCratesAndGridCleanUpAndSnap()
    {
        Game.Alone("j16");
        Game.Frames(2);
        GameObject local = Object.Instantiate(TrapSingleton.Instance.deathCamera);
        GameObject networked = PhotonNetwork.Instantiate("Explosion", Vector3.zero, Quaternion.identity, 0);
        GameManager.Instance.janitor.PhotonObjectToDestroy(networked);
        Game.Frames(1);
        GameManager.Instance.janitor.DisposeAllObjects();
        GameManager.Instance.janitor.DisposeAllPhotonObjects();
        Game.Frames(1);
        // Unity's overloaded == reports destroyed objects as null, which shows that both the plain
        // and the networked object were removed.
        Assert.True(local == null && networked == null);

        GameObject effect = PhotonNetwork.Instantiate("Geyser", Vector3.zero, Quaternion.identity, 0);
        // The spawned Geyser effect must still exist after 95 frames and be gone by 105, so it
        // removes itself within that window.
        Game.Frames(95);
        Assert.True(effect != null);
        Game.Frames(10);
        Assert.True(effect == null);

        // Only a crate with no effect is picked, so touching it does nothing but remove the crate.
        GameObject crate = GameObject.FindGameObjectsWithTag("Pickup").First(c => c.GetComponent<randomPickupCreate>().currentEffect == randomPickupCreate.crateEffect.none);
        Game.Teleport(crate.transform.position);
        Assert.True(crate == null);

        Transform trap = GameObject.Find("Geyser").transform;
        trap.position = new Vector3(2.6f, 5, -6.4f);
        Game.Frames(1);
        // Traps snap to the grid. x and z round to the nearest whole number and y is set to 1, so
        // (2.6, 5, -6.4) becomes (3, 1, -6).
        Assert.Equal(new Vector3(3, 1, -6), trap.position);
    }
}
