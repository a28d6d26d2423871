/*
 * Filters incoming external notifications and shows matching ones as high-priority popups on the
 * UI thread. Null notifications and those not flagged for the access dialog are dropped. Type
 * "MNT" gets a formatted maintenance message with start and end times and the product name. Type
 * "COMMON" shows the notification's own access text. Any other type is ignored. Errors from
 * formatting or dispatch are logged rather than propagated.
 */
using System;
using GalroLio.Common;
using LorvaTia.Dialogs;
using LorvaTia.Properties;

namespace LorvaTia.ViewModel
{
	[System.Reflection.Obfuscation(Exclude = false, Feature = WpfObfuscations.ObfuscationFeatures)]
	public class ExternalNotificationsVM
	{
		private const string ClsName = "ExternalNotificationsVM";

		public void OnNotification(ExternalNotification notification)
		{
			if (notification == null || !notification.ShowInAccessDialog) return;
			switch (notification.Type)
			{
				case "MNT":
					OnMaintenanceNotification(notification);
					break;
				case "COMMON":
					OnCommonNotification(notification);
					break;
			}
		}

		private void OnMaintenanceNotification(ExternalNotification notification)
		{
			try
			{
				// Each date is rendered as its short date and short time in the current culture,
				// joined by a space, and these fill the first two format slots. The product
				// display name fills the third.
				string text = string.Format(Resources.strExternalMaintenanceNotification,
						(notification.StartDate.ToShortDateString() + " " + notification.StartDate.ToShortTimeString()),
						(notification.EndDate.ToShortDateString() + " " + notification.EndDate.ToShortTimeString()),
						RaConfigStatic.ProductDisplayName);

				WpfInterop.InvokeOnUiThread(() => NotificationWindow.ShowSimpleNotification(NotificationWindowPriority.High, Localization.ActivationMessages.NotificationTitle(), Resources.strExternalNotificationsCaption, text, null, null));
			}
			catch (Exception excp)
			{
				LogHelper.LogInfo(string.Format("{0}.OnMaintenanceNotification", ClsName), excp);
			}
		}

		private void OnCommonNotification(ExternalNotification notification)
		{
			try
			{
				WpfInterop.InvokeOnUiThread(() => NotificationWindow.ShowSimpleNotification(NotificationWindowPriority.High, Localization.ActivationMessages.NotificationTitle(), Resources.strExternalNotificationsCaption, notification.DisplayTextAccess, null, null));
			}
			catch (Exception excp)
			{
				LogHelper.LogInfo(string.Format("{0}.OnCommonNotification", ClsName), excp);
			}
		}
	}
}
