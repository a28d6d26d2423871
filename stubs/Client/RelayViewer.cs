// Stands in for the engine's outgoing connection to an unattended machine through the maker's relay
// (socket.io; here stubs/sio-backend). When the relay knows the partner's id, CoreClient.Connect runs the
// viewer's side of the relay login that the partner's service (PageCache) answers: login (with a session
// key wrapped in the partner's public key when the partner requires encryption), system and version,
// session choice and password, 2FA code, join or command line, and the command line's lines and replies.
// What the partner asks goes to the display client (IUnattendedDisplayClient: the session window's
// screens); its answers come back through IUnattendedLoginHandler. No screen, input or sound work.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using GalroLio.Common;
using Newtonsoft.Json.Linq;
using Quobject.SocketIoClientDotNet.Client;
using Messages = Resources2.Messages;

namespace GalroLio.Client
{
    /// <summary>What the unattended partner asks the viewer for (None: nothing, the screens are hidden).</summary>
    public enum UnattendedLoginStep { None, RsaKey, Session, Password, Pin }

    /// <summary>The session window's part of an unattended session: the partner's questions and the command line's replies.</summary>
    public interface IUnattendedDisplayClient
    {
        /// <summary>The partner asks for a step; for Session, the sessions to choose from and the one preselected (-1: none).</summary>
        void OnLoginRequest(UnattendedLoginStep step, IList<string> sessions, int selectedIndex);
        void OnCommandLineResponse(string response);
    }

    /// <summary>The user's answer to the step the partner asked for last.</summary>
    public interface IUnattendedLoginHandler
    {
        /// <summary>The chosen session (index in the list asked with, -1: none) and the text typed: public key, password or code.</summary>
        void SendLoginAnswer(int sessionIndex, string text);
    }

    public partial class CoreClient : IUnattendedLoginHandler
    {
        private RelayViewer m_relay;

        /// <summary>True when the relay knows the partner's id as an unattended machine: the connection then runs through it.</summary>
        private bool ConnectThroughRelay()
        {
            if (!RelayViewer.Knows(m_connection.ServerIdentity.ServerId))
                return false;
            m_relay = new RelayViewer(this);
            m_relay.Start();
            return true;
        }

        /// <summary>Answers the relay's step, or gives the partner's password for the login at its entry.</summary>
        public void SendLoginAnswer(int sessionIndex, string text)
        {
            if (m_relay != null)
                m_relay.Answer(sessionIndex, text);
            else
            {
                m_connection.Password = text;
                LoginToEntry();
            }
        }

        private sealed class RelayViewer
        {
            private readonly CoreClient m_owner;
            private Socket m_socket;
            private UnattendedLoginStep m_step;
            private List<string> m_sessions = new List<string>();
            /// <summary>The session key and the partner's public key, once the partner asked for encryption.</summary>
            private byte[] m_key;
            private string m_publicKey;
            /// <summary>The password typed with the session choice: it answers the partner's password request.</summary>
            private string m_password;
            private readonly StringBuilder m_output = new StringBuilder();

            public RelayViewer(CoreClient owner)
            {
                m_owner = owner;
            }

            private OutgoingConnection Connection => m_owner.m_connection;

            private static string RelayUri()
            {
                RaConnectConfig relay = RaConfig.Instance.AppConfig.RelayConfig;
                return (relay.UseSsl ? "https://" : "http://") + relay.Host + ":" + relay.Port + "/";
            }

            /// <summary>Asks the relay whether a server with this id is registered.</summary>
            public static bool Knows(string serverId)
            {
                try
                {
                    var request = WebRequest.Create(RelayUri() + "relay?" + Messages.Da() + "=" + Uri.EscapeDataString(serverId ?? string.Empty));
                    request.Timeout = 5000;
                    using (request.GetResponse())
                        return true;
                }
                catch (WebException)
                {
                    return false;
                }
            }

