using System;
using log4net;
using log4net.Core;

namespace NetUtils
{
    /// <summary>
    /// The library's log entry points, written to log4net under the source name as logger name.
    /// </summary>
    public static class NetLoggerNative
    {
        private static void Write(string source, Level level, string message, Exception exception = null)
        {
            LogManager.GetLogger(source).Logger.Log(typeof(NetLoggerNative), level, message, exception);
        }

        public static void Log(string source, string message)
        {
            Write(source, Level.Debug, message);
        }

        public static void Log(string source, string format, params object[] args)
        {
            Write(source, Level.Debug, string.Format(format, args));
        }

        public static void Log(string source, string message, Exception exception)
        {
            Write(source, Level.Error, message, exception);
        }

        public static void LogInfo(string source, string message)
        {
            Write(source, Level.Info, message);
        }

        public static void LogInfo(string source, string format, params object[] args)
        {
            Write(source, Level.Info, string.Format(format, args));
        }

        public static void LogNotice(string source, string message)
        {
            Write(source, Level.Notice, message);
        }

        public static void LogNotice(string source, string format, params object[] args)
        {
            Write(source, Level.Notice, string.Format(format, args));
        }

        public static void LogWarning(string source, string message)
        {
            Write(source, Level.Warn, message);
        }

        public static void LogWarning(string source, string format, params object[] args)
        {
            Write(source, Level.Warn, string.Format(format, args));
        }

        public static void LogError(string source, string message)
        {
            Write(source, Level.Error, message);
        }

        public static void LogError(string source, string format, params object[] args)
        {
            Write(source, Level.Error, string.Format(format, args));
        }

        public static void LogCriticalError(string source, string message)
        {
            Write(source, Level.Critical, message);
        }

        public static void LogCriticalError(string source, string format, params object[] args)
        {
            Write(source, Level.Critical, string.Format(format, args));
        }

        public static void LogCritical(string source, string message, Exception exception)
        {
            Write(source, Level.Critical, message, exception);
        }
    }
}
