/*
 * Code-behind for the meeting-ID entry box. Enter runs the view model's OK command, and Ctrl+V,
 * Shift+Insert, focus and mouse-down ask the view model to load a link from the clipboard. Typed
 * text must pass the invitation ID-fragment check, and the box takes focus once loaded.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalroLio.Common;
using LorvaTia.ViewModel.Invitations;

namespace LorvaTia.Controls.Meeting
{
    [global::System.Reflection.Obfuscation]
    public partial class JoinMeetingControl : UserControl
    {
        private readonly EnterInvitationVM m_viewModel;

        public JoinMeetingControl()
        {
            InitializeComponent();
            // The view model is captured once after InitializeComponent, so only a DataContext set
            // in this control's XAML is used. A later DataContext is not seen.
            m_viewModel = DataContext as EnterInvitationVM;
        }

        private void tbxMeeting_KeyDown(object sender, KeyEventArgs e)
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
            // Either paste gesture triggers the clipboard load. The key is not marked handled.
            if ((e.Key == Key.V && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                || e.Key == Key.Insert && (Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
            {
                // paste from clipboard
                m_viewModel.LoadLinkFromClipboard(sender);
            }
        }

        private void tbxMeeting_GotFocus(object sender, RoutedEventArgs e)
        {
            m_viewModel.LoadLinkFromClipboard(sender);
        }

        private void tbxMeeting_MouseDown(object sender, MouseButtonEventArgs e)
        {
            m_viewModel.LoadLinkFromClipboard(sender);
        }

        private void tbxMeetingId_OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Rejected text is swallowed before the TextBox inserts it.
            e.Handled = !(Invitation.IsValidIdFragment(e.Text));
        }

        private void joinMeetingControl_Loaded(object sender, RoutedEventArgs e)
        {
            tbxMeetingId.Focus();
        }

    }
}
