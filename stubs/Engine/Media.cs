// Stands in for the engine's audio and file-transfer pieces (GalroLio.Common sound items,
// GalroLio.FileTransfer services and listeners) that the service's bridges plug into. Plain holders.
using System;
using System.Collections.Generic;

namespace GalroLio.Common
{
    public abstract class SoundBase
    {
        /// <summary>Sends one message (text and optional data) to the client.</summary>
        public delegate bool SoundBaseOptions(string text, byte[] data);

        protected readonly SoundBaseOptions fc;

        protected SoundBase(SoundBaseOptions options)
        {
            fc = options;
        }
    }

    public interface ISoundOut
    {
        void AddSoundItem(SoundItem item);
        void RemoveSoundItem(string name);
        void SetAudioParameters(string name, RaAudioParameters parameters);
        bool ForwardedSoundOutEnabled { set; }
        void StartPlayback();
        void StopPlayback();
        void WriteSoundData(byte[] data);
    }

    public delegate void SoundItemHandler(SoundItem item, SoundData data);

    public class SoundData
    {
        private readonly byte[] bytes;
        private SoundData(byte[] bytes) { this.bytes = bytes; }
        public byte[] A() => bytes;
        public static SoundData A(byte[] bytes) => new SoundData(bytes);
    }

    /// <summary>One audio stream of the engine: Ca/Cb add data/end handlers, bx name, bz parameters, bY/by start/stop, CA write.</summary>
    public class SoundItem
    {
        private event SoundItemHandler DataAvailable;
        private event EventHandler Ended;
        public string Name { get; set; }
        public RaAudioParameters Parameters { get; private set; }
        public bool Playing { get; private set; }

        public void Ca(SoundItemHandler handler) => DataAvailable += handler;
        public void Cb(EventHandler handler) => Ended += handler;
        public string bx() => Name;
        public void bz(RaAudioParameters parameters) => Parameters = parameters;
        public void bY() => Playing = true;
        public void by() { Playing = false; Ended?.Invoke(this, EventArgs.Empty); }
        public void CA(SoundData data) => DataAvailable?.Invoke(this, data);
    }
}

namespace GalroLio.FileTransfer
{
    public static class FileTransferEnums
    {
        public enum ErrorCode { None, Failed }

        public enum TaskCommand { Send, Receive, Cancel }
    }

    public class FileSystemItem
    {
        public string Path { get; set; }
    }

    public interface IFileItemInfo
    {
    }

    public class TransferFileItemInfo : GalroLio.Common.JsonText, IFileItemInfo
    {
        public string Path { get; set; }
        public long Transferred { get; set; }
    }

    public class TransferTask
    {
        public Guid Id { get; set; }
        public Guid E() => Id;
    }

    public class TransferFileItem
    {
        public TransferTask Task { get; set; } = new TransferTask();
        public TransferFileItemInfo Info { get; set; } = new TransferFileItemInfo();
        public TransferFileItemInfo ToTransferFileItemInfo() => Info;
    }

    public interface IFileTransferListener
    {
        void OnFileTransferSendRequestError(string source, string message);
    }

    public interface IDirectoryListener
    {
        void OnDirectoryList(string path, Guid requestId, FileTransferEnums.ErrorCode errorCode, string message, List<FileSystemItem> items);
    }

    public interface IFileItemListener
    {
        void OnFileItemEvent(TransferFileItem item);
        void OnFileItemEventLite(IFileItemInfo itemInfo, TransferFileItemInfo info);
    }

    public interface ITransferService
    {
        /// <summary>Registers a directory listener.</summary>
        void CN(IDirectoryListener listener);
        void OpenConversation(bool? addToList, List<Guid> ticketIds);
    }

    public abstract class FileTransferBase
    {
        protected readonly string fD;
        protected readonly GalroLio.Common.SoundBase.SoundBaseOptions fc;

        protected FileTransferBase(string name, GalroLio.Common.SoundBase.SoundBaseOptions options)
        {
            fD = name;
            fc = options;
        }
    }
}
