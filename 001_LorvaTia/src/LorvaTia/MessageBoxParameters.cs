using System;
using System.Windows;

namespace LorvaTia
{
	/// <summary>What a message box shows and, after it closed, what the user chose.</summary>
	public class MessageBoxParameters
	{
		public string MessageText { get; set; }
		public string Caption { get; set; }
		public MessageBoxButton MessageBoxButton { get; set; }
		public MessageBoxImage MessageBoxImage { get; set; }
		public MessageBoxResult MessageBoxResult { get; set; }
		public Window OwnerWindow { get; set; }
		/// <summary>Text of the OK button, when not the default one.</summary>
		public string OkText { get; set; }
		/// <summary>Called with the parameters once the box closed.</summary>
		public Action<object> ActionOnClose { get; set; }
	}
}
