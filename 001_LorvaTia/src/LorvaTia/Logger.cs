/*
 * Gives the whole program one shared logger through static methods, so any class can log without
 * holding a logger instance. The logger is created once and named with a fixed prefix plus the
 * current process id, which lets entries from separate processes be told apart. Every level method
 * and every IsXxxEnabled property casts that logger to log4net's LogImpl and forwards to the
 * matching member. GetLogger returns the logger without the cast.
 */
using System;
using System.Diagnostics;
using TorbeRo.Base;
using log4net.Core;

namespace LorvaTia
{
	internal static class Logger
	{
		/// <summary>
		/// Static readonly, so the logger is fetched once, when the class is first used. For
		/// process id 1234 the logger name is RA_WPF.1234.
		/// </summary>
		private static readonly TordaFenLogger Log = TordaFenLogger.GetLogger($"RA_WPF.{Process.GetCurrentProcess().Id}");

		/// <summary>
		/// Hands out the shared TordaFenLogger itself for callers that need that type rather than
		/// these wrappers.
		/// </summary>
		public static TordaFenLogger GetLogger() { return Log; }

		/// <summary>
		/// The cast to LogImpl is a plain class cast, so it throws InvalidCastException if the
		/// logger object is of another type.
		/// </summary>
		public static void Debug(object message) { ((LogImpl)Log).Debug(message); }

		/// <summary>
		/// The exception is passed to log4net alongside the message, so its details are written
		/// with the entry.
		/// </summary>
		public static void Debug(object message, Exception exception) { ((LogImpl)Log).Debug(message, exception); }

		/// <summary>
		/// The Format overloads pass the format string and arguments unchanged, and log4net formats
		/// them only when the level is enabled.
		/// </summary>
		public static void DebugFormat(string format, params object[] args) { ((LogImpl)Log).DebugFormat(format, args); }

		public static void DebugFormat(string format, object arg0) { ((LogImpl)Log).DebugFormat(format, arg0); }

		public static void DebugFormat(string format, object arg0, object arg1) { ((LogImpl)Log).DebugFormat(format, arg0, arg1); }

		public static void DebugFormat(string format, object arg0, object arg1, object arg2) { ((LogImpl)Log).DebugFormat(format, arg0, arg1, arg2); }

		/// <summary>
		/// This overload formats with the given provider instead of the current culture.
		/// </summary>
		public static void DebugFormat(IFormatProvider provider, string format, params object[] args) { ((LogImpl)Log).DebugFormat(provider, format, args); }

		public static void Notice(string message) { ((LogImpl)Log).Notice(message); }

		public static void NoticeFormat(string message, params object[] args) { ((LogImpl)Log).Notice(message, args); }

		public static void Info(object message) { ((LogImpl)Log).Info(message); }

		public static void Info(object message, Exception exception) { ((LogImpl)Log).Info(message, exception); }

		public static void InfoFormat(string format, params object[] args) { ((LogImpl)Log).InfoFormat(format, args); }

		public static void InfoFormat(string format, object arg0) { ((LogImpl)Log).InfoFormat(format, arg0); }

		public static void InfoFormat(string format, object arg0, object arg1) { ((LogImpl)Log).InfoFormat(format, arg0, arg1); }

		public static void InfoFormat(string format, object arg0, object arg1, object arg2) { ((LogImpl)Log).InfoFormat(format, arg0, arg1, arg2); }

		public static void InfoFormat(IFormatProvider provider, string format, params object[] args) { ((LogImpl)Log).InfoFormat(provider, format, args); }

		public static void Warn(object message) { ((LogImpl)Log).Warn(message); }

		public static void Warn(object message, Exception exception) { ((LogImpl)Log).Warn(message, exception); }

		public static void WarnFormat(string format, params object[] args) { ((LogImpl)Log).WarnFormat(format, args); }

		public static void WarnFormat(string format, object arg0) { ((LogImpl)Log).WarnFormat(format, arg0); }

		public static void WarnFormat(string format, object arg0, object arg1) { ((LogImpl)Log).WarnFormat(format, arg0, arg1); }

		public static void WarnFormat(string format, object arg0, object arg1, object arg2) { ((LogImpl)Log).WarnFormat(format, arg0, arg1, arg2); }

		public static void WarnFormat(IFormatProvider provider, string format, params object[] args) { ((LogImpl)Log).WarnFormat(provider, format, args); }

		/// <summary>
		/// The catch blocks in this program use Error with an exception and a message naming the
		/// method, often prefixed with the class name.
		/// </summary>
		public static void Error(object message) { ((LogImpl)Log).Error(message); }

		public static void Error(object message, Exception exception) { ((LogImpl)Log).Error(message, exception); }

		public static void ErrorFormat(string format, params object[] args) { ((LogImpl)Log).ErrorFormat(format, args); }

		public static void ErrorFormat(string format, object arg0) { ((LogImpl)Log).ErrorFormat(format, arg0); }

		public static void ErrorFormat(string format, object arg0, object arg1) { ((LogImpl)Log).ErrorFormat(format, arg0, arg1); }

		public static void ErrorFormat(string format, object arg0, object arg1, object arg2) { ((LogImpl)Log).ErrorFormat(format, arg0, arg1, arg2); }

		public static void ErrorFormat(IFormatProvider provider, string format, params object[] args) { ((LogImpl)Log).ErrorFormat(provider, format, args); }

		public static void Fatal(object message) { ((LogImpl)Log).Fatal(message); }

		public static void Fatal(object message, Exception exception) { ((LogImpl)Log).Fatal(message, exception); }

		public static void FatalFormat(string format, params object[] args) { ((LogImpl)Log).FatalFormat(format, args); }

		public static void FatalFormat(string format, object arg0) { ((LogImpl)Log).FatalFormat(format, arg0); }

		public static void FatalFormat(string format, object arg0, object arg1) { ((LogImpl)Log).FatalFormat(format, arg0, arg1); }

		public static void FatalFormat(string format, object arg0, object arg1, object arg2) { ((LogImpl)Log).FatalFormat(format, arg0, arg1, arg2); }

		public static void FatalFormat(IFormatProvider provider, string format, params object[] args) { ((LogImpl)Log).FatalFormat(provider, format, args); }

		/// <summary>
		/// These flags let a caller skip building an expensive message when its level is switched
		/// off.
		/// </summary>
		public static bool IsDebugEnabled => ((LogImpl)Log).IsDebugEnabled;

		public static bool IsInfoEnabled => ((LogImpl)Log).IsInfoEnabled;

		public static bool IsWarnEnabled => ((LogImpl)Log).IsWarnEnabled;

		public static bool IsErrorEnabled => ((LogImpl)Log).IsErrorEnabled;

		public static bool IsFatalEnabled => ((LogImpl)Log).IsFatalEnabled;
	}
}
