/*
 * Holds the general option values shown on the options panel and copies them to and from the
 * shared RaConfig.Instance settings. Every property setter stores its backing field and raises
 * PropertyChanged, so bound WPF controls refresh whenever Load or the view changes a value. Load
 * reads plain flags directly and resolves unit, access, sound and log-level selections to matching
 * entries in the OptionsVM.Instance collections; Save reverses each mapping and then calls
 * RaConfig.Instance.Save once. The two interval values are kept as text so the bound boxes can be
 * validated and left empty, and Save parses them back to integers.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using TorbeRo.Base;
using GalroLio.Common;

namespace LorvaTia.ViewModel
{
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using System.Linq;

    /// <summary>
    /// View model from binding general options
    /// </summary>
    [Obfuscation]
    public class GeneralOptionsVM : INotifyPropertyChanged, IProxySettings
    {
        #region Properties

        #region PreventInConnection

        private bool m_preventInConnection;

        /// <summary>
        /// Like every setter in this class, this raises PropertyChanged on each assignment, even
        /// when the value is unchanged.
        /// </summary>
        public bool PreventInConnection
        {
            get { return m_preventInConnection; }
            set
            {
                m_preventInConnection = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region PromptForInConnection

        private bool m_promptForInConnection;

        public bool PromptForInConnection
        {
            get { return m_promptForInConnection; }
            set
            {
                m_promptForInConnection = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region RestartOnSwitchDesktop

        private bool m_restartOnSwitchDesktop;

        public bool RestartOnSwitchDesktop
        {
            get { return m_restartOnSwitchDesktop; }
            set
            {
                m_restartOnSwitchDesktop = value;
                OnPropertyChanged();
            }
        }
        #endregion

        #region ShutdownAppOnInConnectionsTerminate

        private bool m_shutdownAppOnInConnectionsTerminate;

        public bool ShutdownAppOnInConnectionsTerminate
        {
            get { return m_shutdownAppOnInConnectionsTerminate; }
            set
            {
                m_shutdownAppOnInConnectionsTerminate = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region ShutdownIfInactive

        private bool m_shutdownIfInactive;

        public bool ShutdownIfInactive
        {
            get { return m_shutdownIfInactive; }
            set
            {
                m_shutdownIfInactive = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region InactivityInterval

        /// <summary>
        /// Kept as a string rather than a number so the bound box can hold empty text; the Required
        /// attribute below marks an empty value invalid using a resource message, and Save converts
        /// it with int.TryParse.
        /// </summary>
        private string m_inactivityIntervalStringValue;

        [Required(AllowEmptyStrings = false, ErrorMessageResourceType = typeof(Wpf.Properties.Resources),
            ErrorMessageResourceName = "strInactivityIntervalMustBeSpecified")]
        public string InactivityIntervalStringValue
        {
            get { return m_inactivityIntervalStringValue; }
            set
            {
                m_inactivityIntervalStringValue = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Selected unit for the inactivity interval; Load sets it to the LifeTimesCollection entry
        /// whose TimeUnit equals the configured units, and Save writes that TimeUnit back.
        /// </summary>
        private LifeTimeItem m_inactivityIntervalUnitsItem;

        public LifeTimeItem InactivityIntervalUnitsItem
        {
            get { return m_inactivityIntervalUnitsItem; }
            set
            {
                m_inactivityIntervalUnitsItem = value;
                OnPropertyChanged();
            }
        }
        #endregion

        #region InvitationLifetime

        /// <summary>
        /// Same text-plus-unit pairing as the inactivity interval, here for invitation lifetime;
        /// its unit lives in InvitationLifeTimeItem.
        /// </summary>
        private string m_invitationLifetimeStringValue;

        [Required(AllowEmptyStrings = false, ErrorMessageResourceType = typeof(Wpf.Properties.Resources),
            ErrorMessageResourceName = "strInvitationLifetimeMustBeSpecified")]
        public string InvitationLifetimeStringValue
        {
            get { return m_invitationLifetimeStringValue; }
            set
            {
                m_invitationLifetimeStringValue = value;
                OnPropertyChanged();
            }
        }

        private LifeTimeItem m_invitationLifeTimeItem;
        public LifeTimeItem InvitationLifeTimeItem
        {
            get { return m_invitationLifeTimeItem; }
            set
            {
                m_invitationLifeTimeItem = value;
                OnPropertyChanged();
            }
        }
        #endregion

        #region DefaultClientControlEnabled

        /// <summary>
        /// Only the IsFullControl flag of the selected item is saved, into
        /// DefaultClientControlEnabled.
        /// </summary>
        private AccessLevelItem m_accessLevel;

        public AccessLevelItem AccessLevel
        {
            get { return m_accessLevel; }
            set
            {
                m_accessLevel = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Sound Mute

        /// <summary>
        /// Only IsSoundEnabled of the selected item is saved, into DefaultSoundOutEnabled.
        /// </summary>
        private SoundMuteItem m_soundMute;

        public SoundMuteItem SoundMute
        {
            get { return m_soundMute; }
            set
            {
                m_soundMute = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region LoggingLevel

        private LogLevelItem m_loggingLevel;

        public LogLevelItem LoggingLevel
        {
            get { return m_loggingLevel; }
            set
            {
                m_loggingLevel = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Is Encryption required

        private bool m_isEncryptionRequired;

        public bool IsEncryptionRequired
        {
            get { return m_isEncryptionRequired; }
            set
            {
                m_isEncryptionRequired = value;
                OnPropertyChanged();
            }
        }
        #endregion
        #endregion

        #region Methods

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the calling property's name, so a setter calling
        /// OnPropertyChanged() with no argument raises the event for itself, for example
        /// "ShutdownIfInactive".
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copying the delegate to a local means a handler removed on another thread between
            // the null check and the call cannot leave a null to invoke.
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Load config values to the GUI
        /// </summary>
        public void Load()
        {
            //general options
            PreventInConnection = RaConfig.Instance.ServerConfig.PreventIncomingConnection;
            // Each assignment goes through a property setter, so every loaded value also raises
            // PropertyChanged and updates its bound control.
            PromptForInConnection = RaConfig.Instance.ServerConfig.ConfirmIncomingConnection;
            RestartOnSwitchDesktop = RaConfig.Instance.ServerConfig.RestartOnSwitchDesktopV2;

            ShutdownAppOnInConnectionsTerminate = RaConfig.Instance.ServerConfig.DefaultShutdownAppOnInConnectionsTerminate;
            ShutdownIfInactive = RaConfig.Instance.ShutdownIfInactive;
            // The interval number is turned into text for the text box; Save later parses it back.
            InactivityIntervalStringValue = RaConfig.Instance.InactivityInterval.ToString();
            // First throws InvalidOperationException when no entry matches, so a configured unit
            // missing from LifeTimesCollection makes Load fail here rather than leave the
            // selection empty.
            InactivityIntervalUnitsItem = OptionsVM.Instance.LifeTimesCollection.First(a => a.TimeUnit == RaConfig.Instance.InactivityIntervalUnits);
            InvitationLifetimeStringValue = RaConfig.Instance.ServerConfig.InvitationLifetime.ToString();
            InvitationLifeTimeItem = OptionsVM.Instance.LifeTimesCollection.First(a => a.TimeUnit == RaConfig.Instance.ServerConfig.InvitationLifetimeUnits);
            // Picks the first access level whose IsFullControl equals the stored flag: with
            // DefaultClientControlEnabled true, the first full-control entry is selected.
            AccessLevel = OptionsVM.Instance.AccessLevelsCollection.First(a => a.IsFullControl == RaConfig.Instance.ServerConfig.DefaultClientControlEnabled);
            SoundMute = OptionsVM.Instance.SoundMuteCollection.First(a => a.IsSoundEnabled == RaConfig.Instance.AudioConfig.DefaultSoundOutEnabled);
            LoggingLevel = OptionsVM.Instance.LogLevelsCollection.First(a => a.LoggingLevel == RaConfig.Instance.LoggerConfig.LoggingLevel);
            IsEncryptionRequired = RaConfig.Instance.ServerConfig.IsEncryptionRequired;
        }

        /// <summary>
        /// Save config values on the GUI
        /// </summary>
        public void Save()
        {
            //general options
            RaConfig.Instance.ServerConfig.PreventIncomingConnection = PreventInConnection;
            RaConfig.Instance.ServerConfig.ConfirmIncomingConnection = PromptForInConnection;
            RaConfig.Instance.ServerConfig.RestartOnSwitchDesktopV2 = RestartOnSwitchDesktop;
            RaConfig.Instance.ServerConfig.DefaultShutdownAppOnInConnectionsTerminate = ShutdownAppOnInConnectionsTerminate;
            RaConfig.Instance.ShutdownIfInactive = ShutdownIfInactive;
            int val;
            // TryParse fails on text such as an empty box or digits beyond 2147483647, and the
            // stored value is then kept.
            if (int.TryParse(InactivityIntervalStringValue, out val))
                RaConfig.Instance.InactivityInterval = val;
            // Save reads TimeUnit, IsFullControl, IsSoundEnabled and LoggingLevel from the
            // selected items, so these selections must have been set, normally by Load, before
            // Save runs.
            RaConfig.Instance.InactivityIntervalUnits = InactivityIntervalUnitsItem.TimeUnit;
            if (int.TryParse(InvitationLifetimeStringValue, out val))
                RaConfig.Instance.ServerConfig.InvitationLifetime = val;
            RaConfig.Instance.ServerConfig.InvitationLifetimeUnits = InvitationLifeTimeItem.TimeUnit;
            RaConfig.Instance.ServerConfig.DefaultClientControlEnabled = AccessLevel.IsFullControl;
            RaConfig.Instance.AudioConfig.DefaultSoundOutEnabled = SoundMute.IsSoundEnabled;

            // The chained assignment writes one value to both TordaFenLogger.LoggingLevel and the
            // config's logging level.
            RaConfig.Instance.LoggerConfig.LoggingLevel = TordaFenLogger.LoggingLevel = LoggingLevel.LoggingLevel;
            RaConfig.Instance.ServerConfig.IsEncryptionRequired = IsEncryptionRequired;

            // Called once after every field above has been written, so all changed options go out
            // in a single save.
            RaConfig.Instance.Save();
        }
        #endregion
    }
}
