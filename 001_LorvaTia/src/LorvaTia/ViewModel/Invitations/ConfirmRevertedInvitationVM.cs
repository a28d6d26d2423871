/*
 * View model for a confirmation dialog that shows a settable main message and a nested
 * refusal-message view model, with OK and Cancel both visible. Each button closes the owner window
 * and reports its choice through the window's DialogResult: true for OK, false for Cancel.
 */
using System.Reflection;
using System.Windows;
using TorbeRo.Shared.WPF;

namespace LorvaTia.ViewModel.Invitations
{
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public class ConfirmRevertedInvitationVM : DialogWindowVM
    {
        public ConfirmRevertedInvitationVM()
        {
            // Both commands ignore their parameter; they differ only in the result passed to
            // CloseCommand.
            OkButtonCommand = new CustomCommand(parameter =>
                                                   {
                                                       CloseCommand(true);
                                                   });

            CancelButtonCommand = new CustomCommand(parameter =>
                                                       {
                                                           CloseCommand(false);
                                                       });

            // The child view model is created once here and never replaced, so the
            // EnterRefusalMessage getter needs no change notification.
            m_enterRefusalMessage = new EnterRefusalMessageVM();
        }

        private void CloseCommand(bool dialogResult)
        {
            // DialogResult is set before Close so the code that opened the window can read the
            // chosen value once the window closes.
            OwnerWindow.DialogResult = dialogResult;
            OwnerWindow.Close();
        }

        private string m_mainMessage;
        private readonly EnterRefusalMessageVM m_enterRefusalMessage;

        public string MainMessage
        {
            get
            {
                return m_mainMessage;
            }
            set
            {
                m_mainMessage = value;
                OnPropertyChanged("MainMessage");
            }
        }

        public EnterRefusalMessageVM EnterRefusalMessage
        {
            get
            {
                return m_enterRefusalMessage;
            }
        }

        public override Visibility BottomPanelVisibility
        {
            get
            {
                return Visibility.Visible;
            }
        }

        public override Visibility OkButtonVisibility
        {
            get
            {
                return Visibility.Visible;
            }
        }

        public override Visibility CancelButtonVisibility
        {
            get
            {
                return Visibility.Visible;
            }
        }
    }
}
