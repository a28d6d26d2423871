/*
 * View model for a full-screen activation dialog. It collects an email, a license key or a trial
 * activation code, checks them, and connects the dialog buttons to commands. Subclasses supply the
 * activation kind, the two description texts and DoOperation, which the OK button runs. The
 * offline path goes in this order: ShowOfflineActivationCommand builds the offline control once,
 * GenerateServiceKeyCommand turns the current inputs into an encrypted request in
 * OfflineServiceKey, EmailToSupportCommand mails that request, and OfflineActivateCommand submits
 * the returned key. Success closes the offline view model, whose Closed handler sets IsActivated
 * and closes this dialog. The constructor reads the shared RaLicenseSettings.Instance, and key
 * generation writes back to it.
 */
namespace LorvaTia.ViewModel.Activation
{
    #region Namespaces

    using System;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;

    using GalroLio.Common;
    using GalroLio.CorpServices.Activation;
    using LorvaTia.Controls;
    using LorvaTia.Controls.Activation;
    using LorvaTia.Controls.Options;
    using LorvaTia.Properties;

    using TorbeRo.Shared.WPF;

    #endregion


    [Obfuscation]
    public abstract class BaseActivationControlVM : DialogWindowVM
    {
        #region Constants

        /// <summary>
        /// Used as the prefix of every log message written by this class.
        /// </summary>
        private const string ClsName = "BaseActivationControlVM";

        #endregion



        #region Fields

        /// <summary>
        /// These three texts switch between email mode and trial-code mode through
        /// ShowTrialActivationCode and HideTrialActivationCode.
        /// </summary>
        private string _emailLabelText;
        private string _haveCodeButtonText;
        private string _enterEmailDescriptionText;
        private string _email;
        private string _licenseKey;
        private bool _useTrialActivationCode;
        private bool _allowTrialActivationCode;
        private string _trialActivationCode;
        /// <summary>
        /// Copied from ActivationType only on the first InitOfflineActivation call. It decides
        /// which inputs go into the offline request.
        /// </summary>
        private ActivationKind _offlineActivationType;
        private string _offlineLicenseEmail;
        private string _offlineServiceKey;
        private string _offlineActivationKey;

        /// <summary>
        /// While true, the OK command's CanExecute returns false.
        /// </summary>
        private bool _operationIsInProgress;
        private bool _isChangeActivationType;

        /// <summary>
        /// The offline control and its view model are created together, once, and reused every time
        /// the offline panel is shown.
        /// </summary>
        private OfflineActivationControl _offlineActivationControl;
        private OfflineActivationControlVM _offlineActivationControlVm;

        #endregion



        #region Properties

        /// <summary>
        /// Read through GetActivationType on every access, so the value is never cached here.
        /// </summary>
        protected abstract ActivationKind GetActivationType();
        public ActivationKind ActivationType
        {
            get
            {
                return GetActivationType();
            }
        }

        public string SupportEmail
        {
            get
            {
                // Asks the license provider singleton on every read.
                return ((AbstractLicenseActivation)LicenseProvider.GetInstance()).GetSupportEmail();
            }
        }

        public string EmailLabelText
        {
            get
            {
                return _emailLabelText;
            }
            set
            {
                _emailLabelText = value;
                OnPropertyChanged("EmailLabelText");
            }
        }

        public string HaveCodeButtonText
        {
            get
            {
                return _haveCodeButtonText;
            }
            set
            {
                _haveCodeButtonText = value;
                OnPropertyChanged("HaveCodeButtonText");
            }
        }

        public string EnterEmailDescriptionText
        {
            get
            {
                return _enterEmailDescriptionText;
            }
            set
            {
                _enterEmailDescriptionText = value;
                OnPropertyChanged("EnterEmailDescriptionText");
            }
        }

        public abstract string GetEnterCodeDescriptionText();

        public abstract string GetEnterEmailDescriptionText();

        public string Email
        {
            get
            {
                if (!string.IsNullOrEmpty(_email)) {
                    return _email.Trim();
                }
                return _email;
            }
            set
            {
                _email = value ?? string.Empty;
                OnPropertyChanged("Email");
            }
        }

        /// <summary>
        /// Same trimming and null-to-empty rules as Email. Validators and the offline request only
        /// ever see the trimmed key.
        /// </summary>
        public string LicenseKey
        {
            get
            {
                if (!string.IsNullOrEmpty(_licenseKey)) {
                    return _licenseKey.Trim();
                }
                return _licenseKey;
            }
            set
            {
                _licenseKey = value ?? string.Empty;
                OnPropertyChanged("LicenseKey");
            }
        }

