/*
 * Holds the chat window's state. Outgoing text is sent through the assigned ChatManager and
 * appended to the bound ChatText, and incoming messages first switch to their chat and are then
 * appended. Typing is tracked in both directions: local keystrokes send a start notification and
 * arm a 5-second timer that sends the stop notification once input goes quiet, while remote
 * notifications update a list of typing senders shown in ParticipantsAreTyping. Chats must be
 * assigned before messages or typing events arrive, because its setter is where the manager's
 * events are hooked up. SelectChat or an incoming message sets the current chat that sending,
 * saving and typing notifications use.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TorbeRo.Shared.WPF;
using GalroLio.Common;
using LorvaTia.Properties;
using MessageBox = System.Windows.MessageBox;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxImage = System.Windows.MessageBoxImage;
using Timer = System.Threading.Timer;
using GalroLio.Common._Interface;
using GalroLio.Common.Chat;
using ChatMessage = GalroLio.Common.Chat.ChatMessage;
using LorvaTia.Controls;

namespace LorvaTia.ViewModel
{
    [System.Reflection.Obfuscation]
    public class ChatControlVM : DialogWindowVM
    {
        private const string ClsName = "ChatControlVM";
        /// <summary>
        /// Used both as the timer's due time and period and as the quiet interval after the last
        /// keystroke that counts as typing having stopped.
        /// </summary>
        private const int SelfTypingControlTimerPeriodMs = 5000;

        /// <summary>
        /// Only IsPresenterMode is read here; it lets SendMessage show text locally when there is
        /// no open chat.
        /// </summary>
        public ChatOwner Owner;

        private ChatManager m_chats;
        private ChatSession m_currentChat;
        private Timer m_selfTypingControlTimer;
        /// <summary>
        /// Time of the most recent keystroke while text was present; the timer callback measures
        /// quiet time from it.
        /// </summary>
        private DateTime m_selfTypingDetectedLastTime;
        /// <summary>
        /// True between a start notification and the next stop notification, so repeated keystrokes
        /// send start only once per burst.
        /// </summary>
        private bool m_selfTypingDetected;
        private string m_participantsAreTyping;
        private string m_chatText = string.Empty;

        public ChatManager Chats
        {
            get { return m_chats; }
            // Assigning the manager also subscribes this view model to its incoming-message and
            // typing-notification events.
            set
            {
                m_chats = value;
                m_chats.OnIncomingMessage += OnIncomingMessage;
                m_chats.OnTypeNotification += OnTypeNotification;
            }
        }

        public string ChatText
        {
            get { return m_chatText; }
            // Raises a change notification so the bound view refreshes; DisplayMessage appends
            // through this setter and chat switches clear through it.
            set
            {
                m_chatText = value;
                OnPropertyChanged("ChatText");
            }
        }

        public ICommand SaveCommand { get; protected set; }

        /// <summary>
        /// The window is borderless; Cancel closes the owner window and Save runs the save-file
        /// dialog flow.
        /// </summary>
        public ChatControlVM()
        {
            ControlMargin = new Thickness(0);
            CancelButtonCommand = new CustomCommand(parameter => OwnerWindow.Close());
            SaveCommand = new CustomCommand(Save);

            WindowStyle = WindowStyle.None;
        }

        /// <summary>
        /// Selecting first means a message from a chat other than the current one clears the
        /// displayed text before that message is appended.
        /// </summary>
        private void OnIncomingMessage(object sender, ChatEventArgs e)
        {
            SelectChat(e.chatMessage.chatId);
            DisplayMessage(e.chatMessage);
        }

        /// <summary>
        /// Returns true when the text was displayed, and false when there was nowhere to send it
        /// and a warning box was shown instead.
        /// </summary>
        public bool SendMessage(string text)
        {
            // With no current chat, or a closed one, presenter mode only shows the text locally
            // under this computer's name and sends nothing.
            if (m_currentChat == null || (!m_currentChat.isOpen))
            {
                if (Owner.IsPresenterMode)
                {
                    ChatMessage presenterLocalMessage = new ChatMessage { senderId = RaConfig.Instance.GetComputerName(), isRemote = false, text = text };
                    DisplayMessage(presenterLocalMessage);
                    return true;
                }

                MessageBoxParameters boxParameters = new MessageBoxParameters()
                {
                    MessageText = Wpf.Properties.Resources.strNoActiveConnections,
                    MessageBoxButton = MessageBoxButton.OK,
                    MessageBoxImage = MessageBoxImage.Warning,
                    OwnerWindow = OwnerWindow
                };
                ShowMessageBox(boxParameters);
                return false;
            }

            // The message goes to the current chat's remote participant with this computer's name
            // as sender; isRemote false marks it as local.
            ChatMessage chatMessage = new ChatMessage { chatId = m_currentChat.chatId, targetId = m_currentChat.remoteParticipant, senderId = RaConfig.Instance.GetComputerName(), isRemote = false, text = text };
            m_chats.SendMessage(chatMessage);

            // Sending ends the local typing burst: the control timer is disposed and a stop
            // notification goes out before the message is shown.
            OnSelfTypingStartedOrStopped(false);

            DisplayMessage(chatMessage);

            return true;
        }

        private void DisplayMessage(ChatMessage chatMessage)
        {
            // The message's own ComposeMessageText builds the text to show; it is appended, so the
            // view keeps everything since the last clear.
            string message = chatMessage.ComposeMessageText();

            ChatText = m_chatText + message;
        }

        public void SelectChat(string chatId)
        {
            // With no id, an already selected chat stays; only when none is selected is the
            // manager's first chat taken.
            if (String.IsNullOrEmpty(chatId))
            {
                if (m_currentChat == null)
                {
                    m_currentChat = m_chats.GetFirstChat();
                }
                return;
            }

            // The first selection only sets the chat; switching to a different id also clears the
            // shown text, and selecting the current id again changes nothing.
            if (m_currentChat == null)
            {
                m_currentChat = m_chats.GetChat(chatId);
            }
            else if (m_currentChat.chatId != chatId)
            {
                ChatText = String.Empty;
                m_currentChat = m_chats.GetChat(chatId);
            }
        }

        /// <summary>
        /// Clears the display only when the id matches the current chat; other ids, and any call
        /// before a chat is selected, are ignored.
        /// </summary>
        public void ClearChat(string chatId)
        {
            if (m_currentChat == null)
                return;

            if (m_currentChat.chatId == chatId)
            {
                ChatText = String.Empty;
            }
        }

        private void Save(object emptyObject)
        {
            try
            {
                // Path slot 0 seeds the dialog's folder, file name and extension; an empty path
                // ends Save without showing a dialog.
                string chatFilePath = m_currentChat.GetChatFilePath(0);

                if (string.IsNullOrEmpty(chatFilePath))
                    return;

                FileDialogHelper.FileDialogOptions dlg = new FileDialogHelper.FileDialogOptions
                {
                    OwnerHandle = Handle,
                    Title = Wpf.Properties.Resources.SaveChatFileDialog_Title,
                    InitialDirectory = Path.GetDirectoryName(chatFilePath),
                    FileName = Path.GetFileNameWithoutExtension(chatFilePath),
                    DefaultExt = Path.GetExtension(chatFilePath),
                    Filter = Wpf.Properties.Resources.SaveChatFileDialog_Filter,
                    Username = FileDialogHelper.GetUserName()
                };

                // Only a confirmed dialog stores the chosen file back into slot 0; cancelling
                // leaves the chat's path unchanged.
                if (FileDialogHelper.ShowSaveDialog(dlg))
                    m_currentChat.SetChatFilePath(0, dlg.GetSelectedFileName());
            }
            catch (Exception ex)
            {
                LogHelper.LogInfo(String.Format("{0}.Save", ClsName), ex);
                // Showing the error box can itself throw; that failure is only logged so it does
                // not escape the command.
                try
                {
                    string message;
                    // Access-denied and file-not-found errors point the user to the chat files
                    // directory; any other error shows its own message under the same heading,
                    // separated by a carriage return.
                    if (ex is UnauthorizedAccessException || ex is FileNotFoundException)
                    {
                        message = String.Format("{0}\r{1}", Wpf.Properties.Resources.strErrorOnSaveChat, String.Format(Wpf.Properties.Resources.strErrorOnAccessingChatFolder, RaConfig.Instance.ChatFilesDirectory));
                    }
                    else
                    {
                        message = String.Format("{0}\r{1}", Wpf.Properties.Resources.strErrorOnSaveChat, ex.Message);
                    }

                    MessageBoxParameters boxParameters = new MessageBoxParameters()
                    {
                        MessageText = message,
                        Caption = Wpf.Properties.Resources.SaveChatFileDialog_Title,
                        MessageBoxButton = MessageBoxButton.OK,
                        MessageBoxImage = MessageBoxImage.Error
                    };
                    ShowMessageBox(boxParameters);
                }
                catch
                {
                    LogHelper.LogInfo(String.Format("{0}.Save.ExceptionHandler", ClsName), ex);
                }
            }
        }

        #region Messages handling

        #region Self-typing messages

        /// <summary>
        /// Called with whether the input holds text. Each keystroke with text refreshes the
        /// last-typing time and only the first of a burst sends start; empty input sends stop at
        /// once.
        /// </summary>
        public void OnSelfTypingDetected(bool textExists)
        {
            if (textExists)
            {
                m_selfTypingDetectedLastTime = DateTime.Now;
                if (!m_selfTypingDetected)
                {   // send typing start message if it has not been sent before
                    OnSelfTypingStartedOrStopped(true);
                }
            }
            else
            {
                OnSelfTypingStartedOrStopped(false);
            }
        }

        private void SelfTypingControlTimerCallback(Object state)
        {
            // Runs on a thread-pool thread. Example: start at 0 s with the last keystroke at 3 s;
            // the 5 s tick sees 2 s of quiet and does nothing, the 10 s tick sees 7 s and sends
            // stop.
            if (DateTime.Now.Subtract(m_selfTypingDetectedLastTime).TotalMilliseconds >= SelfTypingControlTimerPeriodMs)
            {
                OnSelfTypingStartedOrStopped(false);
            }
        }

        /// <summary>
        /// Records the new state, starts or disposes the repeating timer, then notifies the current
        /// chat's remote participant. Any exception is logged and not rethrown, so callers such as
        /// Closing and the timer callback carry on.
        /// </summary>
        private void OnSelfTypingStartedOrStopped(bool startedButStopped)
        {
            try
            {
                m_selfTypingDetected = startedButStopped;

                // (Re-)Initialize timer that detects the end of typing
                if (startedButStopped)
                    m_selfTypingControlTimer = new Timer(SelfTypingControlTimerCallback, null, SelfTypingControlTimerPeriodMs, SelfTypingControlTimerPeriodMs);
                else
                    DisposeSelfTypingControlTimer();

                //Send start/stop notification
                m_chats.SendTypeNotification(new TypeNotification { chatId = m_currentChat.chatId, targetId = m_currentChat.remoteParticipant, senderId = RaConfig.Instance.GetComputerName(), isSelfTypingStarted = startedButStopped });
            }
            catch (Exception ex)
            {
                LogHelper.LogError(String.Format("{0}.OnSelfTypingStartedOrStopped({1})", ClsName, startedButStopped), ex);
            }
        }

        /// <summary>
        /// Disposal errors are swallowed and the field is cleared either way, so a later start
        /// creates a fresh timer.
        /// </summary>
        private void DisposeSelfTypingControlTimer()
        {
            try
            {
                if (m_selfTypingControlTimer != null) m_selfTypingControlTimer.Dispose();
            }
            catch { }
            m_selfTypingControlTimer = null;
        }

        private void OnTypeNotification(object sender, ChatEventArgs e)
        {
            DisplayTypeNotification(e.typeNotification);
        }

        private void DisplayTypeNotification(TypeNotification typeNotification)
        {
            //If id does not exist yet and self-typing started - save it
            //Otherwise if given id exists in the list - remove it

            try
            {
                if (typeNotification.isSelfTypingStarted)
                {
                    if (! m_typingParticipantsList.Contains(typeNotification.senderId))
                        m_typingParticipantsList.Add(typeNotification.senderId);
                }
                else
                {
                    m_typingParticipantsList.Remove(typeNotification.senderId);
                }

                // Example: with A listed, a start from B gives "A, B" followed by the plural
                // typing text and three dots; when both stop, the list empties and the text
                // becomes empty.
                ParticipantsAreTyping = m_typingParticipantsList.Count == 0 ? String.Empty : String.Format("{0} {1}...", String.Join(", ", m_typingParticipantsList), m_typingParticipantsList.Count == 1 ? Wpf.Properties.Resources.strIsTyping : Wpf.Properties.Resources.strAreTyping);
            }
            catch (Exception ex)
            {
                LogHelper.LogInfo(String.Format("{0}.DisplayTypeNotification", ClsName), ex);
            }
        }

        #endregion

        /// <summary>
        /// Sender ids of remote participants currently typing, in the order their start
        /// notifications arrived, without duplicates.
        /// </summary>
        private readonly List<string> m_typingParticipantsList = new List<string>();

        /// <summary>
        /// Bound typing-indicator text; set only by DisplayTypeNotification.
        /// </summary>
        public string ParticipantsAreTyping
        {
            get { return m_participantsAreTyping; }
            set
            {
                m_participantsAreTyping = value;
                OnPropertyChanged("ParticipantsAreTyping");
            }
        }

        #endregion

        #region DialogWindowVM - overridable members
        /// <summary>
        /// Size and location are stored under "ChatWindow"; the window is resizable with a 300 by
        /// 300 minimum, can be docked and shows a minimize button.
        /// </summary>
        public override string WindowConfigName { get { return "ChatWindow"; } }
        public override int DefaultWidth { get { return 340; } }
        public override int DefaultHeight { get { return 420; } }
        public override double MinWidth { get { return 300; } }
        public override double MinHeight { get { return 300; } }
        public override bool SaveWindowLocation { get { return true; } }
        public override string Title { get { return Wpf.Properties.Resources.strChatTitle; } }
        public override ResizeMode ResizeMode { get { return ResizeMode.CanResize; } }
        public override bool IsFullScreen { get { return true; } }
        public override Visibility MinimizeButtonVisibility { get { return Visibility.Visible; } }
        public override bool AllowDocking { get { return true; } }
        public override ScrollBarVisibility VerticalScrollBarVisibility { get { return ScrollBarVisibility.Disabled; } }

        /// <summary>
        /// After the base closing logic, a stop notification is sent and the timer disposed so the
        /// other side no longer sees this side as typing.
        /// </summary>
        public override void Closing(object sender, CancelEventArgs e)
        {
            base.Closing(sender, e);
            OnSelfTypingStartedOrStopped(false);
        }
        #endregion
    }
}
