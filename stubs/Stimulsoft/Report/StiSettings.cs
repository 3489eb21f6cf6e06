// Stand-in for Stimulsoft's StiSettings (Stimulsoft.Report), not served: the designer's user settings,
// values by section and key, kept in an XML file under the user's application data folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Stimulsoft.Report
{
    public static class StiSettings
    {
        private static readonly Dictionary<string, Dictionary<string, string>> sections =
            new Dictionary<string, Dictionary<string, string>>();

        private static readonly object sync = new object();

        /// <summary>
        /// The settings file.
        /// </summary>
        private static string FileName
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    "Stimulsoft", "StiSettings.xml");
            }
        }

        /// <summary>
        /// Reads the file again; without a file (or with an unreadable one) no value is set.
        /// </summary>
        public static void Load()
        {
            lock (sync)
            {
                sections.Clear();
                try
                {
                    if (!File.Exists(FileName)) return;
                    var doc = XDocument.Load(FileName);
                    foreach (var section in doc.Root.Elements("Section"))
                    {
                        var values = GetSection((string)section.Attribute("Name"));
                        foreach (var value in section.Elements("Value"))
                            values[(string)value.Attribute("Key")] = value.Value;
                    }
                }
                catch (Exception)
                {
                    sections.Clear();
                }
            }
        }

        public static void Save()
        {
            lock (sync)
            {
                var doc = new XDocument(new XElement("Settings",
                    sections.Select(s => new XElement("Section", new XAttribute("Name", s.Key),
                        s.Value.Select(v => new XElement("Value", new XAttribute("Key", v.Key), v.Value))))));
                Directory.CreateDirectory(Path.GetDirectoryName(FileName));
                doc.Save(FileName);
            }
        }

        public static bool GetBool(string section, string key, bool defaultValue)
        {
            lock (sync)
            {
                string text;
                bool value;
                if (GetSection(section).TryGetValue(key ?? string.Empty, out text) && bool.TryParse(text, out value))
                    return value;
                return defaultValue;
            }
        }

        public static void Set(string section, string key, object value)
        {
            lock (sync)
            {
                GetSection(section)[key ?? string.Empty] = Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

        private static Dictionary<string, string> GetSection(string name)
        {
            Dictionary<string, string> values;
            if (!sections.TryGetValue(name ?? string.Empty, out values))
            {
                values = new Dictionary<string, string>();
                sections[name ?? string.Empty] = values;
            }
            return values;
        }
    }
}
