// The host's part, 2 of 2: one player's game, as the Unity player runs it. It registers the scenes and
// Resources (Scenes.cs), loads Launcher, runs 50 frames a second and takes a person's input as typed
// commands from stdin, one a line:
//   show | click NAME | type NAME TEXT | set NAME VALUE | key NAME | move H V | jump | wait SECONDS | quit
// Settings: UNITY_DATA is the data folder (default ./data), PHOTON_SERVER the server (default localhost:5055).
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    /// <summary>
    /// The Time.time before which queued commands stay queued; a wait command moves it forward, and
    /// while it is 0 every command runs as soon as it arrives.
    /// </summary>
    static float waitUntil;

    public static void Main()
    {
        // Setting both the current and the default thread culture to invariant makes float.Parse
        // read "0.5" and ToString("0.00") write a dot on any system locale.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        BlockingCollection<string> commands = new BlockingCollection<string>();
        // Reads stdin on its own thread so the frame loop never blocks on Console.ReadLine; at end
        // of input it queues quit, so piped commands end the game, and as a background thread it
        // doesn't keep the process alive.
        new Thread(() =>
        {
            for (string line; (line = Console.ReadLine()) != null;) commands.Add(line);
            commands.Add("quit");
        }) { IsBackground = true }.Start();

        Scenes.Register();
        Host.Launch("Launcher");
        Stopwatch clock = Stopwatch.StartNew();
        for (long frame = 1; !Host.QuitRequested; frame++)
        {
            Host.Step();
            // Frame n is due to end at n × 20 ms; for frame 3 with 45 ms elapsed, ahead is 15 and
            // the loop sleeps 15 ms, while a negative value means it is behind and goes on without
            // sleeping.
            long ahead = frame * 20 - clock.ElapsedMilliseconds;
            // After the sleep, queued commands run one after another until the queue is empty, a
            // quit is requested, or a wait has set waitUntil past Time.time, which leaves the rest
            // for later frames.
            if (ahead > 0) Thread.Sleep((int)ahead);
            while (Time.time >= waitUntil && !Host.QuitRequested && commands.TryTake(out string line)) Run(line);
        }
    }

    public static void Run(string line)
    {
        // At most three words, so everything after the name stays one piece: "type PlayerName Big
        // Cat" gives type, PlayerName and "Big Cat"; a missing word throws
        // IndexOutOfRangeException, answered below with the usage line.
        string[] w = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (w.Length == 0 ? "" : w[0])
            {
                case "": break;
                case "show": Show(); break;
                case "click": Find<Button>(w[1]).onClick.Invoke(); break;
                case "type":
                    InputField field = Find<InputField>(w[1]);
                    field.text = w.Length > 2 ? w[2] : "";
                    // Setting text alone doesn't finish the edit, so onEndEdit is invoked with the
                    // new text, as when a person leaves the field; type with no TEXT clears it.
                    field.onEndEdit.Invoke(field.text);
                    break;
                case "set": Set(w[1], w[2]); break;
                case "key":
                    if (!Enum.TryParse(w[1], out KeyCode key)) throw new ArgumentException("no key " + w[1]);
                    Host.PressKey(key.ToString());
                    break;
                case "move":
                    Host.SetAxis("Horizontal", float.Parse(w[1]));
                    Host.SetAxis("Vertical", float.Parse(w[2]));
                    break;
                case "jump": Host.PressKey("Jump"); break;
                // Relative to game time: at Time.time 4.0, wait 1.5 holds later commands until
                // 5.5.
                case "wait": waitUntil = Time.time + float.Parse(w[1]); break;
                case "quit": Application.Quit(); break;
                default: throw new ArgumentException("unknown command " + w[0]);
            }
        }
        catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
        {
            // ArgumentException carries this code's own messages, such as "no button Start on the
            // screen"; bad numbers and missing words print the usage line, and other exception
            // types aren't caught here.
            Console.WriteLine("error: " + (e is ArgumentException ? e.Message : "usage: show | click NAME | type NAME TEXT | set NAME VALUE | key NAME | move H V | jump | wait SECONDS | quit"));
        }
    }

    static T Find<T>(string name) where T : Component
    {
        T found = Object.FindObjectsOfType<T>().FirstOrDefault(c => c.name == name);
        if (found == null) throw new ArgumentException("no " + typeof(T).Name.ToLower() + " " + name + " on the screen");
        return found;
    }

    static void Set(string name, string value)
    {
        // Only an object holding a Slider, Dropdown or Toggle matches; with more than one, the
        // slider is set first, then the toggle, then the dropdown. A toggle takes only on or off,
        // anything else throws FormatException.
        GameObject go = Object.FindObjectsOfType<Component>().FirstOrDefault(c => c.name == name && (c is Slider || c is Dropdown || c is Toggle))?.gameObject;
        if (go == null) throw new ArgumentException("no slider, dropdown or toggle " + name + " on the screen");
        if (go.GetComponent<Slider>() is Slider slider) slider.value = float.Parse(value);
        else if (go.GetComponent<Toggle>() is Toggle toggle) toggle.isOn = value == "on" || (value == "off" ? false : throw new FormatException());
        else
        {
            Dropdown dropdown = go.GetComponent<Dropdown>();
            // An option's text is tried before a number: "set Graphics Good" gives index 3, "set
            // Graphics 5" gives 5 as no option is called 5, and text that is neither fails in
            // int.Parse.
            int option = dropdown.options.FindIndex(o => o.text == value);
            dropdown.value = option >= 0 ? option : int.Parse(value);
        }
    }

    // What a person would see: the scene, every active UI element, the world's objects and the players.
    static void Show()
    {
        Console.WriteLine("scene: " + SceneManager.GetActiveScene().name + "  screen: " + Screen.width + "x" + Screen.height + (Screen.fullScreen ? " fullscreen" : " windowed")
            + ", quality " + QualitySettings.GetQualityLevel() + ", cursor " + (Cursor.visible ? "free" : "locked") + (AudioListener.pause ? ", sound paused" : ""));
        foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects()) Print(root);
        Console.WriteLine("---");
    }

    static void Print(GameObject go)
    {
        // An inactive object hides its whole subtree, as Unity hides the children of an inactive
        // parent.
        if (!go.activeSelf) return;
        string line = Describe(go);
        if (line != null) Console.WriteLine("  " + line);
        // A player's children aren't listed on their own; the player line already reports whether
        // its meshes are hidden.
        if (!go.CompareTag("Player")) foreach (Transform child in go.transform) Print(child.gameObject);
    }

    /// <summary>
    /// The first kind that matches gives the line, so the order of checks decides how an object
    /// with several components is shown.
    /// </summary>
    static string Describe(GameObject go)
    {
        Transform parent = go.transform.parent;
        if (go.CompareTag("Player"))
        {
            PhotonView view = go.GetPhotonView();
            ThirdPersonCharacter body = go.GetComponent<ThirdPersonCharacter>();
            return "player " + view.owner?.name + (view.isMine ? " (you)" : "") + " at " + go.transform.position + " heading " + go.transform.rotation.eulerAngles.y.ToString("0")
                + (view.isMine && body.moveSpeed == 0 ? ", frozen" : "") + (go.GetComponent<ThirdPersonUserControl>().invertedControls ? ", inverted" : "")
                + (go.GetComponentsInChildren<SkinnedMeshRenderer>().Any(r => !r.enabled) ? ", hidden" : "");
        }
        if (go.GetComponent<Button>() != null) return "button " + go.name + ": \"" + go.GetComponentsInChildren<Text>().Select(t => t.text).FirstOrDefault() + "\"";
        if (go.GetComponent<InputField>() is InputField field) return "input " + go.name + ": \"" + field.text + "\"";
        if (go.GetComponent<Slider>() is Slider slider) return "slider " + go.name + ": " + slider.value.ToString("0.00");
        if (go.GetComponent<Dropdown>() is Dropdown dropdown) return "dropdown " + go.name + ": " + dropdown.options[dropdown.value].text;
        if (go.GetComponent<Toggle>() is Toggle toggle) return "toggle " + go.name + ": " + (toggle.isOn ? "on" : "off");
        // A button's or input's own Text is already part of its parent's line, so it isn't printed
        // again.
        if (go.GetComponent<Text>() is Text text && !(parent.GetComponent<Button>() != null || parent.GetComponent<InputField>() != null))
            return "text " + go.name + ": \"" + text.text + "\"";
        if (go.GetComponent<Camera>() is Camera camera && camera.enabled) return "camera " + go.name + " at " + go.transform.position;
        if (go.GetComponent<MeshRenderer>() is MeshRenderer mesh && mesh.enabled) return go.name + " at " + go.transform.position;
        if (go.GetComponent<AudioSource>() is AudioSource audio)
            return "audio " + go.name + ": " + (audio.isPlaying ? "playing " + audio.clip.name : "silent") + ", volume " + audio.volume.ToString("0.00");
        return null;
    }
}
