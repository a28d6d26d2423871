using System;
using GalroLio.Server;
using LorvaTia.Controls;
using LorvaTia.ViewModel;

namespace LorvaTia
{
	/// <summary>
	/// The home window (own ID and password, partner ID, tile menu: MainControlQS with its
	/// ConnectionControlVM in a BaseDialog) and the session services it drives.
	/// </summary>
	public partial class App
	{
		private OutgoingConnectionStarters m_starters;
		private ConnectionControlVM m_home;
		private CoreServer m_coreServer;

		partial void ShowHomeWindow()
		{
			// Every handler is set before the first StartNew can run.
			m_starters = new OutgoingConnectionStarters();
			m_starters.OnConnectionsListChanged = (s, e) => OnOutgoingConnectionsChanged();
			m_starters.OnConnectionsDisplayTerminated = (s, e) => OnOutgoingConnectionsChanged();
			AttachChat(m_starters);

			m_home = new ConnectionControlVM(m_starters);
			// The engine's incoming events (partners, confirmations, banned logins) open the incoming windows.
			m_coreServer = new CoreServer();
			m_home.AttachCoreServer(m_coreServer);
			AttachIncomingChat(m_coreServer);
			var home = new BaseDialog { UserControl = new MainControlQS { DataContext = m_home } };
			MainWindow = home;
			home.Show();
			OpenVideoPlayers();
		}

		private void OnOutgoingConnectionsChanged()
		{
			var active = m_starters.GetOutgoingConnections(true).Count > 0;
			RaPowerSaveBlockControl.OnOutgoingConnectionsChange(active, !active);
			m_home.OnOutgoingConnectionsChanged();
			CloseEndedChats();
		}

		partial void StopSessionServices()
		{
			if (m_starters != null)
				m_starters.StopAll();
			VideoPlayerRegistry.GetInstance().CloseAll();
			FileTransferUiClient.OnCloseApplication();
			FileTransferUiServer.OnCloseApplication();
			RaPowerSaveBlockControl.OnOutgoingConnectionsChange(false, true);
			RaPowerSaveBlockControl.OnIncomingConnectionsChange(false, true);
		}
	}
}
