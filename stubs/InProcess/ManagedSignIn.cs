// Stands in for the managed-system cloud sign-in service the client signs in at.
// Plain: no sign-in can be made here.
using System;

namespace LorvaTia
{
    /// <summary>Signs in at the managed-system cloud: every attempt is refused here.</summary>
    public static class MsAuthenticator
    {
        public static bool AuthorizeAtCloud(string userName, string password, out string message)
        {
            message = "The managed-system sign-in service is not available";
            return false;
        }

        public static bool IsBusy() => false;

        public static void EndListen() { }
    }
}
