/*
 * Reads, checks and activates product licenses that are kept as signed XML in a key file, calling
 * activation web services for commercial, trial and freeware licenses and for releasing them.
 * GetCurrentLicenseDetails is the hub: it parses the stored XML through CheckLicenseXml and, when
 * that fails, tries in turn the saved activation key, freeware (for freeware products) or a trial,
 * then caches the result in _currentLicenseDetails. Every successful activation goes through
 * UpdateCurrentLicense, which writes the XML, re-enters GetCurrentLicenseDetails with force to
 * refresh the cache and copies email and key into the license settings. The parsed details and the
 * raw XML are both cached until ClearCachedLicenseInfo is called, while the registration flag is
 * static and so shared by all instances.
 */
using System;
using System.Linq;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Xml;
using GalroLio.CorpServices.Activation.WebServices;
using GalroLio.CorpServices.Properties;

namespace GalroLio.CorpServices.Activation
{
	/// <summary>
	/// Service to licence products
	/// </summary>
	public abstract class BaseLicenseActivation : AbstractLicenseActivation
	{
		/// <summary>
		/// Parsed state of one license XML. IsLicense is never set by CheckLicenseXml; only
		/// GetCurrentLicenseDetails sets it, and only for a valid license that is neither trial nor
		/// freeware.
		/// </summary>
		protected class CurrentLicenseDetails
		{
			public bool IsLicense { get; set; }
			public bool IsTrial { get; set; }
			public bool IsFreeware { get; set; }
			public DateTime? ExpirationDate { get; set; }
			/// <summary>
			/// Create (usually activation) date
			/// </summary>
			public DateTime CreateDate { get; set; }
			public string ErrorMessage { get; set; }
			public Guid ProductId { get; set; }
			/// <summary>
			/// The license XML with its Signature element replaced by a Serial element holding the
			/// hardware id. It stays empty when there is no Signature node, which makes
			/// CheckLicenseXml fail.
			/// </summary>
			public string ReturnVal { get; set; }
			public string Signature { get; set; }
			public string UserEmail { get; set; }
			public string LicenseKey { get; set; }
			/// <summary>
			/// MinValue marks "not set"; the getter then falls back to CreateDate, so a license
			/// without MaintenanceExpires reports its creation date.
			/// </summary>
			private DateTime _maintenanceExpires = DateTime.MinValue;
			/// <summary>
			/// If not set, equals CreateDate
			/// </summary>
			public DateTime MaintenanceExpires
			{
				get
				{
					return (!_maintenanceExpires.Equals(DateTime.MinValue))
						? _maintenanceExpires
						: CreateDate;
				}
				set
				{
					_maintenanceExpires = value;
				}
			}
			/// <summary>
			/// Returns true for all licenser types: Commercial, Trial, Freeware
			/// </summary>
			public bool LicenseIsValid { get { return IsLicense || IsTrial || IsFreeware; }}
			public bool IsExpired
			{
				get
				{
					// A null ExpirationDate means no expiry. Dates are parsed with AssumeUniversal
					// and no AdjustToUniversal, so they come back as local time and compare
					// correctly with DateTime.Now.
					return ExpirationDate != null && ExpirationDate.Value < DateTime.Now;
				}
			}
			public TrialCheckStatus TrialStatus { get; set; }
			public NameValueCollection Features { get; set; }
			public string TrialActivationCode { get; set; }

			public CurrentLicenseDetails()
			{
				CreateDate = DateTime.MinValue;
				Features = new NameValueCollection();
				TrialStatus = TrialCheckStatus.NotExists;
				ReturnVal = string.Empty;
				Signature = string.Empty;
			}
		}

		private const string ClsName = "License.Base";

		private CurrentLicenseDetails _currentLicenseDetails;
		private string _licenseXml;
		/// <summary>
		/// Static, so one cached answer is shared by every instance until ClearRegistered resets
		/// it.
		/// </summary>
		private static bool? _isRegistered;
		protected abstract string GetLicenseKeyFile();

