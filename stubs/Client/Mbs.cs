// Stand-in for the maker's backup-product library (Cloud.Base.StartWithSpecifiedServer): the shell
// command that lets the backup product's console join this machine. The real command format is not
// known here: this one carries the arguments as they are given.
namespace Cloud.Base
{
    public class StartWithSpecifiedServer
    {
        public static readonly StartWithSpecifiedServer Instance = new StartWithSpecifiedServer();

        public string GenerateCblMbsShellCommand(string serverId, string rsaPublicKeyBase64, bool viewOnly, bool unattended, string userName, bool encrypted)
        {
            if (string.IsNullOrEmpty(serverId))
                return null;
            return string.Format("join-session --id {0} --key {1} --view-only {2} --unattended {3} --user \"{4}\" --encrypted {5}",
                serverId, rsaPublicKeyBase64, viewOnly, unattended, userName, encrypted);
        }
    }
}