        public bool UseTrialActivationCode
        {
            get
            {
                return _useTrialActivationCode;
            }
            set
            {
                _useTrialActivationCode = value;
                OnPropertyChanged("UseTrialActivationCode");
            }
        }

        /// <summary>
        /// The setter also switches the display mode: true calls ShowTrialActivationCode and false
        /// calls HideTrialActivationCode, so setting false always leaves email mode.
        /// </summary>
        public bool AllowTrialActivationCode
        {
            get
            {
                return _allowTrialActivationCode;
            }
            set
            {
                _allowTrialActivationCode = value;
                OnPropertyChanged("AllowTrialActivationCode");

                if (_allowTrialActivationCode) {
                    ShowTrialActivationCode();
                } else {
                    HideTrialActivationCode();
                }
            }
        }

        /// <summary>
        /// Trimmed on read like Email, but the setter keeps null, so this can still return null.
        /// </summary>
        public string TrialActivationCode
        {
            get
            {
                if (!string.IsNullOrEmpty(_trialActivationCode)) {
                    return _trialActivationCode.Trim();
                }
                return _trialActivationCode;
            }
            set
            {
                _trialActivationCode = value;
                OnPropertyChanged("TrialActivationCode");
            }
        }



        /// <summary>
        /// Checks the saved settings, not the Email typed in this dialog. A whitespace-only saved
        /// email counts as missing.
        /// </summary>
        public bool IsEmailNotExist
        {
            get
            {
                return string.IsNullOrWhiteSpace(RaLicenseSettings.Instance.UserEmail);
            }
        }

        /// <summary>
        /// Checks if email had correct format or not
        /// </summary>
        /// <param name="errorMessage">Backend parameter used to return error message to user</param>
        /// <returns>true if correct format</returns>
        public bool IsEmailOk(out string errorMessage)
        {
            // Email is already trimmed, so a whitespace-only entry fails here as "not specified"
            // rather than as a bad format.
            errorMessage = string.Empty;
            if (string.IsNullOrEmpty(Email)) {
                LogHelper.LogError("{0}.IsEmailOk: Email is empty", new object[] { ClsName });
                errorMessage = Resources.strLicensing_EmailIsNotSpecified;
                return false;
            }
            
            // Check email format
            if (!AbstractLicenseActivation.IsEmailAddress(Email)) {
                LogHelper.LogError("{0}.IsEmailOk: Email has invalid format", new object[] { ClsName });
                errorMessage = Resources.strLicensing_EmailHasInvalidFormat;
                return false;
            }

            return true;
        }

        public bool IsTrialActivationCodeOk(out string errorMessage)
        {
            errorMessage = string.Empty;
            // The only check is that the trimmed code is non-empty. No format is enforced.
            if (string.IsNullOrEmpty(TrialActivationCode))
            {
                LogHelper.LogError("{0}.IsTrialActivationCodeOk: code is empty", new object[] { ClsName });
                errorMessage = Resources.strLicensing_TrialActivationCodeIsNotSpecified;
                return false;
            }

            return true;
        }

        public bool IsLicenseKeyOk(out string errorMessage)
        {
            errorMessage = string.Empty;
            if (string.IsNullOrEmpty(LicenseKey)) {
                LogHelper.LogError("{0}.IsLicenseKeyOk: key is empty", new object[] { ClsName });
                errorMessage = Resources.strLicensing_LicenseKeyIsNotSpecified;
                return false;
            }

            // A non-empty key must also pass IsGuid. The key is trimmed before the check, so
            // surrounding spaces do not fail it.
            if (!AbstractLicenseActivation.IsGuid(LicenseKey)) {
                LogHelper.LogError("{0}.IsLicenseKeyOk: key has invalid format", new object[] { ClsName });
                errorMessage = Resources.strLicensing_LicenseKeyHasInvalidFormat;
                return false;
            }

            return true;
        }



        public ActivationKind OfflineActivationType
        {
            get
            {
                return _offlineActivationType;
            }
            set
            {
                _offlineActivationType = value;
                OnPropertyChanged("OfflineActivationType");
            }
        }

