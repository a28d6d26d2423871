using System.Windows.Input;
using GalroLio.Common;
using LorvaTia.Controls;
using TorbeRo.Shared.WPF;

namespace LorvaTia.ViewModel
{
	/// <summary>
	/// The home panel's tile menu (MainMenu of MainControlQS): the three pages (ConnectionMenu
	/// converters: control a remote computer, allow remote control, meetings), and the dialogs it
	/// opens: about, check for updates, the address book (its pick goes to the partner id box).
	/// </summary>
	public partial class ConnectionControlVM
	{
		private ConnectionMode? m_connectionMode;
		private CustomCommand m_setConnectionModeCommand;
		private CustomCommand m_menuItemCommand;
		private CustomCommand m_aboutCommand;
		private CustomCommand m_checkForUpdatesCommand;
		private CustomCommand m_addressBookCommand;
		private CustomCommand m_joinSessionLinkCommand;

		/// <summary>The page shown; it starts on the one the configuration names.</summary>
		public ConnectionMode ConnectionMode
		{
			get
			{
				return m_connectionMode ?? (RaConfig.Instance.ServerConfig.ControlRemoteComputer ? ConnectionMode.ControlRemoteComputer : ConnectionMode.AllowRemoteControl);
			}
			set { m_connectionMode = value; OnPropertyChanged("ConnectionMode"); }
		}

		/// <summary>Shows the page given (a ConnectionMode or its name) and closes the menu.</summary>
		public CustomCommand SetConnectionModeCommand
		{
			get
			{
				return m_setConnectionModeCommand ?? (m_setConnectionModeCommand = new CustomCommand(parameter =>
				{
					CloseMenu();
					ConnectionMode = (ConnectionMode)System.Enum.Parse(typeof(ConnectionMode), parameter.ToString());
				}));
			}
		}

		/// <summary>Closes the menu, then runs the command given as the parameter.</summary>
		public CustomCommand MenuItemCommand
		{
			get
			{
				return m_menuItemCommand ?? (m_menuItemCommand = new CustomCommand(parameter =>
				{
					CloseMenu();
					var command = parameter as ICommand;
					if (command != null && command.CanExecute(null))
						command.Execute(null);
				}));
			}
		}

		public CustomCommand AboutCommand
		{
			get { return m_aboutCommand ?? (m_aboutCommand = new CustomCommand(parameter =>
				new BaseDialog { UserControl = new AboutControl(), Owner = OwnerWindow }.ShowDialog())); }
		}

		/// <summary>Copies the link that lets the provider's console join this computer (unattended access).</summary>
		public CustomCommand JoinSessionLinkCommand
		{
			get { return m_joinSessionLinkCommand ?? (m_joinSessionLinkCommand = new CustomCommand(parameter =>
				UnattendedAccessUi.GenerateMbsProviderLink(this))); }
		}

		public CustomCommand CheckForUpdatesCommand
		{
			get { return m_checkForUpdatesCommand ?? (m_checkForUpdatesCommand = new CustomCommand(parameter =>
				new BaseDialog { UserControl = new CheckNewVersionControl(), Owner = OwnerWindow }.ShowDialog())); }
		}

		/// <summary>The address book over the home panel; OK puts the chosen contact's id in the partner id box.</summary>
		public CustomCommand AddressBookCommand
		{
			get
			{
				return m_addressBookCommand ?? (m_addressBookCommand = new CustomCommand(parameter =>
				{
					var c = new AddressBookControl2 { DataContext = new AddressBookControl2VM { InitialId = RaServerConfig.ExtractIdFromFormattedString(OutConnectionControlVM.RemoteServerId) } };
					var vm = (AddressBookControl2VM)c.DataContext;
					vm.Closed += (s, e) =>
					{
						if (vm.DialogResult == true)
							OutConnectionControlVM.RemoteServerId = vm.InitialId;
					};
					ModalControls.Show(new ModalControlItem { UserControl = c });
				}));
			}
		}

		private void CloseMenu()
		{
			IsMenuOpen = false;
			ModalControls.IsMainControlEnabled = true;
		}
	}
}
