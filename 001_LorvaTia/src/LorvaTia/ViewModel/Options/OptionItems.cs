using GalroLio.Common;

namespace LorvaTia.ViewModel.Options
{
	/// <summary>An entry of the "apply reserved key combinations" picker.</summary>
	public class ApplyRkcModeItem
	{
		public ApplyRkcModeItem(string displayName, ApplyReservedKeyCombinationsMode mode)
		{
			DisplayName = displayName;
			Mode = mode;
		}

		public string DisplayName { get; private set; }
		public ApplyReservedKeyCombinationsMode Mode { get; private set; }
		public override string ToString() { return DisplayName; }
	}

	/// <summary>An entry of the "join session" picker of the security page; PinIsSet: the mode asks for the custom password as a PIN.</summary>
	public class JoinSessionModeItem
	{
		public JoinSessionModeItem(string displayName, JoinSessionMode mode)
		{
			DisplayName = displayName;
			Mode = mode;
		}

		public string DisplayName { get; private set; }
		public JoinSessionMode Mode { get; private set; }
		public bool PinIsSet { get { return Mode == JoinSessionMode.Join; } }
		public override string ToString() { return DisplayName; }
	}
}