		/// <summary>
		/// Activate full licence for valuable key
		/// </summary>
		/// <param name="email">user email</param>
		/// <param name="activationKey">activation key</param>
		/// <param name="message">license info (error) message - for display to user</param>
		/// <returns>true if activation success</returns>
		public bool ActivateLicense(string email, string activationKey, out string message)
		{
			var clsFuncName = string.Format("{0}.ActivateLicense", ClsName);
			Logger.Notice(clsFuncName);
			Guid someGuid;
			// The key must parse as a GUID before any web call is made.
			if (!Guid.TryParse(activationKey, out someGuid))
			{
				Logger.ErrorFormat("{0}: invalid key format", clsFuncName);
				message = Resources.strLicenseActivationInvalidLicenseKey;
				return false;
			}

			var productInfo = ProductInformation.GetProductInfo(new ProductInfoParameters { LicenseActivateKey = activationKey });
			if (productInfo == null)
			{
				Logger.ErrorFormat("{0}: failed to get product info", clsFuncName);
				message = GetActivationErrorMessage(ActivationErrorCodes.LicenseKeyDoesNotExist);
				return false;
			}

			if (!IsProductIdSupported(productInfo.productID.ToString()))
			{
				Logger.ErrorFormat("{0}: product {1} not supported; supported: {2}, email: {3}",
					clsFuncName, productInfo.productID,
					string.Join("; ", SupportedProductEditions.Select(pi => pi.Id)), email);
				message = GetActivationErrorMessage(ActivationErrorCodes.ProductDoesNotMatch);
				return false;
			}


			var isValid = false;
			using (var licenseActivationWebSvc = new Activation7())
			{
				var aParams = new OfflineActivationParameters
				{
					Email = email,
					ActivationKey = activationKey,
					ProductId = Guid.Empty.ToString()
				};
				var encryptedActivationKey = GenerateActivationCodeEncrypted(aParams);
				var infoString = GenerateInformationStringEncrypted();
				int status;
				var license = licenseActivationWebSvc.ActivateLicense(encryptedActivationKey, infoString, out status);
				// temp workaround until we rebuild activation server
				var significantStatus = status & ~((int)ActivationErrorCodes.OnlySmallAdvancementAvailable);
				if (significantStatus > 0)
				{
					Logger.ErrorFormat("{0} failed: error code: {1}", clsFuncName, status);
					message = GetActivationErrorMessage((ActivationErrorCodes)status);
				} else
				{
					CurrentLicenseDetails ldetails;
					// Reaching this point does not yet mean success: the returned XML must pass
					// the version, signature and expiry checks for this machine.
					if (!CheckLicenseXml(license.LicenseXML, out ldetails))
					{
						Logger.ErrorFormat("{0}.CheckLicenseXml failed", clsFuncName);
						message = GetActivationErrorMessage(ActivationErrorCodes.UnexpectedError);
					}
					else
					{
						Logger.NoticeFormat("{0}: success. Feature set: {1}", clsFuncName, license.FeatureSet);
						UpdateCurrentLicense(license.LicenseXML);
						// UpdateCurrentLicense has just refreshed the cache, so IsLicensed reads
						// the new license. It is true only for a commercial type, so a key that
						// yields a trial or freeware license makes this method return false.
						isValid = IsLicensed;
						if (!isValid)
						{
							Logger.ErrorFormat("{0} failed: error code: {1}", clsFuncName, status);
						}
						message = isValid
							? Resources.strYouSuccessfullyActivatedProduct
							: string.Format(Resources.strActivationFailed, GetSupportEmail());
					}
				}
			}
			return isValid;
		}

		public bool ActivateOffline(string offlineLicenseXml, out string message)
		{
			message = string.Empty;
			CurrentLicenseDetails ldetails;
			// On failure ldetails still holds whatever was parsed before the failing step,
			// including ProductId, so the message can tell a product mismatch from an expired
			// license. Other failures leave the message empty.
			var result = CheckLicenseXml(offlineLicenseXml, out ldetails);
			if (result)
			{
				UpdateCurrentLicense(offlineLicenseXml);
				return true;
			}
			else
			{
				if (!IsProductIdSupported(ldetails.ProductId.ToString()))
				{
					message = GetActivationErrorMessage(ActivationErrorCodes.ProductDoesNotMatch);
				}
				else
				{
					if (ldetails.IsExpired)
					{
						message = ldetails.IsTrial
								? Resources.strTrialPeriodHasExpired
								: GetActivationErrorMessage(ActivationErrorCodes.ExpireDateIsSet);
					}
				}
			}
			return false;
		}
				
