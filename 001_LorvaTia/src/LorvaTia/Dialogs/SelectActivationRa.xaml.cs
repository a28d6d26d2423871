/*
 * Hides the second and third activation choices of the shared activation dialog, after applying
 * this dialog's layout from its resources.
 */
using System.ComponentModel;
using System.Windows;

namespace LorvaTia.Dialogs {
    [System.Reflection.Obfuscation]
    public class SelectActivationRa : TorbeRo.Shared.Dialogs.Activation.SelectActivation {

        private IContainer components;

        public SelectActivationRa() {
            InitializeComponent();

            // Done after InitializeComponent so the resource-applied layout comes first. Disabling
            // blocks selection, and collapsing removes the space. Indexes 1 and 2 must exist.
            activationType.ActivationTypes[1].Enabled = false;
            activationType.ActivationTypes[2].Enabled = false;
            activationType.ActivationTypes[1].Visibility = Visibility.Collapsed;
            activationType.ActivationTypes[2].Visibility = Visibility.Collapsed;
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout is suspended while resource values are applied, then recalculated once on resume.
        /// </summary>
        private void InitializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SelectActivationRa));
            panel.SuspendLayout();
            this.SuspendLayout();
            resources.ApplyResources(panel, "panel");
            resources.ApplyResources(activationType, "activationType");
            resources.ApplyResources(this, "$this");
            this.Name = "SelectActivationRa";
            panel.ResumeLayout(false);
            panel.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
