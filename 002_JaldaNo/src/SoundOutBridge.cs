/*
 * Bridges one sound item to the message channel. Data chunks and the end event from the current
 * item are forwarded as messages, and incoming calls start, stop, feed or configure that item.
 * Only one item is held at a time. Each method that touches it does nothing when none is set.
 */
using GalroLio.Common;
using System;

public class SoundOutBridge : SoundBase, ISoundOut {
    private SoundItem soundItem;

    public SoundOutBridge(SoundBase.SoundBaseOptions options) : base(options) {
    }
    /// <summary>
    /// Replaces any item held before and announces the new item's name.
    /// </summary>
    public void AddSoundItem(SoundItem item) {
        soundItem = item;
        soundItem.AddDataHandler(new SoundItemHandler(OnSoundData));
        soundItem.AddEndedHandler(new EventHandler(OnSoundItemEnded));
        SendMessage(Resources2.Messages.f(), item.Name);
    }
    /// <summary>
    /// The name is only echoed in the message. The held item is dropped whatever its name.
    /// </summary>
    public void RemoveSoundItem(string name) {
        soundItem = null;
        SendMessage(Resources2.Messages.G(), name);
    }

    private void SendMessage(string command, string value) {
        MessageWriter writer = new MessageWriter();
        writer.WriteString(value, typeof(byte));
        sendMessage.Invoke(command, writer.ToArray());
    }

    public void SetAudioParameters(string name, RaAudioParameters parameters) {
        if (soundItem != null) {
            soundItem.SetParameters(parameters);
        }
    }
    public bool ForwardedSoundOutEnabled {
        set {
            MessageWriter writer = new MessageWriter();
            writer.WriteBoolean(value);
            sendMessage.Invoke(Resources2.Messages.g(), writer.ToArray());
        }
    }
    private void OnSoundItemEnded(object sender, EventArgs e) {
        // The end notification is sent with a null payload.
        sendMessage.Invoke(Resources2.Messages.H(), null);
    }
    private void OnSoundData(SoundItem item, SoundData data) {
        sendMessage.Invoke(Resources2.Messages.h(), data.GetBytes());
    }
    public void StartPlayback() {
        if (soundItem != null) {
            soundItem.Start();
        }
    }
    public void StopPlayback() {
        if (soundItem != null) {
            soundItem.Stop();
            // Stopping also drops the item, so StartPlayback does nothing until another item is
            // added.
            this.soundItem = null;
        }
    }

    public void WriteSoundData(byte[] data) {
        if (soundItem != null) {
            soundItem.Write(SoundData.FromBytes(data));
        }
    }
}
