using System;
using System.IO;
using System.Xml.Serialization;
using GalroLio.CorpServices.Activation;

namespace GalroLio.Common
{
    /// <summary>
    /// The product's stored licence data: one XML file in the product's common data folder, shared
    /// by every user of the machine.
    /// </summary>
    public class RaLicenseSettings : ILicenseSettings
    {
        private static RaLicenseSettings m_instance;

        public static string Folder
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "LorvaTia"); }
        }

        private static string FilePath
        {
            get { return Path.Combine(Folder, "license.settings"); }
        }

        public static RaLicenseSettings Instance
        {
            get { return m_instance ?? (m_instance = Load()); }
        }

        public string UserEmail { get; set; }
        public string ActivateKey { get; set; }
        public string UserName { get; set; }
        public string RegisterKey { get; set; }
        public string TrialActivationCode { get; set; }
        public bool ContinueWithFree { get; set; }

        private static RaLicenseSettings Load()
        {
            if (!File.Exists(FilePath))
                return new RaLicenseSettings();
            using (var stream = File.OpenRead(FilePath))
                return (RaLicenseSettings)new XmlSerializer(typeof(RaLicenseSettings)).Deserialize(stream);
        }

        public void Save()
        {
            Directory.CreateDirectory(Folder);
            using (var stream = File.Create(FilePath))
                new XmlSerializer(typeof(RaLicenseSettings)).Serialize(stream, this);
        }
    }
}
