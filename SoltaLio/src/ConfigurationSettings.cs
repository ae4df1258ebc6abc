/*
 * Persisted string settings of the bridge, such as the ForcePIA4 flag and the PIA4 window
 * positions. They are kept as appSettings entries in ips-settings.xml under the local application
 * data folder, the same file that Proxy/ProxyStorage reads. A missing file is an empty set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using log4net;

namespace SoltaLio
{
    public class ConfigurationSettings
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// How many times PIA4KESController looks for the target window when no count is stored.
        /// </summary>
        private const int DEFAULT_TARGET_WIN_SEARCH_COUNT = 4;

        private Dictionary<string, string> settings = new Dictionary<string, string>();

        /// <summary>
        /// %LOCALAPPDATA%\Dortatro Business Solutions\ips-settings.xml
        /// </summary>
        public static string getSettingsPath()
        {
            return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Dortatro Business Solutions"), "ips-settings.xml");
        }

        /// <summary>
        /// Replaces the settings with those of the file; a missing file leaves the set empty.
        /// </summary>
        public void Load()
        {
            log.Debug("<<< Load Method >>> enter");
            settings.Clear();
            string path = getSettingsPath();
            if (File.Exists(path))
            {
                XmlDocument document = new XmlDocument();
                document.Load(path);
                foreach (XmlElement add in document.SelectNodes("/configuration/appSettings/add"))
                {
                    settings[add.GetAttribute("key")] = add.GetAttribute("value");
                }
            }
            log.Debug("<<< Load Method >>> exit");
        }

        /// <summary>
        /// Writes every setting to the file, creating its folder when needed.
        /// </summary>
        public void Save()
        {
            log.Debug("<<< Save Method >>> enter");
            string path = getSettingsPath();
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            XmlDocument document = new XmlDocument();
            XmlElement appSettings = document.CreateElement("appSettings");
            document.AppendChild(document.CreateElement("configuration")).AppendChild(appSettings);
            lock (settings)
            {
                foreach (KeyValuePair<string, string> setting in settings)
                {
                    XmlElement add = document.CreateElement("add");
                    add.SetAttribute("key", setting.Key);
                    add.SetAttribute("value", setting.Value);
                    appSettings.AppendChild(add);
                }
            }
            document.Save(path);
            log.Debug("<<< Save Method >>> exit");
        }

        public bool ContainsKey(string key)
        {
            return settings.ContainsKey(key);
        }

        /// <summary>
        /// A missing key reads as null.
        /// </summary>
        public string this[string key]
        {
            get
            {
                string value;
                settings.TryGetValue(key, out value);
                return value;
            }
            set
            {
                lock (settings)
                {
                    settings[key] = value;
                }
            }
        }

        /// <summary>
        /// The stored TargetWinSearchCount, or 4 when none is stored.
        /// </summary>
        public int TargetWinSearchCount
        {
            get
            {
                int count;
                return int.TryParse(this["TargetWinSearchCount"], out count) ? count : DEFAULT_TARGET_WIN_SEARCH_COUNT;
            }
        }
    }
}
