using System.Windows;
using TorbeRo.Shared.WPF;

namespace LorvaTia.ViewModel
{
	/// <summary>
	/// The message box in a BaseDialog (or as a modal control of the main window): the text, and the
	/// dialog's buttons as MessageBoxButton asks; the button pressed becomes MessageBoxResult.
	/// </summary>
	public class MessageBoxVM : DialogWindowVM
	{
		private readonly MessageBoxParameters m_parameters;

		public MessageBoxVM(MessageBoxParameters parameters)
		{
			m_parameters = parameters;
			Title = string.IsNullOrEmpty(parameters.Caption) ? Title : parameters.Caption;
			var yesNo = parameters.MessageBoxButton == MessageBoxButton.YesNo || parameters.MessageBoxButton == MessageBoxButton.YesNoCancel;
			OkButtonText = !string.IsNullOrEmpty(parameters.OkText) ? parameters.OkText : yesNo ? "Yes" : OkButtonText;
			OkButtonVisibility = Visibility.Visible;
			OkButtonIsDefault = true;
			CancelButtonVisibility = parameters.MessageBoxButton == MessageBoxButton.OK ? Visibility.Collapsed : Visibility.Visible;
			if (yesNo) CancelButtonText = "No";
			MessageBoxResult = parameters.MessageBoxButton == MessageBoxButton.OK ? MessageBoxResult.OK : MessageBoxResult.Cancel;
			OkButtonCommand = new CustomCommand(p => Close(yesNo ? MessageBoxResult.Yes : MessageBoxResult.OK));
			CancelButtonCommand = new CustomCommand(p => Close(yesNo ? MessageBoxResult.No : MessageBoxResult.Cancel));
		}

		public string MessageText { get { return m_parameters.MessageText; } }
		public MessageBoxImage MessageBoxImage { get { return m_parameters.MessageBoxImage; } }

		public MessageBoxResult MessageBoxResult { get; private set; }

		private void Close(MessageBoxResult result)
		{
			MessageBoxResult = result;
			m_parameters.MessageBoxResult = result;
			OnClosed();
			m_parameters.ActionOnClose?.Invoke(m_parameters);
		}
	}
}