		/// <summary>
		/// Activate trial for specified number of days and for specified features
		/// </summary>
		/// <returns>true if request finished successfully</returns>
		public bool ActivateTrial()
		{
			var parameters = new ActivationParameters
			{
				ProductId = GetProductId(),
				Email = GetLicenseSettings().UserEmail,
				ShowThanksForActivation = true
			};
			return ActivateTrial(parameters);
		}
		public bool ActivateTrial(ActivationParameters parameters)
		{
			var clsFuncName = string.Format("{0}.ActivateTrial", ClsName);
			Logger.Notice(clsFuncName);

			var success = false;
			// Captured before the web call because a successful activation refreshes the cache and
			// sets the status to OK. The old value limits the confirm call to a machine that had
			// no trial before.
			var oldTsStatus = GetTrialStatus();
			using (var licenseActivationWebSvc = new Activation7())
			{
				var encryptedProductId = GenerateActivationCodeEncrypted(parameters.GetOfflineActivationParameters());
				var infoString = GenerateInformationStringEncrypted();
				int status;
				var trial = licenseActivationWebSvc.RequestTrial(encryptedProductId, infoString, out status);
				if (status != (int)ActivationErrorCodes.NoError)
				{
					Logger.ErrorFormat("{0} failed: error code: {1}", clsFuncName, status);
					// Flags are tested in order, so when several bits are set the invalid-code
					// message wins over expiry, and expiry wins over the hardware-exists message.
					if ((status & (int)ActivationErrorCodes.InvalidTrialActivationCode) ==
						(int)ActivationErrorCodes.InvalidTrialActivationCode)
						parameters.OutMessage = Resources.strInvalidTrialActivationCode;
					else if ((status & (int)ActivationErrorCodes.TrialPeriodHasExpired) ==
							 (int)ActivationErrorCodes.TrialPeriodHasExpired)
						parameters.OutMessage = Resources.strTrialPeriodHasExpired;
					else if ((status & (int)ActivationErrorCodes.HardwareAlreadyExists) ==
							 (int)ActivationErrorCodes.HardwareAlreadyExists)
						parameters.OutMessage = string.Format(Resources.strTrialKeyHasBeenAlreadyRequested, GetSupportEmail());
					else
						parameters.OutMessage = GetActivationErrorMessage((ActivationErrorCodes) status, GetSupportEmail());
				}
				else
				{
					CurrentLicenseDetails tmpDetails;
					if (!CheckLicenseXml(trial.LicenseXML, out tmpDetails))
					{
						// CheckLicenseXml has stored ExpirationDate before it fails on expiry, so
						// the date is still available. GetCurrentLicenseDetails uses a non-null
						// OutExpireDate to set the Expired trial status.
						parameters.OutExpireDate = tmpDetails.ExpirationDate;
						if (parameters.OutExpireDate != null && parameters.OutExpireDate.Value < DateTime.Now)
						{
							// trial expired
							parameters.OutMessage = Resources.strTrialPeriodHasExpired;
							Logger.ErrorFormat("{0}.CheckLicenseXml failed: trial period has expired", clsFuncName);
						}
						else
						{
						   parameters.OutMessage = string.Format(Resources.strTrialRequestFailed, GetSupportEmail());
							Logger.ErrorFormat("{0}.CheckLicenseXml failed", clsFuncName);
						}
					}
					else
					{
						Logger.NoticeFormat("{0}: success, feature set: {1}", clsFuncName, trial.FeatureSet);
						UpdateCurrentLicense(trial.LicenseXML);
						success = true;
						parameters.OutMessage = Resources.strYouSuccessfullyActivatedProduct;
						if (parameters.ShowThanksForActivation && CallTrialConfirmUrl && oldTsStatus == TrialCheckStatus.NotExists)
						{
							TrialCallConfirmUrl(GetProductAlias(), GetProductFamily(), HardwareId.GetValue(false), tmpDetails.UserEmail);
						}
					}
				}
			}
			return success;
		}

		public virtual bool ActivateFreeware(ActivationParameters parameters)
		{
			var clsFuncName = string.Format("{0}.ActivateFreeware", ClsName);
			Logger.Notice(clsFuncName);

			var success = false;
			using (var licenseActivationWebSvc = new Activation7())
			{
				var encryptedParams = GenerateActivationCodeEncrypted(parameters.GetOfflineActivationParameters());
				var infoString = GenerateInformationStringEncrypted();
				// Reset so that a caller can tell a parse failure with a date from a request that
				// failed without one.
				parameters.OutExpireDate = null;

				int status;
				var freeware = licenseActivationWebSvc.RequestFreeware(encryptedParams, infoString, out status);
				if (status != (int)ActivationErrorCodes.NoError)
				{
					Logger.ErrorFormat("{0} failed: error code: {1}", clsFuncName, status);
					if ((status & (int)ActivationErrorCodes.InvalidTrialActivationCode) ==
						(int)ActivationErrorCodes.InvalidTrialActivationCode)
						parameters.OutMessage = Resources.strInvalidTrialActivationCode;
					else if ((status & (int)ActivationErrorCodes.HardwareAlreadyExists) ==
							 (int)ActivationErrorCodes.HardwareAlreadyExists)
						parameters.OutMessage = string.Format(Resources.strFreewareActivationFailed, GetSupportEmail());
					else
						parameters.OutMessage = GetActivationErrorMessage((ActivationErrorCodes) status, GetSupportEmail());
				}
				else
				{
					CurrentLicenseDetails tmpDetails;
					if (!CheckLicenseXml(freeware.LicenseXML, out tmpDetails))
					{
						parameters.OutExpireDate = tmpDetails.ExpirationDate;
						parameters.OutMessage = string.Format(Resources.strFreewareRequestFailed, GetSupportEmail());
						Logger.ErrorFormat("{0}.CheckLicenseXml failed", clsFuncName);
					}
					else
					{
						Logger.NoticeFormat("{0}: success", clsFuncName);
						UpdateCurrentLicense(freeware.LicenseXML);
						success = true;
						parameters.OutMessage = Resources.strYouSuccessfullyActivatedProduct;
						// Unlike the trial path, this does not depend on the previous trial
						// status.
						if (parameters.ShowThanksForActivation && CallTrialConfirmUrl)
						{
							CallConfirmUrl(
								"https://www.vendor.example/freeware-activation-thanks.aspx?c={0}",
								GetProductAlias(),
								GetProductFamily(),
								HardwareId.GetValue(false),
								tmpDetails.UserEmail);
						}
					}
				}
			}
			return success;
		}

