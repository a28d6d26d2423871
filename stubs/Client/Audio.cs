// Stands in for the engine's audio devices (GalroLio.Common.RaAudio: recording and playback devices,
// device-change notices, the volume of the partner's sound). Plain: it finds no devices, keeps the
// volume, and plays nothing.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace GalroLio.Common
{
    public class RaAudioDevice
    {
        public int Number { get; set; }
        public string BriefName { get; set; }
        public bool IsSelected { get; set; }
    }

    public partial class RaAudio
    {
        public static RaAudio Instance { get; } = new RaAudio();

        private readonly Dictionary<Guid, Action> m_subscribers = new Dictionary<Guid, Action>();

        /// <summary>Volume of the partner's sound, 0 to 100.</summary>
        public int Volume { get; set; } = 100;
        public bool Muted { get; set; }

        public Guid SubscribeToDeviceChange(Action handler)
        {
            var id = Guid.NewGuid();
            m_subscribers[id] = handler;
            return id;
        }

        public void UnsubscribeFromDeviceChange(Guid id) => m_subscribers.Remove(id);

        public ObservableCollection<RaAudioDevice> GetAudioOutDevices() => new ObservableCollection<RaAudioDevice>();
        public ObservableCollection<RaAudioDevice> GetAudioInDevices() => new ObservableCollection<RaAudioDevice>();

        /// <summary>There is no device to select.</summary>
        public void SelectAudioOutDevice(int number) { }
        public void SelectAudioInDevice(int number) { }
    }
}
