using System.Windows;
using System.Windows.Input;
using LorvaTia.Controls;
using LorvaTia.Controls.Notifications;
using LorvaTia.ViewModel.Notifications;

namespace LorvaTia.Dialogs
{
	public enum NotificationWindowPriority
	{
		Normal,
		High
	}

	/// <summary>A pop-up notification at the bottom right of the screen (SimpleNotificationControl); a high-priority one stays on top.</summary>
	public class NotificationWindow : BaseDialog
	{
		public static NotificationWindow ShowSimpleNotification(NotificationWindowPriority priority, string title, string header, string message, string imageName, ICommand openCommand)
		{
			var vm = new SimpleNotificationVM { Title = title, Header = header, Message = message, Priority = priority, ImageName = imageName, OpenCommand = openCommand };
			var window = new NotificationWindow
			{
				UserControl = new SimpleNotificationControl { DataContext = vm },
				ShowActivated = false,
				WindowStartupLocation = WindowStartupLocation.Manual,
			};
			window.Topmost = priority == NotificationWindowPriority.High;
			window.Loaded += (s, e) =>
			{
				window.Left = SystemParameters.WorkArea.Right - window.ActualWidth;
				window.Top = SystemParameters.WorkArea.Bottom - window.ActualHeight;
			};
			window.Show();
			return window;
		}
	}
}
