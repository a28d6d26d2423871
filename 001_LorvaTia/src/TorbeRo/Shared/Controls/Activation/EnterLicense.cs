/*
 * Shows the commercial activation page, which collects an email and a license key, checks both on
 * the UI thread, then runs the online activation on a thread-pool task. DoOperation checks its
 * inputs in a fixed order: email, then key, then environment data. Only after all three pass does
 * it raise OnOperationStarted. Two continuations on the UI scheduler report the result, and each
 * ends the run with OnOperationStopped. Only a successful activation also raises
 * OnOperationCompleted. The offline link hands the typed key to the offline activation dialog
 * instead.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using log4net;

namespace TorbeRo.Shared.Controls.Activation
{
    [Obfuscation]
    public class EnterLicense : ActivationControlBase
    {
        private IContainer components;

        #region Private Fields

        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel;
        private System.Windows.Forms.Label lblEnterEmail;
        private System.Windows.Forms.Panel panelLicenseKey;
        private System.Windows.Forms.Label lblLicenseKey;
        private System.Windows.Forms.TextBox txtLicenseKey;
        private System.Windows.Forms.LinkLabel lnkOfflineActivation;

        #endregion

        #region Public Properties

        /// <summary>
        /// The key text is trimmed, so a key made only of spaces counts as empty in IsLicenseKeyOK.
        /// </summary>
        protected string LicenseKey
        {
            get
            {
                return txtLicenseKey.Text.Trim();
            }
        }

        /// <summary>
        /// Returns true whatever the fields hold. The email and key are checked only when
        /// DoOperation runs, where a failure shows a message rather than disabling the action.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                return true;
            }
        }

        #endregion

        #region Constructors

        public EnterLicense()
        {
            InitializeComponent();

            txtLicenseKey.TextChanged += textBox_TextChanged;
        }

        #endregion

        #region Public Methods

        public override string GetButtonName()
        {
            return m_resourceManager.GetString("strActivate", CultureInfo.CurrentUICulture);
        }

        public override string GetDialogName()
        {
            return m_resourceManager.GetString("strActivateCommercialVersion", CultureInfo.CurrentUICulture);
        }

        /// <summary>
        /// Focuses the email box while no email is known, and the key box otherwise, so the user
        /// lands on the first field still to fill.
        /// </summary>
        public override void Selected()
        {
            base.Selected();
            if (string.IsNullOrEmpty(Email))
            {
                txtEmail.Focus();
                txtEmail.Select();
            }
            else
            {
                txtLicenseKey.Focus();
                txtLicenseKey.Select();
            }
        }

        /// <summary>
        /// Emptiness is checked before format so that an empty key gets its own message. On either
        /// failure the method logs, warns under the dialog title, and puts focus back in the key
        /// box.
        /// </summary>
        protected bool IsLicenseKeyOK()
        {
            if (string.IsNullOrEmpty(LicenseKey))
            {
                Logger.Error("EnterLicense: LicenseKey is empty");

                MessageBox.Show(this, m_resourceManager.GetString("strLicenseKeyIsNotSpecified", CultureInfo.CurrentUICulture),
                                GetDialogName(), MessageBoxButtons.OK, MessageBoxIcon.Warning);

                txtLicenseKey.Focus();
                return false;
            }

            if (!LicenseKey.ValidateLicenseKey())
            {
                Logger.Error("EnterLicense: License key has invalid format");

                MessageBox.Show(this, m_resourceManager.GetString("strLicenseKeyHasInvalidFormat", CultureInfo.CurrentUICulture),
                                GetDialogName(), MessageBoxButtons.OK, MessageBoxIcon.Warning);

                txtLicenseKey.Focus();
                return false;
            }

            return true;
        }

        public override void DoOperation()
        {
            if (!IsEmailOK())
                return;

            if (!IsLicenseKeyOK())
                return;

            // An empty environment string stops the run before OnOperationStarted, so no
            // started/stopped pair is raised. The error text is formatted with the OS type.
            if (string.IsNullOrEmpty(LicenseActivation.GetEnvironmentData()))
            {
                Logger.Error("Environment check failed");
                MessageBox.Show(this, string.Format(m_resourceManager.GetString("strErrorOnGettingEnvironmentDetails", CultureInfo.CurrentUICulture), LicenseActivation.GetOSType()), GetDialogName(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            OnOperationStarted();
            
            // Taken on the UI thread, then possibly replaced by the product name inside the task.
            // The success continuation reads it only after the task has finished, so it sees that
            // replacement.
            string dialogName = GetDialogName();

            TaskScheduler uiScheduler = TaskScheduler.FromCurrentSynchronizationContext();

            Func<Tuple<bool, string>> func = () =>
            {
                string message;
                bool bSucc = LicenseActivation.ActivateLicense(this.Email, this.LicenseKey, out message);

                // Looks up the product whose version matches the running one. If that product has
                // a non-empty name, the name titles the success message; otherwise the localized
                // dialog title stays.
                IList<ProductInfo> products = LicenseActivation.GetProductInfo();
                ProductInfo currentProduct = products.FirstOrDefault(p => p.GetVersion() == LicenseActivation.GetVersion());

                if (currentProduct != null && !string.IsNullOrEmpty(currentProduct.GetProductName()))
                    dialogName = currentProduct.GetProductName();

                return new Tuple<bool, string>(bSucc, message);
            };

            Task<Tuple<bool, string>> task = Task.Factory.StartNew<Tuple<bool, string>>(func);

            // Runs on the UI thread through uiScheduler when the task did not throw. The server
            // message is shown in both outcomes, titled by the product name on success and by the
            // localized dialog title on failure.
            task.ContinueWith((t) =>
            {
                if (t.Result.Item1)
                {
                    Logger.Notice("License key is activated successfully.");

                    MessageBox.Show(this, t.Result.Item2, dialogName, MessageBoxButtons.OK, MessageBoxIcon.Information);

                    OnOperationStopped();
                    OnOperationCompleted();
                }
                else
                {
                    Logger.ErrorFormat("Error on activating License key: {0}", t.Result.Item2);

                    MessageBox.Show(this, t.Result.Item2, GetDialogName(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    OnOperationStopped();
                }
            }, CancellationToken.None, TaskContinuationOptions.NotOnFaulted, uiScheduler);

            // Runs only if the task threw. The message comes from the first inner exception of the
            // AggregateException when there is one, else from the aggregate itself, and the run
            // ends without OnOperationCompleted.
            task.ContinueWith((t) =>
            {
                string message = m_resourceManager.GetString("strFailedActivateLicense", CultureInfo.CurrentUICulture);
                if (t.Exception != null)
                {
                    message = t.Exception.InnerException == null
                                  ? t.Exception.Message
                                  : t.Exception.InnerException.Message;
                }

                MessageBox.Show(this, message, GetDialogName(), MessageBoxButtons.OK, MessageBoxIcon.Error);

                OnOperationStopped();
            }, CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted, uiScheduler);
        }

        /// <summary>
        /// Passes the key typed so far and the trial code from LicenseSettings, so offline
        /// activation can start from what the user already entered.
        /// </summary>
        private void lnkOfflineActivation_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ShowOfflineActivationDialog(LicenseKey, null, AllowTrialActivationCode, LicenseSettings.TrialActivationCode);
        }

        #endregion

        #region Protected methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the page from resources; panelEmail, panelLinks and txtEmail are inherited and
        /// only receive their resource values here. Each SetChildIndex(…, 0) call moves a control
        /// to the front, so the final z-order from front to back is lnkOfflineActivation,
        /// panelLicenseKey, panelEmail, flowLayoutPanel, panelLinks. That order decides stacking
        /// and, for docked controls, the order in which they take space.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EnterLicense));
            this.flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.lblEnterEmail = new System.Windows.Forms.Label();
            this.panelLicenseKey = new System.Windows.Forms.Panel();
            this.lblLicenseKey = new System.Windows.Forms.Label();
            this.txtLicenseKey = new System.Windows.Forms.TextBox();
            this.lnkOfflineActivation = new System.Windows.Forms.LinkLabel();
            this.panelEmail.SuspendLayout();
            this.flowLayoutPanel.SuspendLayout();
            this.panelLicenseKey.SuspendLayout();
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
            // panelLicenseKey
            // 
            resources.ApplyResources(this.panelLicenseKey, "panelLicenseKey");
            this.panelLicenseKey.Controls.Add(this.lblLicenseKey);
            this.panelLicenseKey.Controls.Add(this.txtLicenseKey);
            this.panelLicenseKey.Name = "panelLicenseKey";
            // 
            // lblLicenseKey
            // 
            resources.ApplyResources(this.lblLicenseKey, "lblLicenseKey");
            this.lblLicenseKey.Name = "lblLicenseKey";
            // 
            // txtLicenseKey
            // 
            resources.ApplyResources(this.txtLicenseKey, "txtLicenseKey");
            this.txtLicenseKey.Name = "txtLicenseKey";
            // 
            // lnkOfflineActivation
            // 
            resources.ApplyResources(this.lnkOfflineActivation, "lnkOfflineActivation");
            this.lnkOfflineActivation.Name = "lnkOfflineActivation";
            this.lnkOfflineActivation.TabStop = true;
            this.lnkOfflineActivation.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkOfflineActivation_LinkClicked);
            // 
            // EnterLicense
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lnkOfflineActivation);
            this.Controls.Add(this.panelLicenseKey);
            this.Controls.Add(this.flowLayoutPanel);
            this.Name = "EnterLicense";
            this.Controls.SetChildIndex(this.panelLinks, 0);
            this.Controls.SetChildIndex(this.flowLayoutPanel, 0);
            this.Controls.SetChildIndex(this.panelEmail, 0);
            this.Controls.SetChildIndex(this.panelLicenseKey, 0);
            this.Controls.SetChildIndex(this.lnkOfflineActivation, 0);
            this.panelEmail.ResumeLayout(false);
            this.panelEmail.PerformLayout();
            this.flowLayoutPanel.ResumeLayout(false);
            this.flowLayoutPanel.PerformLayout();
            this.panelLicenseKey.ResumeLayout(false);
            this.panelLicenseKey.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
