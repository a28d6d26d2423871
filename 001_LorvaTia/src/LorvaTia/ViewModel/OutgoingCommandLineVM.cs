/*
 * Backs the command-line panel of the remote desktop window for an outgoing session. Typed
 * commands are sent to the peer through the owning RemoteDesktopWindowVM's events handler. Each
 * sent command goes into a newest-first history without duplicates, and the input is cleared.
 * "exit" in any letter case closes the window instead of being sent. Peer responses are appended
 * to CommandLineAllText on the UI thread. History browsing moves an index over the list, clamped
 * at both ends, and each successful send resets it. The input TextBox is reached by casting the
 * owner window to the main window type.
 */
using RemoteDesktopWindow = LorvaTia.MainWindow;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TorbeRo.Shared.WPF;
using GalroLio.Common;
using GalroLio.Common.Internal;
using LorvaTia.Controls;
using LorvaTia.Properties;

namespace LorvaTia.ViewModel
{
	[System.Reflection.Obfuscation(Exclude = false, Feature = WpfObfuscations.ObfuscationFeatures)]
	public class OutgoingCommandLineVM : INotifyPropertyChanged
	{
		private string m_commandLineAllText = string.Empty;
		private bool m_commandLineCommandEnabled = true;
		private string m_commandLineCommand;
		private ObservableCollection<CommandLineHistoryItemVM> m_commandLineHistory = new ObservableCollection<CommandLineHistoryItemVM>();
		private int m_commandLineHistoryCount;
		/// <summary>
		/// -1 means not browsing. The first step toward older entries then lands on index 0, the
		/// newest command.
		/// </summary>
		private int m_historyBrowsingIndex = -1;
		private const string ClsName = "OutgoingCommandLineVM";

		private RemoteDesktopWindowVM m_remoteDesktopWindowVM; 
        private TextBox CommandLineTextBox
        {
            get
            {
                // The cast throws if the owner window is not the main window type, so this panel
                // only works inside that window.
                return ((RemoteDesktopWindow)m_remoteDesktopWindowVM.OwnerWindow).txtCommandLineCommand;
            }
        }

        #region ctor

		public OutgoingCommandLineVM(RemoteDesktopWindowVM remoteDesktopWindowVM)
		{
			try
			{
				m_remoteDesktopWindowVM = remoteDesktopWindowVM;
				SendCommandLineCommandCommand = new CustomCommand(SendCommandLineCommand);
				SendCommandLineCancelCommandCommand = new CustomCommand(SendCommandLineCancelCommand);
				OnPropertyChanged("CommandLineHistory");
			}
			catch (Exception excp)
			{
				LogHelper.LogInfo(string.Format("{0}.Ctor", ClsName), excp);
			}
		}

		#endregion

		#region Props

		public string CommandLineAllText
		{
			get { return m_commandLineAllText; }
			set
			{
				m_commandLineAllText = value;
				OnPropertyChanged("CommandLineAllText");
			}
		}

		public bool CommandLineCommandEnabled
		{
			get { return m_commandLineCommandEnabled; }
			set
			{
				m_commandLineCommandEnabled = value;
				OnPropertyChanged("CommandLineCommandEnabled");
			}
		}

		public string CommandLineCommand
		{
			get { return m_commandLineCommand; }
			set
			{
				m_commandLineCommand = value;
				OnPropertyChanged("CommandLineCommand");
			}
		}

		public SysCmdApplication CommandLineMode
		{
			get
			{
				var connection = m_remoteDesktopWindowVM.GetOutgoingConnection();
				// Falls back to PwrShl when there is no outgoing connection.
				return connection == null ? SysCmdApplication.PwrShl : connection.Unattended.CommandLineMode.SysCmdApplication;
			}
		}

		public ObservableCollection<CommandLineHistoryItemVM> CommandLineHistory
		{
			get { return m_commandLineHistory; }
			set
			{
				m_commandLineHistory = value;
				OnPropertyChanged("CommandLineHistory");
			}
		}

		public int CommandLineHistoryCount
		{
			get { return m_commandLineHistoryCount; }
			set
			{
				m_commandLineHistoryCount = value;
				OnPropertyChanged("CommandLineHistoryCount");
			}
		}

		#endregion Props

		#region CommandSenders

		public ICommand SendCommandLineCommandCommand { get; protected set; }

		public ICommand SendCommandLineCancelCommandCommand { get; protected set; }

