using System;

namespace LorvaTia.ViewModel
{
	/// <summary>How the options dialog is opened: alone in its own window or inside another, which page first, for which home view model.</summary>
	public class OptionsDialogParameters
	{
		/// <summary>The dialog has its own window (closed directly, size kept as "OptionsWindow").</summary>
		public bool IsConfigurationDialog { get; set; }

		/// <summary>The page control type to show first; null shows General.</summary>
		public Type TypeOfControl { get; set; }

		public ConnectionControlVM ConnectionControl { get; set; }
	}
}
