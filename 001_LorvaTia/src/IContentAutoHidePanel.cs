/*
 * Interface requiring a hide-all-content method and a settable IsNotClosing flag.
 */
using System.Reflection;

[Obfuscation]
public interface IContentAutoHidePanel
{
    void HideAllContentOnCloseAutoExpandPanel();

    bool IsNotClosing { get; set; }
}
