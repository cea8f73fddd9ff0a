// Stand-in for the Unity engine: the device (Screen, SystemInfo, Handheld, SleepTimeout), Random and
// PlayerPrefs, kept in a file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    /// <summary>A portrait phone screen of 720 by 1280 pixels.</summary>
    public static class Screen
    {
        public static int width { get; private set; } = 720;
        public static int height { get; private set; } = 1280;
        public static float dpi { get { return 320f; } }
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        /// <summary>
        /// The new width and height take effect at once, and fullscreen is ignored. Unity applies a
        /// resolution switch only when the current frame is finished, and reports the real screen's
        /// values and dpi.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class SystemInfo
    {
        public static string deviceModel
        {
            // Gives the host machine's name, unlike Unity, which gives the device model.
            get { return Environment.MachineName; }
        }

        public static string operatingSystem
        {
            get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; }
        }

        public static bool supportsImageEffects
        {
            get { return true; }
        }

        public static int systemMemorySize
        {
            get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
        }
    }

    public enum AndroidActivityIndicatorStyle
    {
        DontShow = -1,
        Large = 0,
        InversedLarge = 1,
        Small = 2,
        InversedSmall = 3,
    }

    /// <summary>Keeps whether the activity indicator shows, and its style.</summary>
    public static class Handheld
    {
        public static bool activityIndicatorShown { get; private set; }
        public static AndroidActivityIndicatorStyle activityIndicatorStyle { get; private set; } = AndroidActivityIndicatorStyle.DontShow;

        public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style)
        {
            activityIndicatorStyle = style;
        }

        public static void StartActivityIndicator()
        {
            activityIndicatorShown = activityIndicatorStyle != AndroidActivityIndicatorStyle.DontShow;
        }

        public static void StopActivityIndicator()
        {
            activityIndicatorShown = false;
        }

        /// <summary>
        /// Does nothing here, while Unity makes a handheld device vibrate.
        /// </summary>
        public static void Vibrate()
        {
        }
    }

    public static class Random
    {
        static System.Random s_random = new System.Random();

        public static void InitState(int seed)
        {
            s_random = new System.Random(seed);
        }

        /// <summary>A number from 0 to 1, both included.</summary>
        public static float value
        {
            // NextDouble is always below 1, so this never gives 1 and Range(float) never gives
            // max. Unity includes both ends in each.
            get { return (float)s_random.NextDouble(); }
        }

        /// <summary>A float from min to max, both included.</summary>
        public static float Range(float min, float max)
        {
            return min + (float)s_random.NextDouble() * (max - min);
        }

        /// <summary>An int from min included to max excluded (min when max is not above it).</summary>
        public static int Range(int min, int max)
        {
            return max <= min ? min : s_random.Next(min, max);
        }
    }

    /// <summary>Preferences kept in "PlayerPrefs.json" under Application.persistentDataPath, written at
    /// each change and on Save().</summary>
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        static Store s_store;
        static string s_file;

        static Store Prefs
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (s_store == null || s_file != file)
                {
                    s_file = file;
                    s_store = File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file)) : new Store();
                }
                return s_store;
            }
        }

        /// <summary>
        /// Each Set and Delete writes the file at once. Unity keeps changes in memory until Save is
        /// called or the application quits.
        /// </summary>
        public static void SetInt(string key, int value) { Remove(key); Prefs.Ints[key] = value; Save(); }
        public static void SetFloat(string key, float value) { Remove(key); Prefs.Floats[key] = value; Save(); }
        public static void SetString(string key, string value) { Remove(key); Prefs.Strings[key] = value ?? ""; Save(); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static string GetString(string key) { return GetString(key, ""); }

        public static int GetInt(string key, int defaultValue)
        {
            int v;
            return Prefs.Ints.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            float v;
            return Prefs.Floats.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static string GetString(string key, string defaultValue)
        {
            string v;
            return Prefs.Strings.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static bool HasKey(string key)
        {
            return Prefs.Ints.ContainsKey(key) || Prefs.Floats.ContainsKey(key) || Prefs.Strings.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            Prefs.Ints.Clear();
            Prefs.Floats.Clear();
            Prefs.Strings.Clear();
            Save();
        }

        public static void Save()
        {
            Store prefs = Prefs;
            File.WriteAllText(s_file, JsonSerializer.Serialize(prefs));
        }

        static void Remove(string key)
        {
            Prefs.Ints.Remove(key);
            Prefs.Floats.Remove(key);
            Prefs.Strings.Remove(key);
        }
    }
}
