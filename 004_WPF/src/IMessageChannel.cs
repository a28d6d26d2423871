/// <summary>
/// Declares per-dispenser channel checks, buffer writes and closing, a bX queue with flush and
/// reset, and start/stop.
/// </summary>
public interface IMessageChannel
{
    bool HasChannel(int dispenserId);
    void WriteBuffer(int dispenserId, byte[] buffer, int length);
    void CloseChannel(int dispenserId);
    void Enqueue(bX receipt);
    void Flush();
    void Reset();
    void Start();
    void Stop();
    void SetName(string name);
}
