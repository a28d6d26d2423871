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

	/// <summary>Short logging call of the connection-parameters control.</summary>
	internal static class GH
	{
		public static void b(string text, Exception ex) { LogHelper.LogInfo(text, ex); }
	}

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
		public static bool A(out string text, bool trim)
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
				LogHelper.LogInfo("ClipboardHelper.A", ex);
				return false;
			}
		}
	}
}
