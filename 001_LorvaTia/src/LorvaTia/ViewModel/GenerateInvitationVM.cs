using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using GalroLio.Client;
using GalroLio.Common;
using TorbeRo.Shared.WPF;

namespace LorvaTia.ViewModel
{
    /// <summary>
    /// "Generate invitation" (GenerateInvitationControl): the engine makes an invitation that lives for
    /// the lifetime entered; its link and id are shown to be passed on, the active invitations are
    /// listed (Delete removes them), and a partner's refusal of a reverted invitation is shown.
    /// </summary>
    [Obfuscation]
    public class GenerateInvitationVM : DialogWindowVM
    {
        public class LifetimeUnit
        {
            public string Name { get; set; }
            public int Minutes { get; set; }
            public override string ToString() { return Name; }
        }

        private readonly InvitationDirection m_direction;
        private string m_lifetimeText = "1";
        private LifetimeUnit m_lifetimeUnit;
        private string m_invitationLink;
        private string m_invitationId;
        private string m_refusalMessage;

        public GenerateInvitationVM(InvitationDirection direction)
        {
            m_direction = direction;
            LifetimeUnits = new List<LifetimeUnit>
            {
                new LifetimeUnit { Name = "minutes", Minutes = 1 },
                new LifetimeUnit { Name = "hours", Minutes = 60 },
                new LifetimeUnit { Name = "days", Minutes = 24 * 60 }
            };
            m_lifetimeUnit = LifetimeUnits.Last();
            Invitations = new ObservableCollection<RaInvitationConfigInfo>();
            GenerateCommand = new CustomCommand(parameter => Generate());
            OkButtonCommand = new CustomCommand(parameter => OwnerWindow.Close());

            InvitationClient.Instance.GenerateInvitationResponse += OnGenerateInvitationResponse;
            InvitationClient.Instance.InvitationRefusal += OnInvitationRefusal;
            Closed += (s, e) =>
            {
                InvitationClient.Instance.GenerateInvitationResponse -= OnGenerateInvitationResponse;
                InvitationClient.Instance.InvitationRefusal -= OnInvitationRefusal;
            };
            RefreshInvitations();
        }

        public override string Title { get { return m_direction == InvitationDirection.In ? "Invite a partner to this computer" : "Invite a partner to be controlled"; } }
        public override Visibility BottomPanelVisibility { get { return Visibility.Visible; } }
        public override Visibility OkButtonVisibility { get { return Visibility.Visible; } }

        public CustomCommand GenerateCommand { get; private set; }
        public List<LifetimeUnit> LifetimeUnits { get; private set; }
        public ObservableCollection<RaInvitationConfigInfo> Invitations { get; private set; }

        public string LifetimeText
        {
            get { return m_lifetimeText; }
            set { m_lifetimeText = value; OnPropertyChanged("LifetimeText"); }
        }

        public LifetimeUnit SelectedLifetimeUnit
        {
            get { return m_lifetimeUnit; }
            set { m_lifetimeUnit = value; OnPropertyChanged("SelectedLifetimeUnit"); }
        }

        public string InvitationLink
        {
            get { return m_invitationLink; }
            private set { m_invitationLink = value; OnPropertyChanged("InvitationLink"); }
        }

        public string InvitationId
        {
            get { return m_invitationId; }
            private set { m_invitationId = value; OnPropertyChanged("InvitationId"); }
        }

        public string RefusalMessage
        {
            get { return m_refusalMessage; }
            private set { m_refusalMessage = value; OnPropertyChanged("RefusalMessage"); }
        }

        /// <summary>The lifetime box takes nonzero digits only (the control filters the rest).</summary>
        public void Generate()
        {
            int lifetime;
            if (!int.TryParse(LifetimeText, out lifetime) || lifetime <= 0 || SelectedLifetimeUnit == null)
                return;
            InvitationClient.Instance.CreateInvitation(InvitationType.Session, m_direction,
                new InvitationSettings { LifetimeMinutes = lifetime * SelectedLifetimeUnit.Minutes });
        }

        public void DeleteInvitationInternal(RaInvitationConfigInfo info)
        {
            InvitationClient.Instance.DeleteInvitation(info.Invitation.Uri);
            Invitations.Remove(info);
        }

        private void OnGenerateInvitationResponse(bool result, Invitation invitation, string errorParameters)
        {
            if (!result || invitation.Type != InvitationType.Session)
                return;
            WpfInterop.InvokeOnUiThread(() =>
            {
                InvitationLink = invitation.Uri;
                InvitationId = Invitation.IdFromText(invitation.Uri);
                RefreshInvitations();
            });
        }

        private void OnInvitationRefusal(string message, string invitationUri)
        {
            RefusalMessage = string.Format("{0} was refused: {1}", Invitation.IdFromText(invitationUri), message);
        }

        private void RefreshInvitations()
        {
            Invitations.Clear();
            foreach (var info in InvitationClient.Instance.GetInvitations().Where(i => i.Type == InvitationType.Session))
                Invitations.Add(info);
        }
    }
}
