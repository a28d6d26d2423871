/*
 * Serves as the base for per-product license checks: derived classes supply the product facts and
 * the license state, and the shared code builds the XML payloads sent for activation. An offline
 * request is assembled by filling defaults into the parameters, building an activationInfo element
 * and a computerInfo element that describes the machine, encrypting each through EncryptUtils and
 * joining them with a pipe. When the machine is described, the IP, disk serial and MAC gathering
 * steps each catch their own errors, so a failure only leaves that attribute empty. Static helpers
 * verify RSA signatures, check e-mail and GUID formats and map activation error flags to user
 * messages.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Management;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

using GalroLio.CorpServices.Properties;

using ICSharpCode.SharpZipLib.Zip;

namespace GalroLio.CorpServices.Activation
{
    /// <summary>
    /// Subclasses must implement the abstract product queries; the only per-instance state kept
    /// here is the cached edition list.
    /// </summary>
    public abstract class AbstractLicenseActivation
    {
        #region Fields

        private const string ClsName = "License.Abstract";

        /// <summary>
        /// Stays null until SupportedProductEditions is first read, then holds that list for the
        /// life of the instance.
        /// </summary>
        private IList<BaseProductEdition> _supportedProductEditions;

        #endregion

        #region Properties

        //must be implemented for each product
        public abstract bool IsLicensed { get; }

        /// <summary>
        /// True only when the derived GetTrialStatus reports OK; every read calls it again, so the
        /// result is not cached.
        /// </summary>
        public bool IsTrial { get { return GetTrialStatus() == TrialCheckStatus.OK; } }

        #endregion

        #region Methods - Abstract

        public abstract TrialCheckStatus GetTrialStatus();

        public abstract DateTime? GetExpirationDate();

        public abstract string GetBuyLink();

        public abstract string GetProductId();

        public abstract string GetProductVersion();

        public abstract string GetSupportEmail();

        public abstract string GetProductAlias();

        public abstract string GetProductFamily();

        public abstract ILicenseSettings GetLicenseSettings();

        #endregion

        #region Methods - Virtual

        /// <summary>
        /// The default has no features; products override this to expose their own name/value
        /// pairs.
        /// </summary>
        public virtual NameValueCollection GetLicenseFeatures()
        {
            return new NameValueCollection();
        }
        #endregion

        #region Methods - Static

        /// <summary>
        /// Checks that sign, a Base64 RSA signature, matches data under the embedded public key
        /// with SHA-1. Any exception, such as malformed Base64, is logged and yields false instead
        /// of propagating.
        /// </summary>
        public static bool CheckSign(string data, string sign)
        {
            var result = false;
            try
            {
                var sig = Convert.FromBase64String(sign);

                var publicKey
                    = "<RSAKeyValue>" +
                    "<Modulus>xn2Xlin9pfSf3W5nJs8ocMU5O0tZJ2E6UlzkPx2ALnQUZom5clhHNCxVuI4wdMS2sijMLU2KBauzkd6P6F0NJlJS6fMBLCzCmEx1vXgeNxyAHda+69Qoi0Blol3pQMQe+om+TiVyXp/ZEsRrXhHu47/eDX/IvIaNsnfPlW0P9f8=</Modulus>" +
                    "<Exponent>AQAB</Exponent>" +
                    "</RSAKeyValue>";

                using (var rsa = new RSACryptoServiceProvider())
                {
                    using (var sha1 = new SHA1CryptoServiceProvider())
                    {
                        rsa.FromXmlString(publicKey);

                        // Encoding.Unicode means the signer must have hashed the UTF-16LE bytes of
                        // the same string; a signature made over UTF-8 bytes would not verify.
                        result = rsa.VerifyData(Encoding.Unicode.GetBytes(data), sha1, sig);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(string.Format("{0}.CheckSign", ClsName), ex);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Accepts whatever MailAddress can parse. Null or empty input returns false without
        /// constructing one, and a parse exception also maps to false.
        /// </summary>
        public static bool IsEmailAddress(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            try
            {
                // The instance is discarded; only whether the constructor throws matters.
                var mail = new MailAddress(value);

                return true;
            }
            catch
            {
                return false;
            }
        }

        public static bool IsGuid(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            // The \b boundaries do not require the whole string to be a GUID, so a GUID with other
            // text around it also matches, and braces are neither needed nor checked.
            var rg = new Regex(@"\b[A-F0-9]{8}(?:-[A-F0-9]{4}){3}-[A-F0-9]{12}\b", RegexOptions.IgnoreCase);

            return rg.IsMatch(value);
        }

        /// <summary>
        /// Reads the first Win32_OperatingSystem instance through WMI and returns Caption, a space
        /// and CSDVersion. On a WMI failure it logs and returns an empty string.
        /// </summary>
        protected static string GetOperatingSystemNameForMbs()
        {
            var result = string.Empty;

            try
            {
                using (var searcher = new ManagementObjectSearcher("SELECT * From Win32_OperatingSystem"))
                {
                    using (var os = searcher.Get())
                    {
                        foreach (var managementObject in os)
                        {
                            // A null CSDVersion concatenates as empty, which leaves a trailing
                            // space after the caption.
                            result = managementObject["Caption"] + " " + managementObject["CSDVersion"];
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(string.Format("{0}.GetOperatingSystemNameForMbs", ClsName), ex);
            }

            return result;
        }

        #endregion

        #region Methods - Virtual - Call Confirmation URL

        /// <summary>
        /// Derived classes may return false here; nothing in this class reads the flag.
        /// </summary>
        protected virtual bool CallTrialConfirmUrl { get { return true; } }

        /// <summary>
        /// Opens the trial confirmation page for the given identity values by way of
        /// CallConfirmUrl.
        /// </summary>
        protected void TrialCallConfirmUrl(string alias, string family, string hid, string email)
        {
            CallConfirmUrl("http://www.torbero.com/activation-thanks.aspx?c={0}", alias, family, hid, email);
        }

        /// <summary>
        /// url must hold a {0} placeholder, which receives the encrypted, URI-escaped payload.
        /// Errors in encryption or in launching are logged and swallowed, so the caller gets no
        /// signal of failure.
        /// </summary>
        protected void CallConfirmUrl(string url, string alias, string family, string hid, string email)
        {
            try
            {
                // Fields are packed as key=value pairs separated by semicolons before encryption.
                var value = string.Format("alias={0};family={1};sn={2};email={3}", alias, family, hid, email);

                var str = Uri.EscapeDataString(StringCipher.Encrypt(value, "bla-bla", false));
                // Passing a URL to Process.Start relies on the shell to open it in the default
                // handler.
                Process.Start(string.Format(url, str));
            }
            catch (Exception ex)
            {
                Logger.Error(string.Format("{0}.CallConfirmUrl", ClsName), ex);
            }
        }

        #endregion
        #region Methods - Activation - Error Message

        /// <summary>
        /// Fills this product's support address into the messages that offer a contact.
        /// </summary>
        public string GetActivationErrorMessage(ActivationErrorCodes errorCode)
        {
            return AbstractLicenseActivation.GetActivationErrorMessage(errorCode, GetSupportEmail());
        }

        /// <summary>
        /// Flags are tested in a fixed priority order and the first match wins. For example,
        /// EmailDoesNotMatch combined with ResetLimitAchieved yields the invalid-email message. A
        /// code that matches none of them falls through to a generic message.
        /// </summary>
        protected static string GetActivationErrorMessage(ActivationErrorCodes errorCode, string supportEmail)
        {
            if (errorCode.HasFlag(ActivationErrorCodes.EmailDoesNotMatch))
            {
                return Resources.strActivationFailed_InvalidEmail;
            }

            if (errorCode.HasFlag(ActivationErrorCodes.UnexpectedError))
            {
                return string.Format(Resources.strActivationFailed, supportEmail);
            }

            if (errorCode.HasFlag(ActivationErrorCodes.ResetLimitAchieved))
            {
                return string.Format(Resources.strActivationFailedResetLimit, supportEmail);
            }

            if (errorCode.HasFlag(ActivationErrorCodes.ErrorInCodeDecryption)
                || errorCode.HasFlag(ActivationErrorCodes.LicenseKeyDoesNotExist)
                || errorCode.HasFlag(ActivationErrorCodes.LicenseIsRefunded))
            {
                return string.Format(Resources.strActivationFailed2, supportEmail);
            }

            if (errorCode.HasFlag(ActivationErrorCodes.ProductDoesNotMatch))
            {
                return string.Format(Resources.strActivationFailed3, supportEmail);
            }

            if (errorCode.HasFlag(ActivationErrorCodes.ExpireDateIsSet))
            {
                return string.Format(Resources.strActivationLicenseExpired);
            }

            // errorCode is inserted in its enum string form, so the user sees the raw code name or
            // value.
            return string.Format(Resources.strErrorInLicenseActivation, errorCode);
        }

        #endregion

        #region Methods - Activation - Requests

        /// <summary>
        /// With exactly one supported edition, the product's own id is sent; otherwise the
        /// Guid.Empty string is sent.
        /// </summary>
        protected virtual string GetActivationProductId()
        {
            return SupportedProductEditions.Count == 1 ? GetProductId() : Guid.Empty.ToString();
        }

        public virtual string GetFreewareProductId()
        {
            return GetProductId();
        }

        #endregion

        #region Methods - NodeActivationInfo

        /// <summary>
        /// Builds a one-element list holding the product id on first read, and later reads return
        /// that same instance. The cached value is an array, so Add or Remove on the returned list
        /// throws NotSupportedException. Overrides that list several editions change what
        /// GetActivationProductId returns.
        /// </summary>
        public virtual IList<BaseProductEdition> SupportedProductEditions
        {
            get
            {
                if (_supportedProductEditions == null)
                {
                    _supportedProductEditions = new[]
                                                    {
                                                        new BaseProductEdition
                                                            {
                                                                Id = GetProductId()
                                                            }
                                                    };
                }

                return _supportedProductEditions;
            }
        }

        /// <summary>
        /// Builds a computerInfo element whose attributes give the machine name, IPv4 addresses,
        /// disk serials, MAC addresses of interfaces that are up, installed .NET frameworks as an
        /// integer, socket count and OS bitness. Multi-valued attributes are joined with ';'. Only
        /// the first three gathering steps are guarded, so an exception from the later helpers
        /// propagates to the caller.
        /// </summary>
        protected virtual XmlDocument GenerateInformationXml()
        {
            const string Mth = "GenerateInformationXml";
            var clsMth = string.Format("{0}.{1}", ClsName, Mth);
            var ipAddress = string.Empty;
            try
            {
                ipAddress = string.Join(";", NetworkHelper.GetInternalIpAddresses());
            }
            catch (Exception ex)
            {
                Logger.Error(string.Format("{0}.GetComputerIp", clsMth), ex);
            }

            var hddList = new List<string>();
            try
            {
                using (var managementPhysicalMediaSearcher = new ManagementObjectSearcher("SELECT * FROM Win32_PhysicalMedia"))
                {
                    foreach (var managementObject in managementPhysicalMediaSearcher.Get())
                    {
                        // Disposes each WMI object as the loop advances.
                        using (managementObject)
                        {
                            string hddId = null;
                            if (managementObject["SerialNumber"] != null)
                            {
                                hddId = managementObject["SerialNumber"].ToString().Trim();
                            }

                            // Serials of two characters or fewer are dropped; for example, '12' is
                            // skipped while '123' is kept.
                            if (!string.IsNullOrEmpty(hddId) && hddId.Length > 2)
                            {
                                hddList.Add(hddId);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(string.Format("{0}.GetHddId", clsMth), ex);
            }
            
            var hdd = string.Join(";", hddList.ToArray());

            var macAddrList = new List<string>();
            try
            {
                var mc = NetworkInterface.GetAllNetworkInterfaces();

                foreach (var mo in mc)
                {
                    // Only interfaces that are up count, so the list changes as adapters are
                    // connected or disabled.
                    if (mo.OperationalStatus == OperationalStatus.Up)
                    {
                        // PhysicalAddress.ToString gives uppercase hex with no separators; an
                        // interface with an empty physical address adds an empty entry to the
                        // list.
                        macAddrList.Add(mo.GetPhysicalAddress().ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(string.Format("{0}.GetMacAddress", clsMth), ex);
            }

            var macAddr = string.Join(";", macAddrList.ToArray());

            var name = Environment.MachineName;

            //create root node
            var ret = new XmlDocument();

            // Passing the element name as the namespace URI gives the serialized element an xmlns
            // equal to its own name, so the receiver must parse with that namespace.
            var nodeComputerInfo = ret.CreateNode(XmlNodeType.Element, "computerInfo", "computerInfo");

            // Component name
            var component = ret.CreateAttribute("Name");
            component.Value = name;
            nodeComputerInfo.Attributes.Append(component);

            //IP attribute
            var ip = ret.CreateAttribute("IP");
            ip.Value = ipAddress;
            nodeComputerInfo.Attributes.Append(ip);

            //HDD ID attribute
            var hddAttr = ret.CreateAttribute("HDDID");
            hddAttr.Value = hdd;
            nodeComputerInfo.Attributes.Append(hddAttr);

            //MAC address attribute
            var mac = ret.CreateAttribute("MACAddr");
            mac.Value = macAddr;
            nodeComputerInfo.Attributes.Append(mac);

            //DOTNET attribute
            var dotnet = ret.CreateAttribute("DOTNETFramework");
            // The framework flags are cast to int and written as invariant-culture digits.
            dotnet.Value = ((int)NetFramework.GetInstalledFrameworks()).ToString(CultureInfo.InvariantCulture);
            nodeComputerInfo.Attributes.Append(dotnet);

            var noOfCpus = ret.CreateAttribute("SocketsNumber");
            noOfCpus.Value = DeveloperProtection.GetServerSocketsNo().ToString(CultureInfo.InvariantCulture);
            nodeComputerInfo.Attributes.Append(noOfCpus);

            // Holds OsVersionHelper's bitness value in its default string form.
            var isWindows64Bit = ret.CreateAttribute("SERVER_OS");
            isWindows64Bit.Value = OsVersionHelper.GetOsBit().ToString();
            nodeComputerInfo.Attributes.Append(isWindows64Bit);
            
            ret.AppendChild(nodeComputerInfo);

            return ret;
        }

        /// <summary>
        /// InnerXml of the document is just the root element's markup, with no XML declaration.
        /// </summary>
        protected string GenerateInformationString()
        {
            var xmlInfo = GenerateInformationXml();

            return xmlInfo.InnerXml;
        }

        /// <summary>
        /// Used as the second, pipe-separated half of the offline activation request.
        /// </summary>
        protected string GenerateInformationStringEncrypted()
        {
            return EncryptUtils.EncryptData(GenerateInformationString());
        }

        #endregion

        #region Methods - Initialization

        /// <summary>
        /// Builds a userInfo element with UserName, Email and ProductID from the arguments.
        /// </summary>
        public static XmlDocument GenerateRegisteredUserInformationXml(string productId, string userName, string email)
        {
            var ret = new XmlDocument();

            var nodeActivationInfo = ret.CreateNode(XmlNodeType.Element, "userInfo", "userInfo");

            var userNameAttr = ret.CreateAttribute("UserName");
            userNameAttr.Value = userName;
            nodeActivationInfo.Attributes.Append(userNameAttr);

            var emailAttr = ret.CreateAttribute("Email");
            emailAttr.Value = email;
            nodeActivationInfo.Attributes.Append(emailAttr);

            //product ID attribute
            var productIdAttr = ret.CreateAttribute("ProductID");
            productIdAttr.Value = productId;
            nodeActivationInfo.Attributes.Append(productIdAttr);

            var buildNumberAttr = ret.CreateAttribute("BuildNumber");
            // BuildNumber is always written and is always empty here.
            buildNumberAttr.Value = string.Empty;
            nodeActivationInfo.Attributes.Append(buildNumberAttr);

            ret.AppendChild(nodeActivationInfo);

            return ret;
        }

        public static string GenerateRegisteredUserInformationString(string productId, string userName, string email)
        {
            var xmlInfo = GenerateRegisteredUserInformationXml(productId, userName, email);

            return xmlInfo.InnerXml;
        }

        public static string GenerateRegisteredUserInformationStringEncrypted(string productId, string userName, string email)
        {
            return EncryptUtils.EncryptData(GenerateRegisteredUserInformationString(productId, userName, email));
        }

        /// <summary>
        /// Builds a trialInfo element with the request date, product id and hardware id, the last
        /// under Serial. The date is written in invariant format by default. Passing false uses the
        /// current culture, and then the receiver must parse with that same culture, since
        /// day-first and month-first cultures read one string differently.
        /// </summary>
        public static XmlDocument GenerateTrialCodeXml(string productId, string hardwareId, DateTime date, bool invariantCulture = true)
        {
            const string Mth = "GenerateTrialCode";
            var clsMth = string.Format("{0}.{1}", ClsName, Mth);

            var ret = new XmlDocument();

            var nodeActivationInfo = ret.CreateNode(XmlNodeType.Element, "trialInfo", "trialInfo");
            // If the node has no attribute collection, this logs and throws a plain Exception.
            if (nodeActivationInfo.Attributes == null)
            {
                var msg = string.Format("{0}: NodeActivationInfo.Attributes is null", clsMth);
                Logger.Error(msg);

                throw new Exception(msg);
            }

            //date attribute
            var dateAttr = ret.CreateAttribute("DateRequested");
            if (invariantCulture)
            {
                Logger.DebugFormat("{0}: convert date to string InvariantCulture", clsMth);
                dateAttr.Value = date.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                Logger.DebugFormat("{0}: convert date to string", clsMth);
                dateAttr.Value = date.ToString();
            }
            nodeActivationInfo.Attributes.Append(dateAttr);

            //product ID attribute
            var productIdAttr = ret.CreateAttribute("ProductID");
            productIdAttr.Value = productId;
            nodeActivationInfo.Attributes.Append(productIdAttr);

            //computer ID attribute
            var computerIdAttr = ret.CreateAttribute("Serial");
            computerIdAttr.Value = hardwareId;
            nodeActivationInfo.Attributes.Append(computerIdAttr);

            ret.AppendChild(nodeActivationInfo);

            return ret;
        }

        public static string GenerateTrialCodeString(string productId, string hardwareId, DateTime date, bool invariantCulture = true)
        {
            var xmlTrial = GenerateTrialCodeXml(productId, hardwareId, date, invariantCulture);

            return xmlTrial.InnerXml;
        }

        /// <summary>
        /// Builds activationInfo with optional TrialActivationCode, Email, optional Source,
        /// ProductID, ProductVersion, optional LicenseKey, Serial and LicenseType, in that order.
        /// </summary>
        protected XmlDocument GenerateActivationCodeXml(OfflineActivationParameters parameters)
        {
            var email = parameters.Email;
            // Trial is the default type, kept when no key or no non-empty GUID key is given.
            var licenseType = "Trial";

            var xmlActivation = new XmlDocument();

            var nodeActivationInfo = xmlActivation.CreateNode(XmlNodeType.Element, "activationInfo", "activationInfo");

            if (!string.IsNullOrEmpty(parameters.TrialActivationCode))
            {
                var trialCode = xmlActivation.CreateAttribute("TrialActivationCode");
                trialCode.Value = parameters.TrialActivationCode;
                nodeActivationInfo.Attributes.Append(trialCode);
                email = string.Empty; //for security reasons Email is not passed for trial now
            }

            var emailAttr = xmlActivation.CreateAttribute("Email");
            emailAttr.Value = email;
            nodeActivationInfo.Attributes.Append(emailAttr);

            if (!string.IsNullOrEmpty(parameters.SourceAlias))
            {
                var vendorAlias = xmlActivation.CreateAttribute("Source");
                vendorAlias.Value = parameters.SourceAlias;
                nodeActivationInfo.Attributes.Append(vendorAlias);
            }

            var productIdAttr = xmlActivation.CreateAttribute("ProductID");
            productIdAttr.Value = parameters.ProductId;
            nodeActivationInfo.Attributes.Append(productIdAttr);

            var productVersion = xmlActivation.CreateAttribute("ProductVersion");
            productVersion.Value = GetProductVersion();
            nodeActivationInfo.Attributes.Append(productVersion);

            if (!string.IsNullOrEmpty(parameters.ActivationKey))
            {
                var keyAttr = xmlActivation.CreateAttribute("LicenseKey");
                keyAttr.Value = parameters.ActivationKey;
                nodeActivationInfo.Attributes.Append(keyAttr);

                Guid result;
                // For example, the Guid.Empty string filled in by
                // GetOfflineActivationRequestEncrypted is still written as LicenseKey but leaves
                // the type as Trial. A key that is not a GUID also stays Trial.
                if (Guid.TryParse(parameters.ActivationKey, out result) && result != Guid.Empty)
                {
                    licenseType = "Commercial";
                }
            }

            //hwId
            var computerIdAttr = xmlActivation.CreateAttribute("Serial");
            computerIdAttr.Value = HardwareId.GetValue(false);
            nodeActivationInfo.Attributes.Append(computerIdAttr);

            //LicenseType
            if (parameters.IsFreeware)
            {
                // Set after the key check, so Freeware wins even when a commercial key is present.
                licenseType = "Freeware";
            }

            var licenseTypeAttr = xmlActivation.CreateAttribute("LicenseType");
            licenseTypeAttr.Value = licenseType;
            nodeActivationInfo.Attributes.Append(licenseTypeAttr);

            xmlActivation.AppendChild(nodeActivationInfo);

            return xmlActivation;
        }

        protected string GenerateActivationCode(OfflineActivationParameters parameters)
        {
            var xmlActivation = GenerateActivationCodeXml(parameters);

            return xmlActivation.InnerXml;
        }

        protected string GenerateActivationCodeEncrypted(OfflineActivationParameters parameters)
        {
            return EncryptUtils.EncryptData(GenerateActivationCode(parameters));
        }

        /// <summary>
        /// Returns '&lt;encrypted activationInfo&gt;|&lt;encrypted computerInfo&gt;'. A missing key
        /// or product id is filled in on the caller's parameters object itself, so the caller sees
        /// those values afterward.
        /// </summary>
        public string GetOfflineActivationRequestEncrypted(OfflineActivationParameters parameters)
        {
            if (string.IsNullOrEmpty(parameters.ActivationKey))
            {
                // An empty key becomes the Guid.Empty string, which still adds a LicenseKey
                // attribute but keeps the Trial type.
                parameters.ActivationKey = Guid.Empty.ToString();
            }

            if (string.IsNullOrEmpty(parameters.ProductId))
            {
                // Resolved from SupportedProductEditions: the product's own id for a single
                // edition, or the Guid.Empty string for several.
                parameters.ProductId = GetActivationProductId();
            }

            return string.Format("{0}|{1}", GenerateActivationCodeEncrypted(parameters), GenerateInformationStringEncrypted());
        }

        #endregion
    }
}
