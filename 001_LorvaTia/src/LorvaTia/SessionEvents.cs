using System;
using GalroLio.Common;

namespace LorvaTia
{
	/// <summary>A chat line received in an outgoing session.</summary>
	public class ChatDataEventArgs : EventArgs
	{
		public RaChatMessage ChatMessage { get; set; }
	}

	public delegate void ChatDataEventHandler(object sender, ChatDataEventArgs e);

	/// <summary>The session window asks for its chat to be shown.</summary>
	public delegate void ShowChatRequestEventHandler(object sender, EventArgs e);

	internal delegate void OutgoingConnectionTerminateEventHandler(object sender, OutgoingConnectionTerminateEventArgs e);

	/// <summary>Error log of the session-window helpers.</summary>
	internal static class ExceptionLogger
	{
		public static void Error(string text, Exception ex) { LogHelper.LogWarning(text, ex); }
	}

	/// <summary>Clipboard reads of the connection controls.</summary>
	internal static class ClipboardHelper
	{
		public static void SetText(string text) { System.Windows.Clipboard.SetText(text ?? string.Empty); }

		/// <summary>Reads the clipboard's text; false (and null) when it holds none or cannot be read.</summary>
		public static bool TryGetText(out string text, bool trim)
		{
			text = null;
			try
			{
				if (!System.Windows.Clipboard.ContainsText())
					return false;
				text = System.Windows.Clipboard.GetText();
				if (trim)
					text = text.Trim();
				return true;
			}
			catch (Exception ex)
			{
				LogHelper.LogInfo("ClipboardHelper.TryGetText", ex);
				return false;
			}
		}
	}
}
