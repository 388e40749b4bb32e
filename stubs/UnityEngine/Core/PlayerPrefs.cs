// Stand-in for UnityEngine.PlayerPrefs: key/value settings kept in <persistentDataPath>/playerprefs.txt (key TAB type TAB value lines).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_values;

        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");

        internal static void Reset() { s_values = null; }

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_values != null) return s_values;
                s_values = new Dictionary<string, object>();
                if (!File.Exists(FilePath)) return s_values;
                foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
                {
                    string[] f = line.Split(new[] { '\t' }, 3);
                    if (f.Length < 3) continue;
                    string key = Unescape(f[0]), value = Unescape(f[2]);
                    if (f[1] == "int") s_values[key] = int.Parse(value, CultureInfo.InvariantCulture);
                    else if (f[1] == "float") s_values[key] = float.Parse(value, CultureInfo.InvariantCulture);
                    else s_values[key] = value;
                }
                return s_values;
            }
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }

        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (var kv in Values)
            {
                string type = kv.Value is int ? "int" : kv.Value is float ? "float" : "string";
                string value = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : System.Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(Escape(kv.Key)).Append('\t').Append(type).Append('\t').Append(Escape(value)).Append('\n');
            }
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, sb.ToString(), new UTF8Encoding(false));
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            // Every set rewrites the whole file at once, whereas Unity keeps changes in memory
            // until Save or quit.
            Save();
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static int GetInt(string key, int defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static float GetFloat(string key)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is float ? (float)v : 0f;
        }

        public static string GetString(string key, string defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }
    }
}
