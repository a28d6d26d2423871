/*
 * Runs a license command named by the first command-line argument, matched in any case:
 * "activatelicense" or "savecode" receives the remaining arguments and the method returns true.
 * Empty or null input, any other command, or an exception (which is logged) returns false.
 */
using System;
using GalroLio.FileTransfer;
using LorvaTia.CLI;
using TorbeRo.Shared.Dialogs.Activation;

namespace LorvaTia
{
	public class LicenseStartupActions
	{
		public static bool ExecuteOnCommandLineArgs(string[] args)
		{
			var result = false;
			try
			{
				if (args == null || args.Length <= 0) return result;

				var command = args[0].ToLower();
				switch (command)
				{
					case "activatelicense":
					case "savecode":
						// With only the command given, the copied array is empty but not null.
						var argsList = new string[args.Length - 1];
						Array.Copy(args, 1, argsList, 0, argsList.Length);
						switch (command)
						{
							case "activatelicense":
								SelectActivation.ShowThanksForActivation = false;
								LicenseCommand.ActivateLicense(argsList);
								break;
							case "savecode":
								LicenseCommand.SaveTrialActivationCode(argsList);
								break;
						}
						result = true;
						break;
				}
			}
			catch (Exception ex)
			{
				Logger.Error($"{nameof(ExecuteOnCommandLineArgs)}", ex);
			}
			return result;
		}
	}
}