		/// <summary>
		/// Releases license for configured user
		/// </summary>
		/// <returns></returns>
		public ActivationErrorCodes ReleaseLicense()
		{
			return ReleaseLicenseByParameters();
		}

		protected ActivationErrorCodes ReleaseLicenseByParameters(OfflineActivationParameters parameters = null)
		{
			var clsFuncName = string.Format("{0}.ReleaseLicense", ClsName);
			// With no parameters, the email and key saved in the license settings are released.
			var executionparams = parameters ?? new OfflineActivationParameters
			{
				Email = GetLicenseSettings().UserEmail,
				ActivationKey = GetLicenseSettings().ActivateKey,
			};

			Logger.NoticeFormat("{0} for {1}", clsFuncName, executionparams.Email);
			var encryptedActCode = GenerateActivationCodeEncrypted(executionparams);
			var service = new Activation6();
			int status = service.ReleaseLicenseActivation(encryptedActCode, "Released by user. Build: " + GetProductVersion());
			var activationStatus = (ActivationErrorCodes)status;
			switch (activationStatus)
			{
				// NothingToReset is treated like success, so local state is cleared when the
				// server has no activation to release.
				case ActivationErrorCodes.NoError:
				case ActivationErrorCodes.NothingToReset:
					if (activationStatus == ActivationErrorCodes.NothingToReset)
					{
						Logger.WarnFormat("{0}: {1}", clsFuncName, activationStatus);
					}
					// Clears the saved key, deletes the key file and drops both caches, so the
					// next query parses an absent file and falls back to trial or freeware
					// handling. File.Delete does not throw when the file is already gone.
					GetLicenseSettings().ActivateKey = string.Empty;
					GetLicenseSettings().Save();
					DeleteLicenseKeyFile();
					ClearCachedLicenseInfo();
					break;
				default:
					Logger.ErrorFormat("{0} failed, error code: {1}", clsFuncName, activationStatus);
					break;
			}
			return activationStatus;
		}

		public override bool IsLicensed { get { return GetCurrentLicenseDetails(false, false).IsLicense; } }

		[System.Xml.Serialization.XmlIgnore]
		public string LicenseProductId
		{
			get
			{
				var productId = GetCurrentLicenseDetails(false, false).ProductId.ToString();
				if (!IsProductIdSupported(productId))
				{
					// A license for a product this class does not support is reported as the empty
					// GUID.
					productId = Guid.Empty.ToString();
				}

				return productId;
			}
		}

		/// <summary>
		/// Returns time when license has been generated.
		/// </summary>
		/// <returns></returns>
		public DateTime GetCreateDate()
		{
			return GetCurrentLicenseDetails(false, false).CreateDate;
		}

		/// <summary>
		/// Returns date when trial will become expired.
		/// </summary>
		/// <returns></returns>
		public DateTime GetMaintenanceExpires()
		{
			return GetCurrentLicenseDetails(false, false).MaintenanceExpires;
		}

		public override NameValueCollection GetLicenseFeatures()
		{
			return GetCurrentLicenseDetails(false, false).Features;
		}

		/// <summary>
		/// Returns current trial-activation-code
		/// </summary>
		/// <returns></returns>
		public virtual string GetTrialActivationCode()
		{
			return GetCurrentLicenseDetails(false, false).TrialActivationCode;
		}