        public string OfflineLicenseEmail
        {
            get
            {
                // Trimmed and null-normalised like Email. In license-key mode this, not Email,
                // becomes the email in the offline request.
                if (!string.IsNullOrEmpty(_offlineLicenseEmail)) {
                    return _offlineLicenseEmail.Trim();
                }
                return _offlineLicenseEmail;
            }

            set
            {
                _offlineLicenseEmail = value ?? string.Empty;
                OnPropertyChanged("OfflineLicenseEmail");
            }
        }

        /// <summary>
        /// Not trimmed or normalised. GenerateServiceKeyCommand fills it, and EmailToSupportCommand
        /// puts it in the mail body.
        /// </summary>
        public string OfflineServiceKey
        {
            get
            {
                return _offlineServiceKey;
            }
            set
            {
                _offlineServiceKey = value;
                OnPropertyChanged("OfflineServiceKey");
            }
        }


        /// <summary>
        /// The key the user pastes back. OfflineActivateCommand needs it to be non-empty before it
        /// can run.
        /// </summary>
        public string OfflineActivationKey
        {
            get
            {
                return _offlineActivationKey;
            }
            set
            {
                _offlineActivationKey = value;
                OnPropertyChanged("OfflineActivationKey");
            }
        }

        /// <summary>
        /// Every command is built in the constructor, and the private setters keep them fixed after
        /// that.
        /// </summary>
        public CustomCommand HaveCodeCommand { get; private set; }

        public CustomCommand ReportIssueCommand { get; private set; }
        public CustomCommand ShowOfflineActivationCommand { get; private set; }
        public CustomCommand GenerateServiceKeyCommand { get; private set; }
        public CustomCommand OfflineActivateCommand { get; private set; }
        public CustomCommand EmailToSupportCommand { get; private set; }
        public CustomCommand ProxySettingsCommand { get; private set; }

        public bool OperationIsInProgress
        {
            get
            {
                return _operationIsInProgress;
            }
            set
            {
                _operationIsInProgress = value;
                OnPropertyChanged("OperationIsInProgress");
            }
        }

        /// <summary>
        /// Also sets the Apply button caption: Cancel text when changing type, Exit text otherwise.
        /// ApplyButtonCommand reads this flag to choose between IsCancelled and IsExit.
        /// </summary>
        public bool IsChangeActivationType
        {
            get
            {
                return _isChangeActivationType;
            }
            set
            {
                _isChangeActivationType = value;

                ApplyButtonText = _isChangeActivationType ? Resources.btnCancel_Text : Resources.btnExit_Text;
            }
        }


        #endregion



        #region Method Declarations

        /// <summary>
        /// Switches to trial-code mode. The flag, label, link text and subclass description change
        /// together so the bound view stays consistent.
        /// </summary>
        public void ShowTrialActivationCode()
        {
            UseTrialActivationCode = true;

            EmailLabelText = Resources.strLicensing_LinkActivationCode;
            HaveCodeButtonText = Resources.strLicensing_LinkDontHaveTrialActivationCode;
            EnterEmailDescriptionText = GetEnterCodeDescriptionText();
        }

        /// <summary>
        /// Switches back to email mode, using the subclass's email description text.
        /// </summary>
        public void HideTrialActivationCode()
        {
            UseTrialActivationCode = false;

            EmailLabelText = Resources.strLicensing_LabelEmail;
            HaveCodeButtonText = Resources.strLicensing_LinkHaveTrialActivationCode;
            EnterEmailDescriptionText = GetEnterEmailDescriptionText();
        }


        /// <summary>
        /// The subclass's main action, run by the OK button.
        /// </summary>
        public abstract void DoOperation();
        #endregion

        #region Constructor

