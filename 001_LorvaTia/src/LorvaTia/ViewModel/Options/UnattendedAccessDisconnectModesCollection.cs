/*
 * Provides a bindable list of disconnect mode choices, where each item pairs a mode value with a
 * description taken from GetModeDsc.
 */
using System.Collections.ObjectModel;

namespace LorvaTia.ViewModel.Options
{
	[System.Reflection.Obfuscation]
	public class UnattendedAccessDisconnectModesCollection : ObservableCollection<UnattendedAccessDisconnectModeItem>
	{
	}

	[System.Reflection.Obfuscation]
	public class UnattendedAccessDisconnectModeItem
	{
		public GalroLio.Common.UnattendedAccessDisconnect.Mode Mode;
		public string DisplayName { get; private set; }
		
		public UnattendedAccessDisconnectModeItem(GalroLio.Common.UnattendedAccessDisconnect.Mode mode)
		{
			Mode = mode;
			// The description is looked up once, when the item is built, and the private setter
			// keeps outside code from changing it.
			DisplayName = GalroLio.Common.UnattendedAccessDisconnect.GetModeDsc(Mode);
		}
	}
}
