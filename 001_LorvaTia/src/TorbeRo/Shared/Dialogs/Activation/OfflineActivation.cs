using System.Windows.Forms;
using GalroLio.CorpServices.Activation;
using TorbeRo.Base;

namespace TorbeRo.Shared.Dialogs.Activation
{
	/// <summary>
	/// Offline activation: the request to send by e-mail, and the box for the licence sent back.
	/// </summary>
	public class OfflineActivation : Form
	{
		private readonly ClientActivation m_activation;
		private readonly OfflineActivationParameters m_parameters;
		private readonly TextBox txtRequest;
		private readonly TextBox txtLicense;

		public OfflineActivation(ClientActivation activation, OfflineActivationParameters parameters, string caption)
		{
			m_activation = activation;
			m_parameters = parameters;
			Text = caption;
			Width = 520;
			Height = 420;
			StartPosition = FormStartPosition.CenterParent;
			var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1 };
			layout.Controls.Add(new Label { AutoSize = true, Text = "Send this request to " + activation.GetSupportEmail() + ":" });
			txtRequest = new TextBox { Multiline = true, ReadOnly = true, Dock = DockStyle.Fill, Height = 110, ScrollBars = ScrollBars.Vertical };
			txtRequest.Text = activation.GetOfflineActivationRequest(parameters);
			layout.Controls.Add(txtRequest);
			layout.Controls.Add(new Label { AutoSize = true, Text = "Paste the activation key you received:" });
			txtLicense = new TextBox { Multiline = true, Dock = DockStyle.Fill, Height = 110, ScrollBars = ScrollBars.Vertical };
			layout.Controls.Add(txtLicense);
			var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill, Height = 36 };
			var btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			var btnActivate = new Button { Text = "Activate" };
			btnActivate.Click += (s, e) => Activate();
			buttons.Controls.Add(btnCancel);
			buttons.Controls.Add(btnActivate);
			layout.Controls.Add(buttons);
			Controls.Add(layout);
			CancelButton = btnCancel;
		}

		private new void Activate()
		{
			string message;
			if (m_activation.ActivateOffline(m_parameters.Email, m_parameters.ActivationKey, txtLicense.Text.Trim(), out message))
			{
				DialogResult = DialogResult.OK;
				return;
			}
			MessageBox.Show(this, string.IsNullOrEmpty(message) ? "Activation failed. Please contact " + m_activation.GetSupportEmail() + "." : message,
				Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
	}
}
