/*
 * Adds a bulk add to an observable collection, appending items silently and then raising one Reset
 * change event instead of one event per item.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Reflection;

namespace LorvaTia.ViewModel
{
    [Obfuscation()]
    public class ClientConnectionInfoVMCollection<T> : ObservableCollection<T>
    {
        public void AddRange(IEnumerable<T> items)
        {
            foreach (var item in items)
                Items.Add(item);

            // Items.Add skips change events, so without this Reset, bound views would not see the
            // added items.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
