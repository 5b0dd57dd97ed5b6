// Stand-in for the Unity engine: Time (a fixed step per frame), Debug (prints to stdout),
// Application (persistentDataPath is a real folder the host or a test sets), SystemInfo, Screen and
// PlayerPrefs (stored in memory and in a file under persistentDataPath).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
    public enum SystemLanguage { Chinese = 6, English = 10, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }
    public enum DeviceType { Unknown, Handheld, Console, Desktop }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Time
    {
        /// <summary>Game time added by each frame.</summary>
        public static float step = 1f / 30f;
        static readonly System.Diagnostics.Stopwatch s_Clock = System.Diagnostics.Stopwatch.StartNew();
        public static float time { get; private set; }
        /// <summary>
        /// Unlike Unity, deltaTime is not measured frame time but the fixed step times timeScale.
        /// With step 1/30 and timeScale 0.5, each frame adds about 0.0167 s.
        /// </summary>
        public static float deltaTime { get { return step * timeScale; } }
        public static float unscaledDeltaTime { get { return step; } }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup { get { return (float)s_Clock.Elapsed.TotalSeconds; } }
        /// <summary>
        /// Returns the scaled game time, unlike Unity, where unscaledTime ignores timeScale.
        /// </summary>
        public static float unscaledTime { get { return time; } }
        internal static void Advance() { frameCount++; time += deltaTime; }
        internal static void Reset() { time = 0; frameCount = 0; timeScale = 1f; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
    }

    public static class Application
    {
        static string s_DataPath = Path.Combine(Path.GetTempPath(), "prinovio-data");
        /// <summary>A real folder; the host (--data) or a test sets it.</summary>
        public static string persistentDataPath
        {
            // Unity's persistentDataPath is read-only. Here the getter creates the folder, and the
            // setter drops the cached PlayerPrefs so they are read again from the new folder.
            get { Directory.CreateDirectory(s_DataPath); return s_DataPath; }
            set { s_DataPath = value; PlayerPrefs.Reload(); }
        }
        public static string dataPath { get { return AppContext.BaseDirectory; } }
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        /// <summary>
        /// Stored only; the frame loop never reads it.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;
        public static string version { get; set; } = "1.0";
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>Set when the app asked to quit (the host stops then).</summary>
        public static bool quitRequested { get; internal set; }
        /// <summary>
        /// Only sets the flag; Unity ends the player here.
        /// </summary>
        public static void Quit() { quitRequested = true; Debug.Log("Application.Quit"); }
        /// <summary>URLs the app asked the system to open (browser, phone, mail).</summary>
        public static readonly List<string> openedUrls = new List<string>();
        /// <summary>
        /// Only recorded and logged; nothing is opened, unlike Unity.
        /// </summary>
        public static void OpenURL(string url) { openedUrls.Add(url); Debug.Log("OpenURL " + url); }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return "stand-in-" + Environment.MachineName.ToLowerInvariant(); } }
        public static string deviceModel { get { return "Stand-in device"; } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static DeviceType deviceType { get { return DeviceType.Handheld; } }
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static int graphicsDeviceID { get { return 0; } }
        public static string graphicsDeviceName { get { return "None"; } }
        public static string graphicsDeviceType { get { return "Null"; } }
        public static string graphicsDeviceVendor { get { return "None"; } }
        public static int graphicsDeviceVendorID { get { return 0; } }
        public static string graphicsDeviceVersion { get { return "None"; } }
        public static int graphicsMemorySize { get { return 0; } }
        public static bool graphicsMultiThreaded { get { return false; } }
        public static int supportedRenderTargetCount { get { return 1; } }
    }

    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
    }
    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = 3 }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_Values;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }
        static Dictionary<string, string> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        int i = line.IndexOf('=');
                        if (i > 0) s_Values[Uri.UnescapeDataString(line.Substring(0, i))] = Uri.UnescapeDataString(line.Substring(i + 1));
                    }
                return s_Values;
            }
        }
        internal static void Reload() { s_Values = null; }
        public static void Save()
        {
            var lines = new List<string>();
            foreach (var kv in Values) lines.Add(Uri.EscapeDataString(kv.Key) + "=" + Uri.EscapeDataString(kv.Value));
            File.WriteAllLines(FilePath, lines);
        }
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out string v) ? v : defaultValue; }
        /// <summary>
        /// Each SetString and DeleteKey rewrites the whole file at once. Unity writes PlayerPrefs
        /// to disk only on Save or when the player quits.
        /// </summary>
        public static void SetString(string key, string value) { Values[key] = value ?? ""; Save(); }
    }
}
