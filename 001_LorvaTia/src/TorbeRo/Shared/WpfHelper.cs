using System;
using System.Windows;

namespace TorbeRo.Shared
{
	public static class WpfHelper
	{
		/// <summary>Runs the action on the application's UI thread and waits for it (at once when already there).</summary>
		public static void InvokeMethod(Action action)
		{
			var dispatcher = Application.Current != null ? Application.Current.Dispatcher : null;
			if (dispatcher == null || dispatcher.CheckAccess())
				action();
			else
				dispatcher.Invoke(action);
		}
	}
}
