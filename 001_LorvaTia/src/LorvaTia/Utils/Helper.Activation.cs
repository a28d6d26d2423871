/*
 * Chooses and builds the licensing dialog to show at startup. GetLicensingForm returns nothing in
 * boot restore mode. It returns the activation dialog while the product is unlicensed and the
 * free-edition choice is not set, the registration dialog when the product is not registered, and
 * null otherwise. GetRegisterProductDialog starts from the same configured activation dialog and
 * narrows it to the Free control.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using TorbeRo.Base.License;
using TorbeRo.Shared.Dialogs.Activation;
using GalroLio.Common;
using GalroLio.Product;
using LorvaTia.Dialogs;
using SelectActivation = TorbeRo.Shared.Dialogs.Activation.SelectActivation;

namespace LorvaTia.Utils
{
	partial class Helper
	{
		public static SelectActivation GetSelectActivationDialog(List<string> editions = null)
		{
			// These are static members of SelectActivation, so they hold for every such dialog,
			// not only the one built below; trial activation is switched off here.
			SelectActivation.Logger = Logger.GetLogger();
			SelectActivation.LicenseActivation = LicenseHelperBase<RaLicenseActivation>.GetLicenseActivation();
			SelectActivation.LicenseSettings = LicenseSettings.Instance;
			SelectActivation.IsTrialAvailable = false;
			
			var _selectActivationDialog = new SelectActivationRa();

			_selectActivationDialog.BaseName = "LorvaTia.Shared.Controls.Activation.ActivationResources" ;
			_selectActivationDialog.Icon = Resources.MainIcon;
			_selectActivationDialog.Text = RaConfig.ProductName;
			_selectActivationDialog.DialogTopBanner = Resources.DialogTopBanner;
			_selectActivationDialog.IsLicenseAvailable = false;
			_selectActivationDialog.ActivationFreeRestriction = Properties.Resources.strActivationFreeRestriction;
			_selectActivationDialog.AllowTrialActivationCode = true;

			// The diagnostic dialog opens modally with the activation dialog as its owner.
			_selectActivationDialog.ReportIssueLinkClicked += (sender, args) => new Diagnostic().ShowDialog(_selectActivationDialog);
			_selectActivationDialog.ShowProxySettings = false;
			return _selectActivationDialog;
		}

		public static SelectActivation GetRegisterProductDialog(List<string> editions = null)
		{
			var _selectActivationDialog = GetSelectActivationDialog(editions);
			_selectActivationDialog.ShowTrialLicenseLinks = true;
			// The direct cast below relies on this call having made the Free control current; any
			// other current control would make the cast throw InvalidCastException.
			_selectActivationDialog.SetActivationControl(TorbeRo.Shared.Controls.Activation.ActivationType.ActivationTypeEnum.Free, false); //to be sure that Free control is active during activate
			((TorbeRo.Shared.Controls.Activation.RegisterFree)_selectActivationDialog.CurrentActivationControl).AllowDoNotRegister = false;
			return _selectActivationDialog;
		}

		public static bool TheFirstRun
		{
			get
			{
				var licenseActivation = LicenseHelperBase<RaLicenseActivation>.GetLicenseActivation();
				// True only when both hold: no license and the ContinueWithFree setting off.
				if (!licenseActivation.IsLicensed && !LicenseSettings.Instance.ContinueWithFree)
				{
					return true;
				}
				return false;
			}
		}

		public static Form GetLicensingForm()
		{
			if(RaLicenseActivation.IsBootRestoreMode)
				return null;

			if (TheFirstRun)
			{
				return GetSelectActivationDialog();
			}

			if (!LicenseHelperBase<RaLicenseActivation>.IsRegistered)
			{
				return GetRegisterProductDialog();
			}

			// Null means no licensing dialog is needed; null is also returned in boot restore
			// mode.
			return null;
		}
	}
}
