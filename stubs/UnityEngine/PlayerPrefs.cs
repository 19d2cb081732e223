// Stand-in for the Unity engine (UnityEngine.PlayerPrefs): key/value store saved as JSON in persistentDataPath/PlayerPrefs.json.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store s_Store;
        static string s_File;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        // Loaded lazily, and again when GAME_DATA_DIR points somewhere else.
        static Store Data
        {
            get
            {
                string file = FilePath;
                if (s_Store == null || s_File != file)
                {
                    s_File = file;
                    s_Store = File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file)) : new Store();
                }
                return s_Store;
            }
        }

        public static void Save()
        {
            Store d = Data;
            File.WriteAllText(s_File, JsonSerializer.Serialize(d));
        }

        public static bool HasKey(string key)
        {
            Store d = Data;
            return d.ints.ContainsKey(key) || d.strings.ContainsKey(key);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int v;
            return Data.ints.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            DeleteOthers(key);
            Data.ints[key] = value;
            Save();
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string v;
            return Data.strings.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            DeleteOthers(key);
            Data.strings[key] = value;
            Save();
        }

        static void DeleteOthers(string key)
        {
            Store d = Data;
            d.ints.Remove(key);
            d.strings.Remove(key);
        }
    }
}
