using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Отвечает за отслеживание и сравнение сессий Windows
/// </summary>
public class SessionFilter
{
    private const string WinSessionsControlName = "WinSessionsControl";
    private readonly bool _serviceSessions;

    private List<ProcessHelper.SessionInfo> _currentSessions;

    /// <summary>
    /// Отвечает за отслеживание и сравнение сессий Windows
    /// </summary>
    /// <param name="checkServiceSessions">Учитывать только сессии сервисов?</param>
    internal SessionFilter(bool checkServiceSessions)
    {
        _serviceSessions = checkServiceSessions;
    }

    private List<ProcessHelper.SessionInfo> GetCurrentUserSessions()
    {
        return ProcessHelper.GetAllSessions().Where(Allowed).ToList();
    }

    /// <summary>
    /// Запомнить список текущих сессий
    /// </summary>
    public void Refresh()
    {
        _currentSessions = GetCurrentUserSessions();
    }

    /// <summary>
    /// Проверяет, какая из текущих сессий не была в списке сохраненных
    /// </summary>
    /// <returns>Новая сессия или null, если новой сессии нет или список не сохранен</returns>
    public ProcessHelper.SessionInfo FindNewSession()
    {
        // Null means no snapshot was taken since construction or Reset, which differs from an
        // empty snapshot where every allowed session counts as new.
        if (_currentSessions == null)
        {
            return null;
        }

        ProcessHelper.SessionInfo newSession = null;
        var newSessions = GetCurrentUserSessions();
        // Returns only the first unmatched session in the order GetAllSessions gives them; any
        // further new sessions are ignored.
        foreach (var sessionData in newSessions)
        {
            // Sessions are matched by SessionId only, so a session whose other data changed but
            // kept its id is not reported as new.
            var checkNew = _currentSessions.FirstOrDefault(cs => cs.SessionId == sessionData.SessionId);
            if (checkNew == null)
            {
                newSession = sessionData;
                break;
            }
        }

        return newSession;
    }

    /// <summary>
    /// Обнуление списка сессий
    /// </summary>
    public void Reset()
    {
        _currentSessions = null;
    }

    private bool Allowed(ProcessHelper.SessionInfo session)
    {
        // Disconnected sessions never pass; when only service sessions are checked, non-service
        // sessions are dropped as well.
        return !session.Disconnected && (!_serviceSessions || session.IsService);
    }
}
