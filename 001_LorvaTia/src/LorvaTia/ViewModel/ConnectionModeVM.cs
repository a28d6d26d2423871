/*
 * View model for a dialog that shows this machine's name and a choice of whether to control a
 * remote computer, which starts as true. The constructor reads the name from the shared
 * configuration singleton, and Save writes only the choice back to it. Each setter raises a
 * property change so that bindings refresh.
 */
using System;
using System.Reflection;
using GalroLio.Common;
using LorvaTia.Properties;

namespace LorvaTia.ViewModel
{
    [Obfuscation()]
    public class ConnectionModeVM : DialogWindowVM
    {
        public ConnectionModeVM()
        {
            ThisMachineName = RaConfig.Instance.GetComputerName();

            // A null or empty name falls back to a localized label, so the dialog never shows a
            // blank name.
            if (String.IsNullOrEmpty(ThisMachineName))
                ThisMachineName = Resources.strThisPC;

            IsControlRemoteComputer = true;
        }

        private string m_thisMachineName;
        public string ThisMachineName
        {
            get { return m_thisMachineName; }
            set
            {
                m_thisMachineName = value;
                OnPropertyChanged("ThisMachineName");
            }
        }

        private bool m_isControlRemoteComputer;
        public bool IsControlRemoteComputer
        {
            get { return m_isControlRemoteComputer; }
            set
            {
                m_isControlRemoteComputer = value;
                OnPropertyChanged("IsControlRemoteComputer");
            }
        }

        /// <summary>
        /// The machine name is not written back; only the mode choice is saved.
        /// </summary>
        public void Save()
        {
            RaConfig.Instance.ServerConfig.ControlRemoteComputer = IsControlRemoteComputer;
        }
    }
}
