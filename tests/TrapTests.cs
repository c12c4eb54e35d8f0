/*
 * Walks the player onto each trap and checks what follows: the clone spawned, the message, the
 * sound, the player's state and, in a match, what the other peer sees. Each trap is reached by
 * teleporting to its ground position. The clip on the SoundEffects source shows which effect was
 * played last.
 */
using UnityEngine;
using Xunit;

public class TrapTests
{
    /// <summary>
    /// The height is dropped so the teleport lands on the floor under the trap and not at the
    /// trap's own height.
    /// </summary>
    static Vector3 At(string trap)
    {
        Vector3 p = GameObject.Find(trap).transform.position;
        return new Vector3(p.x, 0, p.z);
    }

    static string Sound { get { return GameObject.Find("SoundEffects").GetComponent<AudioSource>().clip.name; } }

    [Fact]
    public void J11_BananaPeelKillsTellsBothShowsTheKillCamAndRespawns()
    {
        using Peer peer = Game.Match("j11");
        GameObject me = Game.Me;
        PlayerTimer timer = me.GetComponent<PlayerTimer>();
        float before = timer.timeLeft;
        Game.Teleport(At("BananaPeel"));
        Assert.NotNull(Game.Clone("Explosion"));
        Assert.NotNull(Game.Clone("DeathCamera"));
        Assert.Equal("You were killed by the Bananapeel", Game.Message);
        Assert.False(me.GetComponentInChildren<SkinnedMeshRenderer>().enabled);
        // A kill costs more than five seconds of the player's timer.
        Assert.True(timer.timeLeft < before - 5);
        Assert.Equal("banaan_explosie", Sound);
        string screen = peer.WaitFor("KILL CAM");
        Assert.Contains(" was killed by the Bananapeel", screen);
        // The peer's screen must show the dead player hidden and the kill camera active.
        Assert.Contains(", hidden", screen);
        Assert.Contains("camera KillCam(Clone)", screen);
        Game.Frames(150);
        // After 150 frames the player has respawned at x 0, z 0 with the model shown again and the
        // death camera gone.
        Assert.Equal((0f, 0f), (me.transform.position.x, me.transform.position.z));
        Assert.True(me.GetComponentInChildren<SkinnedMeshRenderer>().enabled);
        Assert.Null(Game.Clone("DeathCamera"));
    }

    [Fact]
    public void J11_DecoyKillsFistAndGeyserFreezeAndTheCrocodilesSwingEats()
    {
        Game.Alone("j11b");
        Game.Frames(5);
        ThirdPersonCharacter body = Game.Me.GetComponent<ThirdPersonCharacter>();
        Game.Teleport(At("Decoy"));
        Assert.Equal("You were killed by the Decoy", Game.Message);
        Assert.NotNull(Game.Clone("Explosion"));
        Assert.True(body.dieded);
        // 160 frames are enough for the decoy death to end, so the later traps hit a living
        // player.
        Game.Frames(160);
        Assert.False(body.dieded);

        Game.Teleport(At("Fist"));
        Vector3 feet = body.transform.position;
        Assert.Equal(0, body.moveSpeed);
        // The fist freezes the player with speed 0. Its clone rises at the player's feet on the
        // floor, y 0, and the trap itself is removed.
        Assert.Equal(new Vector3(feet.x, 0, feet.z), Game.Clone("Fist").transform.position);
        Assert.Equal("vuistuitvloer", Sound);
        Assert.Null(GameObject.Find("Fist"));

        Game.Teleport(At("Geyser"));
        Assert.Equal(body.transform.position, Game.Clone("Geyser").transform.position);
        Assert.Equal("geiser", Sound);

        Vector3 crocodile = GameObject.Find("Crocodile").transform.position;
        Game.Teleport(At("Crocodile"));
        Assert.Null(GameObject.Find("Crocodile"));
        Assert.Null(Game.Clone("CrocodileSwing"));
        // The crocodile trap is replaced by the eating clone at the trap's old position. The swing
        // clone is already gone by then, and the player counts as dead.
        Assert.Equal(crocodile, Game.Clone("CrocodileEatCat").transform.position);
        Assert.NotNull(Game.Clone("DeathCamera"));
        Assert.True(body.dieded);
    }
}
