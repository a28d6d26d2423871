using System.Linq;

namespace LorvaTia.ViewModel
{
	/// <summary>The host side's file transfers: one file-transfer UI per connected partner.</summary>
	public partial class ConnectionControlVM
	{
		private FileTransferHost m_fileTransferHost;

		private void UpdateIncomingFileTransfers()
		{
			if (m_fileTransferHost == null)
				m_fileTransferHost = new FileTransferHost(this);
			m_fileTransferHost.Update(m_coreServer.GetIncomingConnectionsCopy().Select(connection => connection.ClientId));
		}
	}
}
