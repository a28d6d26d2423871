using System;
using System.Windows;
using GalroLio.Common;
using GalroLio.CorpServices.Installation;

namespace LorvaTia
{
	/// <summary>Run-time state of this client process.</summary>
	public class AppRuntime
	{
		private static readonly AppRuntime Instance = new AppRuntime();

		public static AppRuntime GetInstance() { return Instance; }

		/// <summary>Set when a window ends the program on a request from outside (restart, interface turned on); the start then exits.</summary>
		public volatile bool exitApplication;

		/// <summary>Helpers of this process (the sidebar's state).</summary>
		public readonly AppUtilities Utilities = new AppUtilities();
	}

	public class AppUtilities
	{
		public readonly SidebarData SidebarData = new SidebarData();
	}

	/// <summary>The session sidebar; while it is on line, closing a session asks no disconnect-mode question.</summary>
	public class SidebarData
	{
		public volatile bool onLine;

		public bool IsOnLine() { return onLine; }
	}

	/// <summary>Where and how this client runs.</summary>
	public class ProductInfoProvider
	{
		public class SharedConfig
		{
			/// <summary>Set while the program closes for an update.</summary>
			public volatile bool closingApplication;
		}

		private static readonly ProductInfoProvider Provider = new ProductInfoProvider();
		private static readonly SharedConfig Shared = new SharedConfig();

		public static ProductInfoProvider GetInstance() { return Provider; }

		public static ProductInfoProvider Instance() { return Provider; }

		public static SharedConfig GetSharedConfig() { return Shared; }

		/// <summary>The service starts the client on the secure desktop (log-on, UAC prompts) as the system account.</summary>
		public bool IsOnSecureDesktop()
		{
			return string.Equals(Environment.UserName, "SYSTEM", StringComparison.OrdinalIgnoreCase);
		}

		private SysCmdApplication m_commandLineApplication;

		/// <summary>The shell of the incoming command-line session this process was started for, else None.</summary>
		public SysCmdApplication CommandLineApplication() { return m_commandLineApplication; }

		/// <summary>
		/// Reads the service's start arguments (AppStarter.GetArgs: base arguments, in-session argument,
		/// then the application argument followed by the shell's name); true when the application argument is there.
		/// </summary>
		public bool ReadCommandLineApplication(string[] args)
		{
			string line = string.Join(" ", args);
			int at = line.IndexOf(Resources2.Messages.ApplicationArgument(), StringComparison.Ordinal);
			if (at < 0)
				return false;
			Enum.TryParse(line.Substring(at + Resources2.Messages.ApplicationArgument().Length).Trim(), true, out m_commandLineApplication);
			return true;
		}
	}

	/// <summary>The managed-system sign-in in progress (MsAuthenticator), and the silent install of a downloaded update.</summary>
	public static class AuthenticationCancellation
	{
		public static bool IsBusyWithAuthorize() { return MsAuthenticator.IsBusy(); }

		/// <summary>Stops waiting for the sign-in's answer.</summary>
		public static void EndListen() { MsAuthenticator.EndListen(); }

		/// <summary>Runs the downloaded setup of sourceUrl without questions and closes the program.</summary>
		public static void Install(string sourceUrl, string setupName)
		{
			var parameters = new UpdateInstallParameters { LinkToSetup = sourceUrl, WindowsSetupName = setupName, CLIParameters = "/a", ForceAdmin = true };
			new UpdateService().InstallApp(() =>
			{
				ProductInfoProvider.GetSharedConfig().closingApplication = true;
				Application.Current.Shutdown();
			}, parameters);
		}
	}

	/// <summary>Runs an action on the UI thread (WpfInterop).</summary>
	public static class MainThreadHelper
	{
		public static void RunInMainThread(Action action) { WpfInterop.InvokeOnUiThread(action); }
	}

	/// <summary>Short error log of the address book (LogHelper).</summary>
	internal static class Log
	{
		public static void Error(string text, Exception ex) { LogHelper.LogInfo(text, ex); }
	}

	/// <summary>Edition check of the address book: a licensed product shows the plain contact limit.</summary>
	internal static class BK
	{
		public static bool a() { return LicenseProvider.GetLicenseActivation().IsLicensed; }
	}

	internal static class FileNameExtensions
	{
		/// <summary>The text with the characters a file name may not hold removed.</summary>
		public static string RemoveWrongFileNameChars(this string text)
		{
			return string.Concat((text ?? string.Empty).Split(System.IO.Path.GetInvalidFileNameChars()));
		}
	}

	/// <summary>Open and save file dialogs owned by a window handle.</summary>
	public static class FileDialog
	{
		public class DialogParameters
		{
			public IntPtr HWND { get; set; }
			public string Title { get; set; }
			public string FileName { get; set; }
			public string DefaultExt { get; set; }
			public string Filter { get; set; }
			/// <summary>The system's own (Vista-style) dialog.</summary>
			public bool Native { get; set; }
			public string InitialDirectory { get; set; }

			public string GetFileName() { return FileName; }
		}

		public static bool Native() { return true; }

		public static bool NativeForOpen() { return true; }

		public static bool Save(DialogParameters parameters) { return Show(new System.Windows.Forms.SaveFileDialog(), parameters); }

		public static bool Open(DialogParameters parameters) { return Show(new System.Windows.Forms.OpenFileDialog(), parameters); }

		private static bool Show(System.Windows.Forms.FileDialog dialog, DialogParameters parameters)
		{
			var owner = new System.Windows.Forms.NativeWindow();
			try
			{
				owner.AssignHandle(parameters.HWND);
				dialog.Title = parameters.Title;
				dialog.FileName = parameters.FileName;
				dialog.DefaultExt = parameters.DefaultExt;
				dialog.Filter = parameters.Filter;
				dialog.AutoUpgradeEnabled = parameters.Native;
				dialog.InitialDirectory = parameters.InitialDirectory;
				if (dialog.ShowDialog(owner) != System.Windows.Forms.DialogResult.OK)
					return false;
				parameters.FileName = dialog.FileName;
				return true;
			}
			finally
			{
				owner.ReleaseHandle();
				dialog.Dispose();
			}
		}
	}
}
