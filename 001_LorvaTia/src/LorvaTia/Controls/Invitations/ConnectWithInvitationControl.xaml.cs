/*
 * Code-behind for the invitation-ID entry box. Enter runs the view model's OK command. Ctrl+V,
 * Shift+Insert, focus and mouse-down ask the view model to load a link from the clipboard. Typed
 * text is filtered so that only valid ID fragments reach the box.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalroLio.Common;
using LorvaTia.ViewModel.Invitations;

namespace LorvaTia.Controls.Invitations
{
    [global::System.Reflection.Obfuscation]
    public partial class ConnectWithInvitationControl : UserControl
    {
        private readonly EnterInvitationVM m_viewModel;

        public ConnectWithInvitationControl()
        {
            InitializeComponent();
            // The view model is read once, right after InitializeComponent, so only a DataContext
            // set in the control's own XAML is seen. A DataContext set or changed later is never
            // picked up.
            m_viewModel = DataContext as EnterInvitationVM;
        }

        private void tbxInvitationId_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // ok button
                if (m_viewModel != null)
                {
                    m_viewModel.OkButtonCommand.Execute(this);
                }
                return;
            }
            // Either Ctrl+V or Shift+Insert triggers the clipboard load. The event is not marked
            // handled.
            if ((e.Key == Key.V && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                || e.Key == Key.Insert && (Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
            {
                // paste from clipboard
                m_viewModel.LoadLinkFromClipboard(sender);
            }
        }

        private void tbxInvitationId_GotFocus(object sender, RoutedEventArgs e)
        {
            m_viewModel.LoadLinkFromClipboard(sender);
        }

        private void tbxInvitationId_MouseDown(object sender, MouseButtonEventArgs e)
        {
            m_viewModel.LoadLinkFromClipboard(sender);
        }

        private void tbxInvitationId_OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Setting Handled stops the TextBox from inserting text that is not a valid ID
            // fragment.
            e.Handled = !(Invitation.IsValidIdFragment(e.Text));
        }

        private void ConnectWithInvitationControl_OnLoaded(object sender, RoutedEventArgs e)
        {
            tbxInvitationId.Focus();
        }
    }
}
