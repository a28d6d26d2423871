namespace LorvaTia.ViewModel.Options
{
	/// <summary>A page of the options dialog (also shown alone, as the proxy settings are).</summary>
	public abstract class OptionsPageVM : DialogWindowVM
	{
	}
}
