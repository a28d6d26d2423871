// Stand-in for the client's link to the service for an incoming command-line session
// (GalroLio.Common.SysCmdServiceControl: the service's IRaService.GetCommandLineConnectionInfo and the
// end of the session). The client has no IRaService channel here: nothing is asked, nothing is ended.
using System;

namespace GalroLio.Common
{
    public class SysCmdServiceControl : IDisposable
    {
        /// <summary>The partner's connection info of the running session; none without the service.</summary>
        public string GetIncomingConnectionInfo()
        {
            return null;
        }

        /// <summary>Ends the incoming command-line session.</summary>
        public void Shutdown()
        {
        }

        public void Dispose()
        {
        }
    }
}
