/*
 * Tests drive the lobby through the Game helpers (Lobby, Do, Until, Frames) and check
 * PhotonNetwork state and scene objects. A raw TcpClient made by Room acts as another peer that
 * holds a room on the same server, so the lobby has rooms to list, join or skip. Each such room
 * lasts only while its client is open, so tests dispose their clients at the end.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LobbyTests
{
    // The test's own peer: a raw client of the server that sits in a room of its own making.
    static TcpClient Room(string name, int maxPlayers)
    {
        // Sends line-delimited JSON: a connect with the same app id the lobby test expects, then a
        // create with the room's name and player limit. AutoFlush pushes each line out at once.
        // The random-join test counts on a disposed client's room leaving the list.
        TcpClient client = new TcpClient("localhost", int.Parse(Game.Port));
        StreamWriter writer = new StreamWriter(client.GetStream()) { AutoFlush = true };
        writer.WriteLine("{\"op\":\"connect\",\"app\":\"app-id-2\",\"version\":\"1\"}");
        writer.WriteLine("{\"op\":\"create\",\"room\":\"" + name + "\",\"max\":" + maxPlayers + "}");
        return client;
    }

    /// <summary>
    /// Waits until the room scene is loaded and PhotonNetwork reports a room, since scene and room
    /// state can change in different frames.
    /// </summary>
    static void JoinedRoom() { Game.Until(() => Game.Scene == "Room for 4" && PhotonNetwork.room != null); }

    [Fact]
    public void J5_LobbyConnectsAndItsOverlayMakesANamedRoom()
    {
        Game.Lobby();
        Assert.Equal("app-id-2", PhotonNetwork.PhotonServerSettings.AppID);
        Game.Do("click CreateRoom");
        Assert.NotNull(GameObject.Find("CreateRoomOverlay"));
        Game.Do("click Close");
        Assert.Null(GameObject.Find("CreateRoomOverlay"));
        // Typing a name before opening the overlay shows the RoomName field keeps its text into
        // the Create step.
        Game.Do("type RoomName j5", "click CreateRoom", "click Create");
        JoinedRoom();
        Assert.Equal("j5", PhotonNetwork.room.name);
    }

    [Fact]
    public void J5_DisconnectLeavesTheLobbyAndBackGoesToTheMenu()
    {
        Game.Lobby();
        Game.Do("click Disconnect");
        Assert.False(PhotonNetwork.insideLobby);
        // Join is clicked after Disconnect, so joining by name must still work from the
        // disconnected state.
        Game.Do("type RoomName after-disconnect", "click Join");
        JoinedRoom();
        Game.Lobby();
        Game.Do("click Back");
        // One frame lets the requested scene load before the scene name is read.
        Game.Frames(1);
        Assert.Equal("Launcher", Game.Scene);
    }

    [Fact]
    public void J5_RandomJoinsAFreeRoomElseMakesOneUnlessMoreThanTenAreListed()
    {
        Game.Lobby();
        Game.Do("click Join");
        JoinedRoom();
        Assert.NotEmpty(PhotonNetwork.room.name);

        List<TcpClient> rooms = new List<TcpClient> { Room("free", 2) };
        Game.Lobby();
        Game.Until(() => PhotonNetwork.GetRoomList().Length == 1);
        Game.Do("click Random");
        JoinedRoom();
        Assert.Equal("free", PhotonNetwork.room.name);
        rooms[0].Dispose();

        // Trace: with full = 10, the disposed "free" client is still in rooms, so the loop adds
        // full1 to full10 and ten one-seat rooms, each already full, are listed; Random must then
        // make a new room. With full = 11 one more is added, eleven are listed, and no room may be
        // joined.
        for (int full = 10; full <= 11; full++)
        {
            while (rooms.Count < full + 1) rooms.Add(Room("full" + rooms.Count, 1));
            Game.Lobby();
            Game.Until(() => PhotonNetwork.GetRoomList().Length == full);
            Game.Do("click Random");
            // Either a room or a return to the Launcher ends the wait, so the assert below can
            // tell the two outcomes apart.
            Game.Until(() => PhotonNetwork.room != null || Game.Scene == "Launcher");
            Assert.Equal(full == 10, PhotonNetwork.room != null);
        }
        rooms.ForEach(r => r.Dispose());
    }

    [Fact]
    public void J6_SlotsShowUpToFiveJoinableRoomsAndTheListEveryRoom()
    {
        // Rooms j6-0 and j6-1 allow one player and are full with their creator; the other six
        // allow two and are joinable, one more than the five slots.
        List<TcpClient> rooms = Enumerable.Range(0, 8).Select(i => Room("j6-" + i, i < 2 ? 1 : 2)).ToList();
        Game.Lobby();
        // Waits for the fifth slot and all eight list entries, because the room list arrives over
        // the network.
        Game.Until(() => GameObject.Find("RoomBlock5") != null && GameObject.Find("RoomList").transform.childCount == 8);
        string[] slots = GameObject.Find("RoomBlocks").GetComponentsInChildren<RoomBlock>().Select(b => b.roomName.text).ToArray();
        Assert.Equal(5, slots.Length);
        Assert.DoesNotContain("j6-0", slots);
        Assert.DoesNotContain("j6-1", slots);
        // Full rooms are still listed, in the form 'name' players/max.
        Assert.Contains(GameObject.Find("RoomList").GetComponentsInChildren<Text>(), t => t.text.Contains("'j6-0' 1/1"));
        Game.Do("click RoomBlock1");
        JoinedRoom();
        Assert.Equal(slots[0], PhotonNetwork.room.name);
        rooms.ForEach(r => r.Dispose());
    }
}
