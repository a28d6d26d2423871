using System.Collections.ObjectModel;
using System.Reflection;
using GalroLio.Common;
using LorvaTia.Properties;
using LorvaTia.ViewModel.Options;

namespace LorvaTia.ViewModel
{
    /// <summary>
    /// This class represents model for Option Dialog
    /// </summary>
    [Obfuscation(Feature = "renaming", Exclude = false)]
    public class OptionsVM : DialogWindowVM
    {
        /// <summary>
        /// Singleton instance
        /// </summary>
        private static OptionsVM m_instance;

        /// <summary>
        /// Collection of access levels
        /// </summary>
        private AccessLevelsCollection m_accessLevelsCollection;

        /// <summary>
        /// Collection of sound states
        /// </summary>
        private SoundMuteCollection m_soundMuteCollection;

        /// <summary>
        /// Collection of log levels
        /// </summary>
        private LogLevelsCollection m_logLevelsCollection;

        /// <summary>
        /// Collection of lifetimes
        /// </summary>
        private LifeTimesCollection m_lifeTimesCollection;

        /// <summary>
        /// Property OptionsVM Instance
        /// </summary>
        public static OptionsVM Instance { get { return m_instance ?? (m_instance = new OptionsVM()); } }

        private UnattendedAccessDisconnectModesCollection m_uaDisconnModesCollection;

        /// <summary>The modes the unattended disconnect dialog offers, one per mode.</summary>
        public UnattendedAccessDisconnectModesCollection UaDisconnModesCollection
        {
            get
            {
                if (m_uaDisconnModesCollection == null)
                {
                    m_uaDisconnModesCollection = new UnattendedAccessDisconnectModesCollection();
                    foreach (UnattendedAccessDisconnect.Mode mode in System.Enum.GetValues(typeof(UnattendedAccessDisconnect.Mode)))
                        m_uaDisconnModesCollection.Add(new UnattendedAccessDisconnectModeItem(mode));
                }
                return m_uaDisconnModesCollection;
            }
        }

        /// <summary>
        /// Property collection of access levels
        /// </summary>
        public AccessLevelsCollection AccessLevelsCollection
        {
            get { return m_accessLevelsCollection; }
            private set
            {
                m_accessLevelsCollection = value;
                OnPropertyChanged("AccessLevelsCollection");
            }
        }

        /// <summary>
        /// Property collection of sound states
        /// </summary>
        public SoundMuteCollection SoundMuteCollection
        {
            get { return m_soundMuteCollection; }
            private set
            {
                m_soundMuteCollection = value;
                OnPropertyChanged("SoundMuteCollection");
            }
        }

        /// <summary>
        /// Property collection of log levels 
        /// </summary>
        public LogLevelsCollection LogLevelsCollection
        {
            get { return m_logLevelsCollection; }
            private set
            {
                m_logLevelsCollection = value;
                OnPropertyChanged("LogLevelsCollection");
            }
        }

        /// <summary>
        /// Property collection of lifetimes
        /// </summary>
        public LifeTimesCollection LifeTimesCollection
        {
            get { return m_lifeTimesCollection; }
            private set
            {
                m_lifeTimesCollection = value;
                OnPropertyChanged("LifeTimesCollection");
            }
        }

