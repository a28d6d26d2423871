/*
 * Drives the proxy options page over a ProxySettingsVM. The constructor loads the stored settings,
 * wraps them in a DataErrorInfoProxy and begins an edit. OK validates and shows EditObject.Error
 * in a message box on failure; otherwise it ends the edit and saves. OK and Cancel both set
 * DialogResult and close, through the owner window when there is one and through OnClosed
 * otherwise.
 */
using System.Windows;
using TorbeRo.Shared.DynamicProxies;
using TorbeRo.Shared.WPF;
using LorvaTia.ViewModel.Attributes;
using Resource = LorvaTia.Properties.Resources;

namespace LorvaTia.ViewModel.Options
{
    [System.Reflection.Obfuscation]
	public class ProxySettingsControlVM : OptionsPageVM
	{
		#region Private fields

		private bool m_IsManual;
		private bool m_useProxy;

		#endregion

		#region Construction

		public ProxySettingsControlVM()
		{
			OkButtonCommand = new CustomCommand(parameter =>
												{
													EditObject.Validate();

													// On errors the command returns before EndEdit and
													// Save, so nothing is written to the configuration
													// and the page stays open for correction.
													if (EditObject.HasErrors)
													{
														ShowMessageBox(new MessageBoxParameters()
																		{
																			MessageText = EditObject.Error,
																			Caption = Title,
																			MessageBoxButton = MessageBoxButton.OK,
																			MessageBoxImage = MessageBoxImage.Error
																		});
														return;
													}

													EditObject.EndEdit();
													
													// The cast relies on ProxiedObject being the
													// ProxySettingsVM wrapped in the constructor.
													var proxySettings = (ProxySettingsVM)EditObject.ProxiedObject;
													proxySettings.Save();

													DialogResult = true;

													// DialogResult is set on the view-model before
													// closing, so it holds the outcome on both close
													// paths.
													if (OwnerWindow != null)
													{
														OwnerWindow.DialogResult = true;
														OwnerWindow.Close();
													}
													else
													{
														OnClosed();
													}
												});


			// Cancel skips EndEdit and Save, so edits made on the page never reach the
			// configuration.
			CancelButtonCommand = new CustomCommand(parameter =>
													{
														DialogResult = false;

														if (OwnerWindow != null)
														{
															OwnerWindow.DialogResult = false;
															OwnerWindow.Close();
														}
														else
														{
															OnClosed();
														}
													});

			// The settings are loaded before they are wrapped, so the edit begins from the stored
			// values.
			var proxySettings = new ProxySettingsVM();
			proxySettings.Load();
			EditObject = new DataErrorInfoProxy(proxySettings);
			EditObject.BeginEdit();
		}

		#endregion

		#region Overridden properties

		public override string Title
		{
			get { return Resource.strProxySetting_Title; }
		}

		public override Visibility BottomPanelVisibility
		{
			get { return Visibility.Visible; }
		}

		public override Visibility CancelButtonVisibility
		{
			get { return Visibility.Visible; }
		}

		public override Visibility OkButtonVisibility
		{
			get { return Visibility.Visible; }
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Raises PropertyChanged on each assignment, even when the value does not change.
		/// </summary>
		public bool IsManual
		{
			get { return m_IsManual; }
			set
			{
				m_IsManual = value;
				OnPropertyChanged("IsManual");
			}
		}

		/// <summary>
		/// Like IsManual, this notifies on every set and adds no other logic.
		/// </summary>
		public bool UseProxy
		{
			get { return m_useProxy; }
			set
			{
				m_useProxy = value;
				OnPropertyChanged("UseProxy");
			}
		}

		#endregion

	}
}
