/// <summary>
/// Declares per-dispenser assignment of a bX value, selection and removal, plus attaching a DB.
/// </summary>
public interface IPipeRouter
{
    void Assign(int dispenserId, bX receipt);
    void Select(int dispenserId);
    void Remove(int dispenserId);
    void Attach(DB appDb);
}
