/*
 * Tests play whole matches: Game.Alone or Game.Match start a room, a Peer plays the second player,
 * and state is read from scene objects, Game.Message, Game.Text and the peer's output through
 * WaitFor. They cover spawning, the countdown, random crate effects, movement, the timer, winning
 * by detonator and a player leaving. Effects gives each crate's effect, so tests can compare or
 * pick crates by their contents.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Effect = randomPickupCreate.crateEffect;

public class MatchTests
{
    /// <summary>
    /// Crates are taken in the order FindGameObjectsWithTag returns them; the index checks further
    /// down depend on that order.
    /// </summary>
    static Effect[] Effects() { return GameObject.FindGameObjectsWithTag("Pickup").Select(c => c.GetComponent<randomPickupCreate>().currentEffect).ToArray(); }

    [Fact]
    public void J7_EachPlayerSpawnsAndTheCountdownEndsInGo()
    {
        Game.Alone("j7");
        GameObject me = Game.Me;
        Assert.Equal(("Player1(Clone)", 0f, -2f), (me.name, me.transform.position.x, me.transform.position.z));
        Assert.Equal("ingame_minimap_icon_player1", me.transform.Find("Minimap_object").GetComponent<SpriteRenderer>().sprite.name);
        Assert.NotNull(Game.Clone("Minimap"));
        Assert.True(GameManager.Instance.trapLocations.activeSelf);
        // Sorting ignores which crate holds what; exactly two empty, one detonator and two
        // inverted crates are expected.
        Assert.Equal(new[] { Effect.none, Effect.none, Effect.detonator, Effect.invertedControls, Effect.invertedControls }, Effects().OrderBy(e => e));
        Assert.Equal("Waiting for the other player", Game.Text("Waiting"));

        using Peer peer = new Peer();
        peer.Join("j7");
        List<string> seen = new List<string>();
        // Records each message once, appending only when it changes, and checks the player cannot
        // move until GO appears.
        Game.Until(() =>
        {
            if (seen.LastOrDefault() != Game.Message) seen.Add(Game.Message);
            Assert.True(Game.Message == "GO" || me.GetComponent<ThirdPersonCharacter>().moveSpeed == 0);
            return Game.Message == "GO";
        });
        Assert.Contains(seen, m => m.StartsWith("Bob") && m.EndsWith(" has joined your room"));
        // SkipWhile drops the join notice so the countdown is compared as an exact sequence ending
        // in GO.
        Assert.Equal(new[] { "STUCK TO A TIMEBOMB?", "FIND THE HIDDEN DEAD-O-NATOR", "BEFORE YOUR OPPONENT DOES!", "GO" }, seen.SkipWhile(m => !m.StartsWith("STUCK")));
        Assert.True(me.GetComponent<PlayerTimer>().timerStarted);
        Assert.Null(GameObject.FindGameObjectWithTag("Waiting"));
        // Precision 1 compares to one decimal place, so the second player must spawn at z near 3.
        Assert.Equal(3f, GameObject.Find("Player2(Clone)").transform.position.z, 1);
        Assert.Contains("(you) at (0.00, 0.00, 3.00)", peer.WaitFor("\"GO\""));
    }

    [Fact]
    public void J7_AnyCrateMayHoldTheDetonatorOrInvertedControls()
    {
        Game.Alone("crates");
        bool firstDetonator = false, lastInverted = false;
        // Relaunches the room scene up to 60 times until crate 0 has held the detonator and crate
        // 4 inverted controls at least once, which shows placement is not fixed.
        for (int i = 0; i < 60 && !(firstDetonator && lastInverted); i++)
        {
            Host.Launch("Room for 4");
            Game.Frames(1);
            firstDetonator |= Effects()[0] == Effect.detonator;
            lastInverted |= Effects()[4] == Effect.invertedControls;
        }
        Assert.True(firstDetonator && lastInverted);
    }

    [Fact]
    public void J8_AxesMoveAndTurnJumpLiftsFreezeStopsAFallIsPutBack()
    {
        using Peer peer = Game.Match("j8");
        Transform me = Game.Me.transform;
        Game.Do("move 0 1");
        Game.Frames(50);
        Game.Do("move 0 0");
        Game.Frames(40);
        Assert.InRange(me.position.z, 0, 2);
        // The peer must report this player at the same position, printed in Vector3's string form.
        peer.WaitFor("at " + me.position);
        Game.Do("move 1 0");
        Game.Frames(8);
        // Pushing the x axis for 8 frames must turn the character to a yaw between 45 and 135
        // degrees.
        Assert.InRange(me.rotation.eulerAngles.y, 45, 135);
        Game.Do("move 0 0", "jump");
        Game.Frames(15);
        Assert.True(me.position.y > 1);
        Game.Frames(100);
        // After the jump the player must be back on the floor, to two decimal places.
        Assert.Equal(0, me.position.y, 2);
        Game.Me.GetComponent<ThirdPersonUserControl>().FreezeAllMotorFunctions();
        Vector3 before = me.position;
        Game.Do("move 0 1");
        Game.Frames(50);
        // While frozen, forward input for 50 frames must move the player less than 0.005.
        Assert.Equal(0, Vector3.Distance(before, me.position), 2);
        // Dropping the player far below the floor must put it back at x = z = 0 within one frame.
        me.position = new Vector3(5, -11, 5);
        Game.Frames(1);
        Assert.Equal((0f, 0f), (me.position.x, me.position.z));
    }

    [Fact]
    public void J9_TheTimerCountsDownAndAtZeroTheOtherWins()
    {
        using Peer peer = Game.Match("j9");
        PlayerTimer timer = Game.Me.GetComponent<PlayerTimer>();
        Game.Frames(10);
        Assert.Matches(@"^\d\d\.\d\d$", Game.Text("timer"));
        Assert.Equal(timer.timeLeft, float.Parse(Game.Text("timer")), 1);
        // The timer is expected to store its exact remaining time in PlayerPrefs under "timer".
        Assert.Equal(timer.timeLeft, PlayerPrefs.GetFloat("timer"));
        // Leaves 0.1 s on the clock; ten frames are expected to be enough to run it out.
        timer.timeLeft = 0.1f;
        Game.Frames(10);
        // At zero the display changes to a colon form, unlike the dd.dd form checked while
        // running.
        Assert.Equal("00:00", Game.Text("timer"));
        Assert.NotNull(Game.Clone("Explosion"));
        Assert.Equal(0, Game.Me.GetComponent<ThirdPersonCharacter>().moveSpeed);
        Assert.Matches(@"\(you\) at [^\n]*frozen", peer.WaitFor(" has run out of time"));
        Game.Until(() => Game.Scene == "Defeat" && PhotonNetwork.room == null);
        Assert.Equal("Time left: 0", Game.Text("TimeLeft"));
        Assert.Matches("Time left: [1-9]", peer.WaitFor("YOU WIN"));
        Game.Do("click Lobby");
        Game.Frames(1);
        Assert.Equal("Lobby", Game.Scene);
    }

    [Fact]
    public void J10_TheOtherPlayerFindsTheDetonatorAndWins()
    {
        using Peer peer = Game.Match("j10", () =>
        {
            foreach (GameObject crate in GameObject.FindGameObjectsWithTag("Pickup"))
                crate.GetComponent<randomPickupCreate>().currentEffect = crate.name == "Crate3" ? Effect.detonator : Effect.none;
        });
        peer.Do("move 0 1", "wait 2", "move 0 0");
        Game.Until(() => Game.Scene == "Defeat");
        peer.WaitFor("YOU WIN");
    }

    [Fact]
    public void J10_InvertedCratesLastTenSecondsEachTimeAndTheMastersDetonatorWins()
    {
        using Peer peer = Game.Match("j10b");
        randomPickupCreate[] crates = Object.FindObjectsOfType<randomPickupCreate>();
        ThirdPersonUserControl control = Game.Me.GetComponent<ThirdPersonUserControl>();
        // Positions are saved first because a picked-up crate is removed, as the count of four
        // after the first pickup shows.
        Vector3[] inverted = crates.Where(c => c.currentEffect == Effect.invertedControls).Select(c => c.transform.position).ToArray();
        Game.Teleport(inverted[0]);
        Assert.True(control.invertedControls);
        Assert.Equal(4, GameObject.FindGameObjectsWithTag("Pickup").Length);
        // 500 frames are expected to outlast one inverted-controls effect.
        Game.Frames(500);
        Assert.False(control.invertedControls);
        Game.Teleport(inverted[1]);
        Game.Frames(50);
        // A second inverted crate must switch the effect on again.
        Assert.True(control.invertedControls);
        Game.Teleport(crates.Single(c => c.currentEffect == Effect.detonator).transform.position);
        Game.Until(() => Game.Scene == "Win");
        peer.WaitFor("DEFEAT");
    }

    [Fact]
    public void J14_WhenTheOtherLeavesThisPlayerEndsInTheLobby()
    {
        using Peer peer = Game.Match("j14");
        // The peer opens the menu with Escape, waits half a second, then leaves by clicking Menu.
        peer.Do("key Escape", "wait 0.5", "click Menu");
        Game.Until(() => Game.Message == "Player left the room! Ending the game");
        // The notice appears while this player is still in the room scene; the move to the lobby
        // comes later.
        Assert.Equal("Room for 4", Game.Scene);
        Game.Until(() => Game.Scene == "Lobby" && PhotonNetwork.room == null);
        peer.WaitFor("scene: Launcher");
    }
}
