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

        protected readonly SoundBaseOptions sendMessage;

        protected SoundBase(SoundBaseOptions options)
        {
            sendMessage = options;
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
        public byte[] GetBytes() => bytes;
        public static SoundData FromBytes(byte[] bytes) => new SoundData(bytes);
    }

    /// <summary>One audio stream of the engine.</summary>
    public class SoundItem
    {
        private event SoundItemHandler DataAvailable;
        private event EventHandler Ended;
        public string Name { get; set; }
        public RaAudioParameters Parameters { get; private set; }
        public bool Playing { get; private set; }

        public void AddDataHandler(SoundItemHandler handler) => DataAvailable += handler;
        public void AddEndedHandler(EventHandler handler) => Ended += handler;
        public void SetParameters(RaAudioParameters parameters) => Parameters = parameters;
        public void Start() => Playing = true;
        public void Stop() { Playing = false; Ended?.Invoke(this, EventArgs.Empty); }
        public void Write(SoundData data) => DataAvailable?.Invoke(this, data);
    }
}

namespace GalroLio.FileTransfer
{
    public static class FileTransferEnums
    {
        public enum ErrorCode { None, Failed }

        public enum TaskCommand { Send, Receive, Cancel }

        /// <summary>Where one file of a task stands: Created when it is complete.</summary>
        public enum ItemState { Created, Calculating, Send, Cancelled, Failed }
    }

    public class FileSystemItem
    {
        public string Path { get; set; }
        public string Name { get; set; }
        public bool IsDirectory { get; set; }
        public long Size { get; set; }
    }

    public interface IFileItemInfo
    {
    }

    public class TransferFileItemInfo : GalroLio.Common.JsonText, IFileItemInfo
    {
        public string Path { get; set; }
        public long Transferred { get; set; }
        public bool IsIncoming { get; set; }
        public FileSystemItemsRequest.RequestType RequestType { get; set; }
        public bool InProgress { get; set; }
        public string DstDirectoryName { get; set; }
        public string SubdirectoryName { get; set; }
        public string Name { get; set; }
        public string FullName { get; set; }
    }

    public class TransferTask
    {
        public Guid Id { get; set; }
        public bool Cancelled { get; set; }
        /// <summary>Percent of the task's bytes done.</summary>
        public int Progress { get; set; }
        public List<TransferFileItemInfo> TransferFileItems { get; set; } = new List<TransferFileItemInfo>();
    }

    /// <summary>The task as an item's events carry it.</summary>
    public class TransferJob
    {
        public TransferTask TransferTask { get; set; } = new TransferTask();
        public Guid GetTaskId() => TransferTask.Id;
    }

    /// <summary>One file of a task, with its progress.</summary>
    public class TransferFileItem : TransferFileItemInfo
    {
        public TransferJob Task { get; set; } = new TransferJob();
        public TransferFileItemInfo ToTransferFileItemInfo() => this;
        public Guid Id { get; set; } = Guid.NewGuid();
        public FileTransferEnums.ItemState State { get; set; }
        /// <summary>Percent of this file done.</summary>
        public int Progress { get; set; }
    }

    /// <summary>Files to send (or to ask the partner for) into DstDirectory.</summary>
    public class FileSystemItemsRequest
    {
        public enum RequestType { SendItems, SendClipboardItems, Print }

        public RequestType Type { get; set; }
        public List<string> Items { get; set; } = new List<string>();
        public string DstDirectory { get; set; }
        public bool IsGeneratedLocally { get; set; }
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
        void AddDirectoryListener(IDirectoryListener listener);
        void OpenConversation(bool? addToList, List<Guid> ticketIds);
    }

    public abstract class FileTransferBase
    {
        protected readonly string name;
        protected readonly GalroLio.Common.SoundBase.SoundBaseOptions sendMessage;

        protected FileTransferBase(string name, GalroLio.Common.SoundBase.SoundBaseOptions options)
        {
            this.name = name;
            sendMessage = options;
        }
    }
}
