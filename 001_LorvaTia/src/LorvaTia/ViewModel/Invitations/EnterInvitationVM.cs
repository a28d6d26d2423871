using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using GalroLio.Client;
using GalroLio.Common;
using LorvaTia.Controls;
using LorvaTia.Controls.Invitations;
using LorvaTia.ViewModel.Meeting;
using TorbeRo.Shared.WPF;

namespace LorvaTia.ViewModel.Invitations
{
    /// <summary>
    /// Entering an invitation (or a meeting id): OK has the engine resolve it; a resolved one is
    /// confirmed (ConfirmInvitationVM, ConfirmMeetingInvitationVM, or ConfirmRevertedInvitationVM with
    /// a refusal message) and then accepted or refused through the engine. Once the engine starts the
    /// invitation client, the session to the inviting computer is opened from the home panel.
    /// </summary>
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public class EnterInvitationVM : DialogWindowVM
    {
        private string m_invitationText;
        private string m_errorText;
        private string m_pendingId;

        public EnterInvitationVM()
        {
            OkButtonCommand = new CustomCommand(parameter => Resolve());
            CancelButtonCommand = new CustomCommand(parameter => { if (OwnerWindow != null) OwnerWindow.Close(); });
        }

        /// <summary>Session for an invitation, Meeting for a meeting id (set by the view).</summary>
        public InvitationType Type { get; set; }

        public override string Title { get { return Type == InvitationType.Meeting ? "Join a meeting" : "Connect with an invitation"; } }
        public override Visibility BottomPanelVisibility { get { return Visibility.Visible; } }
        public override Visibility OkButtonVisibility { get { return Visibility.Visible; } }
        public override Visibility CancelButtonVisibility { get { return Visibility.Visible; } }

        public string InvitationText
        {
            get { return m_invitationText; }
            set { m_invitationText = value; OnPropertyChanged("InvitationText"); }
        }

        public string ErrorText
        {
            get { return m_errorText; }
            private set { m_errorText = value; OnPropertyChanged("ErrorText"); }
        }

        /// <summary>An empty box takes an invitation link or id found on the clipboard.</summary>
        public void LoadLinkFromClipboard(object sender)
        {
            string text;
            try
            {
                if (!string.IsNullOrEmpty(InvitationText) || !Clipboard.ContainsText())
                    return;
                text = Clipboard.GetText();
            }
            catch (System.Runtime.InteropServices.ExternalException ex)
            {
                // Another program holds the clipboard open.
                LogHelper.LogInfo("EnterInvitationVM.LoadLinkFromClipboard", ex);
                return;
            }
            string id = Invitation.IdFromText(text);
            if (Invitation.IsValidIdFragment(id))
            {
                InvitationText = id;
                var textBox = sender as TextBox;
                if (textBox != null)
                    textBox.CaretIndex = id.Length;
            }
        }

        public void Resolve()
        {
            string id = Invitation.IdFromText(InvitationText);
            if (!Invitation.IsValidIdFragment(id))
            {
                ErrorText = "Enter the invitation's link or id";
                return;
            }
            ErrorText = null;
            m_pendingId = id;
            InvitationClient.Instance.ResolveInvitationResponse += OnResolveInvitationResponse;
            InvitationClient.Instance.ResolveInvitation(id);
        }

        private void OnResolveInvitationResponse(bool result, InvitationDirection direction, InvitationType type, string invitationUri,
            RaSystemInfo systemInfo, DateTime? beginTime, DateTime? finishedTime, SioErrorCode errorCode, string errorParameters)
        {
            if (Invitation.IdFromText(invitationUri) != m_pendingId)
                return;
            InvitationClient.Instance.ResolveInvitationResponse -= OnResolveInvitationResponse;
            if (!result)
            {
                ErrorText = string.Format("The invitation {0} is unknown or has expired", m_pendingId);
                return;
            }
            // The service answers on its channel's thread; the dialogs are the UI thread's.
            WpfInterop.InvokeOnUiThread(() =>
            {
                Window owner = OwnerWindow;
                if (owner != null)
                    owner.Close();
                Confirm(new Invitation { Uri = invitationUri, Type = type, Direction = direction }, systemInfo);
            });
        }

        private void Confirm(Invitation invitation, RaSystemInfo systemInfo)
        {
            if (invitation.Type == InvitationType.Meeting || invitation.Direction == InvitationDirection.In)
            {
                ConfirmInvitationVMBase vm = invitation.Type == InvitationType.Meeting
                    ? (ConfirmInvitationVMBase)new ConfirmMeetingInvitationVM { SystemInfo = systemInfo }
                    : new ConfirmInvitationVM { SystemInfo = systemInfo };
                bool accepted = ShowConfirmation(vm) == true;
                var confirm = vm as ConfirmInvitationVM;
                if (accepted && (confirm == null || confirm.ConnectToRemoteComputer))
                    Accept(invitation);
            }
            else
            {
                var vm = new ConfirmRevertedInvitationVM
                {
                    MainMessage = string.Format("{0} asks to control this computer", systemInfo.ComputerName)
                };
                if (ShowConfirmation(vm) == true)
                    Accept(invitation);
                else
                    InvitationClient.Instance.RefuseInvitation(invitation.Uri, vm.EnterRefusalMessage.Message);
            }
        }

        private static bool? ShowConfirmation(DialogWindowVM vm)
        {
            return new BaseDialog { UserControl = new ConfirmInvitationControl { DataContext = vm } }.ShowDialog();
        }

        /// <summary>The engine starts the invitation client; the viewer side connects to the inviting computer.</summary>
        private void Accept(Invitation invitation)
        {
            if (invitation.Direction == InvitationDirection.In)
                InvitationClient.Instance.StartAsInvitationClient += OnStartAsInvitationClient;
            InvitationClient.Instance.AcceptInvitation(invitation);
        }

        private void OnStartAsInvitationClient(Invitation invitation)
        {
            if (Invitation.IdFromText(invitation.Uri) != m_pendingId)
                return;
            InvitationClient.Instance.StartAsInvitationClient -= OnStartAsInvitationClient;
            WpfInterop.InvokeOnUiThread(() => ConnectionControlVM.Instance.ConnectTo(invitation.ServerId, null));
        }
    }
}
