using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using TorbeRo.Shared.WPF;
using TorbeRo.Shared.WPF.Controls;
using LorvaTia.Properties;

namespace LorvaTia.Controls
{
	/// <summary>
	/// Click-to-copy for a control that offers text (IClipboardText), after the LorvaTia
	/// TextBoxClipboard: once the control is loaded (OnInitEvent) it gets a "Click to copy" hover
	/// tooltip (style ToolTipStyle); a click or Enter copies its text and opens a "Copied" cast
	/// tooltip (background copiedBrush); a text box that takes the focus shows "Press Enter to
	/// copy". A press in the enclosing UserControl, the mouse leaving it or the focus leaving the
	/// control closes the cast tooltip.
	/// </summary>
	public class ClipboardToolTipControl
	{
		private readonly Control m_owner;
		private UserControl m_parentControl;
		private ToolTip m_castToolTip;
		private bool m_isMouseDownClipboardSetText;
		private bool m_initialized;

		public ClipboardToolTipControl(Control owner)
		{
			m_owner = owner;
			owner.Loaded += (s, e) =>
			{
				if (m_initialized) return;
				m_initialized = true;
				Init();
				OnInitEvent?.Invoke(owner, EventArgs.Empty);
			};
		}

		public event EventHandler OnInitEvent;

		/// <summary>While set, clicks and Enter do not copy.</summary>
		public bool IgnoreClipboard { get; set; }

		private void Init()
		{
			m_parentControl = m_owner.GetAncestorByType<UserControl>();
			if (m_parentControl != null)
			{
				m_parentControl.PreviewMouseDown += ucontrol_PreviewMouseDown;
				m_parentControl.MouseLeave += (s, e) => ClearCastToolTip();
			}
			m_owner.LostKeyboardFocus += tbx_LostKeyboardFocus;
			if (m_owner is TextBox)
				m_owner.GotKeyboardFocus += tbx_GotKeyboardFocus;

			if (m_owner.ToolTip == null)
			{
				var toolTip = new ToolTipCustom();
				toolTip.Style = m_owner.TryFindResource("ToolTipStyle") as Style;
				toolTip.Margin = new Thickness(10);
				toolTip.SetValue(Extensions.TextValueProperty, Resources.strClickToCopy);
				toolTip.Visibility = string.IsNullOrEmpty(GetText()) ? Visibility.Collapsed : Visibility.Visible;
				m_owner.ToolTip = toolTip;
			}
		}

		private string GetText()
		{
			return ((IClipboardText)m_owner).GetTextForClipboard();
		}

		public void PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			if (IgnoreClipboard) return;
			CopyToClipboard();
			// Only a text box takes the focus on the click (tbx_GotKeyboardFocus clears the flag).
			m_isMouseDownClipboardSetText = m_owner is TextBox;
			OpenMessageCopyToClipboard(m_owner);
		}

		public void PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (IgnoreClipboard || e.Key != Key.Enter) return;
			CopyToClipboard();
			OpenMessageCopyToClipboard(m_owner);
		}

		/// <summary>Copies the control's text; a control without text leaves the clipboard alone.</summary>
		public void CopyToClipboard()
		{
			var text = GetText();
			if (text != null)
				Clipboard.SetText(text);
		}

		public void OpenMessageCopyToClipboard(Control control)
		{
			OpenCastToolTip(control, Resources.strCopied, control.TryFindResource("copiedBrush") as Brush);
		}

		private void OpenCastToolTip(Control control, string text, Brush background)
		{
			// At most one cast tooltip is open at a time.
			ClearCastToolTip();
			var hover = control.ToolTip as ToolTip;
			m_castToolTip = new ToolTip();
			m_castToolTip.Style = hover != null && hover.Style != null ? hover.Style : control.TryFindResource("ToolTipStyle") as Style;
			if (background != null) m_castToolTip.Background = background;
			m_castToolTip.Placement = PlacementMode.Top;
			m_castToolTip.PlacementTarget = control;
			m_castToolTip.SetValue(Extensions.TextValueProperty, text);
			m_castToolTip.IsOpen = true;
		}

		private void tbx_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			// A click copies and then moves the focus: the "copied" tooltip stays through that.
			if (!m_isMouseDownClipboardSetText)
				ClearCastToolTip();
		}

		private void tbx_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			// The focus gain caused by the copying click keeps the "copied" tooltip.
			if (m_isMouseDownClipboardSetText)
			{
				m_isMouseDownClipboardSetText = false;
				return;
			}
			if (IgnoreClipboard)
			{
				ClearCastToolTip();
				return;
			}
			OpenCastToolTip(m_owner, Resources.strPressEnterToCopy, (SolidColorBrush)new BrushConverter().ConvertFromString("#3C454F"));
		}

		private void ucontrol_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			// Not while a click copy is still settling its focus.
			if (!m_isMouseDownClipboardSetText)
				ClearCastToolTip();
		}

		/// <summary>Closes the cast tooltip; safe to call more than once.</summary>
		public void ClearCastToolTip()
		{
			if (m_castToolTip != null)
			{
				m_castToolTip.IsOpen = false;
				m_castToolTip = null;
			}
		}
	}
}
