// Part of the stand-in for the Unity engine (UnityEngine.PlayerPrefs): a string table kept in a file in persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public sealed class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";

        // null until read from the file.
        static Dictionary<string, string> s_values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, FileName); } }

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
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> kv in Values)
            {
                sb.Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value)).Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString(), new UTF8Encoding(false));
        }

        // One line per key: key, a tab, the value; backslash, tab and line breaks escaped.
        static Dictionary<string, string> Values
        {
            get
            {
                if (s_values != null) return s_values;
                s_values = new Dictionary<string, string>();
                string path = FilePath;
                if (File.Exists(path))
                {
                    foreach (string line in File.ReadAllText(path, Encoding.UTF8).Split('\n'))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab < 0) continue;
                        s_values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                    }
                }
                return s_values;
            }
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c != '\\' || i + 1 >= s.Length) { sb.Append(c); continue; }
                char e = s[++i];
                if (e == 't') sb.Append('\t');
                else if (e == 'n') sb.Append('\n');
                else if (e == 'r') sb.Append('\r');
                else sb.Append(e);
            }
            return sb.ToString();
        }
    }
}
