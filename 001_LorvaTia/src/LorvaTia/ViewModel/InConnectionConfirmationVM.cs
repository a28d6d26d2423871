using System.Windows;
using GalroLio.Common;
using TorbeRo.Shared.WPF;

namespace LorvaTia.ViewModel
{
	/// <summary>
	/// Asks the user whether a partner may come in (InConnectionConfirmationControl): accept, or
	/// refuse with a message for the partner; the partner's provider card opens from its computer name.
	/// </summary>
	public class InConnectionConfirmationVM : DialogWindowVM
	{
		private readonly IncomingConnection m_connection;
		private string m_refusalMessage;
		private bool m_shutdownAppOnDisconnect;
		private bool m_isProviderInfoVisible;
		private ProviderInfoControlVM m_providerInfo;

		public InConnectionConfirmationVM(IncomingConnection connection)
		{
			m_connection = connection;
			OkButtonIsDefault = true;
			OkButtonCommand = new CustomCommand(parameter => Close(true));
			CancelButtonCommand = new CustomCommand(parameter => Close(false));
		}

		public string ComputerName => m_connection.GetPartnerDisplayComputerName();

		public string UserName => m_connection.GetPartnerIdentity().SystemInfo.UserName;

		public string ClientId => m_connection.ClientId;

		/// <summary>Sent to the partner when the connection is refused.</summary>
		public string RefusalMessage
		{
			get { return m_refusalMessage; }
			set
			{
				m_refusalMessage = value;
				OnPropertyChanged("RefusalMessage");
			}
		}

		/// <summary>Close the program when this partner leaves.</summary>
		public bool ShutdownAppOnDisconnect
		{
			get { return m_shutdownAppOnDisconnect; }
			set
			{
				m_shutdownAppOnDisconnect = value;
				OnPropertyChanged("ShutdownAppOnDisconnect");
			}
		}

		public ProviderInfoControlVM ProviderInfo
		{
			get { return m_providerInfo; }
			private set
			{
				m_providerInfo = value;
				OnPropertyChanged("ProviderInfo");
			}
		}

		public bool IsProviderInfoVisible
		{
			get { return m_isProviderInfoVisible; }
			set
			{
				m_isProviderInfoVisible = value;
				OnPropertyChanged("IsProviderInfoVisible");
			}
		}

		/// <summary>Shows or hides the card of the partner's provider; a partner without a provider has none.</summary>
		public void ShowHideProviderInfo()
		{
			var info = m_connection.GetPartnerIdentity().ProviderInfo;
			if (info == null || !info.IsSet)
				return;
			if (ProviderInfo == null)
			{
				ProviderInfo = new ProviderInfoControlVM(info);
				ProviderInfo.CloseCommandEvent += (s, e) => IsProviderInfoVisible = false;
			}
			IsProviderInfoVisible = !IsProviderInfoVisible;
		}

		public override string Title => Properties.Resources.strInConnectionConfirmationDialog_Title;

		public override Visibility BottomPanelVisibility => Visibility.Visible;

		public override Visibility OkButtonVisibility => Visibility.Visible;

		public override Visibility CancelButtonVisibility => Visibility.Visible;

		public override string OkButtonText => Properties.Resources.btnAcceptConnection_Text;

		public override string CancelButtonText => Properties.Resources.btnRefuseConnection_Text;

		private void Close(bool accepted)
		{
			DialogResult = accepted;
			if (OwnerWindow == null)
				OnClosed();
			else
				OwnerWindow.Close();
		}
	}
}
