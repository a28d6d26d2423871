/*
 * Routes log messages at six severities to the shared logger hub singleton, tagging every entry
 * with the RA_WPF event code. Each method fetches the hub instance per call and passes its
 * arguments on unchanged, so callers need no setup or instance of their own.
 */
using LogInterface;
using System;
using GalroLio.Logger;

internal static class LogHelper
{
    private const string WPF_GROUP = "RA_WPF";

    public static void LogDebug(string text)
    {
        LoggerHub.GetInstance().Debug(EventCodes.RA_WPF, text);
    }

    /// <summary>
    /// The params overload passes args through to the hub's matching overload, while a call with
    /// only text binds to the single-argument method above instead.
    /// </summary>
    public static void LogDebug(string text, params object[] args)
    {
        LoggerHub.GetInstance().Debug(EventCodes.RA_WPF, text, args);
    }

    public static void LogTrace(string text)
    {
        LoggerHub.GetInstance().Trace(EventCodes.RA_WPF, text);
    }

    public static void LogTrace(string text, params object[] args)
    {
        LoggerHub.GetInstance().Trace(EventCodes.RA_WPF, text, args);
    }

    public static void LogInfo(string text)
    {
        LoggerHub.GetInstance().Info(EventCodes.RA_WPF, text);
    }

    /// <summary>
    /// When the second argument is an Exception, C# overload resolution prefers this overload over
    /// the params one, so the exception reaches the hub as an exception.
    /// </summary>
    public static void LogInfo(string text, Exception ex)
    {
        LoggerHub.GetInstance().Info(EventCodes.RA_WPF, text, ex);
    }

    public static void LogInfo(string text, params object[] args)
    {
        LoggerHub.GetInstance().Info(EventCodes.RA_WPF, text, args);
    }

    public static void LogWarning(string text)
    {
        LoggerHub.GetInstance().Warn(EventCodes.RA_WPF, text);
    }

    public static void LogWarning(string text, Exception ex)
    {
        LoggerHub.GetInstance().Warn(EventCodes.RA_WPF, text, ex);
    }

    public static void LogWarning(string text, params object[] args)
    {
        LoggerHub.GetInstance().Warn(EventCodes.RA_WPF, text, args);
    }

    public static void LogError(string text)
    {
        LoggerHub.GetInstance().Error(EventCodes.RA_WPF, text);
    }

    public static void LogError(string text, params object[] args)
    {
        LoggerHub.GetInstance().Error(EventCodes.RA_WPF, text, args);
    }

    public static void LogFatal(string text)
    {
        LoggerHub.GetInstance().Fatal(EventCodes.RA_WPF, text);
    }

    public static void LogFatal(string text, params object[] args)
    {
        LoggerHub.GetInstance().Fatal(EventCodes.RA_WPF, text, args);
    }
}
