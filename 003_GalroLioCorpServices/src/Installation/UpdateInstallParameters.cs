using System.Reflection;

namespace GalroLio.CorpServices.Installation
{
    /// <summary>
    /// The install parameters of the client's update dialog: those of a remote install, and the downloaded
    /// setup's file and whether it must run as administrator.
    /// </summary>
    [Obfuscation]
    public class UpdateInstallParameters : InstallAppParameters
    {
        public string WindowsSetupName { get; set; }
        public bool ForceAdmin { get; set; }
    }
}
