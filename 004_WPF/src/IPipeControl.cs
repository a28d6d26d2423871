/// <summary>
/// Declares an idle check, a transfer taking two bX values, per-dispenser rewind, and release.
/// </summary>
public interface IPipeControl
{
    bool IsIdle();
    void Transfer(bX reportTicket, bX saleTicket);
    void Rewind(int dispenserId);
    void Release();
}
