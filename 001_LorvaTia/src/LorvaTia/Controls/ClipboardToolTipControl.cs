using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using LorvaTia.Properties;

namespace LorvaTia.Controls
{
	/// <summary>
	/// Click-to-copy for a control that offers text (IClipboardText): once the control is loaded
	/// (OnInitEvent) a click or Enter copies its text to the clipboard and a short "copied" tooltip
	/// appears at the control.
	/// </summary>
	public class ClipboardToolTipControl
	{
		private readonly Control m_owner;
		private ToolTip m_castToolTip;
		private DispatcherTimer m_closeTimer;
		private bool m_initialized;

		public ClipboardToolTipControl(Control owner)
		{
			m_owner = owner;
			owner.Loaded += (s, e) =>
			{
				if (m_initialized) return;
				m_initialized = true;
				if (owner.ToolTip == null && !IgnoreClipboard)
					owner.ToolTip = Resources.strClickToCopy;
				OnInitEvent?.Invoke(owner, EventArgs.Empty);
			};
		}

		public event EventHandler OnInitEvent;

		/// <summary>While set, clicks and Enter do not copy.</summary>
		public bool IgnoreClipboard { get; set; }

		public void PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			if (IgnoreClipboard) return;
			CopyToClipboard();
			OpenMessageCopyToClipboard(m_owner);
		}

		public void PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (IgnoreClipboard || e.Key != Key.Enter) return;
			CopyToClipboard();
			OpenMessageCopyToClipboard(m_owner);
		}

		public void CopyToClipboard()
		{
			var text = ((IClipboardText)m_owner).GetTextForClipboard();
			if (!string.IsNullOrEmpty(text))
				Clipboard.SetText(text);
		}

		/// <summary>Shows the "copied" tooltip at the control for two seconds.</summary>
		public void OpenMessageCopyToClipboard(Control control)
		{
			ClearCastToolTip();
			m_castToolTip = new ToolTip { Content = Resources.strCopied, PlacementTarget = control, IsOpen = true };
			m_closeTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(2) };
			m_closeTimer.Tick += (s, e) => ClearCastToolTip();
			m_closeTimer.Start();
		}

		public void ClearCastToolTip()
		{
			if (m_closeTimer != null) m_closeTimer.Stop();
			if (m_castToolTip != null) m_castToolTip.IsOpen = false;
			m_castToolTip = null;
		}
	}
}
