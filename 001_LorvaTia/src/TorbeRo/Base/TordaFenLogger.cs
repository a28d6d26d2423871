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
