/*
 * Holds JoinSessionModeItem entries as a bindable list for an options choice.
 */
using System.Collections.ObjectModel;

namespace LorvaTia.ViewModel.Options
{
	[System.Reflection.Obfuscation]
	public class JoinSessionModesCollection : ObservableCollection<JoinSessionModeItem>
	{
	}
}
