// Stand-in for Unity's Time, Debug, Application, PlayerPrefs, Input, SceneManager and Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        public static float time;
        public static float deltaTime;
        public static float timeScale = 1;
        public static int frameCount;
    }

    public static class Debug
    {
        static void Add(string line, bool print)
        {
            lock (StandIn.Logs) StandIn.Logs.Add(line);
            if (print && StandIn.Print != null) StandIn.Print(line);
        }
        public static void Log(object message) { Add(message == null ? "Null" : message.ToString(), false); }
        public static void LogError(object message) { Add("Error: " + message, true); }
        public static void LogException(Exception e) { Add("Exception: " + e, true); }
    }

    public enum RuntimePlatform { WindowsPlayer, IPhonePlayer, Android }

    public static class Application
    {
        internal static string Folder(string sub)
        {
            string root = Environment.GetEnvironmentVariable("STANDIN_DATA");
            string p = Path.GetFullPath(Path.Combine(string.IsNullOrEmpty(root) ? "standin-data" : root, sub));
            Directory.CreateDirectory(p);
            return p;
        }
        public static string persistentDataPath { get { return Folder("persistent"); } }
        public static string temporaryCachePath { get { return Folder("cache"); } }
        public static string dataPath { get { return Folder("data"); } }
        public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }
        public static bool isEditor { get { return false; } }
        public static bool runInBackground;
        public static NetworkReachability internetReachability { get { return StandIn.Reachability; } }
        public static void OpenURL(string url)
        {
            StandIn.OpenedUrls.Add(url);
            if (StandIn.Print != null) StandIn.Print("OpenURL " + url);
        }
        public static void Quit()
        {
            StandIn.QuitRequested = true;
            if (StandIn.Print != null) StandIn.Print("Quit");
        }
    }

    public static class PlayerPrefs
    {
        internal static string loaded;
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, string> Values()
        {
            string f = FilePath;
            if (f == loaded) return values;
            loaded = f;
            values.Clear();
            if (File.Exists(f))
                foreach (string line in File.ReadAllLines(f, Encoding.UTF8))
                {
                    int i = line.IndexOf('\t');
                    if (i > 0) values[Unescape(line.Substring(0, i))] = Unescape(line.Substring(i + 1));
                }
            return values;
        }
        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r").Replace("\t", "\\t"); }
        static string Unescape(string s)
        {
            StringBuilder b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    c = s[++i];
                    c = c == 'n' ? '\n' : c == 'r' ? '\r' : c == 't' ? '\t' : c;
                }
                b.Append(c);
            }
            return b.ToString();
        }
        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> kv in Values()) lines.Add(Escape(kv.Key) + "\t" + Escape(kv.Value));
            File.WriteAllLines(FilePath, lines.ToArray(), Encoding.UTF8);
        }
        static void Set(string key, string value) { Values()[key] = value; Save(); }
        static string Get(string key) { string v; return Values().TryGetValue(key, out v) ? v : null; }

        public static bool HasKey(string key) { return Values().ContainsKey(key); }
        public static void DeleteKey(string key) { if (Values().Remove(key)) Save(); }
        public static void SetInt(string key, int value) { Set(key, value.ToString()); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { int r; string v = Get(key); return v != null && int.TryParse(v, out r) ? r : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { string v = Get(key); return v ?? defaultValue; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        static readonly bool[] held = new bool[3];
        static readonly int[] downFrame = { -1, -1, -1 };
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Touch[] touches = new Touch[0];
        static Vector3 mouse;

        static int EventFrame { get { return StandIn.InFrame ? Time.frameCount : Time.frameCount + 1; } }

        public static Vector3 mousePosition { get { return mouse; } }
        public static bool GetMouseButtonDown(int button) { return downFrame[button] == Time.frameCount; }
        public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0; }
        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }

        public static void SetMouseButton(int button, bool down)
        {
            if (held[button] == down) return;
            held[button] = down;
            if (down) downFrame[button] = EventFrame;
        }
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

        internal static void Clear()
        {
            for (int i = 0; i < 3; i++) { held[i] = false; downFrame[i] = -1; }
            axes.Clear();
            touches = new Touch[0];
            mouse = Vector3.zero;
        }
    }

    public static class Resources
    {
        public static Object Load(string path) { Object o; return StandIn.resources.TryGetValue(path, out o) && o ? o : null; }
        public static AsyncOperation UnloadUnusedAssets() { GC.Collect(); return new AsyncOperation(); }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { StandIn.LoadScene(sceneName); }
    }
}

namespace UnityEngine
{
    public class UnityException : Exception
    {
    }

    public class TextAsset : Object
    {
        readonly string m_Text;
        public TextAsset(string text) { m_Text = text ?? ""; }
        public string text { get { return m_Text; } }
    }
}
