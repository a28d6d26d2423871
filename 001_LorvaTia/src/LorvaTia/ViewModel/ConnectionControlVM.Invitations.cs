using System;
using System.Collections.ObjectModel;
using System.Linq;
using GalroLio.Client;
using GalroLio.Common;
using LorvaTia.Controls;
using LorvaTia.Controls.Invitations;
using LorvaTia.Controls.Meeting;
using LorvaTia.ViewModel.Invitations;
using LorvaTia.ViewModel.Meeting;
using TorbeRo.Shared.WPF;

namespace LorvaTia.ViewModel
{
	/// <summary>
	/// The home panel's invitations and meetings: generate an invitation (a reverted one with the
	/// parameter "RemoteMenuOut"), connect with one, the inline invitation box (EnterInvitationControl),
	/// and the meetings page (MeetingsControl): start a meeting sharing an application, join one, the
	/// meetings started here and their mini toolbar (mute, volume).
	/// </summary>
	public partial class ConnectionControlVM
	{
		/// <summary>A meeting stays open for a day (the default lifetime of an invitation).</summary>
		private const int MeetingLifetimeMinutes = 24 * 60;

		private CustomCommand m_generateInvitationCommand;
		private CustomCommand m_connectWithInvitationCommand;
		private CustomCommand m_startMeetingCommand;
		private CustomCommand m_joinMeetingCommand;
		private EnterInvitationVM m_enterInvitation;
		private MiniToolBarVM m_meetingMiniToolBar;
		private readonly ObservableCollection<RaInvitationConfigInfo> m_meetings = new ObservableCollection<RaInvitationConfigInfo>();

		public CustomCommand GenerateInvitationCommand
		{
			get { return m_generateInvitationCommand ?? (m_generateInvitationCommand = new CustomCommand(ShowGenerateInvitation)); }
		}

		public CustomCommand ConnectWithInvitationCommand
		{
			get { return m_connectWithInvitationCommand ?? (m_connectWithInvitationCommand = new CustomCommand(parameter =>
				new BaseDialog { UserControl = new ConnectWithInvitationControl(), Owner = OwnerWindow }.ShowDialog())); }
		}

		public CustomCommand StartMeetingCommand
		{
			get { return m_startMeetingCommand ?? (m_startMeetingCommand = new CustomCommand(parameter => StartMeeting())); }
		}

		public CustomCommand JoinMeetingCommand
		{
			get { return m_joinMeetingCommand ?? (m_joinMeetingCommand = new CustomCommand(parameter =>
				new BaseDialog { UserControl = new JoinMeetingControl(), Owner = OwnerWindow }.ShowDialog())); }
		}

		/// <summary>The invitation box of the home panel (EnterInvitationControl).</summary>
		public EnterInvitationVM EnterInvitation
		{
			get { return m_enterInvitation ?? (m_enterInvitation = new EnterInvitationVM()); }
		}

		public ObservableCollection<RaInvitationConfigInfo> Meetings { get { return m_meetings; } }

		public MiniToolBarVM MeetingMiniToolBar
		{
			get { return m_meetingMiniToolBar ?? (m_meetingMiniToolBar = new MiniToolBarVM { ConnectionControlVM = this }); }
		}

		private void ShowGenerateInvitation(object parameter)
		{
			InvitationDirection direction;
			if (parameter == null || !Enum.TryParse(parameter.ToString(), out direction))
				direction = InvitationDirection.In;
			new BaseDialog { UserControl = new GenerateInvitationControl { DataContext = new GenerateInvitationVM(direction) }, Owner = OwnerWindow }.ShowDialog();
		}

		/// <summary>The application to share is chosen first; the engine then makes the meeting's invitation.</summary>
		private void StartMeeting()
		{
			var vm = new StartMeetingControlVM { SelectApplicationControl = new SelectApplicationControl() };
			vm.Init();
			new BaseDialog { UserControl = new StartMeetingControl { DataContext = vm }, Owner = OwnerWindow }.ShowDialog();
			if (vm.DialogResult != true)
				return;
			InvitationClient.Instance.GenerateInvitationResponse += OnMeetingGenerated;
			InvitationClient.Instance.CreateInvitation(InvitationType.Meeting, InvitationDirection.In,
				new InvitationSettings { LifetimeMinutes = MeetingLifetimeMinutes, Application = vm.SelectApplicationControl.SelectedApplication });
		}

		/// <summary>A reverted invitation was accepted (also after its dialog closed): the session goes to the partner that accepted it.</summary>
		private void OnStartAsInvitationClient(Invitation invitation)
		{
			if (invitation.Direction != InvitationDirection.In)
				WpfInterop.InvokeOnUiThread(() => ConnectTo(invitation.ServerId, OwnerWindow));
		}

		private void OnMeetingGenerated(bool result, Invitation invitation, string errorParameters)
		{
			if (invitation == null || invitation.Type != InvitationType.Meeting)
				return;
			InvitationClient.Instance.GenerateInvitationResponse -= OnMeetingGenerated;
			WpfInterop.InvokeOnUiThread(() =>
			{
				m_meetings.Clear();
				foreach (var info in InvitationClient.Instance.GetInvitations().Where(i => i.Type == InvitationType.Meeting))
					m_meetings.Add(info);
			});
		}
	}
}
