//------------------------------------------------------------------------------
// Strongly typed access to Resources.resx (the form Visual Studio's ResXFileCodeGenerator writes).
//------------------------------------------------------------------------------
namespace Wpf.Properties
{
	internal class Resources
	{
		private static global::System.Resources.ResourceManager resourceMan;

		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get { return resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("Wpf.Properties.Resources", typeof(Resources).Assembly)); }
		}

		internal static global::System.Globalization.CultureInfo Culture { get; set; }

		internal static string CheckForUpdateDialog_Title { get { return ResourceManager.GetString("CheckForUpdateDialog_Title", Culture); } }
		internal static string EnterPasswordDialog_Title { get { return ResourceManager.GetString("EnterPasswordDialog_Title", Culture); } }
		internal static string SaveChatFileDialog_Filter { get { return ResourceManager.GetString("SaveChatFileDialog_Filter", Culture); } }
		internal static string SaveChatFileDialog_Title { get { return ResourceManager.GetString("SaveChatFileDialog_Title", Culture); } }
		internal static string btnCancel_Text { get { return ResourceManager.GetString("btnCancel_Text", Culture); } }
		internal static string btnInstallNewVersion_Text { get { return ResourceManager.GetString("btnInstallNewVersion_Text", Culture); } }
		internal static string strAreTyping { get { return ResourceManager.GetString("strAreTyping", Culture); } }
		internal static string strChatTitle { get { return ResourceManager.GetString("strChatTitle", Culture); } }
		internal static string strCurrentPasswordDoNotMatch { get { return ResourceManager.GetString("strCurrentPasswordDoNotMatch", Culture); } }
		internal static string strDays { get { return ResourceManager.GetString("strDays", Culture); } }
		internal static string strDebugLevel { get { return ResourceManager.GetString("strDebugLevel", Culture); } }
		internal static string strErrorOnAccessingChatFolder { get { return ResourceManager.GetString("strErrorOnAccessingChatFolder", Culture); } }
		internal static string strErrorOnSaveChat { get { return ResourceManager.GetString("strErrorOnSaveChat", Culture); } }
		internal static string strHighLevel { get { return ResourceManager.GetString("strHighLevel", Culture); } }
		internal static string strHours { get { return ResourceManager.GetString("strHours", Culture); } }
		internal static string strInactivityIntervalMustBeSpecified { get { return ResourceManager.GetString("strInactivityIntervalMustBeSpecified", Culture); } }
		internal static string strInvitationFrom { get { return ResourceManager.GetString("strInvitationFrom", Culture); } }
		internal static string strInvitationLifetimeMustBeSpecified { get { return ResourceManager.GetString("strInvitationLifetimeMustBeSpecified", Culture); } }
		internal static string strIsTyping { get { return ResourceManager.GetString("strIsTyping", Culture); } }
		internal static string strLowLevel { get { return ResourceManager.GetString("strLowLevel", Culture); } }
		internal static string strMenuFullControl { get { return ResourceManager.GetString("strMenuFullControl", Culture); } }
		internal static string strMenuViewOnly { get { return ResourceManager.GetString("strMenuViewOnly", Culture); } }
		internal static string strMinutes { get { return ResourceManager.GetString("strMinutes", Culture); } }
		internal static string strMuted { get { return ResourceManager.GetString("strMuted", Culture); } }
		internal static string strNewerVersionAvailable { get { return ResourceManager.GetString("strNewerVersionAvailable", Culture); } }
		internal static string strNewerVersionAvailableUpgradeWinToInstall { get { return ResourceManager.GetString("strNewerVersionAvailableUpgradeWinToInstall", Culture); } }
		internal static string strNoActiveConnections { get { return ResourceManager.GetString("strNoActiveConnections", Culture); } }
		internal static string strNoLog { get { return ResourceManager.GetString("strNoLog", Culture); } }
		internal static string strPasswordAndConfirmDoNotMatch { get { return ResourceManager.GetString("strPasswordAndConfirmDoNotMatch", Culture); } }
		internal static string strPasswordCannotBeEmpty { get { return ResourceManager.GetString("strPasswordCannotBeEmpty", Culture); } }
		internal static string strUnmuted { get { return ResourceManager.GetString("strUnmuted", Culture); } }
	}
}
