/*
 * Holds the administrator contact details copied from a ProviderInfo and exposes them as bindable
 * properties, raising PropertyChanged on each change so a bound view updates. Setting either name
 * part also notifies FullName, which is computed from both backing fields. The close command only
 * relays to CloseCommandEvent, and whatever subscribes decides what closing means.
 */
using TorbeRo.Shared.WPF;
using GalroLio.Common;
using GalroLio.Common.ManagedSystem;
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Input;

namespace LorvaTia.ViewModel
{
    [Obfuscation]
    public class ProviderInfoControlVM : INotifyPropertyChanged
    {
        public ICommand CloseButtonCommand { get; set; }
        public event EventHandler CloseCommandEvent;
        public ProviderInfoControlVM(ProviderInfo info)
        {
            Init(info);
            CloseButtonCommand = new CustomCommand(CloseCommand);
        }
        /// <summary>
        /// Can be called again to refresh from another ProviderInfo. Each assignment goes through a
        /// setter, so every bound property is notified. A null info throws here.
        /// </summary>
        public void Init(ProviderInfo info)
        {
            FirstName = info.AdminFirstName;
            LastName = info.AdminLastName;
            EMail = info.AdminEMail;
            CompanyName = info.AdminCompanyName;
        }

        string m_firstName;
        public string FirstName
        {
            get { return m_firstName; }
            set
            {
                m_firstName = value;
                OnPropertyChanged("FirstName");
                // FullName has no setter or field of its own, so the name setters must announce
                // it; without this a bound FullName would stay stale.
                OnPropertyChanged("FullName");
            }
        }

        string m_lastName;
        public string LastName
        {
            get { return m_lastName; }
            set
            {
                m_lastName = value;
                OnPropertyChanged("LastName");
                OnPropertyChanged("FullName");
            }
        }

        public string FullName
        {
            // Trim drops the space left by a missing part: first name "Ann" with a null last name
            // formats as "Ann " and returns "Ann", and both null give an empty string.
            get { return string.Format("{0} {1}", m_firstName, m_lastName).Trim(); }
        }


        string m_email;
        public string EMail
        {
            get { return m_email; }
            set
            {
                m_email = value;
                OnPropertyChanged("EMail");
            }
        }

        string m_companyName;
        public string CompanyName
        {
            get { return m_companyName; }
            set
            {
                m_companyName = value;
                OnPropertyChanged("CompanyName");
            }
        }

        void CloseCommand(object emptyObject)
        {
            // The command parameter is ignored, and with no subscriber nothing happens.
            if (CloseCommandEvent != null)
                CloseCommandEvent(this, EventArgs.Empty);
        }


        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local means a handler removed between the check and the
            // call cannot leave a null to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
