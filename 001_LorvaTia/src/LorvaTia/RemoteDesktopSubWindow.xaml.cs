using System;
using System.Windows;
using LorvaTia.ViewModel;

namespace LorvaTia
{
	/// <summary>An extra window of a session: one more monitor of the partner (separate-windows mode).</summary>
	public partial class RemoteDesktopSubWindow : Window
	{
		public RemoteDesktopSubWindow()
		{
			InitializeComponent();
		}

		private void RemoteDesktopSubWindow_Loaded(object sender, RoutedEventArgs e)
		{
			((RemoteDesktopSubWindowVM)DataContext).OnLoaded(this, e);
		}

		private void RemoteDesktopSubWindow_ContentRendered(object sender, EventArgs e)
		{
			((RemoteDesktopSubWindowVM)DataContext).OnContentRendered(this, e);
		}
	}
}
