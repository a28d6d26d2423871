using System;
using System.Collections.Generic;
using System.Linq;
using GalroLio.CorpServices;
using GalroLio.CorpServices.Activation;
using TorbeRo.Shared.Controls.Activation;

namespace TorbeRo.Base
{
	/// <summary>
	/// The client's licensing API (command line, activation pages) mapped onto the program's one
	/// licence object, 003's BaseLicenseActivation. It keeps no licence state of its own.
	/// </summary>
	public class ClientActivation
	{
		public ClientActivation(BaseLicenseActivation activation)
		{
			Activation = activation;
		}

		public BaseLicenseActivation Activation { get; private set; }

		public bool IsLicensed { get { return Activation.IsLicensed; } }
		public bool IsRegistered { get { return Activation.IsRegistered; } }

		public string GetSupportEmail() { return Activation.GetSupportEmail(); }

		public string GetFreewareProductID() { return Activation.GetFreewareProductId(); }

		/// <summary>The machine's hardware id, which every activation request carries; empty when missing.</summary>
		public string GetEnvironmentData() { return HardwareId.GetValue(); }

		public string GetOSType() { return Environment.OSVersion.ToString(); }

		public string GetVersion() { return Activation.GetProductVersion(); }

		/// <summary>The editions this program's licences are for, with the running version.</summary>
		public IList<Shared.Controls.Activation.ProductInfo> GetProductInfo()
		{
			return Activation.SupportedProductEditions.Select(e => new Shared.Controls.Activation.ProductInfo(e.ProductName, GetVersion())).ToList();
		}

		/// <summary>Registers the free version (003's freeware activation); the record gets the result text.</summary>
		public bool RegisterProduct(Current_Product record)
		{
			var parameters = new ActivationParameters
			{
				Email = record.Email,
				TrialActivationCode = record.TrialActivationCode,
				ProductId = GetFreewareProductID(),
				IsFreeware = true,
				ShowThanksForActivation = TorbeRo.Shared.Dialogs.Activation.SelectActivation.ShowThanksForActivation
			};
			var result = Activation.ActivateFreeware(parameters);
			record.Result = parameters.OutMessage;
			return result;
		}

		public bool ActivateLicense(string email, string key, out string message)
		{
			return Activation.ActivateLicense(email, key, out message);
		}

		public string GetOfflineActivationRequest(OfflineActivationParameters parameters)
		{
			return Activation.GetOfflineActivationRequestEncrypted(parameters);
		}

		/// <summary>The offline key is the licence XML sent back for an offline request; 003 checks it.</summary>
		public bool ActivateOffline(string email, string key, string offlineKey, out string message)
		{
			return Activation.ActivateOffline(offlineKey, out message);
		}

		public bool ActivateFreeware(ActivationParameters parameters)
		{
			return Activation.ActivateFreeware(parameters);
		}

		public bool ActivateTrial(string email, string productId, bool showThanksForActivation, out string message, out DateTime? expirationDate, string trialActivationCode)
		{
			var parameters = new ActivationParameters
			{
				Email = email,
				ProductId = string.IsNullOrEmpty(productId) ? Activation.GetProductId() : productId,
				ShowThanksForActivation = showThanksForActivation,
				TrialActivationCode = trialActivationCode
			};
			var result = Activation.ActivateTrial(parameters);
			message = parameters.OutMessage;
			expirationDate = parameters.OutExpireDate;
			return result;
		}
	}
}
