using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using GalroLio.Common;
using TorbeRo.Shared.WPF;

namespace LorvaTia.ViewModel
{
	/// <summary>The view model that hosts an OutConnectionControl: it connects with the id entered there.</summary>
	public interface IOutConnectionEventsHandler
	{
		void Connect();
		IModalControls GetModalControls();
		Window GetOwnerWindow();
	}

	/// <summary>
	/// The partner id box: the id typed, the recent partners (RaConfig ClientConfig.ServersList) to pick
	/// or delete, and Connect, which goes to the hosting view model.
	/// </summary>
	public class OutConnectionControlVM : INotifyPropertyChanged
	{
		private IOutConnectionEventsHandler m_eventsHandler;
		private string m_remoteServerId;
		private ContactNode m_selectedRemoteServer;

		public OutConnectionControlVM()
		{
			ConnectCommand = new CustomCommand(parameter => { if (m_eventsHandler != null) m_eventsHandler.Connect(); });
			DeleteSpecificRemoteServerIdCommand = new CustomCommand(parameter => DeleteRemoteServerId(parameter as ContactNode));
			LoadRecentRemoteServers();
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public ICommand ConnectCommand { get; private set; }
		public ICommand DeleteSpecificRemoteServerIdCommand { get; private set; }

		public ObservableCollection<ContactNode> RecentRemoteServersInfo { get; private set; }

		public string RemoteServerId
		{
			get { return m_remoteServerId; }
			set { m_remoteServerId = value; OnPropertyChanged("RemoteServerId"); }
		}

		public ContactNode SelectedRemoteServer
		{
			get { return m_selectedRemoteServer; }
			set
			{
				m_selectedRemoteServer = value;
				if (value != null)
					RemoteServerId = value.ServerInfo.Id;
				OnPropertyChanged("SelectedRemoteServer");
			}
		}

		public void SetEventsHandler(IOutConnectionEventsHandler eventsHandler)
		{
			m_eventsHandler = eventsHandler;
		}

		/// <summary>Puts the id first in the recent partners and saves the configuration.</summary>
		public void AddRecentRemoteServer(string id)
		{
			RaConfig.Instance.ClientConfig.ServersList.AddFirst(id);
			RaConfig.Instance.Save();
			LoadRecentRemoteServers();
		}

		private void DeleteRemoteServerId(ContactNode node)
		{
			if (node == null)
				return;
			RaConfig.Instance.ClientConfig.ServersList.Remove(node.ServerInfo.Id);
			RaConfig.Instance.Save();
			LoadRecentRemoteServers();
		}

		private void LoadRecentRemoteServers()
		{
			RecentRemoteServersInfo = new ObservableCollection<ContactNode>(
				RaConfig.Instance.ClientConfig.ServersList.Items.Select(item => new ContactNode(item) { IsNew = false }));
			OnPropertyChanged("RecentRemoteServersInfo");
		}

		private void OnPropertyChanged(string propertyName)
		{
			var handler = PropertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
