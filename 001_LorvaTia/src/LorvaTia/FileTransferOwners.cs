using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GalroLio.Client;
using GalroLio.Common;
using GalroLio.FileTransfer;
using LorvaTia.ViewModel;

namespace LorvaTia
{
	/// <summary>The window a file-transfer UI belongs to: its dialogs follow that window.</summary>
	public interface IFileTransferOwner
	{
		DialogWindowVM GetOwnerWindowVm();
		bool IsFullScreenWindow { get; }
	}

	/// <summary>The viewer's session window as the owner of the two-pane transfer dialog.</summary>
	public interface IFileTransferOwner2 : IFileTransferOwner
	{
		bool IsTwoWay(object reserved);
		RaVersionInfo GetRemoteVersion(string clientId);
		bool IsFullControl();
		string Displayname(object reserved);
		object ViewerWindowWrapper(object reserved);
		void RequestRemoteFiles(FileSystemItemsRequest request);
		void ShowOperationResult(string text);
	}

	/// <summary>
	/// The file transfer of one outgoing session: the session window (RemoteDesktopWindowVM) owns a
	/// FileTransferUiClient over the engine's transfer control of that session.
	/// </summary>
	public class SessionFileTransferOwner : IFileTransferOwner2
	{
		private readonly RemoteDesktopWindowVM m_window;
		private readonly FileTransferControl m_control;

		private SessionFileTransferOwner(RemoteDesktopWindowVM window, FileTransferControl control)
		{
			m_window = window;
			m_control = control;
		}

		/// <summary>The file-transfer UI of a session window that the engine attached to a connection.</summary>
		public static FileTransferUiClient CreateUi(RemoteDesktopWindowVM window, OutgoingConnection connection)
		{
			var control = new FileTransferControl(connection.ClientId);
			var ui = new FileTransferUiClient(new SessionFileTransferOwner(window, control));
			ui.SetFileTransferControl(control);
			ui.SetClientId(connection.ClientId);
			return ui;
		}

		public DialogWindowVM GetOwnerWindowVm() { return m_window; }

		public bool IsFullScreenWindow
		{
			get { var w = m_window.OwnerWindow; return w != null && w.WindowStyle == WindowStyle.None && w.WindowState == WindowState.Maximized; }
		}

		/// <summary>An outgoing session is one-way: the viewer controls the partner.</summary>
		public bool IsTwoWay(object reserved) { return false; }

		/// <summary>The partner runs this program (the engine stand-in connects to this machine): this build's features.</summary>
		public RaVersionInfo GetRemoteVersion(string clientId)
		{
			return new RaVersionInfo { Features = Enum.GetValues(typeof(VersionFeatures)).Cast<VersionFeatures>().ToList() };
		}

		public bool IsFullControl()
		{
			var connection = m_window.GetOutgoingConnection();
			return connection != null && connection.State == SioState.Active;
		}

		public string Displayname(object reserved)
		{
			var connection = m_window.GetOutgoingConnection();
			return connection == null ? null : connection.DisplayComputerName();
		}

		public object ViewerWindowWrapper(object reserved) { return m_window.OwnerWindow; }

		/// <summary>Asks the partner to send the request's files into the local folder.</summary>
		public void RequestRemoteFiles(FileSystemItemsRequest request)
		{
			string error;
			m_control.ReceiveFileSystemItems(request, out error);
			ShowOperationResult(error);
		}

		public void ShowOperationResult(string text)
		{
			if (!string.IsNullOrEmpty(text))
				WpfInterop.InvokeOnUiThread(() => m_window.ShowMessageBox(new MessageBoxParameters { MessageText = text, MessageBoxImage = MessageBoxImage.Warning }));
		}
	}

	/// <summary>
	/// The host side of file transfers: one FileTransferUiServer per partner connected to this
	/// machine (files pasted from the partner), its dialogs over the home window.
	/// </summary>
	public class FileTransferHost : IFileTransferOwner
	{
		private readonly DialogWindowVM m_home;
		private readonly Dictionary<string, FileTransferUiServer> m_uis = new Dictionary<string, FileTransferUiServer>();

		public FileTransferHost(DialogWindowVM home)
		{
			m_home = home;
		}

		public DialogWindowVM GetOwnerWindowVm() { return m_home; }

		public bool IsFullScreenWindow { get { return false; } }

		/// <summary>A UI for each new partner; the UIs of partners that left cancel and close.</summary>
		public void Update(IEnumerable<string> clientIds)
		{
			var ids = clientIds.ToList();
			foreach (var id in ids.Where(id => !m_uis.ContainsKey(id)))
			{
				var ui = new FileTransferUiServer(id, this);
				ui.SetFileTransferControl(new FileTransferControl(id));
				m_uis.Add(id, ui);
			}
			foreach (var id in m_uis.Keys.Where(id => !ids.Contains(id)).ToList())
			{
				m_uis[id].OnCloseConnection();
				m_uis.Remove(id);
			}
		}
	}
}
