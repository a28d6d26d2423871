/*
 * Extension methods on any Window that set the keep-open and pinned flags only when the window is
 * an AutoExpandPanel, and leave every other window unchanged.
 */
using System.Reflection;
using System.Windows;

namespace LorvaTia.Shared.WPF.Controls
{
	[Obfuscation(Exclude = true)]
	public static class AutoHideWindowExtension
	{
		public static void SetKeepWindowOpen(this Window window, bool value)
		{
			if (window is AutoExpandPanel )
			{
				(window as AutoExpandPanel).KeepWindowOpen = value;
			}
		}

		public static void SetIsPinned(this Window window, bool value)
		{
			if (window is AutoExpandPanel)
			{
				(window as AutoExpandPanel).IsPinned = value;
			}
		}
	}
}
