namespace LorvaTia
{
	/// <summary>The session's sound mute state as a binding hands it over (RemoteDesktopWindowVM.Muted).</summary>
	public static class MuteState
	{
		public static bool IsSoundMuted(object value)
		{
			return value is bool && (bool)value;
		}
	}
}
