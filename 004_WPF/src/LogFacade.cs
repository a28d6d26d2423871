/*
 * Forwards messages at trace, debug, info, warning, error and fatal levels to the logger returned
 * by LogHub.GetLogger(), passing the value from StringTable.StringPool.GetString119() as the first
 * argument of every call. The logger is looked up again on each call, so the class keeps no state
 * between calls.
 */
using System;

#pragma warning disable CS1591

internal static class LogFacade
{
    private const string WT = "RA_SD";

    public static void LogError(string message) => LogHub.GetLogger().Error(StringTable.StringPool.GetString119(), message);

    /// <summary>
    /// A call with only a message binds to the single-string overload above, because C# prefers a
    /// candidate that needs no params expansion; any extra arguments reach the logger as one array.
    /// </summary>
    public static void LogError(string message, params object[] args) => LogHub.GetLogger().Error(StringTable.StringPool.GetString119(), message, args);

    public static void LogWarning(string message) => LogHub.GetLogger().Warning(StringTable.StringPool.GetString119(), message);

    public static void LogWarning(string message, params object[] args) => LogHub.GetLogger().Warning(StringTable.StringPool.GetString119(), message, args);

    public static void LogInfo(string message) => LogHub.GetLogger().Info(StringTable.StringPool.GetString119(), message);

    public static void LogInfo(string message, params object[] args) => LogHub.GetLogger().Info(StringTable.StringPool.GetString119(), message, args);

    public static void LogDebug(string message) => LogHub.GetLogger().Debug(StringTable.StringPool.GetString119(), message);

    public static void LogDebug(string message, params object[] args) => LogHub.GetLogger().Debug(StringTable.StringPool.GetString119(), message, args);

    public static void LogTrace(string message) => LogHub.GetLogger().Trace(StringTable.StringPool.GetString119(), message);

    /// <summary>
    /// A lone Exception binds here rather than to the params overload, since Exception matches more
    /// specifically than an expanded object array; LogTrace and LogFatal lack this overload, so an
    /// exception given to them lands in args.
    /// </summary>
    public static void LogError(string message, Exception exception) => LogHub.GetLogger().Error(StringTable.StringPool.GetString119(), message, exception);

    public static void LogTrace(string message, params object[] args) => LogHub.GetLogger().Trace(StringTable.StringPool.GetString119(), message, args);

    public static void LogFatal(string message) => LogHub.GetLogger().Fatal(StringTable.StringPool.GetString119(), message);

    public static void LogWarning(string message, Exception exception) => LogHub.GetLogger().Warning(StringTable.StringPool.GetString119(), message, exception);

    public static void LogFatal(string message, params object[] args) => LogHub.GetLogger().Fatal(StringTable.StringPool.GetString119(), message, args);

}
