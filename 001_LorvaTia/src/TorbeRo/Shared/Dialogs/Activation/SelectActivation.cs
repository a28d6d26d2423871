using System;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using GalroLio.Common;
using TorbeRo.Base;
using TorbeRo.Shared.Controls.Activation;

namespace TorbeRo.Shared.Dialogs.Activation
{
	/// <summary>
	/// The WinForms licence dialog: the kinds of activation on the left (activationType), the page of
	/// the chosen kind in panel, and a button that runs the page's operation. The dialog closes with OK
	/// once a page's operation completed.
	/// </summary>
	public class SelectActivation : Form
	{
		/// <summary>Whether a successful trial or freeware activation opens the thank-you page.</summary>
		public static bool ShowThanksForActivation = true;
		public static TordaFenLogger Logger;
		public static ClientActivation LicenseActivation;
		public static RaLicenseSettings LicenseSettings;
		public static bool IsTrialAvailable = true;

		protected Panel panel;
		protected ActivationType activationType;
		private readonly PictureBox m_banner;
		private readonly Label m_restriction;
		private readonly Button m_btnOk;
		private readonly Button m_btnCancel;
		private ResourceManager m_resourceManager;
		private string m_baseName;

		public SelectActivation()
		{
			panel = new Panel { Name = "panel", Dock = DockStyle.Fill, Padding = new Padding(8) };
			activationType = new ActivationType { Name = "activationType", Dock = DockStyle.Left, Width = 220 };
			foreach (ActivationType.ActivationTypeEnum type in Enum.GetValues(typeof(ActivationType.ActivationTypeEnum)))
				activationType.ActivationTypes.Add(new ActivationTypeVM { Type = type, Text = type.ToString(),
					Enabled = IsTrialAvailable || type == ActivationType.ActivationTypeEnum.License || type == ActivationType.ActivationTypeEnum.Free });
			activationType.SelectedTypeChanged += (s, e) => SetActivationControl(activationType.Selected.Type, true);
			m_banner = new PictureBox { Dock = DockStyle.Top, Height = 60, SizeMode = PictureBoxSizeMode.Zoom };
			m_restriction = new Label { Dock = DockStyle.Bottom, AutoSize = false, Height = 36, Visible = false };
			var report = new LinkLabel { Text = "Report a problem", AutoSize = true };
			report.LinkClicked += (s, e) => ReportIssueLinkClicked?.Invoke(this, EventArgs.Empty);
			m_btnOk = new Button { AutoSize = true };
			m_btnOk.Click += (s, e) => CurrentActivationControl?.DoOperation();
			m_btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 40, FlowDirection = FlowDirection.RightToLeft };
			buttons.Controls.AddRange(new Control[] { m_btnCancel, m_btnOk, report });
			Controls.Add(panel);
			Controls.Add(activationType);
			Controls.Add(m_restriction);
			Controls.Add(buttons);
			Controls.Add(m_banner);
			AcceptButton = m_btnOk;
			CancelButton = m_btnCancel;
			StartPosition = FormStartPosition.CenterScreen;
			Size = new Size(640, 400);
		}

		public event EventHandler ReportIssueLinkClicked;

		/// <summary>The resources (base name in this program) that hold the pages' texts.</summary>
		public string BaseName
		{
			get { return m_baseName; }
			set
			{
				m_baseName = value;
				m_resourceManager = new ResourceManager(value, Assembly.GetExecutingAssembly());
			}
		}

		public Image DialogTopBanner { get { return m_banner.Image; } set { m_banner.Image = value; } }

		/// <summary>Whether the product already holds a licence.</summary>
		public bool IsLicenseAvailable { get; set; }

		/// <summary>What the free version cannot do; shown with the free page.</summary>
		public string ActivationFreeRestriction { get { return m_restriction.Text; } set { m_restriction.Text = value; } }

		public bool AllowTrialActivationCode { get; set; }
		public bool ShowProxySettings { get; set; }
		public bool ShowTrialLicenseLinks { get; set; }

		public ActivationControlBase CurrentActivationControl { get; private set; }

		/// <summary>Shows the page of the kind; select also focuses the page.</summary>
		public void SetActivationControl(ActivationType.ActivationTypeEnum type, bool select)
		{
			var page = CreatePage(type);
			if (page == null) return;
			if (CurrentActivationControl != null)
			{
				panel.Controls.Remove(CurrentActivationControl);
				CurrentActivationControl.Dispose();
			}
			page.ResourceManager = m_resourceManager;
			page.AllowTrialActivationCode = AllowTrialActivationCode;
			page.Dock = DockStyle.Fill;
			page.OperationStarted += (s, e) => m_btnOk.Enabled = m_btnCancel.Enabled = activationType.Enabled = false;
			page.OperationStopped += (s, e) => m_btnOk.Enabled = m_btnCancel.Enabled = activationType.Enabled = true;
			page.OperationCompleted += (s, e) => DialogResult = DialogResult.OK;
			if (page is RegisterFree free)
				free.ButtonNameChanged += (s, e) => m_btnOk.Text = page.GetButtonName();
			panel.Controls.Add(page);
			CurrentActivationControl = page;
			if (activationType.Selected == null || activationType.Selected.Type != type)
				activationType.Select(type);
			m_restriction.Visible = type == ActivationType.ActivationTypeEnum.Free && !string.IsNullOrEmpty(ActivationFreeRestriction);
			m_btnOk.Text = page.GetButtonName();
			if (select)
				page.Selected();
		}

		/// <summary>The trial kinds have no page in this program (RequestTrial is not in the build).</summary>
		private static ActivationControlBase CreatePage(ActivationType.ActivationTypeEnum type)
		{
			switch (type)
			{
				case ActivationType.ActivationTypeEnum.License:
					return new EnterLicense();
				case ActivationType.ActivationTypeEnum.Free:
					return new RegisterFree();
				default:
					return null;
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (CurrentActivationControl == null)
				foreach (var item in activationType.ActivationTypes)
					if (item.Enabled && item.Visibility == System.Windows.Visibility.Visible)
					{
						SetActivationControl(item.Type, true);
						break;
					}
			activationType.RefreshButtons();
		}
	}
}
