/*
 * Adds a bulk add to an observable collection of connection view models, so a batch of items
 * raises one change notification instead of one per item.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GalroLio.Common;
using GalroLio.Server;

namespace LorvaTia.ViewModel
{
	[System.Reflection.Obfuscation]
	public class AlienConnectionInfoVMCollection : ObservableCollection<AlienConnectionInfoVM>
	{
		public void AddRange(IEnumerable<AlienConnectionInfoVM> items)
		{
			// Adding through Items skips the per-item CollectionChanged events, so bound views are
			// not told about these items until the Reset below.
			foreach (var item in items)
				Items.Add(item);

			// One Reset makes bindings reread the whole list, so it must come after the loop.
			OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(
				System.Collections.Specialized.NotifyCollectionChangedAction.Reset));
		}
	}
}
