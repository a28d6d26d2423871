/*
 * View model for the general options dialog, using the same load, wrap, validate and save flow as
 * the file transfer dialog. It also supplies a shared language list for the language combo box and
 * a command that opens the proxy settings panel through the owner view model.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TorbeRo.Shared.DynamicProxies;
using TorbeRo.Shared.WPF;
using LorvaTia.Controls;
using LorvaTia.Controls.Options;
using LorvaTia.Properties;
using LorvaTia.ViewModel.Options;

namespace LorvaTia.ViewModel
{
    [System.Reflection.ObfuscationAttribute(Exclude = true)]
    public class GeneralOptionsControlVM : DialogWindowVM
	{
		/// <summary>
		/// Created on the first read of LanguagesCollection and then held statically. Every
		/// instance and binding gets this same collection with its two items.
		/// </summary>
		static ObservableCollection<LanguageComboboxItem> m_languagesCollection;
		public static ObservableCollection<LanguageComboboxItem> LanguagesCollection
		{
			get
			{
				if (m_languagesCollection == null)
				{
					m_languagesCollection = new ObservableCollection<LanguageComboboxItem>();
					// Each item pairs display text with a culture name, and
					// LanguageComboboxItem.Match compares only the culture name.
					m_languagesCollection.Add(new LanguageComboboxItem(@"Čeština", "cs-CZ"));
					m_languagesCollection.Add(new LanguageComboboxItem("English", "en-US"));
				}
				return m_languagesCollection;
			}
		}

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

		public ICommand ProxySettingsCommand { get; protected set;}

        public GeneralOptionsControlVM()
		{
			// The lambda reads EditObject when it runs, not when it is created, so it sees the
			// proxy assigned a few lines below.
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
				// The cast on the next line requires ProxiedObject to be a GeneralOptionsVM; any
				// other type throws InvalidCastException before anything is saved or closed.
				EditObject.EndEdit();
				((GeneralOptionsVM)EditObject.ProxiedObject).Save();
				OwnerWindow.DialogResult = true;
				OwnerWindow.Close();
			});
			GeneralOptionsVM optionsVm = new GeneralOptionsVM();
			optionsVm.Load();
			EditObject = new DataErrorInfoProxy(optionsVm);
			EditObject.BeginEdit();

			ProxySettingsCommand = new CustomCommand(parameter =>
			{
				ProxySettingsOpen();
			});
		}

        public void ProxySettingsOpen()
        {
            // A new panel instance is created on every call, even when no modal host is available.
            UserControl proxySettingsUC = new ProxySettingsControl();

            // The panel is shown only when the owner shows modal controls; with any other
            // owner, or none, the command does nothing.
            if (this.OwnerWindowVM is IModalControls)
                ((IModalControls)this.OwnerWindowVM).ModalControls.Show(new ModalControlItem() { UserControl = proxySettingsUC });
        }
	}
}
