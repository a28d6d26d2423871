namespace LorvaTia
{
	/// <summary>Obfuscator feature names used in [Obfuscation] attributes (no effect on the build).</summary>
	public static class Features
	{
		public const string Obfuscation = "obfuscation";
		public const string ControlFlowAll = "controlflow";
		public const string Renaming = "renaming";
		public const string RenamingForCecil = "renaming-cecil";
		public const string Tamper = "tamper";
	}

	/// <summary>The obfuscator features of the command-line view models' [Obfuscation] attributes.</summary>
	public static class WpfObfuscations
	{
		public const string ObfuscationFeatures = Features.Obfuscation + "," + Features.Renaming;
	}
}
