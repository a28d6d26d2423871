/*
 * View model for a window shown while the GUI is disabled; its cancel command shuts the whole
 * application down. On load it starts an external request listener and subscribes to configuration
 * changes. A restart request, or a change that enables the GUI in managed mode, flags the runtime
 * to exit and closes the owner window on its dispatcher. Authentication requests go to an
 * overridable hook, and closing disposes the listener.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using GalroLio.Common;
using TorbeRo.Shared.WPF;

namespace LorvaTia.ViewModel
{
    [Obfuscation]
    public class DisabledGuiStartupVMBase : AboutVMBase
    {
        private readonly string _clsName;
        private ExternalRequest m_externalRequest;

        public DisabledGuiStartupVMBase(string ownerClsName)
        {
            _clsName = ownerClsName;
            CancelButtonCommand = new CustomCommand(delegate(object parameter) {
                System.Windows.Application.Current.Shutdown();    
            });
        }

        public override void OnLoaded(object sender, RoutedEventArgs e)
        {
            base.OnLoaded(sender, e);
            try {
                m_externalRequest = new ExternalRequest(true);
                m_externalRequest.DoRestart += delegate(bool restartContext) {
                    CloseOwnerWindowByExternalRequest("externalRequest");
                };
                m_externalRequest.AuthRequest += (reqSender, reqArgs) => OnCheckMsAuthRequest();

                m_externalRequest.Start();
                RaConfig.Changed += (configSender, configChanges) => ApplyConfigChanges(configChanges);
            } catch (Exception ex) {
                // Failures are only logged, so any handlers attached before the exception stay
                // attached.
                LogHelper.LogInfo(string.Format("{0}.OnLoaded", _clsName), ex);
            }
        }

        /// <summary>
        /// Empty by default; subclasses override it to react when the listener raises AuthRequest.
        /// </summary>
        protected virtual void OnCheckMsAuthRequest()
        {
        }

        private void ApplyConfigChanges(ConfigChangedArgs configChanges)
        {
            if (GalroLioConfig.IsManaged && configChanges.guiEnabled) {
                CloseOwnerWindowByExternalRequest("GUI enabled");
                return;
            }
        }

        private void CloseOwnerWindowByExternalRequest(string context)
        {
            // Dispatcher.Invoke runs the close synchronously on the window's thread, so callers on
            // other threads can close it.
            OwnerWindow.Dispatcher.Invoke(() => CloseOwnerWindow(context));
        }

        public void CloseOwnerWindow(string context)    //  close ownerWindow for disabled Gui purpose
        {
            LogHelper.LogDebug("Application shutdown: {0}", new object[] { context });
            // Set before Close, so the flag is already true when closing handlers run.
            AppRuntime.GetInstance().exitApplication = true;

            OwnerWindow.Close();
        }

        public override void Closing(object sender, CancelEventArgs e)
        {
            try {
                base.Closing(sender, e);
                // Stays null if OnLoaded never ran or its constructor call threw.
                if (m_externalRequest != null) {
                    m_externalRequest.Dispose();
                }
            } catch (Exception ex) {
                LogHelper.LogInfo(string.Format("{0}.Closing", _clsName), ex);
            }
        }
    }
}
