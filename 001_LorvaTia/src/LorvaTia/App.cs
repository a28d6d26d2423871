using System;
using System.Windows;
using GalroLio.Common;
using LorvaTia.Controls;
using LorvaTia.Utils;
using LorvaTia.ViewModel.Activation;

namespace LorvaTia
{
	/// <summary>
	/// The WPF application (started by Program.RunGui): the licence gate first; only a passed gate
	/// opens a window: the incoming command-line session's, the start window of a managed install
	/// whose interface is off, or the home window (App.Home.cs) with the session services, which the
	/// exit cleans up.
	/// </summary>
	public partial class App : Application
	{
		private System.IO.FileSystemWatcher m_configWatcher;

		protected override void OnStartup(StartupEventArgs e)
		{
			base.OnStartup(e);
			ShutdownMode = ShutdownMode.OnExplicitShutdown;
			Resources.MergedDictionaries.Add(BaseDialog.ButtonTemplatesDictionary);
			Resources.MergedDictionaries.Add(BaseDialog.WindowTemplatesDictionary);

			if (!PassLicenceGate())
			{
				Logger.Info("Licence gate not passed; exiting");
				Shutdown();
				return;
			}
			// The service writes the same configuration (imported managed settings, failed logins): read it again when it does.
			m_configWatcher = RaConfig.WatchFile();

			if (ProductInfoProvider.Instance().ReadCommandLineApplication(e.Args))
			{
				// The service started this process for an incoming command-line session (AppStarter.GetArgs):
				// only the session's window; closing it ends the session and the program.
				Logger.Info("Started for an incoming command-line session");
				new BaseDialog { UserControl = new IncomingCommandLineConnectionControl() }.ShowDialog();
				Shutdown();
				return;
			}

			if (GalroLioConfig.IsManaged && !RaConfig.Instance.AppConfig.ManagedConfig.GuiEnabled)
			{
				// The management turned the interface off: only the start window (about, managed-system
				// sign-in); it ends the program when closed, by Cancel or on a request from outside.
				Logger.Info("Interface turned off by the management");
				new BaseDialog { UserControl = new DisabledGuiStartupControl() }.ShowDialog();
				Shutdown();
				return;
			}

			ShutdownMode = ShutdownMode.OnMainWindowClose;
			ShowHomeWindow();
			if (MainWindow == null || !MainWindow.IsVisible)
			{
				Logger.Error("No home window in this build; exiting");
				Shutdown();
			}
		}

		/// <summary>
		/// The licence screens the program needs now, each by its own rule: first the WinForms dialog
		/// (Helper.GetLicensingForm: activation on the first run, registration when unregistered),
		/// which must end with a completed activation or registration; then, while the product is
		/// neither licensed nor free, the WPF activation screen (ActivationPanelFactory), which must end
		/// with an activation or a continued trial.
		/// </summary>
		private static bool PassLicenceGate()
		{
			var form = Helper.GetLicensingForm();
			if (form != null)
				using (form)
					if (form.ShowDialog() != System.Windows.Forms.DialogResult.OK)
						return false;

			var view = ActivationPanelFactory.GetActivationView();
			if (view == null)
				return true;
			var vm = (SelectActivationControlVM)view.DataContext;
			new BaseDialog { UserControl = view }.ShowDialog();
			return vm.IsActivated || vm.IsTrialContinued;
		}

		protected override void OnExit(ExitEventArgs e)
		{
			StopSessionServices();
			m_configWatcher?.Dispose();
			base.OnExit(e);
		}

		/// <summary>Opens the home window and starts the session services (App.Home.cs).</summary>
		partial void ShowHomeWindow();

		/// <summary>Stops the session services at exit (App.Home.cs).</summary>
		partial void StopSessionServices();
	}
}
