/// <summary>
/// Extends IPipeControl with per-dispenser acceptance checks, buffer reads that return an int, and
/// advancing.
/// </summary>
public interface IPipeReceiver : IPipeControl
{
    bool CanAccept(int dispenserId);
    int Receive(int dispenserId, byte[] buffer, int length);
    void Advance(int dispenserId);
}
