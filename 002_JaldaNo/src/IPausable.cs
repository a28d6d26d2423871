/// <summary>
/// Contract with two calls, one to pause and one to resume.
/// </summary>
public interface IPausable
{
    void Pause();

    void Resume();
}