            public void Start()
            {
                // The relay learns from the handshake which server this viewer wants and under which name.
                var options = new IO.Options { Reconnection = false, ForceNew = true,
                    Transports = System.Collections.Immutable.ImmutableList.Create(Quobject.EngineIoClientDotNet.Client.Transports.WebSocket.NAME),
                    QueryString = Messages.Da() + "=" + Uri.EscapeDataString(Connection.ServerIdentity.ServerId) + "&" + Messages.cR() + "=" + Connection.ClientId };
                m_socket = IO.Socket(RelayUri(), options);
                // Emits made inside the library's connect callback are held back: run them after it.
                m_socket.On(Socket.EVENT_CONNECT, () => Task.Run(() => Login()));
                m_socket.On(Socket.EVENT_CONNECT_ERROR, error => Fail());
                m_socket.On(Socket.EVENT_DISCONNECT, reason => Fail());
                m_socket.On(Messages.Dd(), data => OnLoginResult(Payload(data, false)));
                m_socket.On(Messages.DL(), data => OnSessionRequest(Payload(data, true)));
                m_socket.On(Messages.Df(), data => OnPasswordRequest());
                m_socket.On(Messages.Dg(), data => Ask(UnattendedLoginStep.Pin));
                m_socket.On(Messages.Di(), data => OnJoinResult(Payload(data, true)));
                m_socket.On(Messages.DR(), data => OnCommandResult(Payload(data, true)));
                m_socket.On(Messages.Ds(), data => OnCommandOutput(Payload(data, true)));
                m_socket.On(Messages.Dm(), data => { MessageReader reader = Payload(data, true); if (!reader.ReadBoolean()) Fail(); });
            }

            public void Close()
            {
                Socket socket = m_socket;
                m_socket = null;
                socket?.Close();
            }

            public void Answer(int sessionIndex, string text)
            {
                UnattendedLoginStep step = m_step;
                m_step = UnattendedLoginStep.None;
                switch (step)
                {
                    case UnattendedLoginStep.RsaKey:
                        m_publicKey = text;
                        m_key = Aes.Create().Key;
                        Login();
                        break;
                    case UnattendedLoginStep.Session:
                        m_password = text;
                        MessageWriter choice = Step();
                        choice.WriteBoolean(true);
                        choice.WriteString(sessionIndex >= 0 && sessionIndex < m_sessions.Count ? m_sessions[sessionIndex] : string.Empty, typeof(int));
                        choice.WriteString(text, typeof(int));
                        Emit(Messages.cl(), choice);
                        break;
                    case UnattendedLoginStep.Password:
                        Emit(Messages.ck(), Step(text, typeof(byte)));
                        break;
                    case UnattendedLoginStep.Pin:
                        Emit(Messages.cL(), Step(text, typeof(byte)));
                        break;
                }
            }

            public void SendCommand(string command) => Emit(Messages.cm(), Step(command, typeof(int)));

            public void SendCancel() => Emit(Messages.cN(), Step());

            private void Login()
            {
                byte[] wrapped = new byte[0];
                if (m_key != null)
                {
                    try
                    {
                        using (var rsa = new RSACryptoServiceProvider())
                        {
                            rsa.ImportCspBlob(Convert.FromBase64String(m_publicKey.Trim()));
                            wrapped = rsa.Encrypt(m_key, true);
                        }
                    }
                    catch (Exception ex) when (ex is FormatException || ex is CryptographicException)
                    {
                        m_key = null;
                        Ask(UnattendedLoginStep.RsaKey);
                        return;
                    }
                }
                // The login itself is never encrypted: it carries the key.
                MessageWriter login = Step();
                login.WriteBytes(wrapped, typeof(int));
                m_socket?.Emit(Messages.cJ(), login.ToArray());
            }

            private void OnLoginResult(MessageReader reader)
            {
                bool accepted = reader.ReadBoolean();
                reader.ReadString(typeof(int));
                var errorCode = (RaUaErrorCode)reader.ReadInt32();
                if (!accepted)
                {
                    if (errorCode == RaUaErrorCode.EncryptionNotRequestedButConfigured)
                    {
                        m_key = null;
                        Ask(UnattendedLoginStep.RsaKey);
                    }
                    else
                        Fail();
                    return;
                }

                var version = new RaVersionInfo { Version = RaConfigStatic.ProductVersion.ToString(), Features = Enum.GetValues(typeof(VersionFeatures)).Cast<VersionFeatures>().ToList() };
                UnattendedCommandLineMode commandLine = Connection.Unattended.CommandLineMode;
                MessageWriter writer = Step();
                if (commandLine.IsSet)
                {
                    writer.WriteInt16((short)commandLine.SysCmdApplication);
                    writer.WriteString(new RaSystemInfo(true).ToString(), typeof(short));
                    writer.WriteString(version.ToString(), typeof(short));
                    writer.WriteString(new MibeLorUserIdentity().ToString(), typeof(short));
                    writer.WriteString(new ProviderInfo().ToString(), typeof(short));
                    writer.WriteBoolean(false);
                    Emit(Messages.cM(), writer);
                }
                else
                {
                    writer.WriteString(new RaSystemInfo(true).ToString(), typeof(short));
                    writer.WriteString(string.Empty, typeof(short));
                    writer.WriteString(version.ToString(), typeof(short));
                    writer.WriteString(new MibeLorUserIdentity().ToString(), typeof(short));
                    Emit(Messages.cK(), writer);
                }
            }

