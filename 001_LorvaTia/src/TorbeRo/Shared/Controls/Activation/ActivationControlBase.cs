using System;
using System.Globalization;
using System.Resources;
using System.Windows.Forms;
using GalroLio.Common;
using GalroLio.CorpServices.Activation;
using TorbeRo.Base;
using TorbeRo.Shared.Dialogs.Activation;

namespace TorbeRo.Shared.Controls.Activation
{
	/// <summary>
	/// One page of the WinForms licence dialog: the e-mail box every page shows, the checks of its
	/// input, and the events that tell the dialog an operation started, stopped or completed.
	/// </summary>
	public abstract class ActivationControlBase : UserControl
	{
		protected ResourceManager m_resourceManager;
		protected bool m_allowTrialActivationCode;
		protected bool m_useTrialActivationCode;
		protected bool m_skipOnChanged;

		protected Panel panelEmail;
		protected Panel panelLinks;
		protected Label lblEmail;
		protected TextBox txtEmail;

		protected ActivationControlBase()
		{
			panelEmail = new Panel { Name = "panelEmail", Dock = DockStyle.Top, Height = 28 };
			lblEmail = new Label { Name = "lblEmail", Text = "E-mail:", AutoSize = true, Top = 6 };
			txtEmail = new TextBox { Name = "txtEmail", Left = 100, Width = 260 };
			panelEmail.Controls.Add(lblEmail);
			panelEmail.Controls.Add(txtEmail);
			panelLinks = new Panel { Name = "panelLinks", Dock = DockStyle.Bottom, Height = 24 };
			Controls.Add(panelLinks);
			Controls.Add(panelEmail);
			txtEmail.TextChanged += textBox_TextChanged;
			if (SelectActivation.LicenseSettings != null)
				txtEmail.Text = SelectActivation.LicenseSettings.UserEmail ?? string.Empty;
		}

		public event EventHandler OperationStarted;
		public event EventHandler OperationStopped;
		public event EventHandler OperationCompleted;
		public event EventHandler Changed;

		protected static TordaFenLogger Logger { get { return SelectActivation.Logger; } }
		protected static ClientActivation LicenseActivation { get { return SelectActivation.LicenseActivation; } }
		protected static RaLicenseSettings LicenseSettings { get { return SelectActivation.LicenseSettings; } }

		/// <summary>The dialog's resource manager (SelectActivation.BaseName) for the page texts.</summary>
		public ResourceManager ResourceManager
		{
			get { return m_resourceManager; }
			set { m_resourceManager = value; }
		}

		public string Email { get { return txtEmail.Text.Trim(); } set { txtEmail.Text = value ?? string.Empty; } }

		public virtual bool IsValid { get { return true; } }

		public virtual bool AllowTrialActivationCode
		{
			get { return m_allowTrialActivationCode; }
			set { m_allowTrialActivationCode = value; }
		}

		public virtual string TrialActivationCode { get; set; }

		public abstract string GetButtonName();
		public abstract string GetDialogName();
		public abstract void DoOperation();

		/// <summary>Called when the dialog shows this page.</summary>
		public virtual void Selected()
		{
		}

		protected virtual void TrialActivationCodeFocus()
		{
		}

		protected bool IsEmailOK()
		{
			var key = string.IsNullOrEmpty(Email) ? "strEmailIsNotSpecified"
				: !AbstractLicenseActivation.IsEmailAddress(Email) ? "strEmailHasInvalidFormat" : null;
			if (key == null)
				return true;
			Logger.Error("ActivationControlBase: " + key);
			MessageBox.Show(this, m_resourceManager.GetString(key, CultureInfo.CurrentUICulture), GetDialogName(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			txtEmail.Focus();
			return false;
		}

		protected bool IsTrialActivationCodeOK()
		{
			if (!string.IsNullOrEmpty(TrialActivationCode))
				return true;
			MessageBox.Show(this, m_resourceManager.GetString("strTrialActivationCodeIsNotSpecified", CultureInfo.CurrentUICulture), GetDialogName(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			TrialActivationCodeFocus();
			return false;
		}

		/// <summary>
		/// The offline dialog: shows the request to send by e-mail for this page's data and activates
		/// with the licence sent back. A completed activation completes the page's operation.
		/// </summary>
		protected void ShowOfflineActivationDialog(string licenseKey, BaseProductEdition edition, bool allowTrialActivationCode, string trialActivationCode)
		{
			var parameters = new OfflineActivationParameters
			{
				Email = Email,
				ActivationKey = licenseKey ?? string.Empty,
				ProductId = edition != null ? edition.Id : null,
				TrialActivationCode = allowTrialActivationCode && m_useTrialActivationCode ? trialActivationCode : string.Empty,
				IsFreeware = licenseKey == null && this is RegisterFree
			};
			if (parameters.IsFreeware)
				parameters.ProductId = LicenseActivation.GetFreewareProductID();
			using (var dialog = new OfflineActivation(LicenseActivation, parameters, GetDialogName()))
			{
				if (dialog.ShowDialog(this) == DialogResult.OK)
					OnOperationCompleted();
			}
		}

		protected void textBox_TextChanged(object sender, EventArgs e)
		{
			OnChanged();
		}

		protected virtual void OnChanged()
		{
			Changed?.Invoke(this, EventArgs.Empty);
		}

		protected void OnOperationStarted() { OperationStarted?.Invoke(this, EventArgs.Empty); }
		protected void OnOperationStopped() { OperationStopped?.Invoke(this, EventArgs.Empty); }
		protected void OnOperationCompleted() { OperationCompleted?.Invoke(this, EventArgs.Empty); }
	}

	public static class LicenseKeyExtensions
	{
		/// <summary>A licence key is a GUID.</summary>
		public static bool ValidateLicenseKey(this string licenseKey)
		{
			return AbstractLicenseActivation.IsGuid(licenseKey);
		}
	}
}
