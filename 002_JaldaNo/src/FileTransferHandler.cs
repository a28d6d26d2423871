/*
 * Relays file-transfer item events from an attached transfer service to the message channel
 * inherited from the base class. Attach must run first: it stores the service and registers this
 * object as its directory listener. The other callbacks have empty bodies, so directory listings,
 * lite item events and send-request errors are ignored.
 */
using GalroLio.Common;
using GalroLio.FileTransfer;
using System;
using System.Collections.Generic;

public class FileTransferHandler : FileTransferBase, IFileTransferListener, IDirectoryListener, IFileItemListener {
    private ITransferService transferService;
    public ITransferService GetTransferService() => this.transferService;
    private void SetTransferService(ITransferService service) => transferService = service;
    public FileTransferHandler(string name, SoundBase.SoundBaseOptions options) : base(name, options) {
    }

    public void Attach(ITransferService service) {
        SetTransferService(service);
        GetTransferService().AddDirectoryListener((IDirectoryListener)this);
    }

    public void OnDirectoryList(string path, Guid requestId, FileTransferEnums.ErrorCode errorCode, string message, List<FileSystemItem> items) {
    }

    /// <summary>
    /// Each event is sent as three serialized values: the name, the task's id, and the item info
    /// text.
    /// </summary>
    public void OnFileItemEvent(TransferFileItem item) {
        MessageWriter writer = new MessageWriter();
        writer.WriteString(name, typeof(byte));
        // The task id is sent as text, not as a number.
        writer.WriteString(item.Task.GetTaskId().ToString(), typeof(int));
        writer.WriteString(item.ToTransferFileItemInfo().ToString(), typeof(int));
        // The payload goes out under a command taken from the resource table, through the
        // sendMessage delegate from the base class.
        sendMessage.Invoke(Resources2.Messages.I(), writer.ToArray());
    }

    public void OnFileItemEventLite(IFileItemInfo itemInfo, TransferFileItemInfo info) {
    }

    public void OnFileTransferSendRequestError(string source, string message) {
    }
}
