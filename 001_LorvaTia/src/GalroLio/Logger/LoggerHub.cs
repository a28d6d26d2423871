using System;
using System.Collections.Concurrent;
using log4net;

namespace LogInterface
{
	/// <summary>The log groups: each code logs to the log4net logger of its name.</summary>
	public enum EventCodes
	{
		RA_WPF
	}
}

namespace GalroLio.Logger
{
	using LogInterface;

	/// <summary>
	/// The process's log hub over log4net: one logger per event code; format arguments are applied
	/// when given.
	/// </summary>
	public class LoggerHub
	{
		private static readonly LoggerHub Instance = new LoggerHub();
		private readonly ConcurrentDictionary<EventCodes, ILog> m_logs = new ConcurrentDictionary<EventCodes, ILog>();

		public static LoggerHub GetInstance() { return Instance; }

		private ILog Get(EventCodes code) { return m_logs.GetOrAdd(code, c => LogManager.GetLogger(typeof(LoggerHub).Assembly, c.ToString())); }

		private static string Text(string text, object[] args) { return args == null || args.Length == 0 ? text : string.Format(text, args); }

		public void Trace(EventCodes code, string text, params object[] args) { Get(code).Debug(Text(text, args)); }
		public void Debug(EventCodes code, string text, params object[] args) { Get(code).Debug(Text(text, args)); }
		public void Info(EventCodes code, string text, params object[] args) { Get(code).Info(Text(text, args)); }
		public void Info(EventCodes code, string text, Exception ex) { Get(code).Info(text, ex); }
		public void Warn(EventCodes code, string text, params object[] args) { Get(code).Warn(Text(text, args)); }
		public void Warn(EventCodes code, string text, Exception ex) { Get(code).Warn(text, ex); }
		public void Error(EventCodes code, string text, params object[] args) { Get(code).Error(Text(text, args)); }
		public void Fatal(EventCodes code, string text, params object[] args) { Get(code).Fatal(Text(text, args)); }
	}
}
