using System;
using System.Windows;
using GalroLio.Common;

namespace LorvaTia.ViewModel
{
	/// <summary>The view model of an extra session window: one monitor of the partner.</summary>
	public class RemoteDesktopSubWindowVM : DialogWindowVM
	{
		private RemoteDesktopWindowVM m_mainVm;
		private int m_monitorIndex;
		private RemoteImage m_image;

		public override string Title { get { return m_mainVm == null ? string.Empty : string.Format("{0} [{1}]", m_mainVm.Title, m_monitorIndex + 1); } }
		public override ResizeMode ResizeMode { get { return ResizeMode.CanResize; } }

		/// <summary>True once the window is on the screen.</summary>
		public bool Shown { get; private set; }

		public RemoteImage Image { get { return m_image; } private set { m_image = value; OnPropertyChanged("Image"); } }

		public void Init(int monitorIndex, RemoteDesktopWindowVM mainVm)
		{
			m_monitorIndex = monitorIndex;
			m_mainVm = mainVm;
			OnPropertyChanged("Title");
		}

		/// <summary>This window shows the picture of its monitor.</summary>
		public void SetSourceConfig()
		{
			Image = new RemoteImage { MonitorIndex = m_monitorIndex };
		}

		/// <summary>Opens beside the session window.</summary>
		public void RestoreWindowLocationOnStart(Window window, IntPtr mainWindowHandle)
		{
			var owner = m_mainVm.GetOwnerWindow();
			if (owner == null)
				return;
			window.WindowStartupLocation = WindowStartupLocation.Manual;
			window.Left = owner.Left + owner.ActualWidth;
			window.Top = owner.Top;
		}

		public void SetFullScreenMode(bool fullScreen)
		{
			IsFullScreen = fullScreen;
			if (OwnerWindow != null)
				OwnerWindow.WindowState = fullScreen ? WindowState.Maximized : WindowState.Normal;
		}

		public override void OnLoaded(object sender, RoutedEventArgs e)
		{
			base.OnLoaded(sender, e);
			Handle = WpfInterop.AsWin32Window(OwnerWindow).Handle;
		}

		public override void OnContentRendered(object sender, EventArgs e)
		{
			Shown = true;
		}
	}
}
