using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GalroLio.Client;
using GalroLio.Common;
using GalroLio.Server;
using GalroLio.Tests.Service;
using static GalroLio.Tests.Service.SioBackendFixture;
using Xunit;

namespace GalroLio.Tests.Client
{
    /// <summary>
    /// The client's engine stand-ins against the running service, as the client joins them: its
    /// CoreServer and invitations over the control channel (RaServerHost), and a viewer's CoreClient
    /// at the service's partner entry.
    /// </summary>
    [Collection("JaldaNo service")]
    public class ServiceLinkTests
    {
        private const string Password = "open-sesame";
        /// <summary>The client's one CoreServer: it stays subscribed to the one ServiceChannel, as in the program.</summary>
        private static readonly Lazy<CoreServer> Server = new Lazy<CoreServer>(() => new CoreServer());

        /// <summary>The viewer's session as OutgoingConnectionStarter follows it: state changes and the partner's chat lines.</summary>
        private class Viewer : ICoreClientEventsHandler
        {
            public readonly OutgoingConnection Connection = new OutgoingConnection();
            public readonly CoreClient Client = new CoreClient();
            public readonly List<string> Chat = new List<string>();

            public Viewer(string password)
            {
                Connection.ServerIdentity.ServerId = "123456789";
                Connection.Password = password;
                Client.SetConnection(Connection);
                Client.SetEventsHandler(this);
                Client.Connect();
            }

            public void OnConnectionStateChanged() { }
            public void OnChatData(RaChatMessage message) { lock (Chat) Chat.Add(message.Text); }
        }

        private static void RunService(Action<CoreServer> steps)
        {
            SioBackendFixture.WriteServiceConfig(c => c.ServerConfig.SessionPassword = Password);
            try
            {
                using (new RunningService())
                    steps(Server.Value);
            }
            finally
            {
                SioBackendFixture.DeleteServiceConfig();
            }
        }

        [Fact]
        public void PartnerIsConfirmedByTheClientListedAndWrongPasswordIsRefused()
        {
            RunService(server =>
            {
                var asked = new List<IncomingConnection>();
                int changes = 0;
                server.ConfirmIncomingConnection = (IncomingConnection connection, out string refusal) => { asked.Add(connection); refusal = null; return true; };
                server.IncomingConnectionsChanged += (s, e) => Interlocked.Increment(ref changes);
                WaitUntil(() => server.GetServerId() == "123456789");

                var viewer = new Viewer(Password);
                WaitUntil(() => viewer.Connection.State == SioState.Active);
                IncomingConnection partner = Assert.Single(server.GetIncomingConnectionsCopy());
                Assert.Equal(Environment.MachineName, Assert.Single(asked).Name);
                Assert.Equal(partner.ClientId, asked[0].ClientId);
                WaitUntil(() => changes > 0);

                var intruder = new Viewer("guess");
                WaitUntil(() => intruder.Connection.State == SioState.Disconnected);
                Assert.Equal(RaUaErrorCode.ServerPasswordMismatch, intruder.Connection.LoginError);
                Assert.Single(asked);

                // Disconnect from the incoming row reaches the viewer.
                server.DisconnectClientById(partner.ClientId, RaClientDisconnectReasonCode.CoreClientControllingDisconnect);
                WaitUntil(() => viewer.Connection.State == SioState.Disconnected);
                WaitUntil(() => !server.GetIncomingConnectionsCopy().Any());
            });
        }

        [Fact]
        public void ChatLineGoesEachWay()
        {
            RunService(server =>
            {
                var lines = new List<ChatMessage>();
                server.ChatMessageReceived += message => { lock (lines) lines.Add(message); };
                WaitUntil(() => server.GetServerId() != null);
                var viewer = new Viewer(Password);
                WaitUntil(() => viewer.Connection.State == SioState.Active);

                viewer.Client.SendChatText("hello host");
                WaitUntil(() => lines.Count == 1);
                Assert.Equal("hello host", lines[0].Text);

                server.SendChatText(lines[0].ClientId, "hello viewer");
                WaitUntil(() => viewer.Chat.Contains("hello viewer"));
            });
        }

        [Fact]
        public void InvitationIsMadeAndResolvedByTheServiceAndAnAcceptedOneNeedsNoPassword()
        {
            RunService(server =>
            {
                WaitUntil(() => server.GetServerId() != null);
                InvitationClient invitations = InvitationClient.Instance;
                Invitation made = null, started = null;
                bool? resolved = null;
                Action<bool, Invitation, string> generated = (result, invitation, error) => made = invitation;
                Action<bool, InvitationDirection, InvitationType, string, RaSystemInfo, DateTime?, DateTime?, SioErrorCode, string> resolve =
                    (result, direction, type, uri, system, begin, end, error, parameters) => resolved = result && direction == InvitationDirection.RemoteMenuOut;
                Action<Invitation> start = invitation => started = invitation;
                invitations.GenerateInvitationResponse += generated;
                invitations.ResolveInvitationResponse += resolve;
                invitations.StartAsInvitationClient += start;
                try
                {
                    invitations.CreateInvitation(InvitationType.Session, InvitationDirection.RemoteMenuOut, new InvitationSettings { LifetimeMinutes = 5 });
                    WaitUntil(() => made != null);
                    Assert.Contains(invitations.GetInvitations(), i => i.Invitation.Uri == made.Uri);

                    invitations.ResolveInvitation(made.Uri);
                    WaitUntil(() => resolved != null);
                    Assert.True(resolved);

                    // Accepted (here by this same machine), the reversed invitation asks its maker to connect to the acceptor.
                    invitations.AcceptInvitation(made);
                    WaitUntil(() => started != null);
                    Assert.Equal("123456789", started.ServerId);
                    // While the accepted invitation is valid, the login between its two computers needs no password.
                    var invitee = new Viewer(null);
                    WaitUntil(() => invitee.Connection.State == SioState.Active);

                    invitations.DeleteInvitation(made.Uri);
                    resolved = null;
                    invitations.ResolveInvitation(made.Uri);
                    WaitUntil(() => resolved != null);
                    Assert.False(resolved);
                    var stranger = new Viewer(null);
                    WaitUntil(() => stranger.Connection.State == SioState.Disconnected);
                    Assert.Equal(RaUaErrorCode.ServerPasswordMismatch, stranger.Connection.LoginError);
                }
                finally
                {
                    invitations.GenerateInvitationResponse -= generated;
                    invitations.ResolveInvitationResponse -= resolve;
                    invitations.StartAsInvitationClient -= start;
                    // An accepted invitation left behind would let later logins in without the password.
                    if (made != null)
                        invitations.DeleteInvitation(made.Uri);
                }
            });
        }
    }
}