        /// <summary>
        /// Constructor for class OptionsVM
        /// </summary>
        private OptionsVM()
        {
            // The order of items added here is the order shown in the dialog; full control comes
            // first, then view-only.
            AccessLevelsCollection accessLevelItems = new AccessLevelsCollection();
            accessLevelItems.Add(new AccessLevelItem(Wpf.Properties.Resources.strMenuFullControl, "editButtonPicture", true));
            accessLevelItems.Add(new AccessLevelItem(Wpf.Properties.Resources.strMenuViewOnly, "viewOnlyModePicture", false));
            // Assigning through the property, not the field, raises PropertyChanged so bindings
            // already attached to this view model pick up the new list.
            AccessLevelsCollection = accessLevelItems;

            SoundMuteCollection soundMuteItems = new SoundMuteCollection();
            soundMuteItems.Add(new SoundMuteItem(Wpf.Properties.Resources.strUnmuted, "microphoneOnPicture", true));
            soundMuteItems.Add(new SoundMuteItem(Wpf.Properties.Resources.strMuted, "microphoneOffPicture", false));
            SoundMuteCollection = soundMuteItems;

            LogLevelsCollection logLevelsItems = new LogLevelsCollection();
            // Levels are listed from least to most detail: None, Low, High, then Debug if it is
            // present.
            logLevelsItems.Add(new LogLevelItem(Wpf.Properties.Resources.strNoLog, TorbeRo.Base.LoggingLevel.None));
            logLevelsItems.Add(new LogLevelItem(Wpf.Properties.Resources.strLowLevel, TorbeRo.Base.LoggingLevel.Low));
            logLevelsItems.Add(new LogLevelItem(Wpf.Properties.Resources.strHighLevel, TorbeRo.Base.LoggingLevel.High));
            // Add Debug level only if it is set in the configuration
            if (RaConfig.Instance.LoggerConfig.LoggingLevel == TorbeRo.Base.LoggingLevel.Debug) { logLevelsItems.Add(new LogLevelItem(Wpf.Properties.Resources.strDebugLevel, TorbeRo.Base.LoggingLevel.Debug)); }
            LogLevelsCollection = logLevelsItems;

            LifeTimesCollection lifeTimesItems = new LifeTimesCollection();
            // Only the unit is chosen here; the numeric amount of the lifetime is kept elsewhere
            // and read together with this unit.
            lifeTimesItems.Add(new LifeTimeItem(Wpf.Properties.Resources.strMinutes, TimeUnits.TimeUnitsEnum.Minutes));
            lifeTimesItems.Add(new LifeTimeItem(Wpf.Properties.Resources.strHours, TimeUnits.TimeUnitsEnum.Hours));
            lifeTimesItems.Add(new LifeTimeItem(Wpf.Properties.Resources.strDays, TimeUnits.TimeUnitsEnum.Days));
            LifeTimesCollection = lifeTimesItems;
        }

        private ApplyRkcModesCollection m_applyRkcModesCollection;

        /// <summary>Choices of the "apply reserved key combinations" dialog.</summary>
        public ApplyRkcModesCollection ApplyRkcModesCollection
        {
            get
            {
                return m_applyRkcModesCollection ?? (m_applyRkcModesCollection = new ApplyRkcModesCollection
                {
                    new ApplyRkcModeItem("On this computer", ApplyReservedKeyCombinationsMode.Local),
                    new ApplyRkcModeItem("On the remote computer", ApplyReservedKeyCombinationsMode.Remote),
                    new ApplyRkcModeItem("On the remote computer in full screen only", ApplyReservedKeyCombinationsMode.FullScreenOnly)
                });
            }
        }
    }

    /// <summary>
    /// Represents collection of access levels
    /// </summary>
    [Obfuscation(Feature = "renaming", Exclude = false)]
    public class AccessLevelsCollection : ObservableCollection<AccessLevelItem>
    {
    }

    /// <summary>
    /// Represents access level for caller - full control or viewer only
    /// </summary>
    [Obfuscation(Feature = "renaming", Exclude = false)]
    public class AccessLevelItem
    {
        private readonly string m_displayName;
        /// <summary>
        /// Callers read this flag, not the display text, to decide the access level, so translated
        /// resource strings do not affect the outcome.
        /// </summary>
        public bool IsFullControl { get { return m_isFullControl; } }
        private readonly string m_imageName;
        private readonly bool m_isFullControl;

        /// <summary>
        /// Property Image for AccessLevelItem
        /// </summary>
        public object Image { get { return LorvaTia.Controls.BaseDialog.ResourceDictionary[m_imageName]; } }

        /// <summary>
        /// Constructor for AccessLevelItem
        /// </summary>
        /// <param name="displayName">name of access level to be shows</param>
        /// <param name="imageName">images used for this level</param>
        /// <param name="isFullControl">full control(true) or viewer only(false)</param>
        public AccessLevelItem(string displayName, string imageName, bool isFullControl)
        {
            m_displayName = displayName;
            m_imageName = imageName;
            m_isFullControl = isFullControl;
        }

        /// <summary>
        /// Returns name of access level
        /// </summary>
        /// <returns>name of access level</returns>
        public override string ToString()
        {
            // The dialog shows the item through ToString, so this returns the localized resource
            // text supplied by the constructor.
            return m_displayName;
        }
    }