            private void OnSessionRequest(MessageReader reader)
            {
                string sessions = reader.ReadString(typeof(int));
                m_sessions = sessions.Length == 0 ? new List<string>() : sessions.Split(new[] { Messages.DK() }, StringSplitOptions.None).ToList();
                Ask(UnattendedLoginStep.Session, reader.ReadInt32());
            }

            private void OnPasswordRequest()
            {
                string password = m_password;
                m_password = null;
                if (password != null)
                    Emit(Messages.ck(), Step(password, typeof(byte)));
                else
                    Ask(UnattendedLoginStep.Password);
            }

            private void OnJoinResult(MessageReader reader)
            {
                bool joined = reader.ReadBoolean();
                var errorCode = (RaUaErrorCode)reader.ReadInt32();
                if (joined)
                {
                    Connection.Unattended.JoinSessionMode.IsSet = reader.ReadBoolean();
                    Joined();
                }
                else
                    Refused(errorCode);
            }

            private void OnCommandResult(MessageReader reader)
            {
                bool started = reader.ReadBoolean();
                string system = reader.ReadString(typeof(short));
                reader.ReadString(typeof(short));
                var errorCode = (RaUaErrorCode)reader.ReadInt32();
                if (!started)
                {
                    Refused(errorCode);
                    return;
                }
                Connection.ComputerName = RaSystemInfo.FromString(system).ComputerName;
                Joined();
            }

            /// <summary>The partner's shell sends its output in pieces; the last one ends a reply.</summary>
            private void OnCommandOutput(MessageReader reader)
            {
                m_output.Append(reader.ReadString(typeof(int)));
                if (!reader.ReadBoolean())
                    return;
                string response = m_output.ToString();
                m_output.Clear();
                (m_owner.DisplayClient as IUnattendedDisplayClient)?.OnCommandLineResponse(response);
            }

            private void Joined()
            {
                Connection.Unattended.IsSet = true;
                m_owner.SetState(SioState.OutgoingCloudConnected);
            }

            /// <summary>A wrong password or code is asked again; any other refusal ends the connection.</summary>
            private void Refused(RaUaErrorCode errorCode)
            {
                if (errorCode == RaUaErrorCode.ServerPasswordMismatch)
                    Ask(UnattendedLoginStep.Password);
                else if (errorCode == RaUaErrorCode.ADAuthenticationFailed)
                    Ask(UnattendedLoginStep.Pin);
                else
                    Fail();
            }

            /// <summary>The partner refused or left: the connection ends.</summary>
            private void Fail()
            {
                if (m_socket == null)
                    return;
                Ask(UnattendedLoginStep.None);
                Close();
                m_owner.SetState(SioState.Disconnected);
            }

            private void Ask(UnattendedLoginStep step, int selectedIndex = -1)
            {
                m_step = step;
                (m_owner.DisplayClient as IUnattendedDisplayClient)?.OnLoginRequest(step, m_sessions, selectedIndex);
            }

            /// <summary>A step to the partner starts with this viewer's name (and the text, if any).</summary>
            private MessageWriter Step(string text = null, Type prefix = null)
            {
                var writer = new MessageWriter();
                writer.WriteString(Connection.ClientId, typeof(byte));
                if (prefix != null)
                    writer.WriteString(text, prefix);
                return writer;
            }

            /// <summary>After an encrypted login every step is encrypted with the session key.</summary>
            private void Emit(string eventName, MessageWriter step)
            {
                byte[] data = step.ToArray();
                if (m_key != null)
                {
                    using (Aes aes = Aes.Create())
                    using (ICryptoTransform encryptor = aes.CreateEncryptor(m_key, aes.IV))
                        data = aes.IV.Concat(encryptor.TransformFinalBlock(data, 0, data.Length)).ToArray();
                }
                m_socket?.Emit(eventName, data);
            }

            private MessageReader Payload(object data, bool encrypted)
            {
                byte[] payload = (byte[])((JObject)data)[Messages.DD()];
                if (encrypted && m_key != null)
                {
                    using (Aes aes = Aes.Create())
                    using (ICryptoTransform decryptor = aes.CreateDecryptor(m_key, payload.Take(16).ToArray()))
                        payload = decryptor.TransformFinalBlock(payload, 16, payload.Length - 16);
                }
                return new MessageReader(payload);
            }
        }
    }
}
