/*
 * Prepares unattended access on the server configuration and saves it when that changed. It then
 * builds a shell command from the server id, its RSA public key and the current Windows user name.
 * The command is copied to the clipboard and the user is told so in a message box owned by the
 * dialog's window.
 */
using System;
using System.Windows;
using Cloud.Base;
using GalroLio.Common;
using LorvaTia.ViewModel;
using GalroLio.WinApi;

namespace LorvaTia
{
	#region UnattendedAccessUi

	internal class UnattendedAccessUi
	{
		private const string ClsName = "UnattendedAccessUi";
		#region MbsProviderLink

		internal static void GenerateMbsProviderLink(DialogWindowVM dialogWindowVM)
		{
			Logger.InfoFormat("{0}.GenerateMbsProviderLink", ClsName);

			// Save only runs when ConfigureUnattendedAccess returns true; otherwise the key
			// already in the configuration is used as is.
			if (RaConfig.Instance.ServerConfig.ConfigureUnattendedAccess())
			{
				Logger.InfoFormat("{0}.GenerateMbsProviderLink: config updated, RsaPublicKey={1}", ClsName, RaConfig.Instance.ServerConfig.RsaPublicKeyBase64);
				RaConfig.Instance.Save(true);
			}

            string command = StartWithSpecifiedServer.Instance.GenerateCblMbsShellCommand(RaConfig.Instance.ServerConfig.Id,
                                                   RaConfig.Instance.ServerConfig.RsaPublicKeyBase64,
                                                   false,
                                                   true,
                                                   Environment.UserName,
                                                   true);
            // A null or empty command leaves the clipboard untouched and shows no message.
            if (!string.IsNullOrEmpty(command))
			{
				WinApiClipboard.SetText(command);

				dialogWindowVM.ShowMessageBox(new MessageBoxParameters
				                              {
				                              	OwnerWindow = dialogWindowVM.OwnerWindow,
				                              	MessageText = Properties.Resources.strJoinMBSSessionLinkIsInClipboard,
				                              	Caption = dialogWindowVM.Title,
				                              	MessageBoxButton = MessageBoxButton.OK,
				                              	MessageBoxImage = MessageBoxImage.Asterisk
				                              });
			}
		}

		#endregion
	}

	#endregion
}