    /// <summary>
    /// Represents collection of sound states
    /// </summary>
    [Obfuscation(Feature = "renaming", Exclude = false)]
    public class SoundMuteCollection : ObservableCollection<SoundMuteItem>
    {
    }

    /// <summary>
    /// Represents to mute or unmute sound
    /// </summary>
    [Obfuscation(Feature = "renaming", Exclude = false)]
    public class SoundMuteItem
    {
        private readonly string m_displayName;
        /// <summary>
        /// True means the sound is audible (unmuted); false means muted.
        /// </summary>
        public bool IsSoundEnabled { get { return m_isSoundEnabled; } }
        private readonly string m_imageName;
        private readonly bool m_isSoundEnabled;

        /// <summary>
        /// Property Image for SoundMuteItem
        /// </summary>
        public object Image { get { return LorvaTia.Controls.BaseDialog.ResourceDictionary[m_imageName]; } }

        /// <summary>
        /// Constructor for SoundMuteItem
        /// </summary>
        /// <param name="displayName">name of sound state to be shows</param>
        /// <param name="imageName">images used for this level</param>
        /// <param name="soundEnabled">sound state</param>
        public SoundMuteItem(string displayName, string imageName, bool soundEnabled)
        {
            m_displayName = displayName;
            m_imageName = imageName;
            m_isSoundEnabled = soundEnabled;
        }

        /// <summary>
        /// Returns name of sound state
        /// </summary>
        /// <returns>name of sound statet</returns>
        public override string ToString()
        {
            return m_displayName;
        }
    }

    /// <summary>
    /// Represents collection of log levels
    /// </summary>
    [Obfuscation(Feature = "renaming", Exclude = false)]
    public class LogLevelsCollection : ObservableCollection<LogLevelItem>
    {
    }

    /// <summary>
    /// Represents LogLevel
    /// </summary>
    [Obfuscation(Feature = "renaming", Exclude = false)]
    public class LogLevelItem
    {
        private readonly string m_displayName;
        /// <summary>
        /// Binding code reads this value when a choice is made; the display text is only for
        /// showing the item.
        /// </summary>
        public TorbeRo.Base.LoggingLevel LoggingLevel { get { return m_loggingLevel; } }
        private readonly TorbeRo.Base.LoggingLevel m_loggingLevel;

        /// <summary>
        /// Constructor for LogLevelItem
        /// </summary>
        /// <param name="displayName">name of log level</param>
        /// <param name="loggingLevel">log level</param>
        public LogLevelItem(string displayName, TorbeRo.Base.LoggingLevel loggingLevel)
        {
            m_displayName = displayName;
            m_loggingLevel = loggingLevel;
        }

        /// <summary>
        /// Returns name of log level
        /// </summary>
        /// <returns>name of log level</returns>
        public override string ToString()
        {
            return m_displayName;
        }
    }

    /// <summary>
    /// Represents collection of lifetimes
    /// </summary>
    [Obfuscation(Feature = "renaming", Exclude = false)]
    public class LifeTimesCollection : ObservableCollection<LifeTimeItem>
    {
    }

    /// <summary>
    /// Represents LifeTimeItem
    /// </summary>
    [Obfuscation(Feature = "renaming", Exclude = false)]
    public class LifeTimeItem
    {
        /// <summary>
        /// Property DisplayName
        /// </summary>
        public string DisplayName { get { return m_displayName; } }
        /// <summary>
        /// Property TimeUnit
        /// </summary>
        public TimeUnits.TimeUnitsEnum TimeUnit { get { return m_timeUnit; } }
        private readonly string m_displayName;
        private readonly TimeUnits.TimeUnitsEnum m_timeUnit;

        /// <summary>
        /// Constructor for LifeTimeItem
        /// </summary>
        /// <param name="displayName">name of lifetime</param>
        /// <param name="lifeTimeEnum">unit of lifetime</param>
        public LifeTimeItem(string displayName, TimeUnits.TimeUnitsEnum lifeTimeEnum)
        {
            m_displayName = displayName;
            m_timeUnit = lifeTimeEnum;
        }

        /// <summary>
        /// Returns name of lifetime
        /// </summary>
        /// <returns>name of LifeTime</returns>
        public override string ToString()
        {
            return m_displayName;
        }
    }
}
