// Part of the stand-in for the Unity engine (UnityEngine.PlayerPrefs): a string table kept in a file in persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public sealed class PlayerPrefs
    {
        // null until read from the file.
        static Dictionary<string, string> s_values;

        // The table as a JSON object of strings.
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static string GetString(string key)
        {
            string v;
            return Values.TryGetValue(key, out v) ? v : "";
        }

        public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }

        public static int GetInt(string key, int defaultValue)
        {
            string v;
            int i;
            return Values.TryGetValue(key, out v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? i : defaultValue;
        }

        internal static void ClearCache() { s_values = null; }

        // Every change is written to the file at once, so nothing is lost when the host stops.
        static void Set(string key, string value)
        {
            Values[key] = value;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(s_values));
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (s_values == null)
                {
                    string path = FilePath;
                    s_values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
                }
                return s_values;
            }
        }
    }
}
