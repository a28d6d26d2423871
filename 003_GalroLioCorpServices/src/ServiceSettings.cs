using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace GalroLio.CorpServices
{
    /// <summary>
    /// The program's appSettings, read from its config file itself: under Mono the first web-service
    /// proxy puts System.Web's configuration system in place, after which
    /// ConfigurationManager.AppSettings no longer shows the program's own settings.
    /// </summary>
    public static class ServiceSettings
    {
        private static Dictionary<string, string> m_settings;

        /// <summary>The setting's value, or defaultValue when the config file does not name it.</summary>
        public static string Get(string key, string defaultValue)
        {
            if (m_settings == null)
            {
                var file = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
                m_settings = !File.Exists(file)
                    ? new Dictionary<string, string>()
                    : XDocument.Load(file).Descendants("appSettings").Elements("add")
                        .GroupBy(e => (string)e.Attribute("key")).ToDictionary(g => g.Key, g => (string)g.Last().Attribute("value"));
            }
            string value;
            return m_settings.TryGetValue(key, out value) ? value : defaultValue;
        }
    }
}
