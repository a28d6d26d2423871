/*
 * Code-behind for the trial activation view. Whenever the activation code box or the email box
 * becomes visible, keyboard focus moves to that box.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace LorvaTia.Controls.Activation
{
    /// <summary>
    /// Interaction logic for TrialActivationControl.xaml
    /// </summary>

    [Obfuscation]
    public partial class TrialActivationControl : UserControl
    {
        public TrialActivationControl()
        {
            InitializeComponent();
        }

        private void TbxActivationCode_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // NewValue carries the new IsVisible value; focus moves only when the box is shown,
            // not when it is hidden.
            if ((bool)e.NewValue)
            {
                tbxActivationCode.Focus();
            }
        }

        private void TbxEmail_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                tbxEmail.Focus();
            }
        }
    }
}
