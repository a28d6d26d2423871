/*
 * Shows the free registration page, which works in one of two modes: email entry or trial
 * activation code entry. ShowTrialActivationCode and HideTrialActivationCode switch between them
 * by setting m_useTrialActivationCode and the visibility of the two panels. DoOperation validates
 * the field of the current mode and checks environment data. It then sends a Current_Product
 * record to LicenseActivation.RegisterProduct on a thread-pool task and reports back through two
 * continuations on the UI scheduler. ButtonNameChanged lets the host refresh its button caption
 * when AllowDoNotRegister or the page content changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using log4net;

namespace TorbeRo.Shared.Controls.Activation
{
    [Obfuscation]
    public class RegisterFree : ActivationControlBase
    {
        /// <summary>
        /// Backing delegate for ButtonNameChanged. It is written only by the compare-exchange loops
        /// in the event accessors.
        /// </summary>
        private EventHandler m_ButtonNameChanged;
        /// <summary>
        /// Starts as true, so OnChanged raises ButtonNameChanged until a host sets
        /// AllowDoNotRegister to false.
        /// </summary>
        private bool m_allowDoNotRegister = true;
        private IContainer components;
        private System.Windows.Forms.Label lblEnterEmail;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel;
        private System.Windows.Forms.Panel panelTrialActivationCode;
        private System.Windows.Forms.TableLayoutPanel tableLayoutTrialActivationCode;
        private System.Windows.Forms.Label lblTrialActivationCode;
        private System.Windows.Forms.LinkLabel lnkTrialActivationCode;
        private System.Windows.Forms.TextBox txtTrialActivationCode;
        private System.Windows.Forms.LinkLabel lnkOfflineActivation;

        #region Public Properties

        [Localizable(false)]
        public bool ShowNotRegisteredLabel { get; set; }

        /// <summary>
        /// Each accessor reads the current delegate, builds a combined or reduced copy, and swaps
        /// it in only if no other thread replaced the field in the meantime. When it loses that
        /// race it retries, so concurrent subscriptions are not dropped.
        /// </summary>
        public event EventHandler ButtonNameChanged
        {
            add
            {
                EventHandler newHandler;
                EventHandler oldHandler;
                do
                {
                    oldHandler = m_ButtonNameChanged;
                    newHandler = (EventHandler)Delegate.Combine(oldHandler, value);
                } while (Interlocked.CompareExchange(ref m_ButtonNameChanged, newHandler, oldHandler) != oldHandler);
            }

            remove
            {
                EventHandler newHandler;
                EventHandler oldHandler;
                do
                {
                    oldHandler = m_ButtonNameChanged;
                    newHandler = (EventHandler)Delegate.Remove(oldHandler, value);
                } while (Interlocked.CompareExchange(ref m_ButtonNameChanged, newHandler, oldHandler) != oldHandler);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Localizable(false)]
        public bool AllowDoNotRegister
        {
            get
            {
                return m_allowDoNotRegister;
            }
            // Raises ButtonNameChanged directly, then again through OnChanged when the new value
            // is true and m_skipOnChanged is false. For example, setting true notifies subscribers
            // twice, while setting false notifies them once.
            set
            {
                m_allowDoNotRegister = value;
                OnButtonNameChanged();
                OnChanged();
            }
        }

        [Browsable(false)]
        [DefaultValue(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Localizable(false)]
        public override bool AllowTrialActivationCode
        {
            get
            {
                return base.AllowTrialActivationCode;
            }
            // If m_allowTrialActivationCode reads true after the base setter, the page switches to
            // code entry at once. A false value does not switch back to email entry; only the code
            // panel's link does that.
            set
            {
                base.AllowTrialActivationCode = value;
                if (m_allowTrialActivationCode)
                    ShowTrialActivationCode();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Localizable(false)]
        public override string TrialActivationCode
        {
            // Trimmed on read, and null becomes empty on write, so callers never get null back.
            // DoOperation captures this value before it starts its task.
            get
            {
                return txtTrialActivationCode.Text.Trim();
            }
            set
            {
                txtTrialActivationCode.Text = value ?? string.Empty;
            }
        }

        #endregion

        #region Constructors

        public RegisterFree()
        {
            InitializeComponent();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Does nothing unless trial codes are allowed. When they are, it forces code entry even if
        /// the user had switched to email entry with the link.
        /// </summary>
        public override void Selected()
        {
            if (AllowTrialActivationCode)
                ShowTrialActivationCode();
        }

        public override string GetButtonName()
        {
            string buttonTitle = m_resourceManager.GetString("btnStartFreewareText", CultureInfo.CurrentUICulture);
            return buttonTitle;
        }

        public override string GetDialogName()
        {
            return m_resourceManager.GetString("strRegisterProductDialogTitle", CultureInfo.CurrentUICulture);
        }

        public override void DoOperation()
        {
            // The mode decides which single field is validated: in code mode the email is not
            // checked, and in email mode the code is not.
            if (m_useTrialActivationCode)
            {
                if (!IsTrialActivationCodeOK())
                    return;
            }
            else  
            {
               if (!IsEmailOK())
                    return;
            }

            // Stops before OnOperationStarted when no environment data is available, so no
            // started/stopped pair is raised.
            if (string.IsNullOrEmpty(LicenseActivation.GetEnvironmentData()))
            {
                Logger.Error("An error occurred on getting environment details.");
                MessageBox.Show(this, string.Format(m_resourceManager.GetString("strErrorOnGettingEnvironmentDetails", CultureInfo.CurrentUICulture), LicenseActivation.GetOSType()),
                                GetDialogName(), MessageBoxButtons.OK, MessageBoxIcon.Error);

                return;
            }

            OnOperationStarted();

            // Read on the UI thread before the task starts. In email mode an empty code is sent,
            // so whatever is in the code box is ignored.
            string strTrialActivationCode = m_useTrialActivationCode ? TrialActivationCode : string.Empty;

            TaskScheduler uiScheduler = TaskScheduler.FromCurrentSynchronizationContext();

            Func<Tuple<bool, string>> func = () =>
                {
                    // The record carries the email, OS type and code in, and its Result text back
                    // out. That text becomes the failure message shown to the user.
                    Current_Product productRegRecord = new Current_Product();

                    productRegRecord.Email = Email;
                    productRegRecord.OSType = LicenseActivation.GetOSType();
                    productRegRecord.TrialActivationCode = strTrialActivationCode;
                    productRegRecord.UsageEnvironment = true;
                    productRegRecord.ProductManagementServerAccessed = true;

                    bool bSucc = LicenseActivation.RegisterProduct(productRegRecord);

                    return new Tuple<bool, string>(bSucc, productRegRecord.Result);
                };

            Task<Tuple<bool, string>> task = Task.Factory.StartNew<Tuple<bool, string>>(func);

            // On success no message is shown; the page just stops and completes. On a false result
            // the server's Result text is shown as an error.
            task.ContinueWith((t) =>
            {
                if (t.Result.Item1)
                {
                    OnOperationStopped();
                    OnOperationCompleted();
                }
                else
                {
                    MessageBox.Show(this, t.Result.Item2, GetDialogName(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    OnOperationStopped();
                }
            }, CancellationToken.None, TaskContinuationOptions.NotOnFaulted, uiScheduler);

            // Runs only when the task threw. The exception message replaces the default
            // strFailedActivateTrial text but goes only to the log. The user sees a generic
            // localized failure text formatted with the OS type.
            task.ContinueWith((t) =>
            {
                string message = m_resourceManager.GetString("strFailedActivateTrial", CultureInfo.CurrentUICulture);
                if (t.Exception != null)
                {
                    message = t.Exception.InnerException == null
                                  ? t.Exception.Message
                                  : t.Exception.InnerException.Message;
                }

                Logger.ErrorFormat("Error on getting freeware: {0}", message);

                MessageBox.Show(this, string.Format(m_resourceManager.GetString("strFreewareRequestFailed", CultureInfo.CurrentUICulture), LicenseActivation.GetOSType()), GetDialogName(), MessageBoxButtons.OK, MessageBoxIcon.Error);

                OnOperationStopped();
            }, CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted, uiScheduler);
        }
        #endregion
        #region Protected Methods

        protected override void TrialActivationCodeFocus()
        {
            txtTrialActivationCode.Focus();
        }

        /// <summary>
        /// Skips everything, the base handling included, while m_skipOnChanged is set. Otherwise
        /// the base reacts first, and then the host is asked to refresh the button name if
        /// AllowDoNotRegister is true.
        /// </summary>
        protected override void OnChanged()
        {
            if (m_skipOnChanged)
                return;

            base.OnChanged();

            if (AllowDoNotRegister)
                OnButtonNameChanged();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Does nothing when there are no subscribers. The sender is this page and the arguments
        /// are empty.
        /// </summary>
        private void OnButtonNameChanged()
        {
            if (m_ButtonNameChanged == null)
                return;

            m_ButtonNameChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Switches to code mode: it changes the prompt text, sets the flag that DoOperation reads,
        /// and shows the code panel in place of the email panel.
        /// </summary>
        private void ShowTrialActivationCode()
        {
            lblEnterEmail.Text = m_resourceManager.GetString("strEnterCodeStartFreeware", CultureInfo.CurrentUICulture);
            m_useTrialActivationCode = true;
            panelEmail.Visible = false;
            panelTrialActivationCode.Visible = true;
        }

        /// <summary>
        /// Switches back to email mode, the inverse of ShowTrialActivationCode. It is reached only
        /// from the code panel's link.
        /// </summary>
        private void HideTrialActivationCode()
        {
            lblEnterEmail.Text = m_resourceManager.GetString("strEnterEmailClickStartFreeware", CultureInfo.CurrentUICulture);
            m_useTrialActivationCode = false;
            panelEmail.Visible = true;
            panelTrialActivationCode.Visible = false;
        }

        private void lnkActivationCode_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            HideTrialActivationCode();
        }

        /// <summary>
        /// Unlike the commercial page, no license key is passed here; the trial code currently in
        /// the text box is offered instead.
        /// </summary>
        private void lnkOfflineActivation_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ShowOfflineActivationDialog(null, null, AllowTrialActivationCode, TrialActivationCode);
        }
        #endregion

        #region Protected methods

        /// <summary>
        /// Disposes the designer container when one exists, then lets the base release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The code panel's table places the label at column 0 row 0, the text box at column 1 row
        /// 0, and the switch link at column 1 row 1, below the box. The SetChildIndex(…, 0) calls
        /// leave the z-order from front to back as lnkOfflineActivation, panelTrialActivationCode,
        /// panelEmail, flowLayoutPanel, panelLinks.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RegisterFree));
            this.lblEnterEmail = new System.Windows.Forms.Label();
            this.flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.panelTrialActivationCode = new System.Windows.Forms.Panel();
            this.tableLayoutTrialActivationCode = new System.Windows.Forms.TableLayoutPanel();
            this.lblTrialActivationCode = new System.Windows.Forms.Label();
            this.lnkTrialActivationCode = new System.Windows.Forms.LinkLabel();
            this.txtTrialActivationCode = new System.Windows.Forms.TextBox();
            this.lnkOfflineActivation = new System.Windows.Forms.LinkLabel();
            this.panelEmail.SuspendLayout();
            this.flowLayoutPanel.SuspendLayout();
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
            // lblEnterEmail
            // 
            resources.ApplyResources(this.lblEnterEmail, "lblEnterEmail");
            this.lblEnterEmail.Name = "lblEnterEmail";
            // 
            // flowLayoutPanel
            // 
            resources.ApplyResources(this.flowLayoutPanel, "flowLayoutPanel");
            this.flowLayoutPanel.Controls.Add(this.lblEnterEmail);
            this.flowLayoutPanel.Name = "flowLayoutPanel";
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
            this.lnkTrialActivationCode.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkActivationCode_LinkClicked);
            // 
            // txtTrialActivationCode
            // 
            resources.ApplyResources(this.txtTrialActivationCode, "txtTrialActivationCode");
            this.txtTrialActivationCode.Name = "txtTrialActivationCode";
            // 
            // lnkOfflineActivation
            // 
            resources.ApplyResources(this.lnkOfflineActivation, "lnkOfflineActivation");
            this.lnkOfflineActivation.Name = "lnkOfflineActivation";
            this.lnkOfflineActivation.TabStop = true;
            this.lnkOfflineActivation.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkOfflineActivation_LinkClicked);
            // 
            // RegisterFree
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lnkOfflineActivation);
            this.Controls.Add(this.panelTrialActivationCode);
            this.Controls.Add(this.flowLayoutPanel);
            this.Name = "RegisterFree";
            this.Controls.SetChildIndex(this.panelLinks, 0);
            this.Controls.SetChildIndex(this.flowLayoutPanel, 0);
            this.Controls.SetChildIndex(this.panelEmail, 0);
            this.Controls.SetChildIndex(this.panelTrialActivationCode, 0);
            this.Controls.SetChildIndex(this.lnkOfflineActivation, 0);
            this.panelEmail.ResumeLayout(false);
            this.panelEmail.PerformLayout();
            this.flowLayoutPanel.ResumeLayout(false);
            this.flowLayoutPanel.PerformLayout();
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
