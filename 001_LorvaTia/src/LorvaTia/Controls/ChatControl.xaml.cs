using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using LorvaTia.ViewModel;

namespace LorvaTia.Controls
{
    /// <summary>The chat of the outgoing sessions (ChatControlVM): the lines so far, who is typing, a line to send.</summary>
    public partial class ChatControl : UserControl
    {
        public ChatControl()
        {
            InitializeComponent();
        }

        private ChatControlVM Vm { get { return (ChatControlVM)DataContext; } }

        private void Send()
        {
            if (txtMessage.Text.Length > 0 && Vm.SendMessage(txtMessage.Text))
                txtMessage.Clear();
        }

        private void btnSend_OnClick(object sender, RoutedEventArgs e)
        {
            Send();
        }

        private void txtMessage_OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                Send();
                e.Handled = true;
            }
        }

        private void txtMessage_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            Vm.OnSelfTypingDetected(txtMessage.Text.Length > 0);
        }

        private void txtChat_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            txtChat.ScrollToEnd();
        }
    }
}
