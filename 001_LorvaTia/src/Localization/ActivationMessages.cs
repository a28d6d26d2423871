namespace Localization
{
	/// <summary>
	/// Hidden strings of the client: one member per name the code calls; each returns its own name
	/// (the texts are not decoded).
	/// </summary>
	public static class ActivationMessages
	{
		public static string AnimatedElementName() { return nameof(AnimatedElementName); }
		public static string BoundsReadFailed() { return nameof(BoundsReadFailed); }
		public static string BoundsWriteFailed() { return nameof(BoundsWriteFailed); }
		public static string CannotOpenFileArgument() { return nameof(CannotOpenFileArgument); }
		public static string CannotOpenFileFormat() { return nameof(CannotOpenFileFormat); }
		public static string CriticalError() { return nameof(CriticalError); }
		public static string NotificationTitle() { return nameof(NotificationTitle); }
		public static string OpenVerb() { return nameof(OpenVerb); }
		public static string PrintVerb() { return nameof(PrintVerb); }
		public static string Trce_MethodFinished() { return nameof(Trce_MethodFinished); }
		public static string aH() { return nameof(aH); }
		public static string aI() { return nameof(aI); }
		public static string aJ() { return nameof(aJ); }
		public static string aK() { return nameof(aK); }
		public static string aL() { return nameof(aL); }
		public static string ah() { return nameof(ah); }
		public static string ai() { return nameof(ai); }
		public static string aj() { return nameof(aj); }
		public static string ak() { return nameof(ak); }
		public static string al() { return nameof(al); }
	}
}
