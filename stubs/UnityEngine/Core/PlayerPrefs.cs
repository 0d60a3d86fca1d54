// Stand-in for Unity's PlayerPrefs: typed values in a JSON file in EngineHost.PrefsFolder, read lazily, written on each change.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        // Values are stored with a type prefix ("i:", "s:"), so a key read as another type gives the default, as in Unity.
        static Dictionary<string, string> data;
        static string loadedFrom;

        static string FilePath => EngineHost.PrefsFolder == null ? null : Path.Combine(EngineHost.PrefsFolder, "PlayerPrefs.json");

        static Dictionary<string, string> Data
        {
            get
            {
                var path = FilePath;
                if (data == null || path != loadedFrom)
                {
                    loadedFrom = path;
                    data = path != null && File.Exists(path)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
                        : new Dictionary<string, string>();
                }
                return data;
            }
        }

        static void Save()
        {
            var path = FilePath;
            if (path == null) return;
            Directory.CreateDirectory(EngineHost.PrefsFolder);
            // Each SetInt, SetString or successful DeleteKey rewrites the whole file at once here,
            // unlike Unity, which keeps changes in memory until PlayerPrefs.Save is called or the
            // application quits.
            File.WriteAllText(path, JsonSerializer.Serialize(data));
        }

        static bool TryGet(string key, string prefix, out string value)
        {
            value = Data.TryGetValue(key, out var v) && v.StartsWith(prefix) ? v.Substring(prefix.Length) : null;
            return value != null;
        }

        public static int GetInt(string key, int defaultValue = 0) =>
            TryGet(key, "i:", out var v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => TryGet(key, "s:", out var v) ? v : defaultValue;
        public static bool HasKey(string key) => Data.ContainsKey(key);

        public static void SetInt(string key, int value) { Data[key] = "i:" + value.ToString(CultureInfo.InvariantCulture); Save(); }
        public static void SetString(string key, string value) { Data[key] = "s:" + (value ?? ""); Save(); }
        public static void DeleteKey(string key) { if (Data.Remove(key)) Save(); }

        internal static void Reset() { data = null; loadedFrom = null; }
    }
}
