/*
 * Gives an observable list of ActivationTypeVM items a type of its own.
 */
using System.Collections.ObjectModel;
using LorvaTia.ViewModel.Activation;

public class ActivationTypeCollection : ObservableCollection<ActivationTypeVM>
{
}
