/*
 * Edits security options for incoming connections through an error-reporting proxy around a loaded
 * SecurityOptionsVM, between BeginEdit in the constructor and EndEdit on OK. Proxy property
 * changes reach handlers after a short delay on the UI thread, and those handlers keep dependent
 * options consistent. Turning on PreventInConnection clears unattended access, and unattended
 * access drives command-line access, the custom password prompt and the inactivity control.
 * Commands export or regenerate the server's RSA public key through ConnectionControlVM. The
 * two-factor setup dialogs save RaConfig themselves rather than waiting for OK.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using TorbeRo.Shared.WPF;
using GalroLio.Common;
using LorvaTia.Controls;
using LorvaTia.Controls.Options;
using LorvaTia.Properties;
using System.ComponentModel;


namespace LorvaTia.ViewModel.Options {
	[Obfuscation]
	public class SecurityOptionsControlVM : OptionsPageVM {
		private const string ClsName = "SecurityOptionsControlVM";
		private readonly SecurityOptionsVM m_optionsVM;
		/// <summary>
		/// Mirrors the proxy's PreventInConnection value and is refreshed in
		/// OnPreventInConnection_Changed.
		/// </summary>
		private bool m_preventInConnection;
		private bool m_isPreventInConnectionFocused;
		/// <summary>
		/// Holds the last command-line access value recorded while the skip flag was down; it is
		/// used to restore command-line access when unattended access is turned back on.
		/// </summary>
		private bool m_commandLineAccessEnabled_prevValue;
		/// <summary>
		/// While this is true, a CommandLineAccessEnabled change event does not update the
		/// remembered value.
		/// </summary>
		private bool m_skip_commandLineAccessEnabled_changed;
		private bool m_joinSessionModePinIsSet;

		/// <summary>
		/// Must be assigned before the key commands run, because they read or regenerate the key
		/// through it.
		/// </summary>
		public ConnectionControlVM ConnectionControlVM { get; set; }

		public bool PreventInConnection {
			get { return m_preventInConnection; }
			set {
				m_preventInConnection = value;
				OnPropertyChanged("PreventInConnection");
			}
		}

		public bool IsPreventInConnectionFocused {
			get { return m_isPreventInConnectionFocused; }
			set {
				m_isPreventInConnectionFocused = value;
				OnPropertyChanged("IsPreventInConnectionFocused");
			}
		}

		public CustomCommand CopyToClipboardCommand { get; protected set; }
		public CustomCommand SaveToFileCommand { get; protected set; }
		public CustomCommand GetPublicKeyCommand { get; protected set; }
		public CustomCommand ChangeCustomPasswordCommand { get; protected set; }
		public CustomCommand Setup2FaCommand { get; protected set; }
		public CustomCommand Setup2FaAltCodesCommand { get; protected set; }

		public override string Title {
			get { return Resources.strIncomingConnectionsSecurityConfigurationDialog_Title; }
		}

		public override Visibility BottomPanelVisibility {
			get { return Visibility.Visible; }
		}

		public override Visibility CancelButtonVisibility {
			get { return Visibility.Visible; }
		}

		public override Visibility OkButtonVisibility {
			get { return Visibility.Visible; }
		}

		public SecurityOptionsControlVM() {
			CopyToClipboardCommand = new CustomCommand(CopyPublicKeyToClipboard);
			SaveToFileCommand = new CustomCommand(SavePublicKeyToFile);
			ChangeCustomPasswordCommand = new CustomCommand(ChangeCustomPassword);
			Setup2FaCommand = new CustomCommand(Setup2Fa);
			Setup2FaAltCodesCommand = new CustomCommand(Setup2FaAltCodes);
			GetPublicKeyCommand = new CustomCommand(GetPublicKey);

			OkButtonCommand = new CustomCommand(
				parameter => {
					// A validation failure shows the proxy's error text and leaves the dialog open
					// with edits pending. Only a clean validation commits the proxy, saves the
					// options and closes the dialog with a true result.
					EditObject.Validate();
					if (EditObject.HasErrors) {
						ShowMessageBox(
							new MessageBoxParameters {
								MessageText = EditObject.Error,
								Caption = Title,
								MessageBoxButton = MessageBoxButton.OK,
								MessageBoxImage = MessageBoxImage.Error
							});
						return;
					}

					EditObject.EndEdit();
					m_optionsVM.Save();

					OwnerWindow.DialogResult = true;
					OwnerWindow.Close();
				});

			// The options are loaded before the proxy wraps them, so the mirrored values and the
			// remembered command-line flag start from the stored settings.
			m_optionsVM = new SecurityOptionsVM();
			m_optionsVM.Load();
			PreventInConnection = m_optionsVM.PreventInConnection;
			JoinSessionModePinIsSet = m_optionsVM.JoinSessionModeItem.PinIsSet;
			m_commandLineAccessEnabled_prevValue = m_optionsVM.CommandLineAccessEnabled;
			EditObject = new TorbeRo.Shared.DynamicProxies.DataErrorInfoProxy(m_optionsVM);
			EditObject.PropertyChanged += EditObject_PropertyChanged;
			// The handlers act only while editing is active, so the dependency rules below start
			// working here.
			EditObject.BeginEdit();
		}


		/// <summary>
		/// Each event is handled 50 ms later on the UI thread and reads the proxy values as they
		/// are at that point. At most one branch runs per property name, and other names are
		/// ignored.
		/// </summary>
		void EditObject_PropertyChanged(object sender, PropertyChangedEventArgs e) {
			if (!EditObject.IsEditing)
				return;

			Task.Delay(50)
				.ContinueWith(t => WpfInterop.InvokeOnUiThread(() => {
					if (e.PropertyName.Equals(RaConfig.OptionName_PreventInConnection)) {
						OnPreventInConnection_Changed();
						return;
					}
					if (e.PropertyName.Equals(RaConfig.OptionName_UnattendedAccessEnabled)) {
						OnUnattendedAccessEnabled_Changed();
						return;
					}
					object val;
					if (e.PropertyName.Equals(RaConfig.OptionName_CommandLineAccessEnabled)) {
						if (!m_skip_commandLineAccessEnabled_changed) {
							EditObject.TryGetMember(RaConfig.OptionName_CommandLineAccessEnabled, out val);
							m_commandLineAccessEnabled_prevValue = (bool) val;
						}
						return;
					}
					if (e.PropertyName.Equals(RaConfig.OptionName_JoinSessionModeItem)) {
						EditObject.TryGetMember(RaConfig.OptionName_JoinSessionModeItem, out val);
						JoinSessionModePinIsSet = ((JoinSessionModeItem)val).PinIsSet;
					}
				}));
		}

		/// <summary>
		/// Whenever the new value is true, UnattendedAccessEnabled is forced off. A warning comes
		/// first: about the managed system when that config is active, otherwise about unattended
		/// access when it was on, and no warning in any other case.
		/// </summary>
		private void OnPreventInConnection_Changed() {
			object val;
			EditObject.TryGetMember("PreventInConnection", out val);
			PreventInConnection = (bool) val;
			if (!PreventInConnection)
				return;
			EditObject.TryGetMember("UnattendedAccessEnabled", out val);
			bool unattendedAccessEnabled = (bool) val;
			if (RaConfig.Instance.ManagedSystemConfig.IsActive) {
				ShowMessageBox(
					new MessageBoxParameters {
						MessageText = Resources.strManagedSystemDeactivatedOnPreventInConnSet,
						MessageBoxButton = MessageBoxButton.OK,
						MessageBoxImage = MessageBoxImage.Warning
					});
			}
			else if (unattendedAccessEnabled) { 
				ShowMessageBox(
					new MessageBoxParameters {
						MessageText = Resources.strResetUaEnabledOnPreventInConnSet,
						MessageBoxButton = MessageBoxButton.OK,
						MessageBoxImage = MessageBoxImage.Warning
					});
			}
			EditObject.TrySetMember("UnattendedAccessEnabled", false);
		}

		private void OnUnattendedAccessEnabled_Changed() {
			object val;
			EditObject.TryGetMember("UnattendedAccessEnabled", out val);
			bool uaEnabled = (bool) val;
			EditObject.TryGetMember("CommandLineAccessEnabled", out val);
			bool cmdLineEnabled = (bool) val;
			EditObject.TryGetMember("CustomPasswordsEnabled", out val);
			bool customPasswordsEnabled = (bool) val;
			EditObject.TryGetMember("DisconnectIfInactiveControl", out val);
			// The DisconnectIfInactiveControl member holds the inactivity control itself, and its
			// view model is reached through DataContext.
			var disconnectIfInactiveOptionsVM = (InactivityOptionsVM) ((InactivityOptionsControl) val).DataContext;
			if (uaEnabled) {
				// Command-line access is restored only when it was remembered as on and is now
				// off.
				if (m_commandLineAccessEnabled_prevValue && !cmdLineEnabled) {
					// The skip flag stays up only for the synchronous TrySetMember call.
					m_skip_commandLineAccessEnabled_changed = true;
					EditObject.TrySetMember("CommandLineAccessEnabled", true);
					m_skip_commandLineAccessEnabled_changed = false;
				}
				// The prompt is offered only when custom passwords are off and
				// GalroLioConfig.IsManaged is false.
				if (!customPasswordsEnabled && !GalroLioConfig.IsManaged) {
					TurnOnCustomPasswordDialog();
				}
				disconnectIfInactiveOptionsVM.ControlEnabled = true;
			}
			else {
				// Turning unattended access off also turns command-line access off and disables
				// the inactivity control.
				if (cmdLineEnabled) {
					m_skip_commandLineAccessEnabled_changed = true;
					EditObject.TrySetMember("CommandLineAccessEnabled", false);
					m_skip_commandLineAccessEnabled_changed = false;
				}
				disconnectIfInactiveOptionsVM.ControlEnabled = false;
			}
		}

		public bool JoinSessionModePinIsSet {
			get { return m_joinSessionModePinIsSet; }
			set {
				m_joinSessionModePinIsSet = value;
				OnPropertyChanged("JoinSessionModePinIsSet");
			}
		}

		/// <summary>
		/// Asks for Yes/No confirmation and generates a new server key pair only on Yes.
		/// </summary>
		private void GetPublicKey(object o) {
			try {
				var mbParams = new MessageBoxParameters {
					OwnerWindow = OwnerWindow,
					MessageText = Resources.strGenerateNewKeypairWarningMessage,
					Caption = Resources.strGenerateNewKeypairDialog_Title,
					MessageBoxButton = MessageBoxButton.YesNo,
					MessageBoxImage = MessageBoxImage.Warning
				};
				mbParams.ActionOnClose = delegate {
					if (mbParams.MessageBoxResult == MessageBoxResult.Yes) {
						ConnectionControlVM.GenerateServerStandaloneRsaParameters();
					}
				};
				ShowMessageBox(mbParams);
			}
			catch (Exception e) {
				LogHelper.LogInfo(string.Format("{0}.GetPublicKey", ClsName), e);
			}
		}

		private void SavePublicKeyToFile(object o) {
			try {
				// The default name is "ra-key-" followed by the computer name after
				// FileNameSanitizer processing, saved as .txt in the user's Documents folder.
				string name = string.Format("ra-key-{0}", FileNameSanitizer.ExcludeSymInSpaceName(RaConfig.Instance.GetComputerName()));
				var dlgParams = new FileDialogHelper.FileDialogOptions {
					OwnerWindowHandle = Handle,
					Title = Resources.SavePublicKeyFileDialog_Title,
					FileName = name,
					DefaultExt = "txt",
					Filter = Resources.SavePublicKeyFileDialog_Filter,
					Flags = FileDialogHelper.GetDefaultFlags() | FileDialogHelper.FileDialogFlags.SaveFileDlg,
					InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal)
				};
				if (FileDialogHelper.ShowDialog(dlgParams)) {
					// The Base64 public key text is written only when the dialog returns true, and
					// it replaces any existing file content.
					System.IO.File.WriteAllText(dlgParams.GetFileName(), ConnectionControlVM.ServerRsaPublicKeyBase64);
				}
			}
			catch (Exception e) {
				LogHelper.LogInfo(string.Format("{0}.SaveToFile", ClsName), e);
			}
		}

		private void CopyPublicKeyToClipboard(object o) {
			try {
				ClipboardHelper.SetText(ConnectionControlVM.ServerRsaPublicKeyBase64);
			}
			catch (Exception e) {
				LogHelper.LogInfo(string.Format("{0}.CopyToClipboard", ClsName), e);
			}
		}

		private void ChangeCustomPassword(object o) {
			// The listed property names and 15 are passed to PasswordUtils. After a change,
			// OnCustomPasswordChanged keeps the PIN option consistent.
			PasswordUtils.ChangePassword(this, o, 15,
			                             new List<string> {"FirstCustomPassword", "CustomPasswordsEnabled", "ChangeCustomPasswordCommandText"},
			                             (s, e) => OnCustomPasswordChanged());
		}

		public void OnCustomPasswordChanged() {
			object val;
			EditObject.TryGetMember("CustomPasswordsEnabled", out val);
			// A false or missing CustomPasswordsEnabled means a custom password cannot stay set to
			// act as a PIN.
			if (val == null || !(bool) val) {
				// turn off custom password acts as pin
				EditObject.TrySetMember("CustomPasswordActsAsPin", false);
			}
		}

		private void TurnOnCustomPasswordDialog() {
			try {
				var mbParams = new MessageBoxParameters {
					MessageText = Resources.strTurnOnCustomPassword,
					MessageBoxButton = MessageBoxButton.OKCancel,
					OkText = Resources.btnEnable_Text,
					MessageBoxImage = MessageBoxImage.Warning
				};
				mbParams.ActionOnClose = delegate {
					// Only OK enables custom passwords, and the proxy write happens 250 ms later
					// on the UI thread. Cancel changes nothing.
					if (mbParams.MessageBoxResult == MessageBoxResult.OK) {
						Task.Delay(250)
							.ContinueWith(t => WpfInterop.InvokeOnUiThread(() => {
								EditObject.TrySetMember(RaConfig.OptionName_CustomPasswordsEnabled, true);
							}));
					}
				};
				ShowMessageBox(mbParams);
			}
			catch (Exception e) {
				LogHelper.LogInfo(string.Format("{0}.TurnOnCustomPasswordDialog", ClsName), e);
			}
		}

		public void On2FaChecked() {
			// With no stored secret, this runs the full setup. Otherwise it only makes sure
			// backup codes exist.
			if (string.IsNullOrEmpty(RaConfig.Instance.ServerConfig.TwoFa.SecretCode)) {
				Setup2Fa(null);
			}
			else {
				Ensure2FaAltCodes();
			}
		}

		/// <summary>
		/// Shows the setup control as a modal overlay when the owner view model supports modal
		/// controls, and otherwise in a modal BaseDialog.
		/// </summary>
		private void Setup2Fa(object emptyObject) {
			try {
				var control = new Setup2FaControl();
				Setup2FaControlVM vm = (Setup2FaControlVM) control.DataContext;
				vm.Closed += delegate {
					if (vm.DialogResult.HasValue) {
						if (vm.DialogResult.Value) {
							// On a true result, the new parameters go straight into RaConfig and
							// are saved regardless of the page's OK or Cancel, and then the backup
							// codes are checked.
							RaConfig.Instance.ServerConfig.TwoFa.AcceptParameters(vm.Parameters);
							RaConfig.Instance.Save();
							Ensure2FaAltCodes();
							return;
						}
					}
					// Any other result unchecks TwoFaEnabled when no secret is stored, so the
					// option is not left on without a secret.
					if (string.IsNullOrEmpty(RaConfig.Instance.ServerConfig.TwoFa.SecretCode)) {
						EditObject.TrySetMember(RaConfig.OptionName_TwoFaEnabled, false);
					}
				};
				if (OwnerWindowVM is IModalControls) {
					((IModalControls) OwnerWindowVM).ModalControls.Show(new ModalControlItem {UserControl = control});
				}
				else {
					var dlg = new BaseDialog {Owner = OwnerWindow, UserControl = control};
					dlg.ShowDialog();
				}
			}
			catch (Exception e) {
				LogHelper.LogInfo(string.Format("{0}.Setup2Fa", ClsName), e);
			}
		}

		private void Ensure2FaAltCodes() {
			// Backup-code setup opens 250 ms later on the UI thread, and only when the stored code
			// list is empty.
			if (CheckTwoFaAltCodes())
				return;
			Task.Delay(250).ContinueWith(t =>
				WpfInterop.InvokeOnUiThread(() => Setup2FaAltCodes(null)));
		}

		private bool CheckTwoFaAltCodes() {
			return !RaConfig.Instance.ServerConfig.TwoFa.AlternativeCodes.IsEmpty();
		}

		private void Setup2FaAltCodes(object emptyObject) {
			try {
				var control = new Setup2FaAltCodesControl();
				Setup2FaAltCodesControlVM vm = (Setup2FaAltCodesControlVM) control.DataContext;
				vm.Closed += delegate {
					// RaConfig is saved only when the control reports changed codes.
					if (vm.CodesChanged) {
						RaConfig.Instance.Save();
					}
				};
				if (OwnerWindowVM is IModalControls) {
					((IModalControls) OwnerWindowVM).ModalControls.Show(new ModalControlItem {UserControl = control});
				}
				else {
					var dlg = new BaseDialog {Owner = OwnerWindow, UserControl = control};
					dlg.ShowDialog();
				}
			}
			catch (Exception e) {
				LogHelper.LogInfo(string.Format("{0}.Setup2FaAltCodes", ClsName), e);
			}
		}
	}
}
