/*
 * Adds view models in a batch by writing to the underlying Items list, which raises no
 * notification per item. One Reset then makes bound views rebuild once. An empty sequence still
 * raises Reset.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;

namespace LorvaTia.ViewModel
{
  [Obfuscation]
  public class ClientConnectionInfoVMCollection : ObservableCollection<ConnectionInfoVM>
  {
    public void AddRange(IEnumerable<ConnectionInfoVM> items)
    {
      foreach (ConnectionInfoVM cci in items)
      {
        Items.Add(cci);
      }
      OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Reset));
    }
  }
}
