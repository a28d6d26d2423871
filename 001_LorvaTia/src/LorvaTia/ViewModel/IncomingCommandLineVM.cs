/*
 * Shows a full-screen, resizable, minimizable window that mirrors the command-line access log of
 * the current session. A timer started in the constructor rereads the whole log file every 500 ms
 * and pushes its text into CommandLineAllText. An absent file yields an empty string. Read errors
 * are logged and the previous text is kept. Closing disposes the timer so reads stop with the
 * window.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows;
using TorbeRo.Shared.WPF;
using GalroLio.Common;
using LorvaTia.Dialogs;
using LorvaTia.Properties;

namespace LorvaTia.ViewModel
{
	[System.Reflection.Obfuscation(Exclude = false, Feature = WpfObfuscations.ObfuscationFeatures)]
	public class IncomingCommandLineVM : DialogWindowVM
	{
		private const string ClsName = "IncomingCommandLineVM";

		#region Ctor

		public IncomingCommandLineVM()
		{
			ControlMargin = new Thickness(0);
			CancelButtonCommand = new CustomCommand(parameter => OwnerWindow.Close());
			m_currentSessionLogFileName = RaConfig.Instance.LoggerConfig.CommandLineAccessLastSessionFullLogFileName();
			// A due time of 0 makes the first read happen immediately, and later reads follow
			// every 500 ms. The 500 passed as state is ignored by ReadTimerCallback.
			m_readTimer = new Timer(ReadTimerCallback, 500, 0, 500);
		}
		#endregion Ctor

		public string CommandLineAllText
		{
			get { return m_commandLineAllText; }
			set
			{
				m_commandLineAllText = value;
				OnPropertyChanged("CommandLineAllText");
			}
		}

		#region DialogWindowVM Overrides

		public override string WindowConfigName
		{
			get { return "IncomingCommandLineWindow"; }
		}

        public override int DefaultWidth
        {
            get { return 800; }
        } 
        
        public override int DefaultHeight 
        {
            get { return 600; }
        }

		public override double MinWidth
		{
			get { return 300; }
		}

		public override double MinHeight
		{
			get { return 300; }
		}

		public override bool SaveWindowLocation
		{
			get { return true; }
		}

		public override string Title
		{
			get { return string.Format(Resources.strIncomingCommandLineTitle, LabelFormatter.SysCmdText(ProductInfoProvider.Instance().CommandLineApplication())); }
		}

		public override ResizeMode ResizeMode
		{
			get { return ResizeMode.CanResize; }
		}

		public override bool IsFullScreen
		{
			get { return true; }
		}

		public override Visibility MinimizeButtonVisibility
		{
			get { return Visibility.Visible; }
		}

		#endregion DialogWindowVM Overrides

		#region Timer for syncing log

		private void ReadTimerCallback(object state)
		{
			try
			{
				// Each tick replaces the text wholesale instead of appending, so the view always
				// matches the file's current content. The change notification is raised from the
				// timer's thread.
				CommandLineAllText = !File.Exists(m_currentSessionLogFileName) ? string.Empty : File.ReadAllText(m_currentSessionLogFileName);
			}
			catch (Exception excp)
			{
				LogHelper.LogInfo(string.Format("{0}.ReadTimerCallback", ClsName), excp);
			}
		}

		public override void Closing(object sender, CancelEventArgs e)
		{
			base.Closing(sender, e);
			// Setting the field to null after disposing makes a second Closing call skip disposal.
			if (m_readTimer != null)
			{
				m_readTimer.Dispose();
				m_readTimer = null;
			}
		}
		#endregion

		#region PrivateData

		private string m_commandLineAllText = "";
		private Timer m_readTimer;

        private readonly string m_currentSessionLogFileName;

		#endregion
	}
}
