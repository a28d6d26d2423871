/*
 * License-key activation view model: it marks offline activation as a license and swaps in its own
 * email prompt.
 */
using System.Globalization;
using System.Reflection;
using TorbeRo.Shared.Controls.Activation;
using TorbeRo.Shared.Controls.Resources;

namespace TorbeRo.Shared.WPF.Activation
{
	[Obfuscation]
	public class LicenseActivationVM : BaseActivationVM
	{
		public LicenseActivationVM()
		{
			OfflineActivationType = ActivationType.License;
		}

		public override string GetEnterEmailDescriptionText()
		{
			// The string is looked up under the current UI culture on each call, so it follows the
			// language active at that moment.
			return ResourceManager.GetString("strEnterEmailAndLicenseKeyAndClickActivate", CultureInfo.CurrentUICulture);
		}
	}
}
