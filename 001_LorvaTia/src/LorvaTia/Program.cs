using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace LorvaTia
{
	/// <summary>
	/// The client's start. The licence command line runs first and touches no WPF type; the WPF
	/// application starts in a separate method, which the runtime compiles only when it is called.
	/// </summary>
	public static class Program
	{
		[DllImport("kernel32.dll")]
		private static extern bool AttachConsole(int processId);

		[STAThread]
		public static int Main(string[] args)
		{
			log4net.Config.XmlConfigurator.Configure();

			// A WinExe has no console of its own: print to the console it was started from.
			if (Environment.OSVersion.Platform == PlatformID.Win32NT)
				AttachConsole(-1);

			if (LicenseStartupActions.ExecuteOnCommandLineArgs(args))
				return 0;

			return RunGui();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static int RunGui()
		{
			return new App().Run();
		}
	}
}
