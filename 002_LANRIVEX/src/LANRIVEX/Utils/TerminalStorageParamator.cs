/*
 * Static wrapper over Unity's PlayerPrefs for int, float and string settings looked up by key.
 * Every write, and also a delete, is followed by PlayerPrefs.Save, so the change is written to
 * disk right away rather than only at application quit. Each Load passes its default through to
 * PlayerPrefs, which returns it when the key is absent.
 */
using UnityEngine;

namespace LANRIVEX.Utils
{
    /// <summary>
    /// 端末に保存する設定値 (PlayerPrefs)
    /// Each Save writes the stored values out at once.
    /// </summary>
    public static class TerminalStorageParamator
    {
        public static void Save(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
            PlayerPrefs.Save();
        }

        public static void Save(string key, float value)
        {
            PlayerPrefs.SetFloat(key, value);
            PlayerPrefs.Save();
        }

        public static void Save(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
            PlayerPrefs.Save();
        }

        /// <summary>保存値を読む。保存がなければ defaultValue</summary>
        public static int Load(string key, int defaultValue)
        {
            // A stored value equal to the default looks the same as an absent key here; HasKey
            // tells them apart.
            return PlayerPrefs.GetInt(key, defaultValue);
        }

        public static float Load(string key, float defaultValue)
        {
            return PlayerPrefs.GetFloat(key, defaultValue);
        }

        public static string Load(string key, string defaultValue)
        {
            return PlayerPrefs.GetString(key, defaultValue);
        }

        public static bool HasKey(string key)
        {
            return PlayerPrefs.HasKey(key);
        }

        public static void DeleteKey(string key)
        {
            PlayerPrefs.DeleteKey(key);
            PlayerPrefs.Save();
        }
    }
}
