/*
 * View model behind a WPF activation form, holding the entered email, license key, trial
 * activation code and offline activation fields, and raising PropertyChanged on every setter so
 * bound controls refresh. It switches the form between an email mode and a trial-code mode by
 * swapping label, button and description texts, which it looks up through a ResourceManager for
 * the current UI culture. The static Logger, LicenseActivation and LicenseSettings are shared by
 * all instances and must be assigned before validation, SupportEmail or IsEmailNotExist is used.
 * BaseName must be set before any text lookup, including setting AllowTrialActivationCode, because
 * ResourceManager stays null until then.
 */
using System;
using System.Text;

namespace TorbeRo.Shared.WPF.Activation
{
	using System;
	using System.ComponentModel;
	using System.Globalization;
	using System.Reflection;
	using System.Resources;
	using log4net;
	using TorbeRo.Base;
	using GalroLio;
	using GalroLio.CommonHelpers;
	using TorbeRo.Shared.Controls;
	[Obfuscation(Exclude = true)]
	public class BaseActivationVM : INotifyPropertyChanged
	{
		/// <summary>
		/// The command ignores its parameter and flips the current mode on each run; Show and Hide
		/// set UseTrialActivationCode themselves, so two runs return the form to where it started.
		/// </summary>
		public BaseActivationVM()
		{
			HaveCodeCommand = new CustomCommand(parameter =>
			{
				if (UseTrialActivationCode)
				{
					HideTrialActivationCode();
				}
				else
				{
					ShowTrialActivationCode();
				}
			});
		}

		#region Fields
		/// <summary>
		/// Protected so derived view models can read the resource base name directly; assigning it
		/// here does not rebuild ResourceManager the way the BaseName setter does.
		/// </summary>
		protected string m_baseName;
		
		private string m_emailLabelText;
		private string m_haveCodeButtonText;
		private string m_enterEmailDescriptionText;

		private string m_email;
		private string m_licenseKey;
		/// <summary>
		/// Protected so subclasses can change the mode flags without raising PropertyChanged or the
		/// mode switch that the AllowTrialActivationCode setter performs.
		/// </summary>
		protected bool m_useTrialActivationCode;
		protected bool m_allowTrialActivationCode;
		private string m_trialActivationCode;

		private Controls.Activation.ActivationType m_offlineActivationType;
		private string m_offlineLicenseEmail;
		private string m_offlineServiceKey;
		private string m_offlineActivationKey;
		#endregion

		#region Properties
        /// <summary>
        /// Static and shared across every instance; the validation methods call Logger.Error, so a
        /// null logger makes a failed check throw NullReferenceException.
        /// </summary>
        public static TordaFenLogger Logger { get; set; }
        public static ClientActivation LicenseActivation { get; set; }
        public static AllLicenseOptionProvider LicenseSettings { get; set; }

		/// <summary>
		/// Calls the shared static LicenseActivation on every read, so reading it while that is
		/// null throws.
		/// </summary>
		public string SupportEmail
		{
			get
			{
				return LicenseActivation.GetSupportEmail();
			}
		}
		
		public ResourceManager ResourceManager { get; set; }

		/// <summary>
		/// Each assignment replaces the ResourceManager, built against the executing assembly, so
		/// later lookups use the new base name.
		/// </summary>
		public string BaseName
		{
			protected get { return m_baseName; }
			set
			{
				m_baseName = value;
				ResourceManager = new ResourceManager(value, System.Reflection.Assembly.GetExecutingAssembly());
			}
		}

		/// <summary>
		/// Each offline text part is fetched on every read for CultureInfo.CurrentUICulture;
		/// ResourceManager.GetString returns null when the key is absent.
		/// </summary>
		public string OfflineActivationServiceKeyDescription_LinkFirstPart
		{
			get
			{
				return ResourceManager.GetString("strOfflineActivationServiceKeyDescription_LinkFirstPart", CultureInfo.CurrentUICulture);
			}
		}

		public string OfflineActivationServiceKeyDescription_LinkPart
		{
			get
			{
				return ResourceManager.GetString("strOfflineActivationServiceKeyDescription_LinkPart", CultureInfo.CurrentUICulture);
			}
		}

		public string OfflineActivationServiceKeyDescription_LinkSecondPart
		{
			get
			{
				return ResourceManager.GetString("strOfflineActivationServiceKeyDescription_LinkSecondPart", CultureInfo.CurrentUICulture);
			}
		}