        protected BaseActivationControlVM()
        {
            ControlMargin = new Thickness(0.0);
            IsCancelled = false;
            // OK is disabled while OperationIsInProgress is true, so DoOperation cannot be started
            // again through the command during a running operation.
            OkButtonCommand = new CustomCommand(new CustomCommandParameters {
                ExecuteMethod = p => {
                    DoOperation();
                },
                CanExecuteMethod = parameter => {
                    return !OperationIsInProgress;
                }
            });
            // Cancel marks the dialog as cancelled before closing, so the caller can tell it apart
            // from exit or activation.
            CancelButtonCommand = new CustomCommand(p => {
                IsCancelled = true;
                OnClosed();
            });

            // Apply means cancel when only changing the activation type, and exit otherwise.
            // Either way the dialog closes.
            ApplyButtonCommand = new CustomCommand(p => {
                if (IsChangeActivationType) {
                    IsCancelled = true;
                } else {
                    IsExit = true;
                }
                OnClosed();
            });

            // The extra button opens the purchase page.
            ExtraButtonCommand = new CustomCommand(p => {
                ProcessLauncher.StartUrl(RaConfigStatic.BuyPage, false);
            });

            // The cast requires OwnerWindowVM to implement IModalControls. The diagnostic control
            // is shown in the owner's modal host.
            ReportIssueCommand = new CustomCommand(p => {
                ((IModalControls)OwnerWindowVM).ModalControls.Show(new ModalControlItem() {
                    UserControl = new DiagnosticControl()
                }
                );
            });

            ShowOfflineActivationCommand = new CustomCommand(p => {
                // Makes sure the offline control exists. Repeated clicks show the same instance
                // with the inputs it already has.
                InitOfflineActivation();
                ((IModalControls)OwnerWindowVM).ModalControls.Show(new ModalControlItem() {
                    UserControl = _offlineActivationControl
                }
                );
            });

            GenerateServiceKeyCommand = new CustomCommand(new CustomCommandParameters {
                ExecuteMethod = p => {
                    string message;
                    // Only license-key activation checks the key here. A failed check shows a
                    // warning and produces no service key.
                    if (OfflineActivationType == ActivationKind.ByLicenseKey && !IsLicenseKeyOk(out message)) {
                        ShowMessageBox(new MessageBoxParameters {
                            MessageText = message,
                            Caption = Title,
                            MessageBoxButton = MessageBoxButton.OK,
                            MessageBoxImage = MessageBoxImage.Warning
                        });
                        return;
                    }

                    // For license-key or trial-code requests, the current Email is saved and the
                    // stored ActivateKey is cleared before the request is built.
                    if (OfflineActivationType == ActivationKind.ByLicenseKey || UseTrialActivationCode)
                    {
                        RaLicenseSettings.Instance.UserEmail = Email;
                        RaLicenseSettings.Instance.ActivateKey = string.Empty;
                        RaLicenseSettings.Instance.Save();
                    }
                    // Email source: ByLicenseKey uses OfflineLicenseEmail, trial-code mode sends
                    // an empty email, and any other case uses Email. Example: Freeware without a
                    // trial code sends Email.
                    var email = OfflineActivationType == ActivationKind.ByLicenseKey ? OfflineLicenseEmail : (UseTrialActivationCode ? string.Empty : Email);
                    // A product id is sent only for Freeware. Every other kind sends an empty id.
                    var productId = OfflineActivationType == ActivationKind.Freeware
                                        ? ((AbstractLicenseActivation)LicenseProvider.GetInstance()).GetFreewareProductId() : string.Empty;
                    // ActivationKey and TrialActivationCode never both carry a value: license-key
                    // mode sends only the key, and other kinds send only the trial code, when one
                    // is used.
                    var offlineParam = new OfflineActivationParameters {
                        Email = email,
                        ProductId = productId,
                        ActivationKey = OfflineActivationType == ActivationKind.ByLicenseKey ? LicenseKey : string.Empty,
                        TrialActivationCode = OfflineActivationType == ActivationKind.ByLicenseKey ? string.Empty : (UseTrialActivationCode ? TrialActivationCode : string.Empty),
                        IsFreeware = OfflineActivationType == ActivationKind.Freeware 
                    };

                    // The encrypted request is shown to the user through OfflineServiceKey, ready
                    // to send to support.
                    OfflineServiceKey = ((AbstractLicenseActivation)LicenseProvider.GetInstance()).GetOfflineActivationRequestEncrypted(offlineParam);
                },
                CanExecuteMethod = p => {
                    // Example: ByLicenseKey with a key but an empty offline email stays disabled.
                    // Other kinds need a trial code in trial mode, or else an email.
                    switch (OfflineActivationType) {
                        case ActivationKind.ByLicenseKey:
                            return !string.IsNullOrWhiteSpace(LicenseKey) &&
                                   !string.IsNullOrEmpty(OfflineLicenseEmail);
                        default:
                            return UseTrialActivationCode ? !string.IsNullOrEmpty(TrialActivationCode) : !string.IsNullOrEmpty(Email);
                    }
                }
            });
            OfflineActivateCommand = new CustomCommand(new CustomCommandParameters {
                ExecuteMethod = p => {
                    string serverError;
                    try {
                        // Ensures _offlineActivationControlVm exists before the success callback
                        // below uses it. It does nothing if the control is already built.
                        InitOfflineActivation();
                        // serverError carries the server's own message when activation is
                        // rejected.
                        var res = ((BaseLicenseActivation)LicenseProvider.GetInstance()).ActivateOffline(OfflineActivationKey, out serverError);

                        if (res) {
                            var messageBoxParameters = new MessageBoxParameters {
                                MessageText = Resources.strLicensing_ProductActivated,
                                MessageBoxButton = MessageBoxButton.OK,
                                MessageBoxImage = MessageBoxImage.Information,
                                ActionOnClose = a =>
                                {
                                    // Marking the offline dialog true and closing it triggers the
                                    // Closed handler from InitOfflineActivation, which sets
                                    // IsActivated and closes this dialog.
                                    _offlineActivationControlVm.DialogResult = true;
                                    _offlineActivationControlVm.OnClosed();
                                }
                            };
                            ShowMessageBox(messageBoxParameters);
                        } else {

                            LogHelper.LogError("{0}.OfflineActivation: failed; Email: {1}, LicenseKey: {2}, ActivationKey: {3}",
                                new object[] { ClsName, Email, string.Empty, OfflineActivationKey });

                            // The server's message wins over the generic text that names the
                            // support email, and an expired license overrides both.
                            var error = string.IsNullOrEmpty(serverError)
                                            ? string.Format(Resources.strLicensing_ActivationFailed, ((AbstractLicenseActivation)LicenseProvider.GetInstance()).GetSupportEmail())
                                            : serverError;

                            if (((BaseLicenseActivation)LicenseProvider.GetInstance()).IsExpired) {
                                error = Resources.strLicensing_ActivationLicenseExpired;
                            }

                            ShowMessageBox(new MessageBoxParameters {
                                MessageText = error,
                                MessageBoxButton = MessageBoxButton.OK,
                                MessageBoxImage = MessageBoxImage.Error
                            });
                        }
                    } catch (System.Xml.XmlException xmlException) {
                        // An XmlException is caught before the general handler, so the user sees
                        // the generic failure text instead of the parser's message.
                        LogHelper.LogInfo(string.Format("{0}.OfflineActivation, key={1}", ClsName, OfflineActivationKey), xmlException);
                        var error = string.Format(Resources.strLicensing_ActivationFailed, ((AbstractLicenseActivation)LicenseProvider.GetInstance()).GetSupportEmail());
                        ShowMessageBox(new MessageBoxParameters {
                            MessageText = error,
                            MessageBoxButton = MessageBoxButton.OK,
                            MessageBoxImage = MessageBoxImage.Error
                        });
                    } catch (Exception error) {
                        // Any other exception is logged and its own message is shown to the user.
                        LogHelper.LogInfo(string.Format("{0}.OfflineActivation, key={1}", ClsName, OfflineActivationKey), error);
                        ShowMessageBox(new MessageBoxParameters {
                            MessageText = error.Message,
                            MessageBoxButton = MessageBoxButton.OK,
                            MessageBoxImage = MessageBoxImage.Error
                        });
                    }
                },
                CanExecuteMethod = p => {
                    // Only requires a non-empty pasted key. Its content is checked by
                    // ActivateOffline.
                    return !string.IsNullOrEmpty(OfflineActivationKey);
                }
            });

            EmailToSupportCommand = new CustomCommand(p =>
            {
                // Builds a mailto link addressed to support, with a fixed subject and the service
                // key as the body.
                string url = String.Format("mailto:{0}?subject=Offline Activation&body={1}", ((AbstractLicenseActivation)LicenseProvider.GetInstance()).GetSupportEmail(), OfflineServiceKey);
                LogHelper.LogDebug("{0}.EmailToSupport: {1}", new object[] { ClsName, url });

                try
                {
                    // A failure to launch the mail handler is logged and shown in a message box
                    // rather than thrown.
                    ProcessLauncher.StartUrl(url, true);
                } catch (Exception error) {
                    LogHelper.LogInfo(string.Format("{0}.EmailToSupport", ClsName), error);
                    ShowMessageBox(new MessageBoxParameters {
                        MessageText = error.Message,
                        MessageBoxButton = MessageBoxButton.OK,
                        MessageBoxImage = MessageBoxImage.Error
                    });
                }
            }
            );

            // Toggles between trial-code mode and email mode, based on the current flag.
            HaveCodeCommand = new CustomCommand(delegate
            {
                if (UseTrialActivationCode)
                {
                    HideTrialActivationCode();
                }
                else
                {
                    ShowTrialActivationCode();
                }
            });

            ProxySettingsCommand = new CustomCommand(p => {
                // The proxy settings are shown only when the owner hosts modal controls. Otherwise
                // the command does nothing.
                if (OwnerWindowVM is IModalControls) {
                    UserControl ctrl = new ProxySettingsControl();
                    ((IModalControls)(OwnerWindowVM)).ModalControls.Show(new ModalControlItem() {
                        UserControl = ctrl
                    });
                }
            });

            // A trial code is allowed only when no user email is saved. Through its setter, this
            // call also switches the mode.
            AllowTrialActivationCode = string.IsNullOrWhiteSpace(RaLicenseSettings.Instance.UserEmail);

            // Prefills a trial code saved earlier so the user need not type it again.
            if (!string.IsNullOrEmpty(RaLicenseSettings.Instance.TrialActivationCode)) {
                TrialActivationCode = RaLicenseSettings.Instance.TrialActivationCode;
            }

            HideTrialActivationCode();
        }

