// Stand-in for UnityEngine.PlayerPrefs (Unity engine): key/value store kept as JSON in Settings.DataFolder.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        // Values are stored with a type prefix: "i:" or "s:".
        private static Dictionary<string, string> values;
        private static string loadedFrom;

        private static string FilePath => Path.Combine(UnityStandIn.Settings.DataFolder, "PlayerPrefs.json");

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(loadedFrom)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(loadedFrom))
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        private static string Get(string key, string prefix) =>
            Values.TryGetValue(key, out string v) && v.StartsWith(prefix) ? v.Substring(2) : null;

        private static void Set(string key, string value)
        {
            Values[key] = value;
            // Every change is written to the file at once here; Unity holds changes in memory
            // until Save is called or the application quits normally.
            Save();
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => Get(key, "i:") is string v ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Get(key, "s:") ?? defaultValue;
        public static void SetInt(string key, int value) => Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, "s:" + value);

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key))
            {
                Save();
            }
        }

        public static void Save()
        {
            Dictionary<string, string> v = Values;
            Directory.CreateDirectory(UnityStandIn.Settings.DataFolder);
            File.WriteAllText(loadedFrom, JsonSerializer.Serialize(v));
        }
    }
}
