/*
 * View model for the dialog that builds an outgoing connection. It lazily creates an
 * OutConnectionControlVM and registers itself as that control's event handler. Connect and
 * ConnectToMeeting record the choice in IsMeeting, set Confirmed and close the dialog. Cancel
 * closes it with Confirmed still false. Confirmed and IsMeeting are read-only to other code and
 * describe how the dialog ended.
 */
using System.Reflection;
using System.Windows;
using TorbeRo.Shared.WPF;

namespace LorvaTia.ViewModel
{
    /// <summary>
    /// Outgoing connection buider window view model
    /// </summary>
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public class NewOutConnectionVM : DialogWindowVM, IOutConnectionEventsHandler
    {
        private OutConnectionControlVM m_outConnectionControlVm;
        private bool m_confirmed;
        private bool m_isMeeting;

        /// <summary>
        /// Returning false stops Connect, leaving the dialog open and unconfirmed.
        /// </summary>
        public delegate bool RemoteServerIdValidator(string remoteServerId, Window ownerWindow);
        /// <summary>
        /// Validate remote server id handler
        /// </summary>
        public RemoteServerIdValidator ValidateRemoteServerId;

        /// <summary>
        /// Owner modal controls window
        /// </summary>
        public Window OwnerModalControlsWindow;

        public NewOutConnectionVM()
        {
            CancelButtonCommand = new CustomCommand(emptyObject => Close());
        }

        /// <summary>
        /// Outgoing connection control ViewModel
        /// </summary>
        public OutConnectionControlVM OutConnectionControlVM
        {
            get
            {
                // Created on first read and then kept; registering the handler here ties the
                // control's events to this dialog.
                if (m_outConnectionControlVm == null)
                {
                    m_outConnectionControlVm = new OutConnectionControlVM();
                    m_outConnectionControlVm.SetEventsHandler(this);
                }

                return m_outConnectionControlVm;
            }
        }

        /// <summary>
        /// User confirmation indicator
        /// </summary>
        public bool Confirmed
        {
            get
            {
                return m_confirmed;
            }
        }

        /// <summary>
        /// To meeting connection indicator
        /// </summary>
        public bool IsMeeting
        {
            get
            {
                return m_isMeeting;
            }
        }

        /// <summary>
        /// Window title
        /// </summary>
        public override string Title
        {
            get
            {
                return Properties.Resources.strConnectToRemoteComputerDialogTitle;
            }
        }

        public override Visibility BottomPanelVisibility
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

        /// <summary>
        /// Connect
        /// </summary>
        public void Connect()
        {
            if (ValidateRemoteServerId != null)
            {
                // Prefers the modal controls window as owner and falls back to the dialog's own
                // window.
                var ownerWnd = OwnerModalControlsWindow ?? OwnerWindow;
                // Reads the field rather than the property, so OutConnectionControlVM must have
                // been read at least once before Connect runs with a validator set.
                if (!ValidateRemoteServerId(m_outConnectionControlVm.RemoteServerId, ownerWnd))
                {
                    return;
                }
            }
            // Set explicitly on each path, so IsMeeting reflects the last way the dialog was
            // confirmed.
            m_isMeeting = false;
            OnConnect();
        }

        /// <summary>
        /// Connect to meeting
        /// </summary>
        /// <param name="meetingId"></param>
        public void ConnectToMeeting(string meetingId)
        {
            m_isMeeting = true;
            OnConnect();
        }

        private void OnConnect()
        {
            m_confirmed = true;
            Close();
        }

        private void Close()
        {
            // Closing the owner window takes priority; OnClosed is raised directly only when there
            // is no window.
            if (OwnerWindow != null)
            {
                OwnerWindow.Close();
            }
            else
            {
                OnClosed();
            }
        }

        public IModalControls GetModalControls()
        {
            if (OwnerModalControlsWindow != null)
            {
                // Returns null when there is no modal controls window or when its DataContext does
                // not implement IModalControls.
                return OwnerModalControlsWindow.DataContext as IModalControls;
            }
            return null;
        }

        /// <summary>
        /// Access the ownerWindow
        /// </summary>
        /// <returns>The owner window</returns>
        public Window GetOwnerWindow()
        {
            return OwnerWindow;
        }
    }
}