        /// <summary>
        /// Does its work only on the first call, guarded by the control being null. Later calls
        /// keep the first OfflineActivationType and view model.
        /// </summary>
        private void InitOfflineActivation()
        {
            if (_offlineActivationControl != null) {
                return;
            }

            OfflineActivationType = ActivationType;
            _offlineActivationControl = new OfflineActivationControl();

            _offlineActivationControlVm = new OfflineActivationControlVM();
            _offlineActivationControlVm.ActivationVM = this;
            // Only a DialogResult of true marks activation and closes this dialog. Null or false
            // leave this dialog open.
            _offlineActivationControlVm.Closed += (sender, args) =>
            {
                if (_offlineActivationControlVm.DialogResult != null)
                {
                    if (_offlineActivationControlVm.DialogResult.Value)
                    {
                        IsActivated = true;
                        OnClosed();
                    }
                }
            };

            // Binds the control to its view model so the offline panel shows this dialog's data
            // through ActivationVM.
            _offlineActivationControl.DataContext = _offlineActivationControlVm;
        }

        #endregion

        #region Overriden properties

        /// <summary>
        /// These overrides fix the dialog's layout: full screen, resizable, no title bar, logo and
        /// bottom panel shown, and OK as the visible default button.
        /// </summary>
        public override string Title {
            get {
                return Resources.strStartFreewareDialog_Title;
            }
        }

