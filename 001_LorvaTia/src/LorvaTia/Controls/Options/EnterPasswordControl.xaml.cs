/*
 * Code-behind for a password entry control. It focuses the inner password box on load. Whenever
 * the box becomes focusable again, it clears the typed password and refocuses it.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using TorbeRo.Shared.WPF.Controls;

namespace LorvaTia.Controls.Options
{
    [Obfuscation(Feature = Features.Obfuscation + "," + Features.ControlFlowAll + "," + Features.Renaming + ","
                           + Features.RenamingForCecil + ",!ApplyToMembers," + Features.Tamper, Exclude = false, ApplyToMembers = false)]
    public partial class EnterPasswordControl
    {
        public EnterPasswordControl()
        {
            InitializeComponent();
        }

        private void EnterPasswordControl_OnLoaded( object sender, RoutedEventArgs e )
        {
            txtPassword.pswInput.Focus();
        }

        /// <summary>
        /// Ignores senders that are not a PasswordEye, and changes to non-focusable.
        /// </summary>
        private void TxtPassword_OnFocusableChanged( object sender, DependencyPropertyChangedEventArgs e )
        {
            var input = sender as PasswordEye;
            if ( input == null )
            {
                return;
            }

            if ( input.Focusable == false )
            {
                return;
            }

            input.PasswordInput = string.Empty;

            // Focus is queued at ContextIdle, so it runs after pending higher-priority dispatcher
            // work.
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new System.Action(() => PasswordEye.SetFocus(input)));
        }
    }
}
