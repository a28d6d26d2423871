using System;
using System.ServiceModel;
using GalroLio.ServiceContract;

namespace GalroLio.Common
{
    /// <summary>
    /// The client's link to its service for an incoming command-line session: asks the running service
    /// (<see cref="IRaService"/> at <see cref="RaServiceEndpoint"/>) for the session and ends it.
    /// </summary>
    public class SysCmdServiceControl : IDisposable
    {
        private readonly IRaService m_service = RaServiceEndpoint.Connect();

        /// <summary>The partner's connection info of the running session; null when there is none or the service can't be reached.</summary>
        public string GetIncomingConnectionInfo()
        {
            try
            {
                return m_service.GetCommandLineConnectionInfo();
            }
            catch (CommunicationException ex)
            {
                ServiceLog.InfoException("SysCmdServiceControl.GetIncomingConnectionInfo", ex);
                return null;
            }
        }

        /// <summary>Ends the incoming command-line session.</summary>
        public void Shutdown()
        {
            m_service.TerminateIncomingConnection();
        }

        public void Dispose()
        {
            ((ICommunicationObject)m_service).Abort();
        }
    }
}
