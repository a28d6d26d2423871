using System.Threading.Tasks;
using System.Windows;
using GalroLio.Common;
using GalroLio.CorpServices.Feedback;
using TorbeRo.Shared.WPF;

namespace LorvaTia.ViewModel
{
	/// <summary>
	/// The report-a-problem dialog around DiagnosticControl's form (Diagnostic, a DiagnosticVM): Send
	/// sends the report with the program's logs through FeedbackSender and tells the result.
	/// </summary>
	public class DiagnosticDialogVM : DialogWindowVM
	{
		public DiagnosticDialogVM()
		{
			Title = "Report a problem";
			OkButtonText = "Send";
			OkButtonVisibility = Visibility.Visible;
			CancelButtonVisibility = Visibility.Visible;
			OkButtonCommand = new CustomCommand(p => SendAsync());
			CancelButtonCommand = new CustomCommand(p => OnClosed());
		}

		public DiagnosticVM Diagnostic { get; } = new DiagnosticVM { UserEmail = RaLicenseSettings.Instance.UserEmail, UserEmailLabel = "E-mail" };

		public override Visibility BottomPanelVisibility { get { return Visibility.Visible; } }

		public FeedbackHelperBase.SendReportResult Send()
		{
			return new FeedbackSender().SendReport(Diagnostic.GetFeedbackConfig());
		}

		private void SendAsync()
		{
			OkButtonVisibility = Visibility.Collapsed;
			Task.Run(() => Send()).ContinueWith(t => WpfInterop.InvokeOnUiThread(() =>
			{
				var success = !t.IsFaulted && t.Result == FeedbackHelperBase.SendReportResult.Success;
				OkButtonVisibility = Visibility.Visible;
				ShowMessageBox(new MessageBoxParameters
				{
					Caption = Title,
					MessageText = t.IsFaulted ? t.Exception.InnerException.Message : t.Result.ToString(),
					MessageBoxButton = MessageBoxButton.OK,
					MessageBoxImage = success ? MessageBoxImage.Information : MessageBoxImage.Error,
					ActionOnClose = p => { if (success) OnClosed(); }
				});
			}));
		}
	}
}
