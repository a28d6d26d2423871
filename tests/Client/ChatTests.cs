using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using GalroLio.Common;
using Xunit;

namespace GalroLio.Tests.Client
{
    /// <summary>
    /// The chat of the outgoing sessions, run in this process from the built LorvaTia.exe: the
    /// ChatManager that the chat window's view model drives (it touches no WPF type).
    /// </summary>
    public class ChatTests : IDisposable
    {
        private readonly string m_folder = Path.Combine(Path.GetTempPath(), "Chat-" + Guid.NewGuid().ToString("N"));
        private readonly List<EventArgs> m_incoming = new List<EventArgs>();
        private readonly List<RaChatMessage> m_sent = new List<RaChatMessage>();

        public void Dispose()
        {
            if (Directory.Exists(m_folder))
                Directory.Delete(m_folder, true);
        }

        private static Assembly Client()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            var configuration = dir.Parent.Name;
            while (!Directory.Exists(Path.Combine(dir.FullName, "001_LorvaTia"))) dir = dir.Parent;
            return Assembly.LoadFrom(Path.Combine(dir.FullName, "001_LorvaTia", "bin", configuration, "net48", "LorvaTia.exe"));
        }

        public void OnIncoming(object sender, EventArgs e) { m_incoming.Add(e); }

        private static object Get(object target, string field) { return target.GetType().GetField(field).GetValue(target); }

        private static object Call(object target, string method, params object[] args)
        {
            try { return target.GetType().GetMethod(method).Invoke(target, args); }
            catch (TargetInvocationException ex) { throw ex.InnerException; }
        }

        private object NewManager()
        {
            var type = Client().GetType("GalroLio.Common.Chat.ChatManager");
            var manager = Activator.CreateInstance(type, m_folder);
            type.GetField("MessageSender").SetValue(manager, new Action<RaChatMessage>(m_sent.Add));
            var incoming = type.GetEvent("OnIncomingMessage");
            incoming.AddEventHandler(manager, Delegate.CreateDelegate(incoming.EventHandlerType, this, GetType().GetMethod("OnIncoming")));
            return manager;
        }

        private static object NewMessage(object chat, string text)
        {
            var message = Activator.CreateInstance(chat.GetType().Assembly.GetType("GalroLio.Common.Chat.ChatMessage"));
            foreach (var pair in new[] { Tuple.Create("chatId", Get(chat, "chatId")), Tuple.Create("targetId", Get(chat, "remoteParticipant")), Tuple.Create("senderId", (object)"me"), Tuple.Create("text", (object)text) })
                message.GetType().GetField(pair.Item1).SetValue(message, pair.Item2);
            return message;
        }

        /// <summary>
        /// A partner's line opens its chat and is shown; the answer goes to that partner; both lines
        /// are in the chat file, and saving the chat under another name copies them there.
        /// </summary>
        [Fact]
        public void IncomingLineOpensChatAnswerGoesOutAndChatIsSaved()
        {
            var manager = NewManager();

            Call(manager, "ReceiveMessage", new RaChatMessage { ServerId = "123456789", Text = "hello" });

            var shown = Get(Assert.Single(m_incoming), "chatMessage");
            Assert.Equal("123456789", Get(shown, "chatId"));
            Assert.Equal(true, Get(shown, "isRemote"));
            var chat = Call(manager, "GetFirstChat");
            Assert.Equal(true, Get(chat, "isOpen"));

            Call(manager, "SendMessage", NewMessage(chat, "hi there"));

            var sent = Assert.Single(m_sent);
            Assert.Equal("123456789", sent.ServerId);
            Assert.Equal("hi there", sent.Text);
            var file = (string)Call(chat, "GetChatFilePath", 0);
            var saved = Path.Combine(m_folder, "saved.txt");
            Call(chat, "SetChatFilePath", 0, saved);
            var lines = File.ReadAllLines(saved);
            Assert.Equal(2, lines.Length);
            Assert.EndsWith("123456789: hello", lines[0]);
            Assert.EndsWith("me: hi there", lines[1]);
            Assert.Equal(File.ReadAllText(file), File.ReadAllText(saved));
        }

        /// <summary>A chat whose session ended takes no line: nothing goes out and the file is unchanged.</summary>
        [Fact]
        public void LineToEndedSessionIsRefused()
        {
            var manager = NewManager();
            var chat = Call(manager, "OpenChat", "987654321");
            Call(manager, "CloseChatsExcept", new List<string> { "123456789" });

            Assert.Throws<InvalidOperationException>(() => Call(manager, "SendMessage", NewMessage(chat, "late")));

            Assert.Empty(m_sent);
            Assert.False(File.Exists((string)Call(chat, "GetChatFilePath", 0)));
        }
    }
}
