/*
 * Backs a startup view that offers an authorize action, which opens a modal dialog hosting
 * MsAuthorizeControl over the owner window. Whether the action is enabled is computed lazily and
 * cached. It needs managed mode to be on, the managed-system configuration to be active, and no
 * authorize operation already busy. The base class asks for a fresh check through
 * OnCheckMsAuthRequest, which clears the cache so the next read recomputes it.
 */
using System.Windows;
using System.Windows.Input;
using LorvaTia.Properties;
using System;
using GalroLio.Common;
using LorvaTia.Controls;

namespace LorvaTia.ViewModel
{
    [System.Reflection.Obfuscation(Exclude = false, Feature = WpfObfuscations.ObfuscationFeatures)]
    public class DisabledGuiStartupVM : DisabledGuiStartupVMBase
    {
        private const string ClsName = "DisabledGuiStartupVM";

        public DisabledGuiStartupVM() : base(ClsName)
        {
            MsAuthorizeCommand = new TorbeRo.Shared.WPF.CustomCommand(parameter => MsAuthorize());
        }

        #region Commands

        public ICommand MsAuthorizeCommand { get; protected set; }

        #endregion Commands

        public bool? MsAuthorizeCommandEnabled
        {
            get
            {
                // Null means not yet computed or just reset, so the value reflects configuration
                // and busy state at the time of the first read after a reset.
                if (m_msAuthorizeCommandEnabled == null)
                {
                    m_msAuthorizeCommandEnabled = GalroLioConfig.IsManaged && RaConfig.Instance.ManagedSystemConfig.IsActive && !AuthenticationCancellation.IsBusyWithAuthorize();
                }

                return m_msAuthorizeCommandEnabled.Value;
            }
            set
            {
                m_msAuthorizeCommandEnabled = value;
                OnPropertyChanged("MsAuthorizeCommandEnabled");
            }
        }
        
        private void MsAuthorize()
        {
            try
            {
                BaseDialog msAuthorizeDialog = new BaseDialog { UserControl = new LorvaTia.Controls.MsAuthorizeControl(), Owner = OwnerWindow };
                msAuthorizeDialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                msAuthorizeDialog.ShowDialog();
            }
            catch (Exception excp)
            {
                // A failure to build or show the dialog is logged and not rethrown, so the command
                // never propagates an exception to the UI.
                LogHelper.LogInfo(string.Format("{0}.MsAuthorize", ClsName), excp);
            }
        }

        #region ExtensionPoints

        protected override void OnCheckMsAuthRequest()
        {
            // Assigning null clears the cache and raises the change notification, so bound
            // controls re-read the getter and trigger the recomputation.
            MsAuthorizeCommandEnabled = null;
        }

        #endregion ExtensionPoints

        #region PrivateData

        private bool? m_msAuthorizeCommandEnabled;

        #endregion PrivateData
    }
}