		public string OfflineActivationSupportEmail_LinkFirstPart
		{
			get
			{
				return ResourceManager.GetString("strOfflineActivationSupportEmail_LinkFirstPart", CultureInfo.CurrentUICulture);
			}
		}

		public string OfflineActivationSupportEmail_LinkSecondPart
		{
			get
			{
				return ResourceManager.GetString("strOfflineActivationSupportEmail_LinkSecondPart", CultureInfo.CurrentUICulture);
			}
		}

		public string OfflineActivationActivateDescription
		{
			get
			{
				return ResourceManager.GetString("strOfflineActivationActivateDescription", CultureInfo.CurrentUICulture);
			}
		}

		public string EmailLabelText
		{
			get { return m_emailLabelText; }
			set
			{
				m_emailLabelText = value;
				OnPropertyChanged("EmailLabelText");
			}
		}

		public string HaveCodeButtonText
		{
			get { return m_haveCodeButtonText; }
			set
			{
				m_haveCodeButtonText = value;
				OnPropertyChanged("HaveCodeButtonText");
			}
		}

		public string EnterEmailDescriptionText
		{
			get { return m_enterEmailDescriptionText; }
			set
			{
				m_enterEmailDescriptionText = value;
				OnPropertyChanged("EnterEmailDescriptionText");
			}
		}

		public string Email
		{
			get { return string.IsNullOrEmpty(m_email) ? m_email : m_email.Trim(); }
			set
			{
				m_email = value ?? string.Empty;
				OnPropertyChanged("Email");
			}
		}

		public string LicenseKey
		{
			get { return string.IsNullOrEmpty(m_licenseKey) ? m_licenseKey : m_licenseKey.Trim(); }
			set
			{
				m_licenseKey = value ?? string.Empty;
				OnPropertyChanged("LicenseKey");
			}
		}

		public bool UseTrialActivationCode
		{
			get { return m_useTrialActivationCode; }
			set
			{
				m_useTrialActivationCode = value;
				OnPropertyChanged("UseTrialActivationCode");
			}
		}

		/// <summary>
		/// Setting this also switches the mode: true calls ShowTrialActivationCode, false calls
		/// HideTrialActivationCode, so a single assignment updates all three texts.
		/// </summary>
		public virtual bool AllowTrialActivationCode
		{
			get { return m_allowTrialActivationCode; }
			set
			{
				m_allowTrialActivationCode = value;
				OnPropertyChanged("AllowTrialActivationCode");

				if (m_allowTrialActivationCode)
				{
					ShowTrialActivationCode();
				}
				else
				{
					HideTrialActivationCode();
				}
			}
		}

		/// <summary>
		/// Unlike Email, the setter does not turn null into empty, so this can return null after a
		/// null assignment.
		/// </summary>
		public virtual string TrialActivationCode
		{
			get { return string.IsNullOrEmpty(m_trialActivationCode) ? m_trialActivationCode : m_trialActivationCode.Trim(); }
			set
			{
				m_trialActivationCode = value;
				OnPropertyChanged("TrialActivationCode");
			}
		}

		/// <summary>
		/// Whitespace-only addresses count as missing. This does not raise PropertyChanged, so
		/// bindings only see a new value when another notification makes them re-read it.
		/// </summary>
		public bool IsEmailNotExist
		{
			get { return string.IsNullOrWhiteSpace(LicenseSettings.UserEmail); }
		}

		public Controls.Activation.ActivationType OfflineActivationType
		{
			get { return m_offlineActivationType; }
			set
			{
				m_offlineActivationType = value;
				OnPropertyChanged("OfflineActivationType");
			}
		}

		public string OfflineLicenseEmail
		{
			get { return string.IsNullOrEmpty(m_offlineLicenseEmail) ? m_offlineLicenseEmail  : m_offlineLicenseEmail.Trim() ; }
			set
			{
				m_offlineLicenseEmail = value ?? string.Empty;
				OnPropertyChanged("OfflineLicenseEmail");
			}
		}

		public string OfflineServiceKey
		{
			get { return m_offlineServiceKey; }
			set
			{
				m_offlineServiceKey = value;
				OnPropertyChanged("OfflineServiceKey");
			}
		}

		public string OfflineActivationKey
		{
			get { return m_offlineActivationKey; }
			set
			{
				m_offlineActivationKey = value;
				OnPropertyChanged("OfflineActivationKey");
			}
		}
		#endregion

