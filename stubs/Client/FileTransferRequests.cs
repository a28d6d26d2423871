// Stands in for the file-transfer contracts of the engine (GalroLio.FileTransfer) that an outgoing
// session passes on: the engine asks its events handler about a partner's transfer request, and the
// session window's file-transfer UI answers it.
using System;

namespace GalroLio.FileTransfer
{
    public interface IFileTransferEventsHandlerBase
    {
        bool OnFileTransferRequest(string clientId, string remoteUserInfo, Guid taskId, FileTransferEnums.TaskCommand taskCommand);
        void OnFileTransferReject(string clientId, string remoteUserInfo, Guid taskId, FileTransferEnums.TaskCommand taskCommand);
    }

    public interface IFileTransferUi
    {
        bool OnRequest(string clientId, string remoteUserInfo, Guid taskId, FileTransferEnums.TaskCommand taskCommand, bool silent);
        void OnReject(string clientId, string remoteUserInfo, Guid taskId, FileTransferEnums.TaskCommand taskCommand);
    }
}
