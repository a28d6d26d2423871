using LorvaTia.Controls;

/// <summary>A control whose text can be copied with a click (see ClipboardToolTipControl).</summary>
public interface IClipboardText
{
	ClipboardToolTipControl ClipboardToolTipControl { get; }
	string GetTextForClipboard();
}

/// <summary>A control that holds click-to-copy controls whose "copied" tooltips it can clear.</summary>
public interface ICastToolTipHost
{
	void ClearCastToolTip();
}
