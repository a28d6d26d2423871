/*
 * Code-behind for the license activation view, exposing SetInitialFocus through IUserControl so a
 * host can put the cursor in the email box once the view is shown.
 */
using System;
using System.Reflection;
using System.Windows.Controls;
using LorvaTia.ViewModel.Activation;

namespace LorvaTia.Controls.Activation
{
    /// <summary>
    /// Interaction logic for LicenseActivationControl.xaml
    /// </summary>

    [Obfuscation]
    public partial class LicenseActivationControl : UserControl, IUserControl
    {
        #region Implementation

        private LicenseActivationControlVM ViewModel => DataContext as LicenseActivationControlVM;

        public LicenseActivationControl()
        {
            InitializeComponent();
        }

        public void SetInitialFocus()
        {
            // Focusing is deferred to ApplicationIdle priority, so it runs after pending layout
            // and rendering work, when the text box can take focus.
            Action operation = () => { tbxEmail.Focus(); };
            Dispatcher.BeginInvoke(operation, System.Windows.Threading.DispatcherPriority.ApplicationIdle);
        }

        #endregion
    }
}
