using System.Windows.Forms;
using System.Windows.Forms.Integration;
using GalroLio.Common;
using LorvaTia.Controls;
using LorvaTia.ViewModel;

namespace LorvaTia.Dialogs
{
	/// <summary>
	/// Report a problem (WinForms host of DiagnosticControl): sends the DiagnosticVM's report with the
	/// program's logs through FeedbackSender.
	/// </summary>
	public class Diagnostic : Form
	{
		private readonly DiagnosticControl m_control = new DiagnosticControl();
		private DiagnosticDialogVM m_vm { get { return (DiagnosticDialogVM)m_control.DataContext; } }

		public Diagnostic()
		{
			Text = "Report a problem";
			Width = 480;
			Height = 420;
			StartPosition = FormStartPosition.CenterParent;
			var host = new ElementHost { Dock = DockStyle.Fill, Child = m_control };
			var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 40, FlowDirection = FlowDirection.RightToLeft };
			var btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			var btnSend = new Button { Text = "Send" };
			btnSend.Click += (s, e) => Send();
			buttons.Controls.Add(btnCancel);
			buttons.Controls.Add(btnSend);
			Controls.Add(host);
			Controls.Add(buttons);
			CancelButton = btnCancel;
		}

		private void Send()
		{
			UseWaitCursor = true;
			var result = m_vm.Send();
			UseWaitCursor = false;
			MessageBox.Show(this, result.ToString(), Text, MessageBoxButtons.OK,
				result == GalroLio.CorpServices.Feedback.FeedbackHelperBase.SendReportResult.Success ? MessageBoxIcon.Information : MessageBoxIcon.Error);
			if (result == GalroLio.CorpServices.Feedback.FeedbackHelperBase.SendReportResult.Success)
				DialogResult = DialogResult.OK;
		}
	}
}
