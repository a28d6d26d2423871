using System.Reflection;
using log4net;
using log4net.Core;

namespace TorbeRo.Base
{
	/// <summary>
	/// The client's named log4net logger. It is a LogImpl, so Logger's casts to LogImpl hold.
	/// </summary>
	public class TordaFenLogger : LogImpl
	{
		private TordaFenLogger(ILogger logger) : base(logger) { }

		public void Notice(string message, params object[] args)
		{
			this.LogNotice(message, args);
		}

		private static LoggingLevel s_loggingLevel = LoggingLevel.Low;

		/// <summary>The client's log level; setting it sets the threshold of the log4net repository.</summary>
		public static LoggingLevel LoggingLevel
		{
			get { return s_loggingLevel; }
			set
			{
				s_loggingLevel = value;
				var levels = new[] { Level.Off, Level.Info, Level.Debug, Level.All };
				LogManager.GetRepository(Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).Threshold = levels[(int)value];
			}
		}

		public static TordaFenLogger GetLogger(string name)
		{
			return new TordaFenLogger(LogManager.GetLogger(Assembly.GetCallingAssembly(), name).Logger);
		}
	}

	/// <summary>
	/// The Notice level that Logger reaches through LogImpl (log4net has the level, not the method).
	/// </summary>
	public static class NoticeExtensions
	{
		public static void Notice(this LogImpl log, string message, params object[] args)
		{
			log.LogNotice(message, args);
		}

		internal static void LogNotice(this LogImpl log, string message, object[] args)
		{
			if (log.Logger.IsEnabledFor(Level.Notice))
				log.Logger.Log(typeof(NoticeExtensions), Level.Notice, args == null || args.Length == 0 ? message : string.Format(message, args), null);
		}
	}
}
