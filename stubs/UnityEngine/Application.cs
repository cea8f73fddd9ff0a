// Stand-in for the Unity engine: Application (platform, paths, the log event, Quit).
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
    }

    public enum SystemLanguage
    {
        English = 10,
        Japanese = 22,
        Unknown = 43,
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback cb = logMessageReceived;
            if (cb != null)
                cb(condition, stackTrace, type);
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isMobilePlatform
        {
            get { return false; }
        }

        /// <summary>
        /// Always LinuxPlayer here, whatever system runs the build, unlike Unity, which reports the
        /// real platform.
        /// </summary>
        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static SystemLanguage systemLanguage
        {
            // A fixed language here, whereas Unity reports the language the operating system is
            // set to.
            get { return SystemLanguage.Japanese; }
        }

        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static string version { get; set; } = "1.0.0";
        public static string unityVersion { get { return "5.6.0f3"; } }
        public static string productName { get { return "LANRIVEX"; } }
        public static string identifier { get { return "com.lanrivex.client"; } }
        public static string bundleIdentifier { get { return identifier; } }

        /// <summary>Where the game's Resources folder lies: LANRIVEX_RESOURCES, else "Resources" beside the build.</summary>
        public static string dataPath
        {
            get { return Environment.GetEnvironmentVariable("LANRIVEX_RESOURCES") ?? Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(dataPath, "StreamingAssets"); }
        }

        /// <summary>Where the game keeps its files (PlayerPrefs, caches): LANRIVEX_DATA, else "persistent" beside the build.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("LANRIVEX_DATA") ?? Path.Combine(AppContext.BaseDirectory, "persistent");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string temporaryCachePath
        {
            get { return Path.Combine(persistentDataPath, "cache"); }
        }

        public static bool isQuitting { get; private set; }

        public static void Quit()
        {
            isQuitting = true;
            EngineLoop.SendApplicationQuit();
        }

        /// <summary>
        /// Only logs the address; Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL " + url);
        }
    }
}