		public override DateTime? GetExpirationDate()
		{
			return GetCurrentLicenseDetails(false, false).ExpirationDate;
		}
		public int TrialDaysLeft()
		{
			if (!IsTrial)
				return 0;

			var expDate = GetExpirationDate();
			if (expDate == null)
				return 0;
			// The cast truncates toward zero and one is added. For example, 2.5 days left gives 3,
			// 0.3 days gives 1, half a day past expiry also gives 1 because (int)-0.5 is 0, and
			// 1.5 days past expiry gives 0.
			return (int)expDate.Value.Subtract(DateTime.Now).TotalDays + 1;
		}

		public bool IsExpired
		{
			get { return GetCurrentLicenseDetails(false, false).IsExpired; }
		}
		
		public override TrialCheckStatus GetTrialStatus()
		{
			return GetCurrentLicenseDetails(false, false).TrialStatus;
		}

		public TrialCheckStatus CheckAndActivateTrialKey()
		{
			// Forces a fresh check and allows a trial request even when the stored license has
			// expired.
			return GetCurrentLicenseDetails(true, true).TrialStatus;
		}

		protected CurrentLicenseDetails GetCurrentLicenseDetails(bool force)
		{
			return GetCurrentLicenseDetails(true, force);
		}
		/// <summary>
		/// tryToActivateExpired allows reactivation and trial requests even when the stored license
		/// is expired. force bypasses the cache and also allows a trial request when no license XML
		/// is stored.
		/// </summary>
		protected virtual CurrentLicenseDetails GetCurrentLicenseDetails(bool tryToActivateExpired, bool force)
		{
			var clsFuncName = string.Format("{0}.GetCurrentLicenseDetails", ClsName);
			if (!force && _currentLicenseDetails != null)
				return _currentLicenseDetails;

			// CheckLicenseXml always replaces _currentLicenseDetails with a new object before it
			// checks anything, so the field is non-null below even when the check fails.
			var techStatus = CheckLicenseXml(out _currentLicenseDetails);
			var activateKey = GetLicenseSettings().ActivateKey;
			var userEmail = GetLicenseSettings().UserEmail;
			if (!techStatus)
			{
				// regular license expires, we should check if we have a valid activation key
				if ((tryToActivateExpired || !_currentLicenseDetails.IsExpired) && !string.IsNullOrEmpty(activateKey))
				{
					Logger.NoticeFormat("{0}: activate by known activation key required", clsFuncName);
					string message;
					// ActivateLicense re-enters this method through UpdateCurrentLicense with
					// force, which overwrites the cache. The check is then run again here so
					// techStatus reflects the new file.
					if (ActivateLicense(userEmail, activateKey, out message))
					{
						techStatus = CheckLicenseXml(out _currentLicenseDetails);
					}
					_currentLicenseDetails.ErrorMessage = message;
				}
			}
			// Freeware products return from this branch whatever the outcome, so the trial logic
			// below applies only to non-freeware products.
			if (!techStatus && IsFreeWare)
			{
				if (string.IsNullOrEmpty(userEmail))
				{
					// User did not select freeware option, so we can't activate it automatically
					_currentLicenseDetails.ErrorMessage = null;
				}
				else
				{
					Logger.NoticeFormat("{0}: activate freeware required", clsFuncName);
					var ft = new ActivationParameters
					{
						Email = userEmail,
						ProductId = GetFreewareProductId(),
						IsFreeware = true
					};
					if (ActivateFreeware(ft))
					{
						CheckLicenseXml(out _currentLicenseDetails);
						_currentLicenseDetails.ErrorMessage = ft.OutMessage;
					}
					else
					{
						_currentLicenseDetails.ErrorMessage = null;
					}
				}
				return _currentLicenseDetails;
			}
			// Reached for a non-freeware product that has no valid license and no saved activation
			// key.
			if (!techStatus && string.IsNullOrEmpty(activateKey))
			{
				// OK, no license, no freeware, may be trial?
				var wasTrialAlreadyRequested = !force && string.IsNullOrEmpty(GetLicenseXml());
				var productId = GetProductId();
				if (string.Compare(productId, Guid.Empty.ToString(), StringComparison.OrdinalIgnoreCase) == 0)
				{
					// There is no available trial
					wasTrialAlreadyRequested = true;
				}
				if (wasTrialAlreadyRequested)
				{
					Logger.NoticeFormat("{0}: activate trial cancelled, was not requested before", clsFuncName);
					_currentLicenseDetails.TrialStatus = TrialCheckStatus.NotExists;
					return _currentLicenseDetails;
				}
				Logger.NoticeFormat("{0}: activate trial required", clsFuncName);
				var parameters = new ActivationParameters
				{
					Email = userEmail,
					ProductId = GetProductId(),
					ShowThanksForActivation = false
				};
				// trying to activate trial
				if ((tryToActivateExpired || !_currentLicenseDetails.IsExpired) && ActivateTrial(parameters))
				{
					techStatus = CheckLicenseXml(out _currentLicenseDetails);
				}
				else
				{
					if (!string.IsNullOrEmpty(parameters.OutMessage))
					{
						_currentLicenseDetails.ErrorMessage = parameters.OutMessage;
					}
					// The reason for a failed trial is worked out in order: an empty hardware id
					// gives HIDError, a returned but rejected license with a date gives Expired,
					// and anything else gives Failed.
					if (string.IsNullOrEmpty(HardwareId.GetValue(false)))
					{
						Logger.ErrorFormat("{0}: hardware id error", clsFuncName);
						_currentLicenseDetails.TrialStatus = TrialCheckStatus.HIDError;
					}
					else
					{
						if (parameters.OutExpireDate != null)
						{
							Logger.NoticeFormat("{0}: trial license valid until {1}",
								clsFuncName, parameters.OutExpireDate.Value.ToLocalTime().ToLongDateString());
							_currentLicenseDetails.TrialStatus = TrialCheckStatus.Expired;
							_currentLicenseDetails.ExpirationDate = parameters.OutExpireDate;
						}
						else
						{
							Logger.ErrorFormat("{0}: trial license key is invalid", clsFuncName);
							_currentLicenseDetails.TrialStatus = TrialCheckStatus.Failed;
						}
					}
				}
			}
			// Makes the three type flags exclusive after a successful check. For example, a valid
			// license of type Trial ends with IsLicense false and status OK, and any other type
			// than Trial or Freeware ends with IsLicense true.
			if (techStatus)
			{
				if (_currentLicenseDetails.IsTrial)
				{
					_currentLicenseDetails.IsLicense = false;
					_currentLicenseDetails.IsFreeware = false;
					_currentLicenseDetails.TrialStatus = TrialCheckStatus.OK;
				}
				else if (_currentLicenseDetails.IsFreeware)
				{
					_currentLicenseDetails.IsLicense = false;
					_currentLicenseDetails.TrialStatus = TrialCheckStatus.NotExists;
				}
				else
				{
					_currentLicenseDetails.IsLicense = true;
					_currentLicenseDetails.IsFreeware = false;
					_currentLicenseDetails.TrialStatus = TrialCheckStatus.NotExists;
				}
			}
			return _currentLicenseDetails;
		}

