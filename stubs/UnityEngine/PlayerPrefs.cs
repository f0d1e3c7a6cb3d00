// Stand-in for Unity's PlayerPrefs: int, float and string values by key, kept in the file
// PlayerPrefs.txt under Application.persistentDataPath (one "type key value" line per key,
// escaped), written on every change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static partial class PlayerPrefs
    {
        static Dictionary<string, object> s_Values;
        static string s_LoadedFrom;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                string path = FilePath;
                // Reloads from the file when Application.persistentDataPath points somewhere new.
                // Unity instead keeps these values in its platform storage (the registry on
                // Windows, a plist on macOS) and not in this text file.
                if (s_Values == null || s_LoadedFrom != path)
                {
                    s_Values = new Dictionary<string, object>();
                    s_LoadedFrom = path;
                    if (File.Exists(path))
                    {
                        foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
                        {
                            string[] parts = line.Split(' ');
                            if (parts.Length != 3)
                            {
                                continue;
                            }
                            string key = Uri.UnescapeDataString(parts[1]);
                            string text = Uri.UnescapeDataString(parts[2]);
                            switch (parts[0])
                            {
                                case "int": s_Values[key] = int.Parse(text, CultureInfo.InvariantCulture); break;
                                case "float": s_Values[key] = float.Parse(text, CultureInfo.InvariantCulture); break;
                                default: s_Values[key] = text; break;
                            }
                        }
                    }
                }
                return s_Values;
            }
        }

        static T Get<T>(string key, T defaultValue)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            // Each set rewrites the whole file at once. Unity writes its values to disk only on
            // Save or when the application quits.
            Save();
        }

        public static int GetInt(string key) { return Get(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static float GetFloat(string key) { return Get(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
        public static string GetString(string key) { return Get(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void Save()
        {
            if (s_Values == null)
            {
                return;
            }
            StringBuilder text = new StringBuilder();
            foreach (KeyValuePair<string, object> pair in s_Values)
            {
                string type = pair.Value is int ? "int" : pair.Value is float ? "float" : "string";
                string value = pair.Value is float ? ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
                text.Append(type).Append(' ').Append(Uri.EscapeDataString(pair.Key)).Append(' ').Append(Uri.EscapeDataString(value)).Append('\n');
            }
            Directory.CreateDirectory(Path.GetDirectoryName(s_LoadedFrom));
            File.WriteAllText(s_LoadedFrom, text.ToString(), Encoding.UTF8);
        }
    }
}
