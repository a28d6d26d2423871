namespace LorvaTia.ViewModel
{
    using System.Reflection;
    using LorvaTia.Controls;

    [Obfuscation]
    public class AboutVMBase : DialogWindowVM
    {
        private const string ClsName = "AboutVMBase";

        /// <summary>
        /// Read once when the instance is created; later changes reach the view only through the
        /// setter.
        /// </summary>
        private bool m_isOnSecureDesktop = ProductInfoProvider.GetInstance().IsOnSecureDesktop();

        private string m_trialText;

        public string ProductName => ProductInfo.GetProductName();

        public string BuildNumber => GalroLio.Common.RaConfigStatic.BuildText(LorvaTia.Properties.Resources.lblBuild_Text);

        public string Copyright => GalroLio.Product.Resources.CopyrightText;

        public string Website => GalroLio.Common.RaConfigStatic.Website;

        public bool IsFreeware
        {
            get
            {
                if (GalroLio.CorpServices.HardwareId.IsBootRestoreMode)
                {
                    return false;
                }

                if (GalroLio.Common.GalroLioConfig.IsQuickSupport)
                {
                    return false;
                }

                return LicenseProvider.GetLicenseActivation().IsFreeWare;
            }
        }

        /// <summary>
        /// Example: an activation that is both trial and licensed reports false here. So, apart
        /// from the two forced-false modes, at most one of IsTrial and IsLicensed can be true.
        /// </summary>
        public bool IsTrial
        {
            get
            {
                if (GalroLio.CorpServices.HardwareId.IsBootRestoreMode)
                {
                    return false;
                }

                if (GalroLio.Common.GalroLioConfig.IsQuickSupport)
                {
                    return false;
                }

                if (LicenseProvider.GetLicenseActivation().IsFreeWare ||
                    LicenseProvider.GetLicenseActivation().IsLicensed)
                {
                    return false;
                }

                return LicenseProvider.GetLicenseActivation().IsTrial;
            }
        }

        public bool IsLicensed
        {
            get
            {
                if (GalroLio.CorpServices.HardwareId.IsBootRestoreMode)
                {
                    return false;
                }

                if (GalroLio.Common.GalroLioConfig.IsQuickSupport)
                {
                    return false;
                }

                return LicenseProvider.GetLicenseActivation().IsLicensed;
            }
        }

        public string UserEmail => GalroLio.Common.RaConfig.Instance.GetUserEMail();

        public string LicenseKey => GalroLio.Common.RaLicenseSettings.Instance.ActivateKey;

        public string TrialText
        {
            get { return this.m_trialText; }
            set
            {
                this.m_trialText = value;
                this.OnPropertyChanged("TrialText");
            }
        }

        public bool IsOnSecureDesktop
        {
            get { return this.m_isOnSecureDesktop; }

            set
            {
                this.m_isOnSecureDesktop = value;
                this.OnPropertyChanged("IsOnSecureDesktop");
            }
        }

        public override System.Windows.Visibility TopBannerVisibility => System.Windows.Visibility.Visible;

        public override System.Windows.Visibility BottomPanelVisibility => System.Windows.Visibility.Visible;

        public override System.Windows.Visibility CancelButtonVisibility => System.Windows.Visibility.Visible;

        public override string CancelButtonText => LorvaTia.Properties.Resources.btnClose_Text;

        public System.Windows.Input.ICommand ShowEulaCommand { get; protected set; }
        
        public AboutVMBase()
        {
            // A null expiration date leaves the format placeholder empty, so the label still shows
            // the fixed text around it.
            System.DateTime? l_expires =
                LicenseProvider.GetLicenseActivation().GetExpirationDate();

            this.TrialText = string.Format(LorvaTia.Properties.Resources.strLabelTrialExpiresOn, l_expires == null ? string.Empty : l_expires.Value.ToLongDateString());

            this.ShowEulaCommand = new TorbeRo.Shared.WPF.CustomCommand((parameters) =>
                {
                    this.ShowEula();
                }
            );

            // Closing goes through the owning view model when there is one, and otherwise directly
            // through the owner window; with neither set the command does nothing.
            this.CancelButtonCommand = new TorbeRo.Shared.WPF.CustomCommand((parameter) =>
            {
                if (this.OwnerWindowVM != null)
                {
                    this.OnClosed();
                }
                else
                {
                    if (this.OwnerWindow != null)
                    {
                        this.OwnerWindow.Close();
                    }
                }
            });
        }

        private void ShowEula()
        {
            try
            {
                // The EULA is expected as license.txt beside the executable. A missing file is
                // raised as an exception so it reaches the same catch and message box as read
                // errors.
                string l_eulaPath = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "license.txt");

                if (!System.IO.File.Exists(l_eulaPath))
                {
                    throw new System.IO.FileNotFoundException($"File not found: {l_eulaPath}");
                }

                var l_control = new LorvaTia.Controls.ViewTextControl();

                ViewTextControlVM l_innerVm = (ViewTextControlVM)l_control.DataContext;

                // The owner is OwnerWindow if set, otherwise the owner view model's window. If
                // both are null the dialog has no owner and still centers on screen.
                var l_dlg = new BaseDialog
                {
                    UserControl = l_control,
                    Owner = this.OwnerWindow ?? (this.OwnerWindowVM == null ? this.OwnerWindow : this.OwnerWindowVM.OwnerWindow),
                    WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen
                };

                l_innerVm.Text = System.IO.File.ReadAllText(l_eulaPath);

                // Clears any locally set SizeToContent before showing, so sizing falls back to the
                // style or default value.
                l_dlg.ClearValue(System.Windows.Window.SizeToContentProperty);
                // Blocks until the EULA dialog is closed.
                l_dlg.ShowDialog();
            }
            catch (System.Exception e)
            {
                // Any failure, including a missing file or unreadable text, is logged, and its
                // message is shown in an OK box with the Hand icon.
                LogHelper.LogInfo($"{ClsName}.ShowEula", e);

                this.ShowMessageBox(new MessageBoxParameters
                {
                    MessageText = e.Message,
                    MessageBoxButton = System.Windows.MessageBoxButton.OK,
                    MessageBoxImage = System.Windows.MessageBoxImage.Hand
                });
            }

        }

    }
}
