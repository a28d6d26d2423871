using System.Diagnostics;
using System.Threading;

namespace LorvaTia.Utils
{
	public partial class Helper
	{
		/// <summary>
		/// Opens the URL through the shell, on a separate thread so the caller is not blocked
		/// unless throwException is set, in which case the caller's thread is used. A
		/// null or empty URL does nothing.
		/// </summary>
		public static void GoTo(string url, bool throwException = true)
		{
			if (string.IsNullOrEmpty(url))
			{
				return;
			}

			ThreadStart work = () =>
			{
				try
				{
					Process.Start(url);
				}
				catch
				{
					Logger.ErrorFormat("Failed to open url '{0}'.", url);
					if (throwException)
					{
						// This path runs on the caller's thread, so the caller can catch the
						// rethrow.
						throw;
					}
				}
			};
			if (throwException)
			{
				work();
			}
			else
			{
				new Thread(work).Start();
			}
		}
	}
}