		#endregion CommandSenders

		public void SetCommandLineResponse(string response)
		{
			// Marshalled to the UI thread so callers on any thread can append. Each response is
			// wrapped in the prompt format and added after the existing text.
			WpfInterop.InvokeOnUiThread(() => { CommandLineAllText += String.Format(CRConstants.DefaultCommandLinePrompt, response); });
		}

		private void SendCommandLineCommand(object emptyObject)
		{
			//Make sure that TextBox binding is updated
			var bindingExpression = CommandLineTextBox.GetBindingExpression(TextBox.TextProperty);
			// Pushing the TextBox text into CommandLineCommand first makes the send use what is
			// currently typed, not the last value the binding happened to copy.
			if (bindingExpression != null)
			{
				bindingExpression.UpdateSource();
			}
			// The input is cleared only when ApplyCommand returns true. An empty command, "exit",
			// or a send that threw all leave the text in place.
			if (ApplyCommand(CommandLineCommand))
			{
				CommandLineCommand = "";
			}
		}

		public bool ApplyCommand(string command)
		{
			if (string.IsNullOrEmpty(command))
			{
				return false;
			}

			bool result = false;

			try
			{
				// "exit" only closes the window: it is neither sent nor recorded, and result stays
				// false.
				if (command.ToLower() == "exit")
				{
					m_remoteDesktopWindowVM.OwnerWindow.Close();
				}
				else
				{
					m_remoteDesktopWindowVM.m_eventsHandler.SendCommandLineMessageToOtherPeer(command);
					// Removing the first equal entry before inserting at 0 moves a repeated
					// command to the top. For example, history [dir, ls] becomes [ls, dir] after
					// sending ls. When there is no match, Remove receives null and changes
					// nothing.
					CommandLineHistory.Remove(CommandLineHistory.FirstOrDefault(a => (a.Command == command)));
					CommandLineHistory.Insert(0, new CommandLineHistoryItemVM(this, command));
					m_historyBrowsingIndex = -1;
					CommandLineHistoryCount = CommandLineHistory.Count;
					result = true;
				}
			}
			catch (Exception excp)
			{
				LogHelper.LogInfo(string.Format("{0}.ApplyCommand", ClsName), excp);
			}
			return result;
		}

		private void SendCommandLineCancelCommand(object emptyObject)
		{
			// "Control-C" is echoed into the local output before the peer is told to cancel.
			SetCommandLineResponse("Control-C");
			m_remoteDesktopWindowVM.m_eventsHandler.SendCommandLineCancelOperationMessageToOtherPeer();
		}

		#region Pub

		public void SetFocus()
		{
			WpfInterop.InvokeOnUiThread(() => Keyboard.Focus(CommandLineTextBox));
		}

		public void BrowseHistory(bool fromNewestToEldest)
		{
			if (m_commandLineHistory.Count == 0)
			{
				ResetHistoryBrowsing();
				return;
			}

			if (fromNewestToEldest)
			{
				// Moves toward older entries and stops at the last one. For example, with 3
				// entries the index goes -1, 0, 1, 2, 2.
				m_historyBrowsingIndex++;
				m_historyBrowsingIndex = Math.Min(m_historyBrowsingIndex, m_commandLineHistory.Count - 1);
			}
			else
			{
				// Moves toward newer entries and stops at 0. Starting from -1 it becomes -2 and is
				// clamped to 0, so this direction also shows the newest command first.
				m_historyBrowsingIndex--;
				m_historyBrowsingIndex = Math.Max(m_historyBrowsingIndex, 0);
			}

			CommandLineCommand = m_commandLineHistory[m_historyBrowsingIndex].Command;
			var txt = (TextBox)m_remoteDesktopWindowVM.OwnerWindow.FindName("txtCommandLineCommand");
			// The caret goes to the end of the recalled text so typing continues after it.
			txt.CaretIndex = CommandLineCommand.Length;
		}

		public void ResetHistoryBrowsing()
		{
			m_historyBrowsingIndex = -1;
		}

		public void SetLayout()
		{
			// Only raises the notification, so bindings re-read CommandLineMode from the current
			// connection.
			OnPropertyChanged("CommandLineMode");
		}

		#endregion


		#region INotifyPropertyChanged

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged(string propertyName)
		{
			var handler = PropertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion INotifyPropertyChanged
	}
}
