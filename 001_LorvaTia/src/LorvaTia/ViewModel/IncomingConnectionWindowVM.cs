using System.Collections.ObjectModel;
using System.Linq;
using GalroLio.Server;

namespace LorvaTia.ViewModel
{
	/// <summary>
	/// The host-side toolbar during incoming sessions (IncomingConnectionWindow): one row per partner
	/// connected to this machine, rebuilt from the engine's server side whenever it reports a change.
	/// </summary>
	public class IncomingConnectionWindowVM : DialogWindowVM
	{
		private ConnectionControlVM m_connectionControlVM;

		/// <summary>The home view model that opened this window.</summary>
		public ConnectionControlVM ConnectionControlVM
		{
			get { return m_connectionControlVM; }
			set
			{
				m_connectionControlVM = value;
				OnPropertyChanged("ConnectionControlVM");
			}
		}

		public ObservableCollection<IncomingConnectionInfoVM> IncomingConnections { get; } = new ObservableCollection<IncomingConnectionInfoVM>();

		public override string WindowConfigName
		{
			get { return "IncomingConnectionWindow"; }
		}

		public override bool SaveWindowLocation
		{
			get { return true; }
		}

		public override bool SaveTopmost
		{
			get { return true; }
		}

		/// <summary>Rows for the partners the server has now; false when there is none left.</summary>
		public bool Refresh(CoreServer coreServer)
		{
			IncomingConnections.Clear();
			foreach (var connection in coreServer.GetIncomingConnectionsCopy())
				IncomingConnections.Add(new IncomingConnectionInfoVM(connection, coreServer));
			return IncomingConnections.Any();
		}
	}
}