		#region Commands
		/// <summary>
		/// Only the constructor assigns this. The other commands have public setters and are left
		/// null unless assigned elsewhere.
		/// </summary>
		public CustomCommand HaveCodeCommand { get; private set; }

		public CustomCommand ReportIssueCommand { get; set; }
		public CustomCommand ShowOfflineActivationCommand { get; set; }
		public CustomCommand GenerateServiceKeyCommand { get; set; }
		public CustomCommand OfflineActivateCommand { get; set; }
		public CustomCommand EmailToSupportCommand { get; set; }
		#endregion

		#region INotifyPropertyChanged

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged(string propertyName)
		{
			// The delegate is copied to a local so a handler removed between the null check and
			// the call cannot cause a null invocation.
			var handler = PropertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(propertyName));
		}
		#endregion

		#region Method
		/// <summary>
		/// The empty check runs before the format check, so a blank email reports "not specified"
		/// rather than "invalid format". errorMessage is empty whenever true is returned.
		/// </summary>
		public bool IsEmailOK(out string errorMessage)
		{
			errorMessage = string.Empty;
			if (string.IsNullOrEmpty(Email))
			{
				Logger.Error("EnterLicense: Email is empty");
				errorMessage = ResourceManager.GetString("strEmailIsNotSpecified", CultureInfo.CurrentUICulture);
				return false;
			}

			if (!FormValidName.IsValidEmail(Email))
			{
				Logger.Error("EnterLicense: Email address has invalid format");
				errorMessage = ResourceManager.GetString("strEmailHasInvalidFormat", CultureInfo.CurrentUICulture);
				return false;
			}

			return true;
		}

		public bool IsTrialActivationCodeOK(out string errorMessage)
		{
			errorMessage = string.Empty;
			// Because the getter trims, "   " becomes "" here and fails this check.
			if (string.IsNullOrEmpty(TrialActivationCode))
			{
				Logger.Error("RequestTrial: Trial Activation Code is empty");
				errorMessage = ResourceManager.GetString("strTrialActivationCodeIsNotSpecified", CultureInfo.CurrentUICulture);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Same order as IsEmailOK: emptiness first, then FormValidName.isLicense on the trimmed
		/// key.
		/// </summary>
		public bool IsLicenseKeyOK(out string errorMessage)
		{
			errorMessage = string.Empty;
			if (string.IsNullOrEmpty(LicenseKey))
			{
                Logger.Error("EnterLicense: LicenseKey is empty");
				errorMessage = ResourceManager.GetString("strLicenseKeyIsNotSpecified", CultureInfo.CurrentUICulture);
				return false;
			}

			if (!FormValidName.isLicense(LicenseKey))
			{
                Logger.Error("EnterLicense: License key has invalid format");
				errorMessage = ResourceManager.GetString("strLicenseKeyHasInvalidFormat", CultureInfo.CurrentUICulture);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Virtual so subclasses can supply other wording; ShowTrialActivationCode reads it each
		/// time trial-code mode is entered.
		/// </summary>
		public virtual string GetEnterCodeDescriptionText()
		{
			return ResourceManager.GetString("strEnterCodeStartFreeware", CultureInfo.CurrentUICulture);
		}

		public virtual string GetEnterEmailDescriptionText()
		{
			return ResourceManager.GetString("strEnterEmailClickStartFreeware", CultureInfo.CurrentUICulture);
		}

		/// <summary>
		/// The flag is set before the texts; each assignment raises its own PropertyChanged, giving
		/// bound controls four notifications per switch.
		/// </summary>
		public void ShowTrialActivationCode()
		{
			UseTrialActivationCode = true;
			EmailLabelText = ResourceManager.GetString("lblActivationCode_Text", CultureInfo.CurrentUICulture);
			HaveCodeButtonText = ResourceManager.GetString("lnkDontHaveTrialActivationCode", CultureInfo.CurrentUICulture);
			EnterEmailDescriptionText = GetEnterCodeDescriptionText();
		}

		/// <summary>
		/// Mirrors ShowTrialActivationCode with the email-mode resource keys and
		/// GetEnterEmailDescriptionText.
		/// </summary>
		public void HideTrialActivationCode()
		{
			UseTrialActivationCode = false;
			EmailLabelText = ResourceManager.GetString("lblEmail_Text", CultureInfo.CurrentUICulture);
			HaveCodeButtonText = ResourceManager.GetString("lnkHaveTrialActivationCode", CultureInfo.CurrentUICulture);
			EnterEmailDescriptionText = GetEnterEmailDescriptionText();
		}
		#endregion
	}
}
