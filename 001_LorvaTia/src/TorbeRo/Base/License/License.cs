using GalroLio.Common;
using GalroLio.CorpServices.Activation;

namespace TorbeRo.Base.License
{
	/// <summary>
	/// Static access to the program's licence object (LicenseProvider's RaLicenseActivation) through
	/// the client's licensing API.
	/// </summary>
	public class LicenseHelperBase<T> where T : BaseLicenseActivation
	{
		private static ClientActivation _activation;

		public static ClientActivation GetLicenseActivation()
		{
			return _activation ?? (_activation = new ClientActivation(LicenseProvider.GetLicenseActivation()));
		}

		public static bool IsLicensed { get { return GetLicenseActivation().IsLicensed; } }
		public static bool IsRegistered { get { return GetLicenseActivation().IsRegistered; } }

		public static bool IsEmailAddress(string value) { return AbstractLicenseActivation.IsEmailAddress(value); }

		/// <summary>False when the machine details an activation request needs cannot be read.</summary>
		public static bool CheckEnvironment() { return !string.IsNullOrEmpty(GetLicenseActivation().GetEnvironmentData()); }

		public static bool ActivateLicense(string email, string key, out string message)
		{
			return GetLicenseActivation().ActivateLicense(email, key, out message);
		}
	}

	/// <summary>The client's name for LicenseHelperBase&lt;RaLicenseActivation&gt;.</summary>
	public class License : LicenseHelperBase<RaLicenseActivation> { }

	/// <summary>The licence settings: the one RaLicenseSettings object.</summary>
	public static class LicenseSettings
	{
		public static RaLicenseSettings Instance { get { return RaLicenseSettings.Instance; } }
	}

	/// <summary>003's activation parameters under the client's spelling ProductID.</summary>
	public class ActivationParameters : GalroLio.CorpServices.Activation.ActivationParameters
	{
		public string ProductID { get { return ProductId; } set { ProductId = value; } }
	}

	/// <summary>003's offline parameters, named where the client's licensing code looks for them.</summary>
	public class OfflineActivationParameters : GalroLio.CorpServices.Activation.OfflineActivationParameters { }
}
