// Stand-in for UnityEngine.PlayerPrefs: keys kept in a file in Application.persistentDataPath, so they survive a restart.
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.xml"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                    {
                        XmlDocument doc = new XmlDocument();
                        doc.Load(FilePath);
                        foreach (XmlElement e in doc.DocumentElement.ChildNodes)
                            values[e.GetAttribute("key")] = e.InnerText;
                    }
                }
                return values;
            }
        }

        internal static void Reload() { values = null; }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        }
        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out string v) ? v : defaultValue;
        }
        /// <summary>
        /// Each set writes the file at once. Unity keeps changes in memory until Save or quit.
        /// </summary>
        public static void SetInt(string key, int value) { Values[key] = value.ToString(); Save(); }
        public static void SetString(string key, string value) { Values[key] = value; Save(); }

        public static void Save()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("PlayerPrefs");
            doc.AppendChild(root);
            foreach (var kv in Values)
            {
                XmlElement e = doc.CreateElement("Pref");
                e.SetAttribute("key", kv.Key);
                e.InnerText = kv.Value;
                root.AppendChild(e);
            }
            doc.Save(FilePath);
        }
    }
}