		protected virtual bool CheckLicenseXml(out CurrentLicenseDetails licenseDetails)
		{
			return CheckLicenseXml(GetLicenseXml(), out licenseDetails);
		}
		
		/// <summary>
		/// Checks run in order: root, supported product, type, optional fields, product version,
		/// signature with hardware id, expiry. The first failure returns false, leaving earlier
		/// parsed fields in licenseDetails. Passing false for isCurrentProductLicense skips the
		/// version, signature and expiry checks.
		/// </summary>
		protected bool CheckLicenseXml(string licenseXml, out CurrentLicenseDetails licenseDetails, bool isCurrentProductLicense = true)
		{
			licenseDetails = new CurrentLicenseDetails();

			if (string.IsNullOrEmpty(licenseXml))
				return false;

			licenseDetails.ExpirationDate = null;
			licenseDetails.IsTrial = false;
			licenseDetails.IsFreeware = false;
			licenseDetails.CreateDate = DateTime.MinValue;

			var doc = new XmlDocument();
			// LoadXml throws XmlException on malformed text, and the Guid constructor below throws
			// on a bad id; neither is caught here.
			doc.LoadXml(licenseXml);
			var root = doc.SelectSingleNode("License");
			if (root == null)
				return false;

			const string prodCat = "ProductID";

			var productIdNode = root.SelectSingleNode(prodCat);
			if (productIdNode == null)
			{
				return false;
			}

			var productId = productIdNode.InnerText;
			// Stored before the supported check so that callers can report a product mismatch.
			licenseDetails.ProductId = new Guid(productId);
			if (!IsProductIdSupported(productId))
			{
				return false;
			}

			var typeNode = root.SelectSingleNode("Type");

			if (typeNode == null)
			{
				return false;
			}

			// Any other type text leaves both flags false, and the license is later treated as
			// commercial.
			switch (typeNode.InnerText)
			{
				case "Trial":
					licenseDetails.IsTrial = true;
					break;
				case "Freeware":
					licenseDetails.IsFreeware = true;
					break;
			}
			// The double slash finds an Options element at any depth under License. Entries are
			// separated by semicolons and split at the first '='. For example, "A=1;B;C=x=y" gives
			// A→"1", B→"True" and C→"x=y".
			var options = doc.SelectSingleNode("License//Options");
			if (options != null)
			{
				foreach (var fv in options.InnerText.Split(';'))
				{
					if (!string.IsNullOrEmpty(fv))
					{
						// An entry such as "=v" has '=' at index 0, so it is stored whole as a
						// name with the value "True".
						if (fv.IndexOf('=') > 0)
						{
							// NameValueCollection.Add appends to an existing key, so a repeated
							// name gives a comma-joined value.
							licenseDetails.Features.Add(fv.Substring(0, fv.IndexOf('=')), fv.Substring(fv.IndexOf('=') + 1));
						}
						else
						{
							licenseDetails.Features.Add(fv, "True");
						}
					}
				}
			}

			var email = root.SelectSingleNode("Email");
			if (email != null)
			{
				licenseDetails.UserEmail = email.InnerText;
			}

			var licenseKey = root.SelectSingleNode("LicenseKey");
			if (licenseKey != null)
			{
				licenseDetails.LicenseKey = licenseKey.InnerText;
			}

			var code = root.SelectSingleNode("Code");
			if (code != null)
			{
				licenseDetails.TrialActivationCode = code.InnerText;
			}

			var expires = root.SelectSingleNode("Expires");
			if (expires != null)
			{
				DateTime expiresValue;
				if (!DateTime.TryParse(expires.InnerText, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out expiresValue))
				{
					return false;
				}
				licenseDetails.ExpirationDate = expiresValue;
				// This only sets the message; the expiry rejection happens at the end and only for
				// the current product.
				if (licenseDetails.IsExpired)
				{
					licenseDetails.ErrorMessage = Resources.strTrialPeriodHasExpired;
				}
			}

			var created = root.SelectSingleNode("Created");
			if(created != null)
			{
				DateTime createdValue;
				if (!DateTime.TryParse(created.InnerText, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out createdValue))
				{
					return false;
				}
				licenseDetails.CreateDate = createdValue;
			}
			
			// Reset so that, without the element, the getter falls back to CreateDate.
			licenseDetails.MaintenanceExpires = DateTime.MinValue;
			var maintenanceExpires = root.SelectSingleNode("MaintenanceExpires");
			if(maintenanceExpires != null)
			{
				DateTime maintenanceDate;
				if (!DateTime.TryParse(maintenanceExpires.InnerText, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out maintenanceDate))
				{
					return false;
				}
				licenseDetails.MaintenanceExpires = maintenanceDate;
			}
			
			var productVersion = root.SelectSingleNode("ProductVersion");
			if(productVersion == null)
			{
				return false;
			}
			// The license must carry exactly this build's version (case-insensitive), so a version
			// change makes the stored license fail this check.
			if (isCurrentProductLicense && string.Compare(productVersion.InnerText, GetProductVersion(), StringComparison.OrdinalIgnoreCase) != 0)
			{
				return false;
			}

			// The signature is checked against the XML with Signature swapped for this machine's
			// hardware id, so the result depends on the machine the check runs on.
			var serial = doc.CreateElement("Serial");
			serial.InnerText = HardwareId.GetValue(false);

			var signature = root.SelectSingleNode("Signature");
			if (signature != null)
			{
				licenseDetails.Signature = signature.InnerText;

				root.ReplaceChild(serial, signature);
				licenseDetails.ReturnVal = doc.InnerXml;
			}

			if (string.IsNullOrEmpty(licenseDetails.ReturnVal))
			{
				return false;
			}
			if (isCurrentProductLicense && !CheckSign(licenseDetails.ReturnVal, licenseDetails.Signature))
			{
				return false;
			}

			if (isCurrentProductLicense)
			{
				if (licenseDetails.ExpirationDate != null && licenseDetails.ExpirationDate.Value < DateTime.Now)
					return false;
			}

			return true;
		}

