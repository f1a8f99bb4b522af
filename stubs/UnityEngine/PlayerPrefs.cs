// Stand-in for the Unity engine (UnityEngine.PlayerPrefs): kept in a JSON file under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> _prefs;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        private static Dictionary<string, object> Prefs
        {
            get
            {
                if (_prefs == null)
                {
                    string path = FilePath;
                    _prefs = File.Exists(path)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(path))
                        : new Dictionary<string, object>();
                }
                return _prefs;
            }
        }

        /// <summary>
        /// Unity's PlayerPrefs has no such method. Here it drops the cached dictionary, so changes
        /// not yet written by Save are lost, and the next access reads PlayerPrefs.json again.
        /// </summary>
        internal static void Reload()
        {
            _prefs = null;
        }

        public static bool HasKey(string key)
        {
            return Prefs.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Prefs.Remove(key);
        }

        public static void DeleteAll()
        {
            Prefs.Clear();
        }

        public static void SetString(string key, string value)
        {
            Prefs[key] = value;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            object value;
            return Prefs.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Prefs[key] = (long)value;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            object value;
            return Prefs.TryGetValue(key, out value) && value is long ? (int)(long)value : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Prefs[key] = (double)value;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            object value;
            return Prefs.TryGetValue(key, out value) && value is double ? (float)(double)value : defaultValue;
        }

        /// <summary>Writes the prefs to disk, as Unity does on Save and on quit.</summary>
        public static void Save()
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Prefs));
        }
    }
}
