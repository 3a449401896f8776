// Stand-in for Unity's PlayerPrefs: the keys persist to a JSON file whose path the start takes from
// a setting (tests use a temporary one).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public class PlayerPrefs
    {
        private class Store
        {
            public Dictionary<string, int> Int { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> String { get; set; } = new Dictionary<string, string>();
        }

        private static Store store = new Store();
        private static string path;

        /// <summary>Reads the keys kept in the file, if there is one, and saves every later change to it.</summary>
        public static void Load(string file)
        {
            path = file;
            store = File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file)) : new Store();
        }

        public static bool HasKey(string key)
        {
            return store.Int.ContainsKey(key) || store.String.ContainsKey(key);
        }

        /// <summary>A key missing, or kept as the other type, reads as "" or 0, as in Unity.</summary>
        public static string GetString(string key)
        {
            return store.String.TryGetValue(key, out string value) ? value : string.Empty;
        }

        public static int GetInt(string key)
        {
            return store.Int.TryGetValue(key, out int value) ? value : 0;
        }

        public static void SetString(string key, string value)
        {
            store.Int.Remove(key);
            store.String[key] = value;
            Save();
        }

        public static void SetInt(string key, int value)
        {
            store.String.Remove(key);
            store.Int[key] = value;
            Save();
        }

        private static void Save()
        {
            if (path != null)
            {
                File.WriteAllText(path, JsonSerializer.Serialize(store));
            }
        }
    }
}
