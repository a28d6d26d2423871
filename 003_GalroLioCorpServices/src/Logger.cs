/*
 * Static facade that tags every message with the fixed source name and forwards it to
 * NetUtils.NetLoggerNative, with one method per severity, each offering a plain and a
 * format-string overload.
 */
using System;

namespace GalroLio.CorpServices
{
	internal static class Logger
	{
		const string Source = "RA_CORPSERVICES";

        /// <summary>
        /// Debug has no dedicated level call and goes through the plain Log entry point.
        /// </summary>
        public static void Debug(string message)
		{
			NetUtils.NetLoggerNative.Log(Source, message);
		}

        public static void DebugFormat(string format, params object[] args)
		{
			NetUtils.NetLoggerNative.Log(Source, format, args);
		}

		public static void Info(string message)
		{
			NetUtils.NetLoggerNative.LogInfo(Source, message);
		}

        public static void InfoFormat(string format, params object[] args)
		{
			NetUtils.NetLoggerNative.LogInfo(Source, format, args);
		}

        public static void Notice(string message)
		{
			NetUtils.NetLoggerNative.LogNotice(Source, message);
		}

        public static void NoticeFormat(string format, params object[] args)
		{
			NetUtils.NetLoggerNative.LogNotice(Source, format, args);
		}

        public static void Warn(string message)
		{
			NetUtils.NetLoggerNative.LogWarning(Source, message);
		}

        public static void WarnFormat(string format, params object[] args)
		{
			NetUtils.NetLoggerNative.LogWarning(Source, format, args);
		}

		public static void Error(string message)
		{
			NetUtils.NetLoggerNative.LogError(Source, message);
		}

		/// <summary>
		/// Unlike the message-only Error, this overload forwards to the generic Log call together
		/// with the exception rather than to LogError.
		/// </summary>
		public static void Error(string message, Exception exception)
		{
			NetUtils.NetLoggerNative.Log(Source, message, exception);
		}

		public static void ErrorFormat(string format, params object[] args)
		{
			NetUtils.NetLoggerNative.LogError(Source, format, args);
		}

		public static void Fatal(string message)
		{
			NetUtils.NetLoggerNative.LogCriticalError(Source, message);
		}

		/// <summary>
		/// The exception overload goes to LogCritical, while the message-only Fatal overloads use
		/// LogCriticalError.
		/// </summary>
		public static void Fatal(string message, Exception exception)
		{
			NetUtils.NetLoggerNative.LogCritical(Source, message, exception);
		}

		public static void FatalFormat(string format, params object[] args)
		{
			NetUtils.NetLoggerNative.LogCriticalError(Source, format, args);
		}
	}
}
