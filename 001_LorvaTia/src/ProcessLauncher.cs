using System.Diagnostics;

/// <summary>Opens web and mail links with the user's default program.</summary>
public static class ProcessLauncher
{
	/// <summary>throwOnError: let a failure reach the caller instead of only logging it.</summary>
	public static void StartUrl(string url, bool throwOnError)
	{
		try
		{
			Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
		}
		catch (System.Exception ex)
		{
			LogHelper.LogInfo("ProcessLauncher.StartUrl " + url, ex);
			if (throwOnError) throw;
		}
	}
}

/// <summary>The name the incoming-security dialog uses for ProcessLauncher.StartUrl.</summary>
public static class BrowserSupport
{
	public static void Open(string url, bool throwOnError)
	{
		ProcessLauncher.StartUrl(url, throwOnError);
	}
}
