using System;

namespace LorvaTia
{
	/// <summary>Short logging calls of the code-behind files (errors caught in constructors and window events).</summary>
	internal static class CT
	{
		public static void b(string text, Exception ex) { LogHelper.LogInfo(text, ex); }
		public static void I(string text, Exception ex) { LogHelper.LogWarning(text, ex); }
	}
}