		private bool IsProductIdSupported(string licenseProductId)
		{
			// Compares against each supported edition id, ignoring case; an empty edition list
			// supports nothing.
			return SupportedProductEditions.Any(item => item.Id.Equals(licenseProductId, StringComparison.OrdinalIgnoreCase));
		}

		
		/// <summary>
		/// Return true if Ok, false if license expired (or failed). In this case it'll try to activate trial or freeware - depend on product._isFreeware flag
		/// </summary>
		/// <param name="errorMessage"></param>
		/// <param name="expired"></param>
		/// <returns></returns>
		public virtual bool IsAuthorizedToRun(out string errorMessage, out bool expired)
		{
			return IsAuthorizedToRun(true, out errorMessage, out expired);
		}

		public virtual bool IsAuthorizedToRun(bool tryToActivateExpired, out string errorMessage, out bool expired)
		{
			var ld = GetCurrentLicenseDetails(tryToActivateExpired, false);
			expired = ld.IsExpired;
			errorMessage = ld.ErrorMessage;
			// A valid type alone is not enough; expiry is checked again here.
			return ld.LicenseIsValid && !ld.IsExpired;
		}

		public virtual string GetLicenseXml()
		{
			// An empty cached value counts as missing, so an empty or absent file is looked for
			// again on each call. When the file does not exist the cached value, normally null, is
			// returned.
			if (!string.IsNullOrEmpty(_licenseXml))
				return _licenseXml;
			if (File.Exists(GetLicenseKeyFile()))
				_licenseXml = File.ReadAllText(GetLicenseKeyFile());
			return _licenseXml;
		}

