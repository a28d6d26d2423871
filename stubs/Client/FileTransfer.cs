// Stands in for the file-transfer engine of the client (GalroLio.FileTransfer: the per-session
// transfer control, directory listings, the process-wide transfer host, download folders, shell
// file associations). A small working replacement without a network: the partner's disk is this
// machine's disk, so a send copies the files into the destination folder on a worker thread and
// reports each file's progress to the session's file-transfer UI, and a listing of the partner's
// folder lists the local folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace GalroLio.FileTransfer
{
    /// <summary>Answers of the engine to the UI: listings and failed send requests.</summary>
    public interface IFileTransferCallback
    {
        void OnDirectoryList(string directoryName, Guid knownFolderId, FileTransferEnums.ErrorCode errorCode, string errorDescription, List<FileSystemItem> fileSystemItems);
        void OnFileTransferSendRequestError(string clientId, string error);
    }

    /// <summary>Progress of the files of a task.</summary>
    public interface IFileTransferEvents
    {
        void OnFileItemEvent(TransferFileItem transferFileItem);
        void OnFileItemEventLite(TransferTask transferTask, TransferFileItemInfo transferFileItem);
    }

    /// <summary>The viewer side's UI (the one with the two-pane dialog).</summary>
    public interface IFileTransferUi2 : IFileTransferUi
    {
    }

    public interface IFileTransferControl
    {
        void CancelAll(object sendButReceive, object reserved);
        void SetFileTransferUi(IFileTransferUi ui);
        void SetParent(IFileTransferUi2 ui);
        void CancelFileOrJob(object reserved, List<Guid> ids);
    }

    public class DirectoryRequest
    {
        public string DirectoryName { get; set; }
        public Guid KnownFolderId { get; set; }
    }

    public static class DirectoryListing
    {
        /// <summary>The folders and files of a folder; an empty name lists the drives.</summary>
        public static FileTransferEnums.ErrorCode GetDirectoryListing(int flags, DirectoryRequest request, out List<FileSystemItem> items, out string error)
        {
            items = new List<FileSystemItem>();
            error = null;
            try
            {
                if (string.IsNullOrEmpty(request.DirectoryName))
                {
                    items.AddRange(DriveInfo.GetDrives().Select(d => new FileSystemItem { Path = d.Name, Name = d.Name, IsDirectory = true }));
                    return FileTransferEnums.ErrorCode.None;
                }
                var dir = new DirectoryInfo(request.DirectoryName);
                items.AddRange(dir.GetDirectories().Select(d => new FileSystemItem { Path = d.FullName, Name = d.Name, IsDirectory = true }));
                items.AddRange(dir.GetFiles().Select(f => new FileSystemItem { Path = f.FullName, Name = f.Name, Size = f.Length }));
                return FileTransferEnums.ErrorCode.None;
            }
            catch (Exception ex)
            {
                error = ex.Message;
                return FileTransferEnums.ErrorCode.Failed;
            }
        }
    }

    /// <summary>The transfer of one session: sends files into a folder and reports progress.</summary>
    public class FileTransferControl : IFileTransferControl
    {
        private readonly string m_clientId;
        private object m_ui;
        private readonly object m_lock = new object();
        private readonly List<TransferFileItem> m_items = new List<TransferFileItem>();
        private long m_sendTotal, m_sendDone, m_receiveTotal, m_receiveDone;

        public FileTransferControl(string clientId)
        {
            m_clientId = clientId;
            ApplicationHost.Register(this);
        }

        void IFileTransferControl.SetFileTransferUi(IFileTransferUi ui) => m_ui = ui;
        void IFileTransferControl.SetParent(IFileTransferUi2 ui) => m_ui = ui;

        public bool IsSendInProgress() { lock (m_lock) return m_items.Any(i => i.InProgress && !i.IsIncoming); }
        public int GetSendProgress() { lock (m_lock) return Percent(m_sendDone, m_sendTotal); }
        public ulong GetActiveSendDataLength() { lock (m_lock) return (ulong)m_sendTotal; }
        public bool IsReceiveInProgress() { lock (m_lock) return m_items.Any(i => i.InProgress && i.IsIncoming); }
        public int GetReceiveProgress() { lock (m_lock) return Percent(m_receiveDone, m_receiveTotal); }
        public ulong GetActiveReceiveDataLength() { lock (m_lock) return (ulong)m_receiveTotal; }
        public bool IsInProgress() { lock (m_lock) return m_items.Any(i => i.InProgress); }

        /// <summary>Lists a folder of the partner (here: of this machine) and hands the list to the UI.</summary>
        public void RequestRemoteDirectoryListing(DirectoryRequest request)
        {
            ThreadPool.QueueUserWorkItem(state =>
            {
                var code = DirectoryListing.GetDirectoryListing(0, request, out var items, out var error);
                (m_ui as IFileTransferCallback)?.OnDirectoryList(request.DirectoryName, request.KnownFolderId, code, error, items);
            });
        }

        /// <summary>Sends the request's files to the partner's folder DstDirectory.</summary>
        public void SendFileSystemItems(FileSystemItemsRequest request, out string error)
        {
            error = Start(request, false);
        }

        /// <summary>The partner sends the request's files (from its disk) into the local folder DstDirectory.</summary>
        public void ReceiveFileSystemItems(FileSystemItemsRequest request, out string error)
        {
            error = Start(request, true);
        }

        private string Start(FileSystemItemsRequest request, bool incoming)
        {
            if (string.IsNullOrEmpty(request.DstDirectory) || !Directory.Exists(request.DstDirectory))
                return "Destination folder not found: " + request.DstDirectory;
            var missing = request.Items.FirstOrDefault(p => !File.Exists(p) && !Directory.Exists(p));
            if (missing != null)
                return "Not found: " + missing;

            var task = new TransferTask { Id = Guid.NewGuid() };
            var files = new List<Tuple<string, TransferFileItem>>();
            foreach (var path in request.Items)
            {
                var root = Path.GetDirectoryName(path.TrimEnd(Path.DirectorySeparatorChar));
                var sources = Directory.Exists(path) ? Directory.GetFiles(path, "*", SearchOption.AllDirectories) : new[] { path };
                foreach (var source in sources)
                {
                    var relative = source.Substring(root.Length).TrimStart(Path.DirectorySeparatorChar);
                    var item = new TransferFileItem
                    {
                        Task = new TransferJob { TransferTask = task }, State = FileTransferEnums.ItemState.Send,
                        Path = source, IsIncoming = incoming, RequestType = request.Type, InProgress = true,
                        DstDirectoryName = request.DstDirectory, Name = Path.GetFileName(source),
                        SubdirectoryName = Path.GetDirectoryName(relative), FullName = Path.Combine(request.DstDirectory, relative)
                    };
                    task.TransferFileItems.Add(item);
                    files.Add(Tuple.Create(source, item));
                }
            }
            long total = files.Sum(f => new FileInfo(f.Item1).Length);
            lock (m_lock)
            {
                if (!m_items.Any(i => i.InProgress && i.IsIncoming == incoming))
                {
                    if (incoming) m_receiveTotal = m_receiveDone = 0; else m_sendTotal = m_sendDone = 0;
                }
                if (incoming) m_receiveTotal += total; else m_sendTotal += total;
                m_items.AddRange(files.Select(f => f.Item2));
            }
            new Thread(() => Copy(task, files, total, incoming)) { IsBackground = true }.Start();
            return null;
        }

        private void Copy(TransferTask task, List<Tuple<string, TransferFileItem>> files, long total, bool incoming)
        {
            long taskDone = 0;
            var buffer = new byte[64 * 1024];
            foreach (var file in files)
            {
                var item = file.Item2;
                try
                {
                    Report(item);
                    Directory.CreateDirectory(Path.GetDirectoryName(item.FullName));
                    using (var src = File.OpenRead(file.Item1))
                    using (var dst = File.Create(item.FullName))
                    {
                        int read;
                        while ((read = src.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            if (task.Cancelled || item.State == FileTransferEnums.ItemState.Cancelled)
                                throw new OperationCanceledException();
                            dst.Write(buffer, 0, read);
                            item.Transferred += read;
                            taskDone += read;
                            lock (m_lock) { if (incoming) m_receiveDone += read; else m_sendDone += read; }
                            item.Progress = Percent(item.Transferred, src.Length);
                            task.Progress = Percent(taskDone, total);
                            Report(item);
                        }
                    }
                    item.State = FileTransferEnums.ItemState.Created;
                }
                catch (OperationCanceledException)
                {
                    item.State = FileTransferEnums.ItemState.Cancelled;
                    try { File.Delete(item.FullName); } catch (IOException) { }
                }
                catch (Exception ex)
                {
                    item.State = FileTransferEnums.ItemState.Failed;
                    (m_ui as IFileTransferCallback)?.OnFileTransferSendRequestError(m_clientId, ex.Message);
                }
                item.InProgress = false;
                Report(item);
            }
        }

        private void Report(TransferFileItem item)
        {
            var events = m_ui as IFileTransferEvents;
            if (events == null)
                return;
            events.OnFileItemEvent(item);
        }

        private static int Percent(long done, long total) => total <= 0 ? 100 : (int)(done * 100 / total);

        /// <summary>Cancels the sending (true), receiving (false) or every (null) running file.</summary>
        public void CancelAll(object sendButReceive, object reserved)
        {
            lock (m_lock)
                foreach (var item in m_items.Where(i => i.InProgress && (!(sendButReceive is bool) || (bool)sendButReceive != i.IsIncoming)))
                    item.Task.TransferTask.Cancelled = true;
        }

        public void CancelFileOrJob(object reserved, List<Guid> ids)
        {
            lock (m_lock)
                foreach (var item in m_items.Where(i => i.InProgress && ids.Contains(i.Id)))
                    item.State = FileTransferEnums.ItemState.Cancelled;
        }
    }

    /// <summary>The process-wide transfer host: every session's transfer control.</summary>
    public class ApplicationHost
    {
        private static readonly ApplicationHost s_instance = new ApplicationHost();
        private readonly List<FileTransferControl> m_controls = new List<FileTransferControl>();

        internal static void Register(FileTransferControl control) { lock (s_instance.m_controls) s_instance.m_controls.Add(control); }

        public static bool IsSet() { lock (s_instance.m_controls) return s_instance.m_controls.Count > 0; }
        public static ApplicationHost GetInstance() => s_instance;
        /// <summary>True when transfers of this process may still run.</summary>
        public static bool NotifyServer() => IsSet();
        public static ApplicationHost GetFileTransferManager() => s_instance;

        public void CancelAllItems()
        {
            lock (m_controls)
                foreach (var control in m_controls)
                    control.CancelAll(null, null);
        }

        public void CancelAll() => CancelAllItems();
    }

    /// <summary>Folders the engine keeps received files in before they are used (print jobs).</summary>
    public static class TransferDirectories
    {
        private static readonly string Root = Path.Combine(Path.GetTempPath(), "LorvaTia.FileTransfer");

        public static string GetDownloadDirectory(bool forPrint)
        {
            var dir = Path.Combine(Root, forPrint ? "print" : "download");
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static void FullDelete()
        {
            if (Directory.Exists(Root))
                Directory.Delete(Root, true);
        }
    }

    /// <summary>The shell's file associations (can a file type be printed).</summary>
    public class ShellContext
    {
        public class FileAssociation
        {
            public bool CanBePrinted { get; set; }
        }

        private static readonly ShellContext s_instance = new ShellContext();
        public static ShellContext GetInstance() => s_instance;

        public FileAssociation GetFileAssociation(string fileName)
        {
            var progId = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(Path.GetExtension(fileName))?.GetValue(null) as string;
            var print = progId == null ? null : Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(progId + @"\shell\print");
            return new FileAssociation { CanBePrinted = print != null };
        }
    }
}
