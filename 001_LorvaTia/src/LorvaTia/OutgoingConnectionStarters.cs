/*
 * Holds the live outgoing sessions, keyed by each starter's id under one lock, and fans commands
 * out to them. StartNew builds, registers, subscribes to and starts a starter on its own thread. A
 * starter's termination removes it and raises the list-changed and display-terminated
 * notifications. Clipboard, chat and typing messages go only to sessions whose connection is
 * Active, and chat and typing go only to sessions with a matching server id. Matching starters are
 * copied under the lock and called outside it, so a call that leads to OnTerminate never runs
 * while the lock is held.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GalroLio.Client;
using GalroLio.Common;

namespace LorvaTia
{
	public class OutgoingConnectionStarters
	{
		private const string ClsName = "OutgoingConnectionStarters";

		private readonly Dictionary<Guid, OutgoingConnectionStarter> m_starters = new Dictionary<Guid, OutgoingConnectionStarter>();
		private readonly object m_lock = new object();

		/// <summary>
		/// These are public delegate fields, not events, so the owner assigns them directly. Each
		/// field is read when it fires, and a null field is skipped.
		/// </summary>
		public EventHandler OnConnectionsListChanged;
		public ChatDataEventHandler OnChatData;
		public ShowChatRequestEventHandler OnShowChatRequest;
		public EventHandler OnConnectionsDisplayTerminated;

		public void StartNew(OutgoingConnection outgoingConnection)
		{
			// Each connection gets its own thread, so StartNew returns at once and any failure is
			// only logged.
			var thread = new Thread(() =>
			{
				try
				{
					var starter = new OutgoingConnectionStarter(outgoingConnection);
					// The starter is registered before Start, so a termination reported during or
					// soon after Start finds its id to remove.
					lock (m_lock)
						m_starters.Add(starter.Id, starter);

					starter.StateChangedEventHandler += OnStateChanged;
					starter.TerminateEventHandler += OnTerminate;
					// The owner's fields are read when an event comes, so handlers set later still get it.
					starter.ChatDataEventHandler += (sender, e) => { if (OnChatData != null) OnChatData(sender, e); };
					starter.ShowChatRequestEventHandler += (sender, e) => { if (OnShowChatRequest != null) OnShowChatRequest(sender, e); };

					starter.Start();
				}
				catch (Exception ex)
				{
					Logger.Error($"{ClsName}.{nameof(StartNew)}", ex);
				}
			});
			thread.Start();
		}

		private void OnStateChanged(object sender, EventArgs e)
		{
			if(OnConnectionsListChanged != null)
				OnConnectionsListChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Removing an id that is already gone does nothing, so a repeated termination only repeats
		/// the notifications.
		/// </summary>
		private void OnTerminate(object sender, OutgoingConnectionTerminateEventArgs e)
		{
			lock (m_lock)
				m_starters.Remove(e.Id);
			if(OnConnectionsListChanged != null)
				OnConnectionsListChanged(this, EventArgs.Empty);

			if(OnConnectionsDisplayTerminated != null)
				OnConnectionsDisplayTerminated(this, EventArgs.Empty);
		}

		public void StopAll()
		{
			// The loop ends once the dictionary is empty. It relies on each Terminate leading to
			// OnTerminate, which removes that entry before the next pass.
			while (true)
			{
				OutgoingConnectionStarter item;
				lock (m_lock)
				{
					if (m_starters.Count == 0)
						break;
					item = m_starters.Values.First();
				}
				item.Terminate();
			}
		}

		public void ActivateWindow(string clientId)
		{
			try
			{
				OutgoingConnectionStarter item;
				lock (m_lock)
					item = m_starters.Values.FirstOrDefault(starterItem => starterItem.GetOutgoingConnection().ClientId == clientId);
				if(item != null)
					item.ActivateWindow();
			}
			catch (Exception ex)
			{
				Logger.Error($"{ClsName}.{nameof(ActivateWindow)}", ex);
			}
		}

		public void SendClipboardText(string clipboardText)
		{
			try
			{
				List<OutgoingConnectionStarter> targets;
				lock (m_lock)
					targets = m_starters.Values.Where(starter => starter.GetOutgoingConnection().State == SioState.Active).ToList();
				foreach (var starter in targets)
					starter.SendClipboardText(clipboardText);
			}
			catch (Exception ex)
			{
				Logger.Error($"{ClsName}.{nameof(SendClipboardText)}", ex);
			}
		}

		public void SendChatData(RaChatMessage message)
		{
			try
			{
				List<OutgoingConnectionStarter> targets;
				lock (m_lock)
					targets = m_starters.Values.Where(starter => starter.GetOutgoingConnection().State == SioState.Active &&
					                                             starter.GetOutgoingConnection().ServerIdentity.ServerId == message.ServerId).ToList();
				foreach (var starter in targets)
				{
					// Only the text is sent. The message's ServerId serves only to pick the
					// targets.
					starter.SendChatText(message.Text);
				}
			}
			catch (Exception ex)
			{
				Logger.Error($"{ClsName}.{nameof(SendChatData)}", ex);
			}
		}

		/// <summary>Tells the active session with this server id that the user started or stopped typing in its chat.</summary>
		public void SendChatTypeNotification(string serverId, bool started)
		{
			try
			{
				List<OutgoingConnectionStarter> targets;
				lock (m_lock)
					targets = m_starters.Values.Where(starter => starter.GetOutgoingConnection().State == SioState.Active &&
					                                             starter.GetOutgoingConnection().ServerIdentity.ServerId == serverId).ToList();
				foreach (var starter in targets)
					starter.SendChatTypeNotification(started);
			}
			catch (Exception ex)
			{
				Logger.Error($"{ClsName}.{nameof(SendChatTypeNotification)}", ex);
			}
		}

		/// <summary>
		/// When activeOnly is false, every connection is returned; when true, only those in the
		/// Active state. On an exception the error is logged under GetActiveOutgoingConnections and
		/// the list may come back empty.
		/// </summary>
		public List<OutgoingConnection> GetOutgoingConnections(bool activeOnly)
		{
			var list = new List<OutgoingConnection>();
			try
			{

				lock (m_lock)
					list.AddRange(m_starters.Values.Where(starter => (!activeOnly || starter.GetOutgoingConnection().State == SioState.Active))
										.Select(starter => starter.GetOutgoingConnection()));
			}
			catch (Exception ex)
			{
				Logger.Error($"{ClsName}.GetActiveOutgoingConnections", ex);
			}
			return list;
		}

	}
}
