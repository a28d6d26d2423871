namespace Resources2
{
	/// <summary>Hidden strings the client shares with the service's start arguments: one member per name the code calls, returning its own name.</summary>
	internal static class Messages
	{
		public static string ApplicationArgument() { return nameof(ApplicationArgument); }
	}
}
