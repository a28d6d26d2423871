/*
 * Drives the small window shown while an incoming command-line connection is active. The
 * constructor asks the service control for connection info text. OnLoaded makes the window topmost
 * and records the primary monitor's work area, which DefaultLeft and DefaultTop use to centre the
 * window horizontally and sit it on the work-area bottom. Users can toggle topmost, open one
 * non-modal commands window, or terminate, which just closes the owner window. Closing then closes
 * the commands window and shuts down and disposes the service control. On the secure desktop,
 * window location and topmost are not persisted.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using TorbeRo.Shared.WPF;
using GalroLio.Common;
using LorvaTia.Controls;
using LorvaTia.Dialogs;

namespace LorvaTia.ViewModel
{
	[System.Reflection.Obfuscation(Exclude = false, Feature = WpfObfuscations.ObfuscationFeatures)]
	public class IncomingCommandLineConnectionVM : DisabledGuiStartupVMBase
	{
		private MonitorInfo m_primaryMonitorInfo;
		private System.Drawing.Rectangle m_monitorWorkArea;
	    private string m_incomingConnectionInfo;
		/// <summary>
		/// Owned by this view model; it is shut down and disposed in Closing, so it must not be
		/// used once the window has closed.
		/// </summary>
		private readonly SysCmdServiceControl m_sysCmdServiceControl = new SysCmdServiceControl();

		private BaseDialog viewCommandsDialog;
		private const string ClsName = "IncomingCommandLineConnectionVM";

		public IncomingCommandLineConnectionVM() : base(ClsName)
		{
			TopmostCommand = new CustomCommand(parameters => { Topmost = !Topmost; });
			ViewCommandsCommand = new CustomCommand(parameters => ViewCommands());
			TerminateIncomingConnectionCommand = new CustomCommand(parameters => TerminateIncomingConnection());

			// Read in the constructor, before OnLoaded, so the text is already set when bindings
			// first read IncomingConnectionInfo.
			IncomingConnectionInfo = m_sysCmdServiceControl.GetIncomingConnectionInfo();
		}

		public override void OnLoaded(object sender, RoutedEventArgs e)
		{
			base.OnLoaded(sender, e);
			ControlMargin = new Thickness(0);
			Topmost = true;
			// Both monitor fields stay unset until this runs, so DefaultLeft and DefaultTop depend
			// on OnLoaded having been called first.
			m_primaryMonitorInfo = new DisplayDriverProbe().GetPrimaryMonitorInfo();
			m_monitorWorkArea = m_primaryMonitorInfo.GetWorkArea();
		}

        public string SysCmdAppTitle
        {
            get { return LabelFormatter.SysCmdText(ProductInfoProvider.Instance().CommandLineApplication()); }
        }

	    public string IncomingConnectionInfo
	    {
	        get{ return m_incomingConnectionInfo; } 
            set
            {
                m_incomingConnectionInfo = value;
                OnPropertyChanged("IncomingConnectionInfo");
            }
	    }

		#region Commands

		public ICommand TopmostCommand { get; protected set; }

		public ICommand ViewCommandsCommand { get; protected set; }

		private void ViewCommands()
		{
			try
			{
				// Only one commands window exists at a time: repeated clicks reuse and re-show it.
				// Its Closed handler clears the field, so the next click builds a new one.
				if (viewCommandsDialog == null)
				{
					viewCommandsDialog = new BaseDialog();
					viewCommandsDialog.UserControl = new CommandsView();
					viewCommandsDialog.ShowInTaskbar = true;
					viewCommandsDialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
					viewCommandsDialog.Closed += OnViewCommandsDialogClosed;
				}

				viewCommandsDialog.Show();
			}
			catch (Exception excp)
			{
				LogHelper.LogInfo(string.Format("{0}.ViewCommands", ClsName), excp);
			}
		}
		
		private void OnViewCommandsDialogClosed(object sender, EventArgs e)
		{
			viewCommandsDialog = null;
		}

		#endregion Commands

		public ICommand TerminateIncomingConnectionCommand { get; protected set; }

		public void TerminateIncomingConnection()
		{
			try
			{
				OwnerWindow.Close();
			}
			catch (Exception excp)
			{
				LogHelper.LogInfo(string.Format("{0}.TerminateIncomingConnection", ClsName), excp);
			}
		}
	
		public override void Closing(object sender, CancelEventArgs e)
		{
			try
			{
				base.Closing(sender, e);
				// The commands window is non-modal and separate, so it is closed explicitly here,
				// together with the connection window.
				if (viewCommandsDialog != null)
				{
					viewCommandsDialog.Close();
				}
				// Shutdown is called before Dispose. Any exception from the base call or these
				// steps is logged and does not cancel the close.
				m_sysCmdServiceControl.Shutdown();
				m_sysCmdServiceControl.Dispose();
			}
			catch (Exception excp)
			{
				LogHelper.LogInfo(string.Format("{0}.Closing", ClsName), excp);
			}
		}

		#region Overrides

		public override Visibility TopBannerVisibility
		{
			get { return Visibility.Collapsed; }
		}

		public override Visibility BottomPanelVisibility
		{
			get { return Visibility.Collapsed; }
		}

		public override Visibility CancelButtonVisibility
		{
			get { return Visibility.Collapsed; }
		}

		public override object WindowControlTemplate
		{
			get { return BaseDialog.WindowTemplatesDictionary["windowControlTemplateEmpty"]; }
		}

		public override string WindowConfigName
		{
			// On the secure desktop an empty name is returned. SaveWindowLocation and SaveTopmost
			// also turn off there.
			get { return IsOnSecureDesktop ? string.Empty : "IncomingCommandLineConnectionWindow"; }
		}

		public override bool SaveWindowSize
		{
			get { return false; }
		}

		public override bool SaveWindowLocation
		{
			get { return !IsOnSecureDesktop; }
		}

		public override int DefaultLeft
		{
			get
			{
				// The work-area width in physical pixels is divided by DpiScaleX to get
				// device-independent units, then the window width is subtracted and the remainder
				// halved. For example, 1920 wide at scale 1.5 gives 1280, and a 400-wide window
				// gives Left 440.
				return (int)(((m_monitorWorkArea.Right - m_monitorWorkArea.Left) / m_primaryMonitorInfo.DpiScaleX - OwnerWindow.Width) / 2);
			}
		}

		public override int DefaultTop
		{
			get
			{
				// The work-area bottom is converted by DpiScaleY and the window height is
				// subtracted, so the window's lower edge meets the work-area bottom. For example,
				// Bottom 1040 at scale 1.0 with height 120 gives Top 920.
				return (int)(m_monitorWorkArea.Bottom / m_primaryMonitorInfo.DpiScaleY - OwnerWindow.Height);
			}
		}

		public override WindowStartupLocation WindowStartupLocation
		{
			get { return WindowStartupLocation.Manual; }
		}

		public override bool SaveTopmost
		{
			get { return !IsOnSecureDesktop; }
		}

		public override bool ContentAffectsSize
		{
			get { return true; }
		}

		#endregion Overrides
	}
}
