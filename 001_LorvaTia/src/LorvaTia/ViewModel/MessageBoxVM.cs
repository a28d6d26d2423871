using System.Windows;
using TorbeRo.Shared.WPF;

namespace LorvaTia.ViewModel
{
	/// <summary>
	/// The message box in a BaseDialog (or as a modal control of the main window): the text, and the
	/// dialog's buttons as MessageBoxButton asks (YesNoCancel: Cancel on the Apply button); the button
	/// pressed becomes MessageBoxResult.
	/// </summary>
	public class MessageBoxVM : DialogWindowVM
	{
		private readonly MessageBoxParameters m_parameters;
		private bool m_answered;

		public MessageBoxVM(MessageBoxParameters parameters)
		{
			m_parameters = parameters;
			Title = string.IsNullOrEmpty(parameters.Caption) ? Title : parameters.Caption;
			var yesNo = parameters.MessageBoxButton == MessageBoxButton.YesNo || parameters.MessageBoxButton == MessageBoxButton.YesNoCancel;
			OkButtonText = !string.IsNullOrEmpty(parameters.OkText) ? parameters.OkText : yesNo ? "Yes" : OkButtonText;
			OkButtonVisibility = Visibility.Visible;
			OkButtonIsDefault = true;
			CancelButtonVisibility = parameters.MessageBoxButton == MessageBoxButton.OK ? Visibility.Collapsed : Visibility.Visible;
			if (parameters.MessageBoxButton == MessageBoxButton.YesNoCancel)
			{
				ApplyButtonText = CancelButtonText;
				ApplyButtonVisibility = Visibility.Visible;
				ApplyButtonCommand = new CustomCommand(p => Close(MessageBoxResult.Cancel));
			}
			if (yesNo) CancelButtonText = "No";
			MessageBoxResult = parameters.MessageBoxButton == MessageBoxButton.OK ? MessageBoxResult.OK : MessageBoxResult.Cancel;
			OkButtonCommand = new CustomCommand(p => Close(yesNo ? MessageBoxResult.Yes : MessageBoxResult.OK));
			CancelButtonCommand = new CustomCommand(p => Close(yesNo ? MessageBoxResult.No : MessageBoxResult.Cancel));
			// Closed by the title bar's X: the box answers with the result it started with.
			Closed += (s, e) =>
			{
				if (m_answered) return;
				m_parameters.MessageBoxResult = MessageBoxResult;
				m_parameters.ActionOnClose?.Invoke(m_parameters);
			};
		}

		public string MessageText { get { return m_parameters.MessageText; } }
		public MessageBoxImage MessageBoxImage { get { return m_parameters.MessageBoxImage; } }

		public MessageBoxResult MessageBoxResult { get; private set; }

		private void Close(MessageBoxResult result)
		{
			MessageBoxResult = result;
			m_parameters.MessageBoxResult = result;
			m_answered = true;
			OnClosed();
			m_parameters.ActionOnClose?.Invoke(m_parameters);
		}
	}
}
