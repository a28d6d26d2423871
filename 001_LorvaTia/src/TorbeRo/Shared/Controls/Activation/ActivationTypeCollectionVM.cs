/*
 * Observable list of ActivationTypeVM items that notifies bound views when items are added or
 * removed.
 */
using System.Collections.ObjectModel;

namespace TorbeRo.Shared.Controls.Activation
{
    public class ActivationTypeCollectionVM : ObservableCollection<ActivationTypeVM>
    {}
}
