using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void J1_MainMenuOpensEachScreenAndExitQuits()
    {
        foreach ((string button, string scene) in new[] { ("Start", "Lobby"), ("Settings", "SettingsScreen"), ("Credits", "Credits") })
        {
            Game.Launch();
            Assert.True(Cursor.visible);
            Game.Do("click " + button);
            Game.Frames(1);
            Assert.Equal(scene, Game.Scene);
        }
        Game.Launch();
        Game.Do("click Exit");
        Assert.True(Host.QuitRequested);
        Host.QuitRequested = false;
    }
}
