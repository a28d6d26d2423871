/*
 * Trial activation view model: it marks offline activation as a trial and overrides both prompt
 * texts with trial-start wording.
 */
using System.Globalization;
using System.Reflection;
using TorbeRo.Shared.Controls.Activation;
using TorbeRo.Shared.Controls.Resources;

namespace TorbeRo.Shared.WPF.Activation
{
	[Obfuscation]
	public class TrialActivationVM : BaseActivationVM
	{
		public TrialActivationVM()
		{
			// The constructor sets this, so every instance reports the trial type from creation
			// onward.
			OfflineActivationType = ActivationType.Trial;
		}

		/// <summary>
		/// Both overrides read the current UI culture on each call rather than caching a string.
		/// </summary>
		public override string GetEnterCodeDescriptionText()
		{
			return ResourceManager.GetString("strEnterCodeStartTrial", CultureInfo.CurrentUICulture);
		}

		public override string GetEnterEmailDescriptionText()
		{
			return ResourceManager.GetString("strEnterEmailClickStartTrial", CultureInfo.CurrentUICulture);
		}
	}
}
