using System;
using System.Linq;
using System.Windows;
using GalroLio.Server;
using GalroLio.Common;

namespace LorvaTia.ViewModel
{
	public class IncomingConnectionInfoVM : ConnectionInfoVMBase
	{
		private const string ClsName = nameof(IncomingConnectionInfoVM);

		/// <summary>
		/// Gets <see cref="IncomingConnection"/> core instance represented by this <see cref="IncomingConnectionInfoVM"/> instance, if any
		/// <para></para>
		/// Can return null
		/// </summary>
		public IncomingConnection Core
		{
			get
			{
				return m_incomingConnection;
			}
		}

		private readonly IncomingConnection m_incomingConnection;

		/// <summary>
		/// <see cref="CoreServer"/> core instance on which this <see cref="IncomingConnectionInfoVM"/> instance is utilized, if any
		/// <para></para>
		/// Can return null
		/// </summary>
		private readonly CoreServer m_coreServer;

		/// <summary>
		/// Initializes a new instance of the <see cref="IncomingConnectionInfoVM"/> class from test parameters
		/// </summary>
		/// <param name="computerName">Computer name to set into test instance</param>
		public IncomingConnectionInfoVM(string computerName)
		{
			// This constructor leaves the core connection and server null, so Core returns null
			// and the server-backed methods below cannot reach a server.
			this.ComputerName = computerName;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="IncomingConnectionInfoVM"/> class from <see cref="IncomingConnection"/> instance
		/// </summary>
		/// <param name="incomingConnection">An instance of <see cref="IncomingConnection"/> from which the new instance of
		/// <see cref="IncomingConnectionInfoVM"/> class is initialized</param>
		/// <param name="coreServer">An instance of <see cref="CoreServer"/> on which <paramref name="incomingConnection"/> is load</param>
		public IncomingConnectionInfoVM(IncomingConnection incomingConnection, CoreServer coreServer)
			: base(incomingConnection)
		{
			m_incomingConnection = incomingConnection;
			m_coreServer = coreServer;
		}

		protected override void SetBriefInfo()
		{
			string briefInfo = ComputerName;
			// The channel type label is added only when a core connection with channel info
			// exists, e.g. "PC1 [label]"; otherwise the text starts with the computer name alone.
			if (m_incomingConnection != null && m_incomingConnection.ChannelInfo != null)
			{
				var optionsString = LabelFormatter.ChannelTypeText(m_incomingConnection.ChannelInfo.Type, false);
				if (!string.IsNullOrEmpty(optionsString))
				{
					briefInfo = briefInfo + " " + string.Format("[{0}]", optionsString);
				}
			}
			// The recording marker is added after the channel label, so it always comes last in
			// the brief text.
			if (IsSessionRecordingON)
			{
				briefInfo += " " + Properties.Resources.strRecordingON;
			}
			BriefInfo = briefInfo;
		}

		/// <summary>
		/// Set <see cref="IncomingConnection"/>'s clients control enabled state via <see cref="CoreServer"/> property
		/// </summary>
		/// <param name="controlEnabled">Client mouse/keybord control enabled state</param>
		public override void SetClientControlEnabled(bool controlEnabled)
		{
			try
			{
				// The server is called only when this client is present and its state differs from
				// the requested one, because the server call carries only the id, which suggests
				// it toggles rather than sets the state.
				if (m_coreServer.GetIncomingConnectionsCopy().Any(connection => (connection.ClientId == ClientId) && (connection.ControlEnabled != controlEnabled)))
				{
					m_coreServer.SetClientControlEnabledById(ClientId);
				}
			}
			catch (Exception ex)
			{
				// Failures are logged rather than rethrown, so a missing server or a connection
				// that has gone away leaves the UI running.
				LogHelper.LogInfo(string.Format("{0}.SetClientControlEnabled", ClsName), ex);
			}
		}

		/// <summary>
		/// Disconnects connection's client from network
		/// </summary>
		public override void DisconnectClient()
		{
			try
			{
				// Disconnect is requested only for a client still listed on the server; a client
				// already gone is skipped.
				if (m_coreServer.GetIncomingConnectionsCopy().Any(connection => connection.ClientId == ClientId))
				{
					// cut connection with client
					m_coreServer.DisconnectClientById(ClientId, RaClientDisconnectReasonCode.CoreClientControllingDisconnect);
				}
			}
			catch (Exception ex)
			{
				LogHelper.LogInfo(string.Format("{0}.DisconnectClient", ClsName), ex);
			}
		}

		/// <summary>
		/// Sets client audio parameters
		/// </summary>
		/// <param name="audioParameters">New client audio parameters</param>
		protected override void SetClientAudioParameters(RaAudioParameters audioParameters)
		{
			// Unlike the other server calls, this one has no try block, so exceptions, including a
			// null server, reach the caller.
			m_coreServer.SetClientAudioParameters(ClientId, audioParameters);
		}
	}
}