		public virtual void SaveLicenseXml(string licenseXml)
		{
			// The file is written first, so the cache changes only after a successful write.
			File.WriteAllText(GetLicenseKeyFile(), licenseXml);
			_licenseXml = licenseXml;
		}

		public virtual void DeleteLicenseKeyFile()
		{
			File.Delete(GetLicenseKeyFile());
		}

		protected virtual void UpdateCurrentLicense(string licenseXml)
		{
			// Order matters: the forced refresh below reads the XML just cached by SaveLicenseXml,
			// and the settings are then filled from the refreshed details.
			SaveLicenseXml(licenseXml);
			// Update cached _currentLicenseDetails
			GetCurrentLicenseDetails(true, true);
			GetLicenseSettings().ContinueWithFree = _currentLicenseDetails.IsFreeware;
			if (_currentLicenseDetails.IsFreeware || _currentLicenseDetails.IsTrial)
			{
				// The saved trial activation code is cleared for both trial and freeware licenses.
				GetLicenseSettings().TrialActivationCode = string.Empty;
			}

			GetLicenseSettings().UserEmail = _currentLicenseDetails.UserEmail;
			GetLicenseSettings().ActivateKey = _currentLicenseDetails.LicenseKey;
			GetLicenseSettings().Save();
		}

		public void ClearCachedLicenseInfo()
		{
			_currentLicenseDetails = null;
			_licenseXml = null;
		}

		public virtual bool IsFreeWare
		{
			get { return false; }
		}

		/// <summary>
		/// Registration info, valid for all products
		/// </summary>
		public virtual bool RequestRegistrationKey(string userName, string email, out string message)
		{
			return RequestRegistrationKey(GetFreewareProductId(), userName, email, out message);
		}
		public virtual bool RequestRegistrationKey(string productId, string userName, string email, out string message)
		{
			// Name and email are saved before the web call, so they persist even when registration
			// fails.
			GetLicenseSettings().UserName = userName;
			GetLicenseSettings().UserEmail = email;
			GetLicenseSettings().Save();

			var encryptedRegisteredUserInfoString = GenerateRegisteredUserInformationStringEncrypted(productId, userName, email);

			var registerSvc = new WebService1();
			return registerSvc.RegisterProduct2(encryptedRegisteredUserInfoString, out message);
		}

		public virtual bool IsRegistered
		{
			get
			{
				if (_isRegistered != null)
					return _isRegistered.Value;

				// A freeware license counts as registered without checking any register key.
				if (GetCurrentLicenseDetails(false, false).IsFreeware)
					_isRegistered = true; // has free license
				else
				{
					var registerKey = GetLicenseSettings().RegisterKey;
					if (string.IsNullOrEmpty(registerKey))
						_isRegistered = false; // does not have register key
					else
					{
						var userName = GetLicenseSettings().UserName;
						var email = GetLicenseSettings().UserEmail;

						// CheckRegisterKey also writes name and email back into the settings. On a
						// valid key a freeware activation follows; its result is not checked and
						// does not change the cached answer.
						_isRegistered = CheckRegisterKey(userName, email, registerKey);
						if (_isRegistered.Value)
						{
							var ftp0 = new ActivationParameters
							{ Email = email, ProductId = GetFreewareProductId(), IsFreeware = true };
							ActivateFreeware(ftp0);
						}
					}
				}
				return _isRegistered.Value;
			}
		}

		public void ClearRegistered()
		{
			_isRegistered = null;
		}

		public virtual bool CheckRegisterKey(string userName, string email, string registerKey)
		{
			GetLicenseSettings().UserName = userName;
			GetLicenseSettings().UserEmail = email;

			// The register key is checked as a signature over the user information built for the
			// freeware product id.
			var infoString = GenerateRegisteredUserInformationString(GetFreewareProductId(), userName, email);
			var result = CheckSign(infoString, registerKey);

			if (result)
			{
                GetLicenseSettings().RegisterKey = registerKey;
			}
            // Settings are saved whether or not the key is valid, so the name and email set above
            // persist even on failure; the key itself is stored only on success.
            GetLicenseSettings().Save();

			return result;
		}
	}
}
