/*
 * View model for binding an outgoing command line setting: it holds a set flag and a
 * SysCmdApplication, raises a change notification on every assignment, and packages both values
 * into an UnattendedCommandLineMode on request.
 */
using GalroLio.Common;
using System.ComponentModel;
using System.Reflection;

namespace LorvaTia.ViewModel
{
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public class OutgoingCommandLineControlVM : INotifyPropertyChanged
    {
        #region events

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Reading the delegate into a local first means a handler removed after the null check
            // cannot turn the invoke into a null call.
            var temp = PropertyChanged;
            temp?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion events

        #region properties

        private bool m_isSet;
        /// <summary>
        /// The setter notifies even when the new value equals the old one.
        /// </summary>
        public bool IsSet { get { return m_isSet; } set { m_isSet = value; OnPropertyChanged(nameof(IsSet)); } }
        private SysCmdApplication m_sysCmdApplication;
        public SysCmdApplication SysCmdApplication { get { return m_sysCmdApplication; } set { m_sysCmdApplication = value; OnPropertyChanged(nameof(SysCmdApplication)); } }

        public UnattendedCommandLineMode CommandLineMode
        {
            get
            {
                // Each read builds a new object from the current values, so later edits to the
                // returned instance do not change this view model.
                return new UnattendedCommandLineMode()
                {
                    IsSet = IsSet,
                    SysCmdApplication = m_sysCmdApplication
                };
            }
        }
        #endregion properties
    }
}
