/*
 * Returns the product version from RaConfig, prefixed with "Build: " when asked. If reading it
 * throws, the method logs the error and returns an empty string.
 */
using System;
using GalroLio.Common;

namespace LorvaTia
{
	public class ProgramInfo
	{
		private const string ClsName = "ProgramInfo";

		public static string GetVersion(bool withCaption = false)
		{
			string txtVersion = string.Empty;
			try
			{
				txtVersion = $"{(withCaption ? "Build: " : string.Empty)}{RaConfig.ProductVersion}";
			}
			catch (Exception ex)
			{
				Logger.Error($"{ClsName}.{nameof(GetVersion)}", ex);
			}

			return txtVersion;
		}
	}
}
