// Stand-in for UnityEngine.PlayerPrefs (Unity engine): int, float and string values in memory, saved to a JSON file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }
        static Store store;
        static string storeFile;

        // The folder comes from UNITY_PLAYERPREFS_PATH (default under the user's folder); a change of folder reloads.
        static Store Data
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS_PATH");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".unity-standin", "prefs");
                string file = Path.Combine(dir, "playerprefs.json");
                if (store == null || file != storeFile)
                {
                    storeFile = file;
                    store = File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file)) : new Store();
                }
                return store;
            }
        }

        static void Set<T>(Dictionary<string, T> into, string key, T value)
        {
            Store d = Data;
            d.Ints.Remove(key); d.Floats.Remove(key); d.Strings.Remove(key);
            into[key] = value;
            // Each set, like each delete below, writes the whole file at once; Unity keeps changes
            // in memory until Save is called or the application quits.
            Save();
        }
        public static void SetInt(string key, int value) { Set(Data.Ints, key, value); }
        public static void SetFloat(string key, float value) { Set(Data.Floats, key, value); }
        public static void SetString(string key, string value) { Set(Data.Strings, key, value); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Data.Ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Data.Floats.TryGetValue(key, out float v) ? v : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Data.Strings.TryGetValue(key, out string v) ? v : defaultValue; }
        public static bool HasKey(string key) { Store d = Data; return d.Ints.ContainsKey(key) || d.Floats.ContainsKey(key) || d.Strings.ContainsKey(key); }
        public static void DeleteKey(string key) { Store d = Data; d.Ints.Remove(key); d.Floats.Remove(key); d.Strings.Remove(key); Save(); }
        public static void DeleteAll() { Data.Ints.Clear(); store.Floats.Clear(); store.Strings.Clear(); Save(); }

        public static void Save()
        {
            Store d = Data;
            Directory.CreateDirectory(Path.GetDirectoryName(storeFile));
            File.WriteAllText(storeFile, JsonSerializer.Serialize(d));
        }
    }
}
