using System.Windows;

namespace LorvaTia.Shared.WPF.Controls
{
	/// <summary>
	/// PLACEHOLDER of issue 14's AutoExpandPanel (only the two members AutoHideWindowExtension sets),
	/// so that this branch builds: the lead deletes this file at merge.
	/// </summary>
	public partial class AutoExpandPanel : Window
	{
		public bool KeepWindowOpen { get; set; }
		public bool IsPinned { get; set; }
	}
}
