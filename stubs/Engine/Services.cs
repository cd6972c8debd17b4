// Stand-in for UnityEngine's services: Time, Input, Debug, Application, PlayerPrefs, Resources,
// scenes, analytics and the serialization attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    public static class Time
    {
        static float now, delta;
        static int frames;
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;
        public static float time { get { return now; } }
        public static float deltaTime { get { return delta; } }
        public static int frameCount { get { return frames; } }
        internal static void Advance()
        {
            delta = fixedDeltaTime * timeScale;
            now += delta;
            ++frames;
        }
        internal static void Reset() { now = 0f; delta = 0f; frames = 0; timeScale = 1f; }
    }

    public enum KeyCode { None, Escape, Space, Return, Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9 }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        /// <summary>True in the frame in which the host pressed the key.</summary>
        public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }
    }

    public static class Debug
    {
        public static void Log(object message) { EngineHost.Output.WriteLine(message); }
        public static void LogError(object message) { EngineHost.Output.WriteLine("Error: " + message); }
    }

    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer, WindowsPlayer }

    public static class Application
    {
        static string dataPath;
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        /// <summary>$GAME_DATA_PATH, or a folder under the user's local application data.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    dataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                    if (string.IsNullOrEmpty(dataPath))
                        dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SquadGestures");
                    Directory.CreateDirectory(dataPath);
                }
                return dataPath;
            }
        }
        internal static void ForgetDataPath() { dataPath = null; }
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
        public static void Quit() { EngineHost.QuitRequested = true; }
    }

    /// <summary>Kept in PlayerPrefs.txt under persistentDataPath, written on every change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }
        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = new Dictionary<string, string>();
                    if (File.Exists(loadedFrom))
                        foreach (string line in File.ReadAllLines(loadedFrom))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0) values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                        }
                }
                return values;
            }
        }
        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; ++i)
            {
                if (s[i] == '\\' && i + 1 < s.Length) { ++i; sb.Append(s[i] == 't' ? '\t' : s[i] == 'n' ? '\n' : s[i]); }
                else sb.Append(s[i]);
            }
            return sb.ToString();
        }
        static void Set(string key, string value)
        {
            Values[key] = value;
            File.WriteAllLines(FilePath, Values.Select(kv => Escape(kv.Key) + "\t" + Escape(kv.Value)));
        }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue = 0)
        {
            string v; int i;
            return Values.TryGetValue(key, out v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? i : defaultValue;
        }
        public static string GetString(string key, string defaultValue = "")
        {
            string v;
            return Values.TryGetValue(key, out v) ? v : defaultValue;
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset(byte[] data) { this.data = data; }
        public byte[] bytes { get { return data; } }
        public string text { get { return Encoding.UTF8.GetString(data); } }
    }

    public class Sprite : Object { }

    /// <summary>Reads the Resources folder copied beside the program.</summary>
    public static class Resources
    {
        static readonly string[] images = { ".png", ".jpg", ".jpeg", ".tga", ".psd" };

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type)
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            foreach (string file in Directory.GetFiles(dir, Path.GetFileName(full) + ".*"))
            {
                bool image = images.Contains(Path.GetExtension(file).ToLowerInvariant());
                Object asset = image ? (Object)new Sprite() : new TextAsset(File.ReadAllBytes(file));
                asset.name = Path.GetFileNameWithoutExtension(file);
                if (type.IsInstanceOfType(asset)) return asset;
            }
            return null;
        }
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Takes effect at the end of the frame, as in Unity.</summary>
        public static void LoadScene(string sceneName) { Runtime.pendingScene = sceneName; }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName)
        {
            Debug.Log("Analytics.CustomEvent " + customEventName);
            return AnalyticsResult.Ok;
        }
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Debug.Log("Analytics.CustomEvent " + customEventName + " {" +
                string.Join(", ", (eventData ?? new Dictionary<string, object>()).Select(kv => kv.Key + "=" + kv.Value)) + "}");
            return AnalyticsResult.Ok;
        }
    }
}
