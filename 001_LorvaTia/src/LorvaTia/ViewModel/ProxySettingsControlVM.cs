/*
 * Runs a stand-alone proxy dialog. The constructor loads a ProxySettingsVM from the configuration,
 * wraps it in a DataErrorInfoProxy and begins an edit. OK validates through that proxy: on errors
 * it shows the error text and stays open, otherwise it ends the edit, copies the values back with
 * Save and closes. Cancel closes with DialogResult false. Both commands close the owner window
 * when one is set and raise OnClosed when none is.
 */
using TorbeRo.Shared.WPF;
using LorvaTia.Properties;
using LorvaTia.ViewModel.Attributes;
using System.Reflection;
using System.Windows;

namespace LorvaTia.ViewModel
{
    using Obfuscation = System.Reflection.ObfuscationAttribute;

    [@Obfuscation(Feature = "properties renaming")]
    public class ProxySettingsControlVM:DialogWindowVM 
    {
        private bool m_IsManual;
        private bool m_useProxy;
        public override string Title
        {
            get
            {
                return Resources.strProxySetting_Tittle;
            }
        }

        public override Visibility BottomPanelVisibility
        {
            get { return Visibility.Visible; }
        }

        public override Visibility CancelButtonVisibility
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

        public bool IsManual
        {
            get { return m_IsManual; }
            set
            {
                m_IsManual = value;
                this.OnPropertyChanged("IsManual");
            }
        }

        public bool UseProxy
        {
            get { return m_useProxy; }
            set
            {
                m_useProxy = value;
                this.OnPropertyChanged("UseProxy");
            }
        }

        public ProxySettingsControlVM()
        {
            OkButtonCommand = new CustomCommand(parameter =>
            {
                this.EditObject.Validate();
                // On errors the edit stays open, and the message shows the proxy's Error text
                // under the dialog's title.
                if (this.EditObject.HasErrors)
                {
                    this.ShowMessageBox(new MessageBoxParameters()
                    {
                        MessageText = this.EditObject.Error,
                        Caption = this.Title,
                        MessageBoxButton = MessageBoxButton.OK,
                        MessageBoxImage = MessageBoxImage.Hand
                    });
                    return;
                }
                // ProxySettingsVM.Save only copies values into RaConfig.Instance.NetworkConfig;
                // unlike OptionsDialogVM.Apply, this command makes no RaConfig.Instance.Save call.
                this.EditObject.EndEdit();
                ((ProxySettingsVM)this.EditObject.ProxiedObject).Save();
                this.DialogResult = true;
                if (this.OwnerWindow != null)
                {
                    this.OwnerWindow.DialogResult = true;
                    this.OwnerWindow.Close();
                }
                else
                {
                    this.OnClosed();
                }
            });

            CancelButtonCommand = new CustomCommand(parameter =>
            {
                this.DialogResult = false;
                if (this.OwnerWindow != null)
                {
                    this.OwnerWindow.DialogResult = false;
                    this.OwnerWindow.Close();
                }
                else
                    this.OnClosed();
            });
            // Loaded once, in the constructor, so the dialog starts from the configuration values
            // present when this view model is created.
            ProxySettingsVM proxySetting = new ProxySettingsVM();
            proxySetting.Load();
            
            // The commands validate and end the edit through this proxy, and ProxiedObject hands
            // back the wrapped ProxySettingsVM for Save.
            this.EditObject = new TorbeRo.Shared.DynamicProxies.DataErrorInfoProxy(proxySetting);
            this.EditObject.BeginEdit();
        }

    }
}
