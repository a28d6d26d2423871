/*
 * Bindable list pairing display names with UserControls; as an ObservableCollection it notifies
 * bindings when items are added or removed.
 */
using System.Collections.ObjectModel;
using System.Reflection;
using System.Windows.Controls;

namespace LorvaTia.ViewModel
{
	[Obfuscation(Feature = "-rename")]
	public class ModalControlsCollection : ObservableCollection<ModalControlItem>
	{
	}

    [Obfuscation(Feature = "-rename")]
	public class ModalControlItem
	{
		#region Public
		public string DisplayName { get; set; }
		public UserControl UserControl { get; set; }
		#endregion
	}
}
