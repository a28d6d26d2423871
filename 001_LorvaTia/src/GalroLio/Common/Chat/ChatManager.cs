using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GalroLio.Common.Chat
{
    /// <summary>Who owns the chat window: a presenter of a meeting may write without an open chat.</summary>
    public class ChatOwner
    {
        public bool IsPresenterMode;
    }

    public class ChatMessage
    {
        public string chatId;
        public string targetId;
        public string senderId;
        public bool isRemote;
        public string text;
        public DateTime time = DateTime.Now;

        /// <summary>One line of the chat: time, sender and text.</summary>
        public string ComposeMessageText()
        {
            return string.Format("[{0:HH:mm:ss}] {1}: {2}{3}", time, senderId, text, Environment.NewLine);
        }
    }

    public class TypeNotification
    {
        public string chatId;
        public string targetId;
        public string senderId;
        public bool isSelfTypingStarted;
    }

    public class ChatEventArgs : EventArgs
    {
        public ChatMessage chatMessage;
        public TypeNotification typeNotification;
    }

    /// <summary>The chat with one partner; its lines are kept in a file (path slot 0).</summary>
    public class ChatSession
    {
        public string chatId;
        public string remoteParticipant;
        public bool isOpen;

        private readonly Dictionary<int, string> m_chatFilePaths = new Dictionary<int, string>();

        public string GetChatFilePath(int index)
        {
            string path;
            return m_chatFilePaths.TryGetValue(index, out path) ? path : null;
        }

        /// <summary>The chat so far is copied to the new file, and later lines go there.</summary>
        public void SetChatFilePath(int index, string path)
        {
            var old = GetChatFilePath(index);
            if (old != null && File.Exists(old) && !string.Equals(Path.GetFullPath(old), Path.GetFullPath(path), StringComparison.OrdinalIgnoreCase))
                File.Copy(old, path, true);
            m_chatFilePaths[index] = path;
        }

        internal void Append(ChatMessage message)
        {
            var path = GetChatFilePath(0);
            if (path != null)
                File.AppendAllText(path, message.ComposeMessageText());
        }
    }

    /// <summary>
    /// The chats with partners, one per partner (chat id = the partner's id). Sent lines and typing
    /// notices go out through the senders the owner sets; a partner's lines and typing notices come
    /// in through ReceiveMessage and ReceiveTypeNotification.
    /// </summary>
    public class ChatManager
    {
        private readonly List<ChatSession> m_chats = new List<ChatSession>();
        private readonly string m_chatFilesDirectory;

        public event EventHandler<ChatEventArgs> OnIncomingMessage;
        public event EventHandler<ChatEventArgs> OnTypeNotification;

        /// <summary>Sends a line to its partner (the session's engine).</summary>
        public Action<RaChatMessage> MessageSender;
        /// <summary>Sends a typing notice to its partner: server id, started.</summary>
        public Action<string, bool> TypeNotificationSender;

        public ChatManager(string chatFilesDirectory)
        {
            m_chatFilesDirectory = chatFilesDirectory;
        }

        /// <summary>The chat with a partner, opened (and its file started) when new.</summary>
        public ChatSession OpenChat(string remoteParticipant)
        {
            lock (m_chats)
            {
                var chat = GetChat(remoteParticipant);
                if (chat == null)
                {
                    chat = new ChatSession { chatId = remoteParticipant, remoteParticipant = remoteParticipant };
                    Directory.CreateDirectory(m_chatFilesDirectory);
                    chat.SetChatFilePath(0, Path.Combine(m_chatFilesDirectory, string.Format("Chat_{0}_{1:yyyyMMdd_HHmmss}.txt", remoteParticipant, DateTime.Now)));
                    m_chats.Add(chat);
                }
                chat.isOpen = true;
                return chat;
            }
        }

        /// <summary>The chats of partners whose sessions ended stay readable but take no more lines.</summary>
        public void CloseChatsExcept(ICollection<string> activeParticipants)
        {
            lock (m_chats)
                foreach (var chat in m_chats.Where(chat => !activeParticipants.Contains(chat.remoteParticipant)))
                    chat.isOpen = false;
        }

        public ChatSession GetChat(string chatId)
        {
            lock (m_chats)
                return m_chats.FirstOrDefault(chat => chat.chatId == chatId);
        }

        public ChatSession GetFirstChat()
        {
            lock (m_chats)
                return m_chats.FirstOrDefault(chat => chat.isOpen) ?? m_chats.FirstOrDefault();
        }

        public void SendMessage(ChatMessage chatMessage)
        {
            var chat = GetChat(chatMessage.chatId);
            if (chat == null || !chat.isOpen)
                throw new InvalidOperationException("No open chat " + chatMessage.chatId);
            if (MessageSender != null)
                MessageSender(new RaChatMessage { ServerId = chatMessage.targetId, Text = chatMessage.text });
            chat.Append(chatMessage);
        }

        public void SendTypeNotification(TypeNotification typeNotification)
        {
            if (TypeNotificationSender != null)
                TypeNotificationSender(typeNotification.targetId, typeNotification.isSelfTypingStarted);
        }

        /// <summary>A partner started or stopped typing in its chat.</summary>
        public void ReceiveTypeNotification(string partnerId, bool started)
        {
            var handler = OnTypeNotification;
            if (handler != null)
                handler(this, new ChatEventArgs { typeNotification = new TypeNotification { chatId = partnerId, senderId = partnerId, isSelfTypingStarted = started } });
        }

        /// <summary>A line from a partner: its chat is opened, the line kept and shown.</summary>
        public void ReceiveMessage(RaChatMessage message)
        {
            var chat = OpenChat(message.ServerId);
            var chatMessage = new ChatMessage { chatId = chat.chatId, targetId = null, senderId = message.ServerId, isRemote = true, text = message.Text };
            chat.Append(chatMessage);
            var handler = OnIncomingMessage;
            if (handler != null)
                handler(this, new ChatEventArgs { chatMessage = chatMessage });
        }
    }
}
