/*
 * Base view model for one entry in a connection list. It exposes a connection's identity, state,
 * control and audio flags as bindable properties. The connection constructor copies those values
 * once and builds commands that call the abstract control, disconnect and audio methods a subclass
 * implements. The parameterless constructor leaves the connection and those commands unset.
 * Setters cascade: changing identity, exclusivity, state, control or recording recomputes
 * BriefInfo, and changing State or IsControlEnabled rereads the control state from the stored
 * connection. An entry with no ClientId is the server entry, which affects Match and disables the
 * speak toggle.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using TorbeRo.Shared.WPF;
using System.Windows.Input;
using GalroLio.Common;
using LorvaTia.Properties;

namespace LorvaTia.ViewModel
{
    [Obfuscation]
    public abstract class ConnectionInfoVMBase : INotifyPropertyChanged
    {
        /// <summary>
        /// Null when the parameterless constructor was used; GetVersion and SetControlState read
        /// it.
        /// </summary>
        private readonly RaConnection m_raConnection;

        private string m_clientId;
        private string m_computerName;
        private string m_userName;

        private bool m_isExclusive;
        private SioState m_state;

        private bool m_isControlEnabled;
        private bool m_isUnattended;
        private RaSoundState m_soundState;

        private bool m_isTypingInChat;
        private bool m_isSessionRecordingON;

        private string m_briefInfo;
        private ClientControlState m_controlState;

        public abstract void SetClientControlEnabled(bool controlEnabled);
        public abstract void DisconnectClient();
        protected abstract void SetClientAudioParameters(RaAudioParameters audioParameters);

        public ICommand SetClientControlEnabledCommand { get; protected set; }
        public ICommand SetClientControlDisabledCommand { get; protected set; }
        public ICommand DisconnectClientCommand { get; protected set; }
        public ICommand ToggleClientCanHearCommand { get; protected set; }
        public ICommand ToggleClientCanSpeakCommand { get; protected set; }

        /// <summary>
        /// IsServer is also announced because it is derived from ClientId.
        /// </summary>
        public string ClientId
        {
            get { return m_clientId; }
            set
            {
                m_clientId = value;
                OnPropertyChanged("ClientId");
                OnPropertyChanged("IsServer");
            }
        }

        /// <summary>
        /// A null or empty argument matches only the server entry. Otherwise the IDs must be equal
        /// and the entry must not be the server: an entry with ClientId "A" matches "A", and a
        /// server entry never matches "A".
        /// </summary>
        public bool Match(string clientId)
        {
            if (string.IsNullOrEmpty(clientId))
            {
                return IsServer;
            }
            return !IsServer && clientId == ClientId;
        }

        public bool IsServer => string.IsNullOrEmpty(ClientId);

        public string ComputerName
        {
            get { return m_computerName; }
            set
            {
                m_computerName = value;
                SetBriefInfo();
                OnPropertyChanged("ComputerName");
            }
        }

        public string UserName
        {
            get { return m_userName; }
            set
            {
                m_userName = value;
                SetBriefInfo();
                OnPropertyChanged("UserName");
            }
        }

        public bool IsExclusive
        {
            get { return m_isExclusive; }
            set
            {
                m_isExclusive = value;
                SetBriefInfo();
                OnPropertyChanged("IsExclusive");
            }
        }

        public SioState State
        {
            get { return m_state; }
            set
            {
                m_state = value;
                SetBriefInfo();
                SetControlState();
                OnPropertyChanged("State");
            }
        }

        public bool IsControlEnabled
        {
            get { return m_isControlEnabled; }
            set
            {
                m_isControlEnabled = value;
                SetBriefInfo();
                SetControlState();
                OnPropertyChanged("IsControlEnabled");
            }
        }

        public bool IsUnattended
        {
            get { return m_isUnattended; }
            set
            {
                m_isUnattended = value;
                OnPropertyChanged("IsUnattended");
            }
        }

        /// <summary>
        /// The getter reports SoundDisabled whenever CanSpeak is false, but the setter compares and
        /// stores the raw field. A state set while muted is kept and shows again once CanSpeak
        /// becomes true. Assigning the same value raises nothing.
        /// </summary>
        public RaSoundState SoundState
        {
            get { return CanSpeak ? m_soundState : RaSoundState.SoundDisabled; }
            set
            {
                if (m_soundState != value)
                {
                    m_soundState = value;
                    OnPropertyChanged("SoundState");
                    RefreshToggleCanSpeakProperties();
                }
            }
        }

        public bool IsTypingInChat
        {
            get { return m_isTypingInChat; }
            set
            {
                m_isTypingInChat = value;
                OnPropertyChanged("IsTypingInChat");
                OnPropertyChanged("IsTypingInChatString");
            }
        }

        /// <summary>
        /// Empty when not typing, otherwise the localized typing text; the IsTypingInChat setter
        /// raises the change for this property too.
        /// </summary>
        public string IsTypingInChatString
        {
            get
            {
                Console.WriteLine(m_isTypingInChat ? Resources.strTyping :  string.Empty);
                if (!m_isTypingInChat)
                {
                    return string.Empty;
                }
                return Resources.strTyping;
            }
        }


        public bool IsSessionRecordingON
        {
            get { return m_isSessionRecordingON; }
            set
            {
                m_isSessionRecordingON = value;
                SetBriefInfo();
                OnPropertyChanged("IsSessionRecordingON");
            }
        }

        public string BriefInfo
        {
            get { return m_briefInfo; }
            set
            {
                m_briefInfo = value;
                OnPropertyChanged("BriefInfo");
            }
        }

        /// <summary>
        /// Called from the setters of ComputerName, UserName, IsExclusive, State, IsControlEnabled
        /// and IsSessionRecordingON; the base version uses only the computer name. The connection
        /// constructor triggers it before a subclass constructor body has run.
        /// </summary>
        protected virtual void SetBriefInfo()
        {
            BriefInfo = m_computerName;
        }


        /// <summary>
        /// Needs the connection constructor; with the parameterless one the field is null.
        /// </summary>
        public RaVersionInfo GetVersion()
        {
            return m_raConnection.GetPartnerIdentity().VersionInfo;
        }

        public ClientControlState ClientControlState
        {
            get { return m_controlState; }
            set
            {
                m_controlState = value;
                OnPropertyChanged("ClientControlState");
            }
        }

        /// <summary>
        /// Writes through the property, so a ClientControlState change event is raised; the
        /// connection field must be set or this throws.
        /// </summary>
        private void SetControlState()
        {
            ClientControlState = m_raConnection.ControlState;
        }

        #region Audio

        /// <summary>
        /// Both default to true, so an entry built without a connection starts able to speak and
        /// hear until they are set.
        /// </summary>
        private bool m_canSpeak = true;
        private bool m_canHear = true;

        /// <summary>
        /// SoundState is announced as well because its getter depends on CanSpeak; the toggle's
        /// header, tooltip and enabled state are refreshed.
        /// </summary>
        public bool CanSpeak
        {
            get { return m_canSpeak; }
            set
            {
                m_canSpeak = value;
                OnPropertyChanged("CanSpeak");
                OnPropertyChanged("SoundState");
                RefreshToggleCanSpeakProperties();
            }
        }

        private void RefreshToggleCanSpeakProperties()
        {
            OnPropertyChanged("ToggleClientCanSpeakEnabled");
            OnPropertyChanged("ToggleClientCanSpeakCommandTooltip");
            OnPropertyChanged("ToggleClientCanSpeakCommandHeader");
        }

        /// <summary>
        /// The server entry cannot be toggled, and its tooltip is then null.
        /// </summary>
        public bool ToggleClientCanSpeakEnabled => !IsServer;

        /// <summary>
        /// Shows the action the toggle would take: Mute while the client can speak, Unmute
        /// otherwise.
        /// </summary>
        public string ToggleClientCanSpeakCommandHeader => m_canSpeak ? Resources.mnuMute : Resources.mnuUnmute;

        public string ToggleClientCanSpeakCommandTooltip => ToggleClientCanSpeakEnabled ? (m_canSpeak ? Resources.strClickToMute : Resources.strClickToUnmute) : null;

        public bool CanHear
        {
            get { return m_canHear; }
            set
            {
                m_canHear = value;
                OnPropertyChanged("CanHear");
            }
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region ctor

        protected ConnectionInfoVMBase()
        {
        }

        /// <summary>
        /// The connection is stored first because the State and IsControlEnabled setters below read
        /// it through SetControlState. The values are assigned through the properties, so the
        /// derived BriefInfo and control state are computed. No outside code can have subscribed
        /// yet, so the notifications raised here reach no listener outside the class.
        /// </summary>
        protected ConnectionInfoVMBase(RaConnection raConnection)
        {
            m_raConnection = raConnection;

            SetClientControlEnabledCommand = new CustomCommand(parameter => SetClientControlEnabled(true));

            SetClientControlDisabledCommand = new CustomCommand(parameter => SetClientControlEnabled(false));

            DisconnectClientCommand = new CustomCommand(parameter => DisconnectClient());

            // Only the local flags are set here; no audio parameters are sent to the client.
            CanHear = raConnection.Audio.CanHear;
            CanSpeak = raConnection.Audio.CanSpeak;
            ToggleClientCanHearCommand = new CustomCommand(ToggleClientCanHear);
            ToggleClientCanSpeakCommand = new CustomCommand(ToggleClientCanSpeak);

            ClientId = raConnection.ClientId;
            ComputerName = m_raConnection.GetPartnerDisplayComputerName();
            UserName = m_raConnection.GetPartnerIdentity().SystemInfo.UserName;
            IsExclusive = m_raConnection.Exclusive;
            State = m_raConnection.State;
            IsControlEnabled = m_raConnection.ControlEnabled;
            IsUnattended = m_raConnection.Unattended.IsSet;
        }

        /// <summary>
        /// Flips the local flag, then sends both current flags. For example, hear true and speak
        /// false becomes (false, false) after toggling hear. The local flag is not restored if
        /// sending fails.
        /// </summary>
        private void ToggleClientCanHear(object o)
        {
            CanHear = !CanHear;
            SetClientAudioParameters(new RaAudioParameters(m_canHear, m_canSpeak));
        }

        private void ToggleClientCanSpeak(object o)
        {
            CanSpeak = !CanSpeak;
            SetClientAudioParameters(new RaAudioParameters(m_canHear, m_canSpeak));
        }

        #endregion
    }
}
