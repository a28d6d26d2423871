/*
 * Keeps two audio device lists, and for each a menu title showing the selected device, for
 * binding. The constructor loads lists and titles and subscribes to device changes with the same
 * loader, so every change reloads both lists. Terminate removes that subscription using the id
 * saved in the constructor. A selection command tells the audio layer and then rebuilds only the
 * matching title. Exceptions while loading or looking up names are logged and swallowed, so any
 * value not yet replaced when one occurs keeps its previous content.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using TorbeRo.Shared.WPF;
using GalroLio.Common;
using LorvaTia.Properties;

namespace LorvaTia.ViewModel
{
    [Obfuscation]
    public class AudioDevicesVM : INotifyPropertyChanged
    {
        /// <summary>
        /// Prefix for the log source names below.
        /// </summary>
        private const string ClsName = "AudioDevucesVM";

        /// <summary>
        /// Subscription id returned by the audio layer; Terminate needs it to unsubscribe.
        /// </summary>
        private readonly Guid m_deviceChangeSubscriberId;

        public ICommand SelectRecordingDeviceCommand { get; protected set; }
        public ICommand SelectPlaybackDeviceCommand { get; protected set; }

        public AudioDevicesVM()
        {
            try
            {
                // Lists and titles are filled before the commands exist and before the
                // subscription. If any step throws, the later steps are skipped and the exception
                // is only logged.
                InitAudioDevices();

                // The command parameter must be a boxed int device number; any other value makes
                // the cast throw during command execution.
                SelectRecordingDeviceCommand = new CustomCommand(parameter => SelectRecordingDevice((int)parameter));

                SelectPlaybackDeviceCommand = new CustomCommand(parameter => SelectPlaybackDevice((int)parameter));

                m_deviceChangeSubscriberId = RaAudio.Instance.SubscribeToDeviceChange(InitAudioDevices);
            }
            catch (Exception ex)
            {
                LogHelper.LogInfo(string.Format("{0}.Ctor", ClsName), ex);
            }
        }

        /// <summary>
        /// Callers must invoke this when the instance is no longer used; otherwise the subscription
        /// made in the constructor stays in place.
        /// </summary>
        public void Terminate()
        {
            try
            {
                RaAudio.Instance.UnsubscribeFromDeviceChange(m_deviceChangeSubscriberId);
            }
            catch (Exception ex)
            {
                LogHelper.LogInfo(string.Format("{0}.Terminate", ClsName), ex);
            }
        }

        #region Menus

        private void InitAudioDevices()
        {
            try
            {
                RecordingDevices = RaAudio.Instance.GetAudioOutDevices();
                PlaybackDevices = RaAudio.Instance.GetAudioInDevices();

                // Titles are rebuilt after both lists are assigned, so they read the new lists.
                InitMenuTitles();
            }
            catch (Exception ex)
            {
                LogHelper.LogInfo(string.Format("{0}.InitAudioDevices", ClsName), ex);
            }
        }

        private void InitMenuTitles()
        {
            InitRecordingMenuTitle();
            InitPlaybackMenuTitle();
        } 

        private void InitRecordingMenuTitle()
        {
            // For a selected device whose BriefName is "Mic", the title becomes the localized
            // label followed by ": Mic".
            ToggleRecordingDeviceMenuTitle = string.Format("{0}: {1}", Resources.strToggleRecordingDeviceMenuTitle, GetSelectedDeviceBriefName(RecordingDevices));
        }

        private void InitPlaybackMenuTitle()
        {
            TogglePlaybackDeviceMenuTitle = string.Format("{0}: {1}", Resources.strTogglePlaybackDeviceMenuTitle, GetSelectedDeviceBriefName(PlaybackDevices));
        }

        /// <summary>
        /// Returns the BriefName of the first item with IsSelected set. The not-found text is
        /// returned when the list is null, no item is selected, or the lookup throws. When several
        /// items are selected, the first wins.
        /// </summary>
        private string GetSelectedDeviceBriefName(ObservableCollection<RaAudioDevice> devices)
        {
            string name = Resources.strNotFound;
            try
            {
                if (devices != null)
                {
                    var selectedRecordingDevice = devices.FirstOrDefault(item => item.IsSelected);
                    name = selectedRecordingDevice == null ? Resources.strNotFound : selectedRecordingDevice.BriefName;
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogInfo(string.Format("{0}.GetSelectedDeviceBriefName", ClsName), ex);
            }

            return name;
        }
        #endregion

        #region Properties
        private ObservableCollection<RaAudioDevice> m_recordingDevices;
        public ObservableCollection<RaAudioDevice> RecordingDevices
        {
            get { return m_recordingDevices; }
            set
            {
                m_recordingDevices = value;
                OnPropertyChanged("RecordingDevices");
            }
        }

        private ObservableCollection<RaAudioDevice> m_playbackDevices;
        public ObservableCollection<RaAudioDevice> PlaybackDevices
        {
            get { return m_playbackDevices; }
            set
            {
                m_playbackDevices = value;
                OnPropertyChanged("PlaybackDevices");
            }
        }

        /// <summary>
        /// The list is not reloaded here. The title reads IsSelected from the current items, so it
        /// changes only if the selection call updates those items or a device-change callback
        /// reloads the list.
        /// </summary>
        private void SelectRecordingDevice(int deviceNumber)
        {       
            RaAudio.Instance.SelectAudioOutDevice(deviceNumber);
            InitRecordingMenuTitle();
        }
        private void SelectPlaybackDevice(int deviceNumber)
        {
            RaAudio.Instance.SelectAudioInDevice(deviceNumber);
            InitPlaybackMenuTitle();
        }

        private string m_toggleRecordingDeviceMenuTitle;
        public string ToggleRecordingDeviceMenuTitle
        {
            get { return m_toggleRecordingDeviceMenuTitle; }
            set
            {
                m_toggleRecordingDeviceMenuTitle = value;
                OnPropertyChanged("ToggleRecordingDeviceMenuTitle");
            }
        }

        private string m_togglePlaybackDeviceMenuTitle;
        public string TogglePlaybackDeviceMenuTitle
        {
            get { return m_togglePlaybackDeviceMenuTitle; }
            set
            {
                m_togglePlaybackDeviceMenuTitle = value;
                OnPropertyChanged("TogglePlaybackDeviceMenuTitle");
            }
        }

        #endregion Properties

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
    }
}
