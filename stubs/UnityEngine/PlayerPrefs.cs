// Stand-in for the Unity engine: PlayerPrefs, kept in the file Engine.PrefsFile names (written by Save).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        internal static string sFile;
        private static readonly Dictionary<string, object> sValues = new Dictionary<string, object>();

        public static void SetInt(string key, int value)
        {
            sValues[key] = value;
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            object v;
            return sValues.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            sValues[key] = value;
        }

        public static string GetString(string key)
        {
            return GetString(key, string.Empty);
        }

        public static string GetString(string key, string defaultValue)
        {
            object v;
            return sValues.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static bool HasKey(string key)
        {
            return sValues.ContainsKey(key);
        }

        public static void DeleteAll()
        {
            sValues.Clear();
        }

        // One line a key: type (i, s), key, value, tab-separated, with \\, \t, \n escaped.
        public static void Save()
        {
            if (string.IsNullOrEmpty(sFile)) return;
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> pair in sValues)
            {
                string type = pair.Value is int ? "i" : "s";
                string value = pair.Value is int ? ((int)pair.Value).ToString(CultureInfo.InvariantCulture) : (string)pair.Value;
                sb.Append(type).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(value)).Append('\n');
            }
            string dir = Path.GetDirectoryName(Path.GetFullPath(sFile));
            if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
            File.WriteAllText(sFile, sb.ToString());
        }

        internal static void Read()
        {
            sValues.Clear();
            if (string.IsNullOrEmpty(sFile) || !File.Exists(sFile)) return;
            foreach (string line in File.ReadAllLines(sFile))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3) continue;
                string key = Unescape(parts[1]);
                string value = Unescape(parts[2]);
                if (parts[0] == "i") sValues[key] = int.Parse(value, CultureInfo.InvariantCulture);
                else sValues[key] = value;
            }
        }

        private static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        private static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }
    }
}
