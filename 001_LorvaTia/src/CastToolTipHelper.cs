/*
 * Clears the cast tooltip on every Control below the host that implements IClipboardText; a host
 * that is not a DependencyObject is ignored.
 */
using System.Windows;
using System.Windows.Controls;

public static class CastToolTipHelper
{
    public static void ClearCastToolTips(this ICastToolTipHost host)
    {
        DependencyObject obj = host as DependencyObject;
        if (obj == null) return;

        foreach (var item in WpfInterop.EnumerateDescendants<Control>(obj))
        {
            if (item is IClipboardText)
            {
                ((IClipboardText)item).ClipboardToolTipControl.ClearCastToolTip();
            }
        }
    }
}
