using System.Diagnostics;
using System.Threading;

namespace LorvaTia.Utils
{
	public partial class Helper
	{
		/// <summary>
		/// Opens the URL through the shell on a separate thread so the caller is not blocked. A
		/// null or empty URL does nothing.
		/// </summary>
		public static void GoTo(string url, bool throwException = true)
		{
			if (string.IsNullOrEmpty(url))
			{
				return;
			}

			var thread = new Thread(() =>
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
						// The rethrow happens on the worker thread, not in the caller, so the
						// caller cannot catch it.
						throw;
					}
				}
			});
			thread.Start();
		}
	}
}
