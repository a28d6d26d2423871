// Stands in for the managed-system cloud sign-in service the client signs in at, and for the
// requests the service sends to the client's process (restart, managed-system sign-in changed).
// Plain: no sign-in can be made here and no request arrives.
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

    /// <summary>Listens for requests to this client process: none arrive here.</summary>
    public class ExternalRequest : IDisposable
    {
        public ExternalRequest(bool listen) { }

        public event Action<bool> DoRestart;
        public event EventHandler AuthRequest;

        public void Start() { }

        public void Dispose()
        {
            DoRestart = null;
            AuthRequest = null;
        }
    }
}