        public override bool IsFullScreen {
            get { return true; }
        }

        public override ResizeMode ResizeMode {
            get {
                return ResizeMode.CanResize;
            }
        }

        public override Visibility TitleBarVisibility {
            get { return Visibility.Collapsed; }
        }

        public override Visibility LogoVisibility {
            get { return Visibility.Visible; }
        }

        public override Visibility BottomPanelVisibility {
            get { return Visibility.Visible; }
        }

        public override Visibility OkButtonVisibility {
            get { return Visibility.Visible; }
        }

        public override string OkButtonText {
            get {
                return Resources.btnStartFreeware_Text;
            }
        }

        public override bool OkButtonIsDefault {
            get { return true; }
        }

        public override Visibility CancelButtonVisibility {
            // The Cancel button is hidden, so Apply (exit) and the OK action are the visible ways
            // to leave.
            get { return Visibility.Collapsed; }
        }

        public override Visibility ApplyButtonVisibility {
            get { return Visibility.Visible; }
        }

        public override string ApplyButtonText
        {
            get
            {
                // This override always returns the Exit caption, whatever IsChangeActivationType
                // was set to.
                return Resources.btnExit_Text; 
            }
        }

        public override string ExtraButtonText {
            get { return Resources.btnBuyOnline_Text; }
        }
        
        public override Visibility ExtraButtonVisibility {
            get { return Visibility.Visible; }
        }

        public override object ExtraButtonStyle {
            get {
                // The Buy button style is looked up by key in the shared BaseDialog template
                // dictionary.
                return BaseDialog.ButtonTemplatesDictionary["BuyButtonStyle"];
            }
        }

        #endregion

        #region Dialog results

        /// <summary>
        /// The result flags are set by the commands and the offline Closed handler, and read after
        /// the dialog closes. IsCancelled is also publicly settable.
        /// </summary>
        public bool IsCancelled { get; set; }

        public bool IsExit { get; protected set; }

        /// <summary>
        /// True only after the offline dialog closes with DialogResult true, unless a subclass sets
        /// it too.
        /// </summary>
        public bool IsActivated { get; protected set; }

        #endregion

    }
}
