/*
 * Backs the miscellaneous options page. The constructor loads the stored options, wraps them in a
 * validating proxy that the page edits, and starts an edit session. The OK command validates, then
 * either shows the first error or commits the edit, saves and closes the owner window with a true
 * result.
 */
using TorbeRo.Shared.DynamicProxies;
using TorbeRo.Shared.WPF;
using System.Windows;
using System.Windows.Input;

namespace LorvaTia.ViewModel.Options
{
	public class MiscellaneousOptionsControlVM : OptionsPageVM
	{
		private readonly MiscellaneousOptionsVM m_optionsVM;

		public SecurityOptionsControlVM SecurityOptionsControlVM
		{
			get
			{
				return m_securityOptionsControlVM;
			}
			set
			{
				m_securityOptionsControlVM = value;
				OnPropertyChanged(nameof(SecurityOptionsControlVM));
			}
		}
		private SecurityOptionsControlVM m_securityOptionsControlVM;

		public ICommand GoToSecurityOptionsCommand
		{
			get
			{
				return m_goToSecurityOptionsCommand;
			}
			set
			{
				m_goToSecurityOptionsCommand = value;
				OnPropertyChanged(nameof(GoToSecurityOptionsCommand));
			}
		}
		private ICommand m_goToSecurityOptionsCommand;

		public MiscellaneousOptionsControlVM()
		{
			// The lambda runs only when OK is pressed, so it can use m_optionsVM even though that
			// field is assigned further down.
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
						MessageBoxImage = MessageBoxImage.Error
					});
				}
				else
				{
					// The edit must be ended before Save so the proxied changes reach m_optionsVM.
					EditObject.EndEdit();
					m_optionsVM.Save();
					OwnerWindow.DialogResult = true;
					OwnerWindow.Close();
				}
			});

			m_optionsVM = new MiscellaneousOptionsVM();
			m_optionsVM.Load();

			// The page binds to the proxy rather than to m_optionsVM directly, so the proxy can
			// report validation errors.
			EditObject = new DataErrorInfoProxy(m_optionsVM);
			EditObject.BeginEdit();
		}
	}
}
