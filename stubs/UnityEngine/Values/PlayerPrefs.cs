// Stand-in for UnityEngine's PlayerPrefs (Unity is not here): typed int/float/string values kept in <persistentDataPath>/PlayerPrefs.json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Keeps int, float and string values in a dictionary loaded lazily from PlayerPrefs.json under
    /// Application.persistentDataPath, reloaded when that path changes, with access guarded by one
    /// lock. Each Set, DeleteKey and DeleteAll rewrites the file through a temporary file, whereas
    /// Unity writes preferences to disk only on Save or quit.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly object gate = new object();
        static Dictionary<string, object> data;
        static string folder;

        static string FilePath => Path.Combine(folder, "PlayerPrefs.json");

        static Dictionary<string, object> Data
        {
            get
            {
                string f = Application.persistentDataPath;
                if (data == null || f != folder) Load(f);
                return data;
            }
        }

        static void Load(string f)
        {
            folder = f;
            data = new Dictionary<string, object>();
            if (string.IsNullOrEmpty(f) || !File.Exists(FilePath)) return;
            JObject o;
            try { o = JObject.Parse(File.ReadAllText(FilePath)); }
            catch (Exception e) when (e is JsonException || e is IOException) { Debug.LogError("PlayerPrefs: unreadable " + FilePath + ": " + e.Message); return; }
            foreach (var p in o.Properties())
            {
                switch (p.Value.Type)
                {
                    case JTokenType.Integer: data[p.Name] = (int)(long)p.Value; break;
                    case JTokenType.Float: data[p.Name] = (float)(double)p.Value; break;
                    case JTokenType.String: data[p.Name] = (string)p.Value; break;
                }
            }
        }

        internal static void InternalReload() { lock (gate) Load(Application.persistentDataPath); }

        public static List<KeyValuePair<string, string>> InternalAll()
        {
            lock (gate)
                return Data.OrderBy(p => p.Key, StringComparer.Ordinal)
                    .Select(p => new KeyValuePair<string, string>(p.Key, Convert.ToString(p.Value, CultureInfo.InvariantCulture))).ToList();
        }

        static T Get<T>(string key, T defaultValue) { lock (gate) return Data.TryGetValue(key, out var v) && v is T t ? t : defaultValue; }
        static void Set(string key, object value) { lock (gate) { Data[key] = value ?? ""; Write(); } }

        static void Write()
        {
            if (string.IsNullOrEmpty(folder)) return;
            var o = new JObject();
            foreach (var p in data.OrderBy(p => p.Key, StringComparer.Ordinal)) o[p.Key] = JToken.FromObject(p.Value);
            Directory.CreateDirectory(folder);
            string tmp = FilePath + ".tmp";
            File.WriteAllText(tmp, o.ToString(Formatting.Indented));
            File.Move(tmp, FilePath, true);
        }

        public static int GetInt(string key) => Get(key, 0);
        public static int GetInt(string key, int defaultValue) => Get(key, defaultValue);
        public static float GetFloat(string key) => Get(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Get(key, defaultValue);
        public static string GetString(string key) => Get(key, "");
        public static string GetString(string key, string defaultValue) => Get(key, defaultValue);
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static void DeleteKey(string key) { lock (gate) { if (Data.Remove(key)) Write(); } }
        public static void DeleteAll() { lock (gate) { Data.Clear(); Write(); } }
        public static void Save() { lock (gate) { _ = Data; Write(); } }
    }
}
