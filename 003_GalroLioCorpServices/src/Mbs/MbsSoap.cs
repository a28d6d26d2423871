/*
 * Plain property-bag types that make up a registration message: RegisterMsg carries machine, build
 * and profile details and nests ProfileDataMsg entries, a VmIdentity, an RaInfo and antivirus
 * records.
 */
using System.Xml.Serialization;
using System;
using System.Reflection;
using System.Web.Services.Protocols;
using System.ComponentModel;
using System.Web.Services;
using GalroLio.CommonHelpers.SystemInfo;
using GalroLio.WinApi;
using static GalroLio.WinApi.VMDetector;

namespace GalroLio.CorpServices.Mbs
{
    /// <remarks />
    [Obfuscation]
    public class RegisterMsg
    {
        public Guid providerId { get; set; }

        public string hardwareId { get; set; }
        public string applicationID { get; set; }
        public string ComputerName { get; set; }
        public string BuildType { get; set; }
        public string BackupBuildVersion { get; set; }
        public bool CommonUserMode { get; set; }
        /// <summary>
        /// One entry per profile, pairing a user login with a profile name; stays null unless a
        /// caller fills it.
        /// </summary>
        public ProfileDataMsg[] ProfilesSettings { get; set; }
		public string Description { get; set; }
		public string[] SupportedRemoteProtocols { get; set; }

        public InstanceEnum InstanceType { get; set; }

        public VmIdentity VmIdentity { get; set; }

        public RaInfo RaInfo { get; set; }

        public WmiAntivirusInfo[] AntivirusesInfo { get; set; }

		/// <summary>
		/// Short summary for logs in the form "RegisterMsg name(buildType) version"; null
		/// properties come out as empty text.
		/// </summary>
		public override string ToString()
		{
			return string.Format("RegisterMsg {0}({1}) {2}", ComputerName, BuildType, BackupBuildVersion);
		}
    }

    /// <remarks />
    [Obfuscation]
    public class ProfileDataMsg
    {
        public string UserLogin { get; set; }
        public string ProfileName { get; set; }
    }

    /// <remarks />
    [Obfuscation]
    public class VmIdentity
    {
        public string InstanceId { get; set; }

        public string AvailableZoneId { get; set; }
    }

    /// <remarks />
    [Obfuscation]
    public class RaInfo
    {
        public string SetupVersion { get; set; }
        public bool IsRunned { get; set; }
        public bool IsInstalling { get; set; }
    }
}
