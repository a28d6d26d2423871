using System;
using System.Windows.Forms;

namespace LorvaTia.Controls
{
	/// <summary>Asks for one line of text (TextEditDialogHelper): a label, the text, OK and Cancel.</summary>
	public class InputDialog : Form
	{
		private readonly Label m_label = new Label { Dock = DockStyle.Top, AutoSize = true };
		private readonly TextBox m_text = new TextBox { Dock = DockStyle.Top };
		private readonly Button m_ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
		private bool m_allowEmpty;

		public InputDialog()
		{
			var buttons = new Panel { Dock = DockStyle.Bottom, Height = 28 };
			buttons.Controls.Add(m_ok);
			buttons.Controls.Add(new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right });
			Controls.Add(buttons);
			Controls.Add(m_text);
			Controls.Add(m_label);
			AcceptButton = m_ok;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = ShowInTaskbar = false;
			ClientSize = new System.Drawing.Size(320, 80);
			m_text.TextChanged += (s, e) => UpdateOk();
		}

		public string Value
		{
			get { return m_text.Text; }
			set { m_text.Text = value; }
		}

		public void SetLabel(string text)
		{
			m_label.Text = text;
		}

		/// <summary>Whether OK may be pressed with no text.</summary>
		public void SetAllowEmpty(bool allowEmpty)
		{
			m_allowEmpty = allowEmpty;
			UpdateOk();
		}

		private void UpdateOk()
		{
			m_ok.Enabled = m_allowEmpty || m_text.Text.Length > 0;
		}
	}
}
