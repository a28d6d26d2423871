/*
 * Code-behind for a chat window that takes its view model from a hosted user control and passes
 * the window's load and close events to it. Assigning UserControl runs AdjustControl, which reads
 * the control's DataContext and, if it is a DialogWindowVM, stores it in the DialogWindowVM
 * property. On load, the view model's OnLoaded runs before the saved window position is restored,
 * and on closing its Closing runs before the position is saved. Borderless windows can be dragged
 * with the left mouse button.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using LorvaTia.ViewModel;

namespace LorvaTia.Dialogs
{
    /// <summary>
    /// Interaction logic for ChatDialog.xaml
    /// </summary>
    [Obfuscation]
    public partial class ChatDialog : Window, INotifyPropertyChanged
    {
        private const string ClsName = "ChatDialog"; //$NON-NLS-1$

        /// <summary>
        /// Changes run AdjustControl, but XAML and bindings write through SetValue directly, so the
        /// CLR setter's OnPropertyChanged fires only for assignments made in code.
        /// </summary>
        public static readonly DependencyProperty UserControlProperty = DependencyProperty.Register("UserControl", typeof(UserControl), typeof(ChatDialog), new FrameworkPropertyMetadata(AdjustControl)); //$NON-NLS-1$
        public UserControl UserControl
        {
            get { return (UserControl)GetValue(UserControlProperty); }
            set { SetValue(UserControlProperty, value); OnPropertyChanged(nameof(UserControl)); }
        }
        /// <summary>
        /// Adjust's controls
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private static void AdjustControl(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            // Failures are logged as warnings and swallowed, so a property change never throws out
            // of the callback.
            try
            {
                var chatDlg = source as ChatDialog;
                if (chatDlg == null)
                    return;
                if (chatDlg.UserControl == null)
                    return;
                // If the control's DataContext is not a DialogWindowVM, any earlier view model
                // stays in place.
                var dialogWindowVM = chatDlg.UserControl.DataContext as DialogWindowVM;
                if (dialogWindowVM == null)
                    return;
                // This write re-enters AdjustControl through DialogWindowVMProperty, but the
                // second pass reads the same DataContext and WPF skips change callbacks when the
                // value is unchanged, so the recursion stops.
                chatDlg.DialogWindowVM = dialogWindowVM;
            }
            catch (Exception ex)
            {
                LogHelper.LogWarning(string.Format("{0}.{1}", ClsName, "AdjustControl"), ex); //$NON-NLS-1$ //$NON-NLS-2$
            }
        }

        public static readonly DependencyProperty DialogWindowVMProperty = DependencyProperty.Register("DialogWindowVM", typeof(DialogWindowVM), typeof(ChatDialog), new FrameworkPropertyMetadata(AdjustControl)); //$NON-NLS-1$
        public DialogWindowVM DialogWindowVM
        {
            get { return (DialogWindowVM)GetValue(DialogWindowVMProperty); }
            set { SetValue(DialogWindowVMProperty, value); OnPropertyChanged(nameof(DialogWindowVM)); }
        }
        public ChatDialog()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                LogHelper.LogWarning(string.Format("{0}.{1}", ClsName, "Ctor"), ex); //$NON-NLS-1$ //$NON-NLS-2$
            }
        }
        private void ChatDialog_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Without a view model the handler returns early, so no saved position is restored.
            if (DialogWindowVM == null)
                return;
            DialogWindowVM.OnLoaded(sender, e);
            BaseDialogExtension.RestoreWindowLocation(this, DialogWindowVM);
        }
        private void dialogWindow_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only borderless windows are dragged from their body, because other styles keep the
            // system title bar for moving.
            if (this.WindowStyle != WindowStyle.None)
                return;
            if (e.ChangedButton == MouseButton.Left)
                DragMove();
        }

        private void ChatDialog_OnClosing(object sender, CancelEventArgs e)
        {
            if (DialogWindowVM == null)
                return;
            DialogWindowVM.Closing(sender, e);
            BaseDialogExtension.SaveWindowLocation(this, DialogWindowVM);
        }
        #region Property Changed Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copying the delegate first avoids a null call if the last subscriber detaches
            // between the check and the invoke.
            var handler = this.PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
