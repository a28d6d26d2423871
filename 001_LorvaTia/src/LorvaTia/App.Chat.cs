using System.Linq;
using GalroLio.Client;
using GalroLio.Common;
using GalroLio.Common.Chat;
using GalroLio.Server;
using LorvaTia.Controls;
using LorvaTia.Dialogs;
using LorvaTia.ViewModel;

namespace LorvaTia
{
	/// <summary>
	/// The chat of the outgoing sessions and of the partners connected here: one ChatManager fed by
	/// the sessions' and the service's chat events, shown in one ChatDialog (ChatControl with
	/// ChatControlVM) that the session window's chat menu or an incoming line opens.
	/// </summary>
	public partial class App
	{
		private ChatManager m_chatManager;
		private ChatControlVM m_chatVm;
		private ChatDialog m_chatDialog;

		private void AttachChat(OutgoingConnectionStarters starters)
		{
			m_chatManager = new ChatManager(RaConfig.Instance.ChatFilesDirectory)
			{
				MessageSender = SendChatData,
				TypeNotificationSender = SendChatTypeNotification
			};
			m_chatVm = new ChatControlVM { Owner = new ChatOwner(), Chats = m_chatManager };
			starters.OnChatData = (sender, e) => WpfInterop.InvokeOnUiThread(() =>
			{
				ShowChat(null);
				m_chatManager.ReceiveMessage(e.ChatMessage);
			});
			starters.OnShowChatRequest = (sender, e) => WpfInterop.InvokeOnUiThread(() =>
			{
				var window = sender as RemoteDesktopWindowVM;
				ShowChat(window == null ? null : window.GetOutgoingConnection());
			});
		}

		/// <summary>Shows the chat window (a new one after it was closed), on the session's chat when one is named.</summary>
		private void ShowChat(OutgoingConnection connection)
		{
			if (connection != null)
			{
				m_chatManager.OpenChat(connection.ServerIdentity.ServerId);
				m_chatVm.SelectChat(connection.ServerIdentity.ServerId);
			}
			if (m_chatDialog == null)
			{
				m_chatDialog = new ChatDialog { UserControl = new ChatControl { DataContext = m_chatVm } };
				m_chatDialog.Closed += (s, e) => m_chatDialog = null;
				m_chatDialog.Show();
			}
			m_chatDialog.Activate();
		}

		/// <summary>
		/// The partners connected to this machine chat too: their lines and typing notices come from the service, and the
		/// incoming toolbar's Chat panel shows the same chat (no chat window opens while it is expanded).
		/// </summary>
		private void AttachIncomingChat(CoreServer coreServer)
		{
			m_home.IncomingChat = m_chatVm;
			coreServer.ChatMessageReceived += message => WpfInterop.InvokeOnUiThread(() =>
			{
				if (!m_home.IsMeetingChatPanelExpanded)
					ShowChat(null);
				m_chatManager.ReceiveMessage(new RaChatMessage { ServerId = message.ClientId, Text = message.Text });
			});
			coreServer.ChatTypeNotificationReceived += notification => WpfInterop.InvokeOnUiThread(() =>
				m_chatManager.ReceiveTypeNotification(notification.ClientId, notification.IsTyping));
		}

		/// <summary>A line goes to the outgoing session with the partner's id, else to the partner connected here.</summary>
		private void SendChatData(RaChatMessage message)
		{
			if (IsOutgoingPartner(message.ServerId))
				m_starters.SendChatData(message);
			else
				m_coreServer.SendChatText(message.ServerId, message.Text);
		}

		private void SendChatTypeNotification(string partnerId, bool started)
		{
			if (IsOutgoingPartner(partnerId))
				m_starters.SendChatTypeNotification(partnerId, started);
			else
				m_coreServer.SendChatTypeNotification(partnerId, started);
		}

		private bool IsOutgoingPartner(string partnerId)
		{
			return m_starters.GetOutgoingConnections(true).Any(connection => connection.ServerIdentity.ServerId == partnerId);
		}

		/// <summary>The chats of ended sessions take no more lines.</summary>
		private void CloseEndedChats()
		{
			if (m_chatManager != null)
				m_chatManager.CloseChatsExcept(m_starters.GetOutgoingConnections(true).Select(connection => connection.ServerIdentity.ServerId)
					.Concat(m_coreServer.GetIncomingConnectionsCopy().Select(connection => connection.ClientId)).ToList());
		}

	}
}
