/*
 * Provides a Windows Forms activation page that requests a trial license, either by email with an
 * optional product edition or by a trial activation code. Assigning AvailableEditions decides
 * whether the edition picker appears and binds the combo box to the matching entries of
 * LicenseActivation.ProductEditions. AllowTrialActivationCode and the code link switch between the
 * email panel and the code panel through m_useTrialActivationCode, a field shared with the base
 * class. DoOperation validates whichever input is active and checks environment details. It then
 * runs the activation request on a worker task and reports the outcome on the UI thread through
 * OnOperationStopped and OnOperationCompleted.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Threading.Tasks;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using System.Linq;

using GalroLio.Common.Configuration;
using TorbeRo.Shared.Common;
using TorbeRo.Shared.Dialogs.Activation;


namespace TorbeRo.Shared.Controls.Activation
{
    [global::System.Reflection.Obfuscation]
    public class RequestTrial : ActivationControlBase
    {
        private const string ProductEditionsUrl = "http://www.vendor.example/backup-editions.aspx";

        /// <summary>
        /// Stays null until AvailableEditions receives a non-empty list, and the ProductEdition
        /// setter ignores assignments while it is null.
        /// </summary>
        private List<ComboBoxEditionItem> m_editionsDataSource = null;
        /// <summary>
        /// Set to true once an edition list has been bound. DoOperation then sends the selected
        /// edition, and HideTrialActivationCode picks the edition-aware prompt.
        /// </summary>
        private bool m_useEdition = false;
        private bool m_isSwitchTrialMode = false;

        /// <summary>
        /// Static and read only in the constructor, so a change affects only controls created
        /// afterwards.
        /// </summary>
        public static bool IsVisibleEditionsLink = true;

        #region *** Public's properties ***

        /// <summary>
        /// Code for Trial payment - for Trial with payment
        /// </summary>
        [Localizable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override string TrialActivationCode
        {
            // Trimmed on read, so " ABC " comes back as "ABC". Assigning null leaves an empty text
            // box.
            get => txtTrialActivationCode.Text.Trim();

            set => txtTrialActivationCode.Text = value ?? string.Empty;
        }

        /// <summary>
        /// Product edition
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Localizable(false)]
        public override ProductEdition ProductEdition
        {
            // With no data source bound, SelectedValue is null and so is this result, which
            // DoOperation turns into an empty edition string.
            get => (ProductEdition) cmbEditions.SelectedValue;

            set
            {
                if (m_editionsDataSource != null)
                {
                    // Find matches through the Match predicate of a probe item built from value.
                    // When nothing matches, SelectedItem becomes null and the check below falls
                    // back to the first entry.
                    cmbEditions.SelectedItem =
                        m_editionsDataSource.Find(new ComboBoxEditionItem(value).Match);
                    if (cmbEditions.SelectedIndex < 0)
                    {
                        cmbEditions.SelectedIndex = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Used for displaing Switch button and dialog names
        /// </summary>
        // hide it from editor
        [Localizable(false)]
        [DefaultValue(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool SwitchTrialEditionMode
        {
            get => m_isSwitchTrialMode;

            set => m_isSwitchTrialMode = value;
        }

        /// <summary>
        /// Show only code "Trial with payment"
        /// </summary>
        [Localizable(false)]
        [Browsable(false)]
        [DefaultValue(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool AllowTrialActivationCode
        {
            get => base.AllowTrialActivationCode;
            set
            {
                base.AllowTrialActivationCode = value;
                // Only the switch into code mode happens here. Assigning false leaves the panels
                // unchanged, and only HideTrialActivationCode restores the email panel.
                if (m_allowTrialActivationCode)
                {
                    ShowTrialActivationCode();
                }
            }
        }


        /// <summary>
        /// Is entered parameters are correct for doing a operation
        /// </summary>
        public override bool IsValid => true;

        /// <summary>
        /// Available editions
        /// </summary>
        public override List<string> AvailableEditions
        {
            set
            {

                base.AvailableEditions = value;

                // A null or empty list hides the picker, clears m_useEdition and asks for the
                // email alone.
                if (value == null || value.Count < 1)
                {
                    tableLayoutPanel.Visible = false;
                    m_useEdition = false;

                    lblEnterEmail.Text = m_resourceManager.GetString(
                        "strEnterEmailClickStartTrial",
                        CultureInfo.CurrentUICulture
                    );
                    return;
                }

                // Keeps known editions whose Edition string appears in value, in ProductEditions
                // order. Names in value with no known edition are dropped, and if none match, the
                // picker is still shown with an empty list.
                m_editionsDataSource = LicenseActivation
                           .ProductEditions
                           .Where(a => value.Contains(a.Edition))
                           .Select(s => new ComboBoxEditionItem(s)).ToList();

                // DisplayMember and ValueMember are set before DataSource so the binding uses them
                // at once. ValueMember makes SelectedValue yield the item's ProductEdition, which
                // the ProductEdition getter casts.
                cmbEditions.DisplayMember = "DisplayName";
                cmbEditions.ValueMember = "ProductEdition";
                cmbEditions.DataSource = m_editionsDataSource;
                cmbEditions_SelectedIndexChanged(this, EventArgs.Empty);

                lblEnterEmail.Text = m_resourceManager.GetString(
                    "strEnterEmailSpecifyEdition",
                    CultureInfo.CurrentUICulture
                );
                tableLayoutPanel.Visible = true;
                m_useEdition = true;
            }
        }
        #endregion

        #region *** Constructors ***
        /// <summary>
        /// Contructor
        /// </summary>
        public RequestTrial()
        {
            InitializeComponent();
            lnkEditions.Visible = IsVisibleEditionsLink;
        }
        #endregion

        #region *** Public methods ***

        /// <summary>
        /// Set initial focus on controll depended from AllowTrialActivationCode
        /// </summary>
        public override void Selected()
        {
            if (AllowTrialActivationCode)
            {
                ShowTrialActivationCode();
            }
        }

        /// <summary>
        /// Get buuton name depended from SwitchTrialEditionMode value
        /// </summary>
        /// <returns></returns>
        public override string GetButtonName()
        {
            return m_resourceManager.GetString(
                    SwitchTrialEditionMode ? "strSwitchEdition" : "strStartTrial",
                    CultureInfo.CurrentUICulture
                );
        }

        /// <summary>
        /// Get dilog name depented from SwitchTrialEditionMode value
        /// </summary>
        /// <returns></returns>
        public override string GetDialogName()
        {
            return m_resourceManager.GetString(
                    SwitchTrialEditionMode ? "strSwitchTrialEdition" : "strRequestTrial",
                    CultureInfo.CurrentUICulture
                );
        }

        /// <summary>
        /// Start doing some operation
        /// </summary>
        public override void DoOperation()
        {
            // Validates only the visible input: the code in code mode, otherwise the email. A
            // failed check returns before any operation event is raised.
            if (m_useTrialActivationCode)
            {
                if (!IsTrialActivationCodeOK())
                {
                    return;
                }
            }
            else
            {
                if (!IsEmailOK())
                {
                    return;
                }
            }
            // An empty environment string stops the request before OnOperationStarted, so no
            // started/stopped pair is raised for it.
            if (string.IsNullOrEmpty(LicenseActivation.GetEnvironmentDetails()))
            {
                // can't get environment details
                Logger.Error("An error occurred on getting environment details.");

                MessageBox.Show(this,
                    string.Format(m_resourceManager.GetString(
                        "strErrorOnGettingEnvironmentDetails",
                        CultureInfo.CurrentUICulture
                    ), LicenseActivation.ProductName),
                    GetDialogName(),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error
                );
                return;
            }

            OnOperationStarted();

            // Reads the combo box and text box values here, on the UI thread, before the worker
            // starts.
            string edition = ProductEdition == null ? string.Empty : ProductEdition.Edition;
            string trialCode = m_useTrialActivationCode ? TrialActivationCode : string.Empty;

            // Captured on the UI thread so both continuations run there and can show message boxes
            // and raise the operation events.
            TaskScheduler scheduler = TaskScheduler.FromCurrentSynchronizationContext();

            Task<Tuple<bool, string>> requestTask = Task.Factory.StartNew(() =>
                {
                    // Gives the worker thread the current UI language, so resource lookups during
                    // the activation call use it. The two listed Chinese values are replaced by
                    // their _2 alternatives before the CultureInfo is built.
                    if (!string.IsNullOrEmpty(CurrentLanguage))
                    {
                        string langCode = CurrentLanguage;
                        if (langCode == BackupExecProductLanguage.ZH_TW_Value) langCode = BackupExecProductLanguage.ZH_TW_Value_2;
                        if (langCode == BackupExecProductLanguage.ZH_CN_Value) langCode = BackupExecProductLanguage.ZH_CN_Value_2;
                        Thread.CurrentThread.CurrentUICulture = new CultureInfo(langCode);
                    }

                    bool isOk;
                    string message;
                    DateTime? expiration;
                    // Picks the overload that carries the edition only when an edition list was
                    // bound. Both overloads receive the trial code, which is empty outside code
                    // mode.
                    if (m_useEdition)
                    {
                        isOk = LicenseActivation.ActivateSelectedEdition
                            (Email, edition, string.Empty, SelectActivation.ShowThanksForActivation, out message, out expiration, trialCode);
                    }
                    else
                    {
                        isOk = LicenseActivation.ActivateSelectedEdition(Email, string.Empty,
                            SelectActivation.ShowThanksForActivation, out message, out expiration, trialCode);
                    }

                    // Discards the expiration; only the success flag and the message reach the UI
                    // thread.
                    return new Tuple<bool, string>(isOk, message);
                }
            );

            // NotOnFaulted makes this continuation run when the worker returned normally. Success
            // raises Stopped and then Completed, while a false result shows the returned message
            // and raises only Stopped.
            requestTask.ContinueWith((Task<Tuple<bool, string>> t) =>
                {
                    if (t.Result.Item1)
                    {
                        OnOperationStopped();
                        OnOperationCompleted();
                    }
                    else
                    {
                        MessageBox.Show(this, t.Result.Item2, GetDialogName(), MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                        OnOperationStopped();
                    }
                }
                , CancellationToken.None, TaskContinuationOptions.NotOnFaulted, scheduler
            );

            // OnlyOnFaulted makes this continuation run when the worker threw. The exception text
            // is only logged; the user sees the generic strTrialRequestFailed text with the
            // product name. Both continuations end with OnOperationStopped, pairing with the
            // earlier OnOperationStarted.
            requestTask.ContinueWith((Task<Tuple<bool, string>> t) =>
                    {
                        string errorMessage = m_resourceManager.GetString(
                            "strFailedActivateTrial",
                            CultureInfo.CurrentUICulture
                        );
                        if (t.Exception != null)
                        {
                            // Prefers the inner exception because the task wraps what the worker
                            // threw in an AggregateException.
                            errorMessage = t.Exception.InnerException == null
                                ? t.Exception.Message
                                : t.Exception.InnerException.Message;
                        }
                        Logger.ErrorFormat(
                            "Error on getting trial license: {0}",
                            errorMessage
                        );

                        MessageBox.Show(this,
                            string.Format(m_resourceManager.GetString(
                                "strTrialRequestFailed",
                                CultureInfo.CurrentUICulture
                            ), LicenseActivation.ProductName),
                            GetDialogName(),
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error
                        );
                        OnOperationStopped();
                    },
                    CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted, scheduler
                );
        }

        protected override void TrialActivationCodeFocus()
        {
            txtTrialActivationCode.Focus();
        }
        #endregion

        #region *** Event handlers ***

        #region *** Show and hide controls depented from SwitchTrialEditionMode value ***
        /// <summary>
        /// Show control for TrialActivationCode
        /// </summary>
        private void ShowTrialActivationCode()
        {
            // entre com o código para iniciar o trial
            lblEnterEmail.Text = m_resourceManager.GetString(
                "strEnterCodeStartTrial",
                CultureInfo.CurrentUICulture
            );

            // DoOperation reads this flag to choose code or email validation and to decide whether
            // the code is sent.
            m_useTrialActivationCode = true;
            panelEmail.Visible = false;
            panelTrialActivationCode.Visible = true;
        }
        /// <summary>
        /// Hide TrialActivationCode to show all
        /// </summary>
        private void HideTrialActivationCode()
        {
            // entre com o email para iniciar trial
            lblEnterEmail.Text = m_resourceManager.GetString(
                    m_useEdition ? "strEnterEmailSpecifyEdition" : "strEnterEmailClickStartTrial",
                    CultureInfo.CurrentUICulture
                );

            // Clearing the flag makes DoOperation validate the email and send an empty trial code,
            // even if the code box still holds text.
            m_useTrialActivationCode = false;
            panelEmail.Visible = true;
            panelTrialActivationCode.Visible = false;
        }
        #endregion

        private void cmbEditions_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Show offline activation dialog
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lnkOfflineActivation_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Hands the current edition, mode flag and code to the offline dialog so it starts
            // from the same choices.
            ShowOfflineActivationDialog(
                null, ProductEdition, AllowTrialActivationCode, TrialActivationCode
            );
        }
        private void lnkEditions_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Process.Start runs on a pool thread so opening the page does not block the UI. Any
            // exception is caught and only logged.
            Task.Run(() =>
            {
                try
                {
                    Process.Start(ProductEditionsUrl);
                }
                catch
                {
                    Logger.ErrorFormat(
                        "Failed to open url '{0}'.",
                        ProductEditionsUrl
                    );
                }
            });
        }
        private void lnkActivationCode_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            HideTrialActivationCode();
        }
        #endregion

        #region *** Component Designer generated code ***

        private IContainer components = null;
        private FlowLayoutPanel flowLayoutPanel;
        private Label lblEnterEmail;
        private LinkLabel lnkOfflineActivation;
        private Panel panelEdition;
        private Label lblProductEdition;
        private TableLayoutPanel tableLayoutPanel;
        private ComboBox cmbEditions;
        private LinkLabel lnkEditions;
        private Panel panelTrialActivationCode;
        private TableLayoutPanel tableLayoutTrialActivationCode;
        private Label lblTrialActivationCode;
        private LinkLabel lnkTrialActivationCode;
        private TextBox txtTrialActivationCode;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// panelEmail, panelLinks, txtEmail and lblEmail are inherited from the base control and
        /// only get their resources here. Each SetChildIndex call moves its control to the front,
        /// so the later calls end nearer the top of the z-order.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(RequestTrial));
            this.flowLayoutPanel = new FlowLayoutPanel();
            this.lblEnterEmail = new Label();
            this.lnkOfflineActivation = new LinkLabel();
            this.panelEdition = new Panel();
            this.tableLayoutPanel = new TableLayoutPanel();
            this.lblProductEdition = new Label();
            this.cmbEditions = new ComboBox();
            this.lnkEditions = new LinkLabel();
            this.panelTrialActivationCode = new Panel();
            this.tableLayoutTrialActivationCode = new TableLayoutPanel();
            this.lblTrialActivationCode = new Label();
            this.lnkTrialActivationCode = new LinkLabel();
            this.txtTrialActivationCode = new TextBox();
            this.panelEmail.SuspendLayout();
            this.flowLayoutPanel.SuspendLayout();
            this.panelEdition.SuspendLayout();
            this.tableLayoutPanel.SuspendLayout();
            this.panelTrialActivationCode.SuspendLayout();
            this.tableLayoutTrialActivationCode.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelEmail
            // 
            resources.ApplyResources(this.panelEmail, "panelEmail");
            // 
            // panelLinks
            // 
            resources.ApplyResources(this.panelLinks, "panelLinks");
            // 
            // txtEmail
            // 
            resources.ApplyResources(this.txtEmail, "txtEmail");
            // 
            // lblEmail
            // 
            resources.ApplyResources(this.lblEmail, "lblEmail");
            // 
            // flowLayoutPanel
            // 
            resources.ApplyResources(this.flowLayoutPanel, "flowLayoutPanel");
            this.flowLayoutPanel.Controls.Add(this.lblEnterEmail);
            this.flowLayoutPanel.Name = "flowLayoutPanel";
            // 
            // lblEnterEmail
            // 
            resources.ApplyResources(this.lblEnterEmail, "lblEnterEmail");
            this.lblEnterEmail.Name = "lblEnterEmail";
            // 
            // lnkOfflineActivation
            // 
            resources.ApplyResources(this.lnkOfflineActivation, "lnkOfflineActivation");
            this.lnkOfflineActivation.Name = "lnkOfflineActivation";
            this.lnkOfflineActivation.TabStop = true;
            this.lnkOfflineActivation.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkOfflineActivation_LinkClicked);
            // 
            // panelEdition
            // 
            resources.ApplyResources(this.panelEdition, "panelEdition");
            this.panelEdition.Controls.Add(this.tableLayoutPanel);
            this.panelEdition.Name = "panelEdition";
            // 
            // tableLayoutPanel
            // 
            resources.ApplyResources(this.tableLayoutPanel, "tableLayoutPanel");
            this.tableLayoutPanel.Controls.Add(this.lblProductEdition, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.cmbEditions, 1, 0);
            this.tableLayoutPanel.Controls.Add(this.lnkEditions, 1, 1);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            // 
            // lblProductEdition
            // 
            resources.ApplyResources(this.lblProductEdition, "lblProductEdition");
            this.lblProductEdition.Name = "lblProductEdition";
            // 
            // cmbEditions
            // 
            resources.ApplyResources(this.cmbEditions, "cmbEditions");
            this.cmbEditions.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbEditions.FormattingEnabled = true;
            this.cmbEditions.Name = "cmbEditions";
            this.cmbEditions.SelectedIndexChanged += new EventHandler(this.cmbEditions_SelectedIndexChanged);
            // 
            // lnkEditions
            // 
            resources.ApplyResources(this.lnkEditions, "lnkEditions");
            this.lnkEditions.Name = "lnkEditions";
            this.lnkEditions.TabStop = true;
            this.lnkEditions.UseCompatibleTextRendering = true;
            this.lnkEditions.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkEditions_LinkClicked);
            // 
            // panelTrialActivationCode
            // 
            resources.ApplyResources(this.panelTrialActivationCode, "panelTrialActivationCode");
            this.panelTrialActivationCode.Controls.Add(this.tableLayoutTrialActivationCode);
            this.panelTrialActivationCode.Name = "panelTrialActivationCode";
            // 
            // tableLayoutTrialActivationCode
            // 
            resources.ApplyResources(this.tableLayoutTrialActivationCode, "tableLayoutTrialActivationCode");
            this.tableLayoutTrialActivationCode.Controls.Add(this.lblTrialActivationCode, 0, 0);
            this.tableLayoutTrialActivationCode.Controls.Add(this.lnkTrialActivationCode, 1, 1);
            this.tableLayoutTrialActivationCode.Controls.Add(this.txtTrialActivationCode, 1, 0);
            this.tableLayoutTrialActivationCode.Name = "tableLayoutTrialActivationCode";
            // 
            // lblTrialActivationCode
            // 
            resources.ApplyResources(this.lblTrialActivationCode, "lblTrialActivationCode");
            this.lblTrialActivationCode.Name = "lblTrialActivationCode";
            // 
            // lnkTrialActivationCode
            // 
            resources.ApplyResources(this.lnkTrialActivationCode, "lnkTrialActivationCode");
            this.lnkTrialActivationCode.Name = "lnkTrialActivationCode";
            this.lnkTrialActivationCode.TabStop = true;
            this.lnkTrialActivationCode.UseCompatibleTextRendering = true;
            this.lnkTrialActivationCode.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkActivationCode_LinkClicked);
            // 
            // txtTrialActivationCode
            // 
            resources.ApplyResources(this.txtTrialActivationCode, "txtTrialActivationCode");
            this.txtTrialActivationCode.Name = "txtTrialActivationCode";
            // 
            // RequestTrial
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panelEdition);
            this.Controls.Add(this.panelTrialActivationCode);
            this.Controls.Add(this.lnkOfflineActivation);
            this.Controls.Add(this.flowLayoutPanel);
            this.Name = "RequestTrial";
            this.Controls.SetChildIndex(this.flowLayoutPanel, 0);
            this.Controls.SetChildIndex(this.panelLinks, 0);
            this.Controls.SetChildIndex(this.panelEmail, 0);
            this.Controls.SetChildIndex(this.lnkOfflineActivation, 0);
            this.Controls.SetChildIndex(this.panelTrialActivationCode, 0);
            this.Controls.SetChildIndex(this.panelEdition, 0);
            this.panelEmail.ResumeLayout(false);
            this.panelEmail.PerformLayout();
            this.flowLayoutPanel.ResumeLayout(false);
            this.flowLayoutPanel.PerformLayout();
            this.panelEdition.ResumeLayout(false);
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this.panelTrialActivationCode.ResumeLayout(false);
            this.panelTrialActivationCode.PerformLayout();
            this.tableLayoutTrialActivationCode.ResumeLayout(false);
            this.tableLayoutTrialActivationCode.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
