using System;
using log4net;

namespace GalroLio.Common
{
    /// <summary>Logging of the service over log4net (logger "JaldaNo").</summary>
    public static class ServiceLog
    {
        private static readonly ILog Log = LogManager.GetLogger("JaldaNo");

        public static void Debug(string message) => Log.Debug(message);

        public static void DebugArgs(string format, params object[] args) => Log.DebugFormat(format, args);

        public static void VerboseArgs(string format, params object[] args) => Log.DebugFormat(format, args);

        public static void ErrorArgs(string format, params object[] args) => Log.ErrorFormat(format, args);

        public static void InfoException(string message, Exception exception) => Log.Info(message, exception);
    }
}
