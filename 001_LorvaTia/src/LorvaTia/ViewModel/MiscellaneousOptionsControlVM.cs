/*
 * View model for the miscellaneous options dialog. It uses the same load, wrap, validate and save
 * flow as the other options dialogs, but keeps its own reference to the options object. OK
 * validates through the DataErrorInfoProxy and shows the error text and stays open on failure.
 * Otherwise it ends the edit, saves and closes with a true result.
 */
using System.Windows;
using TorbeRo.Shared.DynamicProxies;
using TorbeRo.Shared.WPF;
using LorvaTia.Properties;
using LorvaTia.ViewModel.Options;
using System.Windows.Input;

namespace LorvaTia.ViewModel
{
    [System.Reflection.ObfuscationAttribute(Exclude = true)]
    public class MiscellaneousOptionsControlVM : DialogWindowVM
	{
		public override string Title
		{
			get
			{
				return Resources.OptionsDialog_Title;
			}
		}

		public override Visibility BottomPanelVisibility
		{
			get
			{
				return Visibility.Visible;
			}
		}

		public override Visibility OkButtonVisibility
		{
			get
			{
				return Visibility.Visible;
			}
		}

		public override Visibility CancelButtonVisibility
		{
			get
			{
				return Visibility.Visible;
			}
		}

		/// <summary>
		/// This is the same instance the proxy wraps, so OK can call Save on it directly instead of
		/// casting ProxiedObject back.
		/// </summary>
		private readonly MiscellaneousOptionsVM m_optionsVM;

		private SecurityOptionsControlVM m_securityOptionsControlVM;

		/// <summary>
		/// Setting it raises a change notification, so bindings to the nested view model pick up a
		/// replaced instance.
		/// </summary>
		public SecurityOptionsControlVM SecurityOptionsControlVM
		{
			get
			{
				return m_securityOptionsControlVM;
			}
			set
			{
				m_securityOptionsControlVM = value;
				OnPropertyChanged("SecurityOptionsControlVM");
			}
		}

		private ICommand m_goToSecurityOptionsCommand;

		public ICommand GoToSecurityOptionsCommand
		{
			get
			{
				return m_goToSecurityOptionsCommand;
			}
			set
			{
				m_goToSecurityOptionsCommand = value;
				OnPropertyChanged("GoToSecurityOptionsCommand");
			}
		}

		public MiscellaneousOptionsControlVM()
		{
			OkButtonCommand = new CustomCommand(parameter =>
			{
				EditObject.Validate();
				if (EditObject.HasErrors)
				{
					ShowMessageBox(new MessageBoxParameters()
					{
						MessageText = EditObject.Error,
						Caption = Title,
						MessageBoxButton = MessageBoxButton.OK,
						MessageBoxImage = MessageBoxImage.Hand
					});
					return;
				}
				EditObject.EndEdit();
				m_optionsVM.Save();
				OwnerWindow.DialogResult = true;
				OwnerWindow.Close();
			});
			m_optionsVM = new MiscellaneousOptionsVM();
			m_optionsVM.Load();
			EditObject = new DataErrorInfoProxy(m_optionsVM);
			EditObject.BeginEdit();
		}
	}
}
