// Stand-in for the rest of the Unity API the game calls: cameras, audio, renderers, assets (Resources),
// input, cursor, screen and quality settings, Application, Debug (to stderr), PlayerPrefs (kept in
// persistentDataPath) and JsonUtility (public fields).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public static Camera main { get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.CompareTag("MainCamera")); } }
    }

    public class AudioListener : Behaviour
    {
        public static bool pause { get; set; }
    }

    public class AudioClip : Object { }
    public class Sprite : Object { }
    public class Texture2D : Object { }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true once Play runs with a clip, since no audio is played, while in
        /// Unity it turns false when the clip ends.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }

    public static class Resources
    {
        public static Object Load(string path) { return Host.assets.TryGetValue(path, out Object o) ? o : null; }
        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
        public static T[] LoadAll<T>(string path) where T : Object
        {
            return Host.assets.Where(a => a.Key.StartsWith(path + "/")).Select(a => a.Value).OfType<T>().ToArray();
        }
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        internal static readonly HashSet<string> down = new HashSet<string>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key.ToString()); }
        /// <summary>
        /// A button or axis that is not set up gives false or 0 here, while Unity throws an
        /// ArgumentException.
        /// </summary>
        public static bool GetButtonDown(string buttonName) { return down.Contains(buttonName); }
        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0; }
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; private set; }
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; fullScreen = fullscreen; }
    }

    public static class QualitySettings
    {
        static int level = 5;
        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index) { level = index; }
    }

    public static class Application
    {
        /// <summary>The data folder is the setting UNITY_DATA (default ./data), so two players on one machine keep apart.</summary>
        public static string persistentDataPath
        {
            get { return Directory.CreateDirectory(Environment.GetEnvironmentVariable("UNITY_DATA") ?? "data").FullName; }
        }
        public static void Quit() { Host.QuitRequested = true; }
        /// <summary>
        /// Only prints the link, while Unity opens it in the default browser.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("open URL: " + url); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message, Object context = null) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message, Object context = null) { Console.Error.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static bool dirty;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
                return values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static string GetString(string key) { return Values.TryGetValue(key, out string v) ? v : ""; }
        public static float GetFloat(string key) { return Values.TryGetValue(key, out string v) ? float.Parse(v, CultureInfo.InvariantCulture) : 0; }
        public static void SetString(string key, string value) { Values[key] = value; dirty = true; }
        public static void SetFloat(string key, float value) { Values[key] = value.ToString("R", CultureInfo.InvariantCulture); dirty = true; }

        // Written at the end of the frame, so the values are back at the next start.
        internal static void Flush()
        {
            if (!dirty) return;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
            dirty = false;
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions fields = new JsonSerializerOptions { IncludeFields = true };
        /// <summary>
        /// System.Text.Json also writes public properties, which Unity's JsonUtility leaves out.
        /// </summary>
        public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), fields); }
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, fields); }
    }
}
