namespace LorvaTia.ViewModel
{
	/// <summary>The three pages of the home menu (ConnectionMenu converters).</summary>
	public enum ConnectionMode { AllowRemoteControl, ControlRemoteComputer, Meetings }
}
