// Stands in for the Unity engine: PlayerPrefs kept as JSON in <persistentDataPath>/playerprefs.json.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        internal static Dictionary<string, object> prefs;
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");
        static Dictionary<string, object> Prefs => prefs ??= File.Exists(FilePath)
            ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) : new Dictionary<string, object>();

        public static void SetInt(string key, int value) => Prefs[key] = (long)value;
        public static void SetFloat(string key, float value) => Prefs[key] = (double)value;
        public static void SetString(string key, string value) => Prefs[key] = value;
        public static float GetFloat(string key, float defaultValue) => Prefs.TryGetValue(key, out var v) && v is double d ? (float)d : defaultValue;
        public static string GetString(string key) => Prefs.TryGetValue(key, out var v) && v is string s ? s : "";
        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static void DeleteKey(string key) => Prefs.Remove(key);
        /// <summary>
        /// In this stub the prefs reach the file only when Save is called; Unity also writes them
        /// by itself when the application quits.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Prefs, Formatting.Indented));
        }
    }
}
