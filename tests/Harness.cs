// Test helpers: the game hosted in this process the way the example hosts it (its scenes, its typed
// commands, frames run here), the server stand-in on a free loopback port, and a second player as an
// example process fed typed commands.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Xunit.Sdk;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Game
{
    public static readonly string Port;
    static readonly Process server;

    static Game()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Port = ((IPEndPoint)probe.LocalEndpoint).Port.ToString();
        probe.Stop();
        server = Start("PhotonServer.dll", Port);
        server.StandardOutput.ReadLine();
        AppDomain.CurrentDomain.ProcessExit += (s, e) => server.Kill();
        Environment.SetEnvironmentVariable("PHOTON_SERVER", "localhost:" + Port);
        Environment.SetEnvironmentVariable("UNITY_DATA", NewFolder());
        Scenes.Register();
    }

    public static string NewFolder() { return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid())).FullName; }

    public static Process Start(string dll, string arguments, string data = null)
    {
        ProcessStartInfo info = new ProcessStartInfo("dotnet", dll + " " + arguments)
        {
            WorkingDirectory = AppContext.BaseDirectory, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
        };
        if (data != null) info.Environment["UNITY_DATA"] = data;
        Process p = Process.Start(info);
        p.ErrorDataReceived += (s, e) => { };
        p.BeginErrorReadLine();
        return p;
    }

    /// <summary>Starts this player at the Launcher, out of any room, with no input held.</summary>
    public static void Launch()
    {
        Host.SetAxis("Horizontal", 0);
        Host.SetAxis("Vertical", 0);
        if (PhotonNetwork.room != null && PhotonNetwork.LeaveRoom()) Until(() => PhotonNetwork.room == null);
        Host.Launch("Launcher");
        Frames(2);
    }

    public static void Do(params string[] commands) { foreach (string c in commands) Program.Run(c); }

    public static void Frames(int n) { for (int i = 0; i < n; i++) Host.Step(); }

    /// <summary>Runs frames at 50 a second, as the example does, until the condition holds or the time is up.</summary>
    public static bool Run(Func<bool> condition, double seconds)
    {
        Stopwatch clock = Stopwatch.StartNew();
        for (int frame = 1; !condition(); frame++)
        {
            if (clock.Elapsed.TotalSeconds > seconds) return false;
            Host.Step();
            Thread.Sleep((int)Math.Max(0, frame * 20 - clock.ElapsedMilliseconds));
        }
        return true;
    }

    public static void Until(Func<bool> condition, double seconds = 60)
    {
        if (!Run(condition, seconds)) throw new XunitException("timed out in scene " + Scene);
    }

    public static string Scene { get { return SceneManager.GetActiveScene().name; } }
    public static string Text(string name) { return GameObject.Find(name).GetComponent<Text>().text; }
    public static GameObject Me { get { return GameManager.Instance.player; } }

    public static string Message { get { return GameObject.Find("Messages").GetComponentsInChildren<Text>().Select(t => t.text).FirstOrDefault() ?? ""; } }
    public static GameObject Clone(string name) { return GameObject.Find(name + "(Clone)"); }
    public static void Teleport(Vector3 place) { Me.transform.position = place; Frames(2); }

    public static void Lobby()
    {
        Launch();
        Do("click Start");
        Until(() => Scene == "Lobby" && PhotonNetwork.insideLobby);
    }

    /// <summary>This player makes the room and is its master.</summary>
    public static void Alone(string room)
    {
        Lobby();
        Do("type RoomName " + room, "click Join");
        Until(() => Scene == "Room for 4" && GameManager.Instance != null && Me != null);
    }

    /// <summary>The peer joins this player's room; both wait for GO.</summary>
    public static Peer Match(string room, Action beforePeer = null)
    {
        Alone(room);
        beforePeer?.Invoke();
        Peer peer = new Peer();
        peer.Join(room);
        Until(() => GameManager.Instance.timerStarted);
        peer.WaitFor("\"GO\"");
        return peer;
    }
}

/// <summary>A second player: the example as a process, driven by typed commands.</summary>
sealed class Peer : IDisposable
{
    readonly Process process;

    public Peer(string data = null) { process = Game.Start("Example.dll", "", data ?? Game.NewFolder()); }

    public void Do(params string[] commands) { foreach (string c in commands) process.StandardInput.WriteLine(c); }

    /// <summary>As Bob, joins the room once the lobby lists it.</summary>
    public void Join(string room)
    {
        Do("type PlayerName Bob", "click Start");
        WaitFor("'" + room + "'");
        Do("type RoomName " + room, "click Join");
    }

    public string Show()
    {
        Do("show");
        StringBuilder screen = new StringBuilder();
        for (string line; (line = process.StandardOutput.ReadLine()) != "---";)
            screen.AppendLine(line ?? throw new XunitException("the peer has ended"));
        return screen.ToString();
    }

    /// <summary>Shows the screen until it holds the text, while this process runs frames too.</summary>
    public string WaitFor(string text, double seconds = 60)
    {
        string screen = "";
        Stopwatch clock = Stopwatch.StartNew();
        while (!(screen = Show()).Contains(text))
        {
            if (clock.Elapsed.TotalSeconds > seconds) throw new XunitException("no " + text + " on the peer's screen:\n" + screen);
            Game.Run(() => false, 0.2);
        }
        return screen;
    }

    public void Dispose()
    {
        Do("quit");
        if (!process.WaitForExit(5000)) process.Kill();
    }
}
