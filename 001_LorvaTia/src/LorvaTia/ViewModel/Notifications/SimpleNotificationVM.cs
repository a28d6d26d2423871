/*
 * Backs a notification dialog with a header, message, priority, optional image and optional open
 * command, and each setter raises a change notification so bindings refresh. Image and
 * OpenCommandCursor are computed on read and are notified by the ImageName and OpenCommand setters
 * that feed them.
 */
using System.Reflection;
using System.Windows.Input;
using LorvaTia.Controls;
using LorvaTia.Dialogs;
using TorbeRo.Shared.WPF;

namespace LorvaTia.ViewModel.Notifications
{
	[Obfuscation(Feature = "-rename")]
	public class SimpleNotificationVM : DialogWindowVM
	{
		private string m_header;
		private string m_message;
		private NotificationWindowPriority m_priority;
		private string m_imageName;
		private ICommand m_openCommand;
		private string m_openCommandTooltip = string.Empty;

		public string Header
		{
			get { return m_header; }
			set
			{
				m_header = value;
				OnPropertyChanged("Header");
			}
		}

		public string Message
		{
			get { return m_message; }
			set
			{
				m_message = value;
				OnPropertyChanged("Message");
			}
		}

        public NotificationWindowPriority Priority
		{
			get { return m_priority; }
			set
			{
				m_priority = value;
				OnPropertyChanged("Priority");
			}
		}

		public string ImageName
		{
			get { return m_imageName; }
			set
			{
				m_imageName = value;
				// Notifies Image rather than ImageName, so bindings to Image re-read the resource
				// dictionary entry for the new key.
				OnPropertyChanged("Image");
			}
		}

		public object Image
		{
			get
			{
				if (m_imageName != null)
				{
					return BaseDialog.ResourceDictionary[m_imageName];
				}
				return null;
			}
		}

		public ICommand OpenCommand
		{
			get { return m_openCommand; }
			set
			{
				m_openCommand = value;
				OnPropertyChanged("OpenCommand");
				OnPropertyChanged("OpenCommandCursor");
			}
		}

		/// <summary>
		/// Returns "Hand" whenever a command is set and an empty string otherwise, so the view
		/// shows a clickable cursor only when there is something to open.
		/// </summary>
		public string OpenCommandCursor
		{
			get
			{
				if (OpenCommand == null)
				{
					return string.Empty;
				}
				return "Hand";
			}
		}

		public string OpenCommandTooltip
		{
			get { return m_openCommandTooltip; }
			set
			{
				m_openCommandTooltip = value;
				OnPropertyChanged("OpenCommandTooltip");
			}
		}

		public SimpleNotificationVM()
		{
			// Cancel closes the owning window directly.
			CancelButtonCommand = new CustomCommand((parameter) => OwnerWindow.Close());
		}
	}
}
