/*
 * Stand-in for Unity's PlayerPrefs: string values kept in memory and written by Save to
 * PlayerPrefs.json in the current directory, which the next start of the player reads.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.json";

        private static Dictionary<string, string> values;

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(FileName)
                        ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FileName))
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static string GetString(string key)
        {
            return Values.TryGetValue(key, out string value) ? value : "";
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
        }

        public static void DeleteAll()
        {
            Values.Clear();
        }

        public static void Save()
        {
            // Only this call writes the file, whereas Unity also saves prefs to disk when the
            // application quits.
            File.WriteAllText(FileName, JsonConvert.SerializeObject(Values));
        }

        internal static void Reload()
        {
            values = null;
        }
    }
}
