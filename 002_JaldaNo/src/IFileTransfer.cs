using System.Threading.Tasks;

public interface IFileTransfer
{
    /// <summary>
    /// Uploads a file.
    /// </summary>
    /// <param name="change">Source of the upload.</param>
    /// <param name="guid">Destination of the upload.</param>
    /// <param name="replicateCallback">Callback reporting the upload status.</param>
    /// <param name="checkFileAtDestination">if set to <c>true</c> [check file at destination].</param>
    /// <returns></returns>
    Task UploadFileAsync(string change, string guid, StatusCallback replicateCallback, bool checkFileAtDestination);

    /// <summary>
    /// Asynchronous shutdown, awaited separately from the synchronous Disconnect below.
    /// </summary>
    Task CloseAsync();

    /// <summary>
    /// Try pattern: returns false when no name is available, leaving the out value unusable.
    /// </summary>
    bool TryReadName(out string name);

    void Disconnect();
}
