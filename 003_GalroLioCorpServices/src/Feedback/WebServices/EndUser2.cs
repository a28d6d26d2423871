#pragma warning disable 1591

namespace GalroLio.CorpServices.Feedback.WebServices {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="EndUser2Soap", Namespace="http://mbs.torbero.com/v2")]
    public class EndUser2 : System.Web.Services.Protocols.SoapHttpClientProtocol {
        private System.Threading.SendOrPostCallback CheckUserLicenseOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetBackupDestinationsOperationCompleted;
        
        private System.Threading.SendOrPostCallback ReportUsageStatOperationCompleted;
        
        private System.Threading.SendOrPostCallback UserSignUpOperationCompleted;
        
        private System.Threading.SendOrPostCallback CheckUserExistsOperationCompleted;
        
        private System.Threading.SendOrPostCallback ChangeUserPasswordOperationCompleted;
        
        private System.Threading.SendOrPostCallback RemindUserPasswordOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetAvailableWindowsBuildsOperationCompleted;
        
        private System.Threading.SendOrPostCallback CheckOnlineAccessAliasOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetUserTokenOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSettingsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetRmmSettingsOperationCompleted;
        
        private System.Threading.SendOrPostCallback AuditLogOnDeleteDataOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetQuickRestoreDownloadInfoOperationCompleted;
        
        /// <remarks/>
        public EndUser2() {
            this.Url = "https://nbfr.stage.rensalia.com/webservices/enduser2.asmx";
        }
        
        /// <remarks/>
        public event CheckUserLicenseCompletedEventHandler CheckUserLicenseCompleted;
        
        /// <remarks/>
        public event GetBackupDestinationsCompletedEventHandler GetBackupDestinationsCompleted;
        
        /// <remarks/>
        public event ReportUsageStatCompletedEventHandler ReportUsageStatCompleted;
        
        /// <remarks/>
        public event UserSignUpCompletedEventHandler UserSignUpCompleted;
        
        /// <remarks/>
        public event CheckUserExistsCompletedEventHandler CheckUserExistsCompleted;
        
        /// <remarks/>
        public event ChangeUserPasswordCompletedEventHandler ChangeUserPasswordCompleted;
        
        /// <remarks/>
        public event RemindUserPasswordCompletedEventHandler RemindUserPasswordCompleted;
        
        /// <remarks/>
        public event GetAvailableWindowsBuildsCompletedEventHandler GetAvailableWindowsBuildsCompleted;
        
        /// <remarks/>
        public event CheckOnlineAccessAliasCompletedEventHandler CheckOnlineAccessAliasCompleted;
        
        /// <remarks/>
        public event GetUserTokenCompletedEventHandler GetUserTokenCompleted;
        
        /// <remarks/>
        public event GetSettingsCompletedEventHandler GetSettingsCompleted;
        
        /// <remarks/>
        public event GetRmmSettingsCompletedEventHandler GetRmmSettingsCompleted;
        
        /// <remarks/>
        public event AuditLogOnDeleteDataCompletedEventHandler AuditLogOnDeleteDataCompleted;
        
        /// <remarks/>
        public event GetQuickRestoreDownloadInfoCompletedEventHandler GetQuickRestoreDownloadInfoCompleted;
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://mbs.torbero.com/v2/CheckUserLicense", RequestNamespace="http://mbs.torbero.com/v2", ResponseNamespace="http://mbs.torbero.com/v2", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CheckLicenseResponse CheckUserLicense(CheckLicenseRequest request) {
            object[] results = this.Invoke("CheckUserLicense", new object[] {
                        request});
            return ((GalroLio.CorpServices.Feedback.WebServices.CheckLicenseResponse)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginCheckUserLicense(CheckLicenseRequest request, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("CheckUserLicense", new object[] {
                        request}, callback, asyncState);
        }
        
        /// <remarks/>
        public CheckLicenseResponse EndCheckUserLicense(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((CheckLicenseResponse)(results[0]));
        }
        
        /// <remarks/>
        public void CheckUserLicenseAsync(CheckLicenseRequest request) {
            this.CheckUserLicenseAsync(request, null);
        }

        /// <remarks/>
        public void CheckUserLicenseAsync(CheckLicenseRequest request, object userState) {
            if ((this.CheckUserLicenseOperationCompleted == null)) {
                this.CheckUserLicenseOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCheckUserLicenseOperationCompleted);
            }
            this.InvokeAsync("CheckUserLicense", new object[] {
                        request}, this.CheckUserLicenseOperationCompleted, userState);
        }
        
        private void OnCheckUserLicenseOperationCompleted(object arg) {
            if ((this.CheckUserLicenseCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CheckUserLicenseCompleted(this, new CheckUserLicenseCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://mbs.torbero.com/v2/GetBackupDestinations", RequestNamespace="http://mbs.torbero.com/v2", ResponseNamespace="http://mbs.torbero.com/v2", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public BackupDestinationResponse GetBackupDestinations(BackupDestinationRequest request) {
            object[] results = this.Invoke("GetBackupDestinations", new object[] {
                        request});
            return ((GalroLio.CorpServices.Feedback.WebServices.BackupDestinationResponse)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetBackupDestinations(BackupDestinationRequest request, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetBackupDestinations", new object[] {
                        request}, callback, asyncState);
        }
        
        /// <remarks/>
        public BackupDestinationResponse EndGetBackupDestinations(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((BackupDestinationResponse)(results[0]));
        }
        
        /// <remarks/>
        public void GetBackupDestinationsAsync(BackupDestinationRequest request) {
            this.GetBackupDestinationsAsync(request, null);
        }

        /// <remarks/>
        public void GetBackupDestinationsAsync(BackupDestinationRequest request, object userState) {
            if ((this.GetBackupDestinationsOperationCompleted == null)) {
                this.GetBackupDestinationsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetBackupDestinationsOperationCompleted);
            }
            this.InvokeAsync("GetBackupDestinations", new object[] {
                        request}, this.GetBackupDestinationsOperationCompleted, userState);
        }
        
        private void OnGetBackupDestinationsOperationCompleted(object arg) {
            if ((this.GetBackupDestinationsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetBackupDestinationsCompleted(this, new GetBackupDestinationsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://mbs.torbero.com/v2/ReportUsageStat", RequestNamespace="http://mbs.torbero.com/v2", ResponseNamespace="http://mbs.torbero.com/v2", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void ReportUsageStat(ReportUsageRequest request) {
            this.Invoke("ReportUsageStat", new object[] {
                        request});
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginReportUsageStat(ReportUsageRequest request, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ReportUsageStat", new object[] {
                        request}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndReportUsageStat(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        /// <remarks/>
        public void ReportUsageStatAsync(ReportUsageRequest request) {
            this.ReportUsageStatAsync(request, null);
        }

        /// <remarks/>
        public void ReportUsageStatAsync(ReportUsageRequest request, object userState) {
            if ((this.ReportUsageStatOperationCompleted == null)) {
                this.ReportUsageStatOperationCompleted = new System.Threading.SendOrPostCallback(this.OnReportUsageStatOperationCompleted);
            }
            this.InvokeAsync("ReportUsageStat", new object[] {
                        request}, this.ReportUsageStatOperationCompleted, userState);
        }
        
        private void OnReportUsageStatOperationCompleted(object arg) {
            if ((this.ReportUsageStatCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ReportUsageStatCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://mbs.torbero.com/v2/UserSignUp", RequestNamespace="http://mbs.torbero.com/v2", ResponseNamespace="http://mbs.torbero.com/v2", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public UserSignUpResponse UserSignUp(UserSignUpRequest signUpRequest) {
            object[] results = this.Invoke("UserSignUp", new object[] {
                        signUpRequest});
            return ((GalroLio.CorpServices.Feedback.WebServices.UserSignUpResponse)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginUserSignUp(UserSignUpRequest signUpRequest, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("UserSignUp", new object[] {
                        signUpRequest}, callback, asyncState);
        }
        
        /// <remarks/>
        public UserSignUpResponse EndUserSignUp(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((UserSignUpResponse)(results[0]));
        }
        
        /// <remarks/>
        public void UserSignUpAsync(UserSignUpRequest signUpRequest) {
            this.UserSignUpAsync(signUpRequest, null);
        }

        /// <remarks/>
        public void UserSignUpAsync(UserSignUpRequest signUpRequest, object userState) {
            if ((this.UserSignUpOperationCompleted == null)) {
                this.UserSignUpOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUserSignUpOperationCompleted);
            }
            this.InvokeAsync("UserSignUp", new object[] {
                        signUpRequest}, this.UserSignUpOperationCompleted, userState);
        }
        
        private void OnUserSignUpOperationCompleted(object arg) {
            if ((this.UserSignUpCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UserSignUpCompleted(this, new UserSignUpCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://mbs.torbero.com/v2/CheckUserExists", RequestNamespace="http://mbs.torbero.com/v2", ResponseNamespace="http://mbs.torbero.com/v2", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool CheckUserExists(CheckUserRequest request) {
            object[] results = this.Invoke("CheckUserExists", new object[] {
                        request});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginCheckUserExists(CheckUserRequest request, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("CheckUserExists", new object[] {
                        request}, callback, asyncState);
        }
        
        /// <remarks/>
        public bool EndCheckUserExists(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void CheckUserExistsAsync(CheckUserRequest request) {
            this.CheckUserExistsAsync(request, null);
        }

        /// <remarks/>
        public void CheckUserExistsAsync(CheckUserRequest request, object userState) {
            if ((this.CheckUserExistsOperationCompleted == null)) {
                this.CheckUserExistsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCheckUserExistsOperationCompleted);
            }
            this.InvokeAsync("CheckUserExists", new object[] {
                        request}, this.CheckUserExistsOperationCompleted, userState);
        }
        
        private void OnCheckUserExistsOperationCompleted(object arg) {
            if ((this.CheckUserExistsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CheckUserExistsCompleted(this, new CheckUserExistsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://mbs.torbero.com/v2/ChangeUserPassword", RequestNamespace="http://mbs.torbero.com/v2", ResponseNamespace="http://mbs.torbero.com/v2", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool ChangeUserPassword(ChangeUserPassRequest request) {
            object[] results = this.Invoke("ChangeUserPassword", new object[] {
                        request});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginChangeUserPassword(ChangeUserPassRequest request, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ChangeUserPassword", new object[] {
                        request}, callback, asyncState);
        }
        
        /// <remarks/>
        public bool EndChangeUserPassword(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void ChangeUserPasswordAsync(ChangeUserPassRequest request) {
            this.ChangeUserPasswordAsync(request, null);
        }
        
        /// <remarks/>
        public void ChangeUserPasswordAsync(ChangeUserPassRequest request, object userState) {
            if ((this.ChangeUserPasswordOperationCompleted == null)) {
                this.ChangeUserPasswordOperationCompleted = new System.Threading.SendOrPostCallback(this.OnChangeUserPasswordOperationCompleted);
            }
            this.InvokeAsync("ChangeUserPassword", new object[] {
                        request}, this.ChangeUserPasswordOperationCompleted, userState);
        }
        
        private void OnChangeUserPasswordOperationCompleted(object arg) {
            if ((this.ChangeUserPasswordCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ChangeUserPasswordCompleted(this, new ChangeUserPasswordCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://mbs.torbero.com/v2/RemindUserPassword", RequestNamespace="http://mbs.torbero.com/v2", ResponseNamespace="http://mbs.torbero.com/v2", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool RemindUserPassword(RemindUserPasswordRequest request) {
            object[] results = this.Invoke("RemindUserPassword", new object[] {
                        request});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginRemindUserPassword(RemindUserPasswordRequest request, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RemindUserPassword", new object[] {
                        request}, callback, asyncState);
        }
        
        /// <remarks/>
        public bool EndRemindUserPassword(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void RemindUserPasswordAsync(RemindUserPasswordRequest request) {
            this.RemindUserPasswordAsync(request, null);
        }
        
        /// <remarks/>
        public void RemindUserPasswordAsync(RemindUserPasswordRequest request, object userState) {
            if ((this.RemindUserPasswordOperationCompleted == null)) {
                this.RemindUserPasswordOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRemindUserPasswordOperationCompleted);
            }
            this.InvokeAsync("RemindUserPassword", new object[] {
                        request}, this.RemindUserPasswordOperationCompleted, userState);
        }
        
        private void OnRemindUserPasswordOperationCompleted(object arg) {
            if ((this.RemindUserPasswordCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RemindUserPasswordCompleted(this, new RemindUserPasswordCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://mbs.torbero.com/v2/GetAvailableWindowsBuilds", RequestNamespace="http://mbs.torbero.com/v2", ResponseNamespace="http://mbs.torbero.com/v2", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public MBSBuildType[] GetAvailableWindowsBuilds(UserAuthInfo auth) {
            object[] results = this.Invoke("GetAvailableWindowsBuilds", new object[] {
                        auth});
            return ((MBSBuildType[])(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetAvailableWindowsBuilds(UserAuthInfo auth, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetAvailableWindowsBuilds", new object[] {
                        auth}, callback, asyncState);
        }
        
        /// <remarks/>
        public MBSBuildType[] EndGetAvailableWindowsBuilds(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((MBSBuildType[])(results[0]));
        }
        
        /// <remarks/>
        public void GetAvailableWindowsBuildsAsync(UserAuthInfo auth) {
            this.GetAvailableWindowsBuildsAsync(auth, null);
        }

        /// <remarks/>
        public void GetAvailableWindowsBuildsAsync(UserAuthInfo auth, object userState) {
            if ((this.GetAvailableWindowsBuildsOperationCompleted == null)) {
                this.GetAvailableWindowsBuildsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetAvailableWindowsBuildsOperationCompleted);
            }
            this.InvokeAsync("GetAvailableWindowsBuilds", new object[] {
                        auth}, this.GetAvailableWindowsBuildsOperationCompleted, userState);
        }
        
        private void OnGetAvailableWindowsBuildsOperationCompleted(object arg) {
            if ((this.GetAvailableWindowsBuildsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetAvailableWindowsBuildsCompleted(this, new GetAvailableWindowsBuildsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://mbs.torbero.com/v2/CheckOnlineAccessAlias", RequestNamespace="http://mbs.torbero.com/v2", ResponseNamespace="http://mbs.torbero.com/v2", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Guid CheckOnlineAccessAlias(string alias) {
            object[] results = this.Invoke("CheckOnlineAccessAlias", new object[] {
                        alias});
            return ((System.Guid)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginCheckOnlineAccessAlias(string alias, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("CheckOnlineAccessAlias", new object[] {
                        alias}, callback, asyncState);
        }
        
        /// <remarks/>
        public System.Guid EndCheckOnlineAccessAlias(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((System.Guid)(results[0]));
        }
        
        /// <remarks/>
        public void CheckOnlineAccessAliasAsync(string alias) {
            this.CheckOnlineAccessAliasAsync(alias, null);
        }
        
        /// <remarks/>
        public void CheckOnlineAccessAliasAsync(string alias, object userState) {
            if ((this.CheckOnlineAccessAliasOperationCompleted == null)) {
                this.CheckOnlineAccessAliasOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCheckOnlineAccessAliasOperationCompleted);
            }
            this.InvokeAsync("CheckOnlineAccessAlias", new object[] {
                        alias}, this.CheckOnlineAccessAliasOperationCompleted, userState);
        }
        
        private void OnCheckOnlineAccessAliasOperationCompleted(object arg) {
            if ((this.CheckOnlineAccessAliasCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CheckOnlineAccessAliasCompleted(this, new CheckOnlineAccessAliasCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://mbs.torbero.com/v2/GetUserToken", RequestNamespace="http://mbs.torbero.com/v2", ResponseNamespace="http://mbs.torbero.com/v2", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public UserTokenResponse GetUserToken(UserAuthInfo auth) {
            object[] results = this.Invoke("GetUserToken", new object[] {
                        auth});
            return ((UserTokenResponse)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetUserToken(UserAuthInfo auth, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetUserToken", new object[] {
                        auth}, callback, asyncState);
        }
        
        /// <remarks/>
        public UserTokenResponse EndGetUserToken(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((UserTokenResponse)(results[0]));
        }
        
        /// <remarks/>
        public void GetUserTokenAsync(UserAuthInfo auth) {
            this.GetUserTokenAsync(auth, null);
        }
        
        /// <remarks/>
        public void GetUserTokenAsync(UserAuthInfo auth, object userState) {
            if ((this.GetUserTokenOperationCompleted == null)) {
                this.GetUserTokenOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetUserTokenOperationCompleted);
            }
            this.InvokeAsync("GetUserToken", new object[] {
                        auth}, this.GetUserTokenOperationCompleted, userState);
        }
        
        private void OnGetUserTokenOperationCompleted(object arg) {
            if ((this.GetUserTokenCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetUserTokenCompleted(this, new GetUserTokenCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://mbs.torbero.com/v2/GetSettings", RequestNamespace="http://mbs.torbero.com/v2", ResponseNamespace="http://mbs.torbero.com/v2", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SettingsResponse GetSettings(SettingsRequest request) {
            object[] results = this.Invoke("GetSettings", new object[] {
                        request});
            return ((SettingsResponse)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetSettings(SettingsRequest request, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetSettings", new object[] {
                        request}, callback, asyncState);
        }
        
        /// <remarks/>
        public SettingsResponse EndGetSettings(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((SettingsResponse)(results[0]));
        }
        
        /// <remarks/>
        public void GetSettingsAsync(SettingsRequest request) {
            this.GetSettingsAsync(request, null);
        }
        
        /// <remarks/>
        public void GetSettingsAsync(SettingsRequest request, object userState) {
            if ((this.GetSettingsOperationCompleted == null)) {
                this.GetSettingsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSettingsOperationCompleted);
            }
            this.InvokeAsync("GetSettings", new object[] {
                        request}, this.GetSettingsOperationCompleted, userState);
        }
        
        private void OnGetSettingsOperationCompleted(object arg) {
            if ((this.GetSettingsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetSettingsCompleted(this, new GetSettingsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://mbs.torbero.com/v2/GetRmmSettings", RequestNamespace="http://mbs.torbero.com/v2", ResponseNamespace="http://mbs.torbero.com/v2", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SettingsResponse GetRmmSettings(SettingsRequest request) {
            object[] results = this.Invoke("GetRmmSettings", new object[] {
                        request});
            return ((SettingsResponse)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetRmmSettings(SettingsRequest request, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetRmmSettings", new object[] {
                        request}, callback, asyncState);
        }
        
        /// <remarks/>
        public SettingsResponse EndGetRmmSettings(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((SettingsResponse)(results[0]));
        }
        
        /// <remarks/>
        public void GetRmmSettingsAsync(SettingsRequest request) {
            this.GetRmmSettingsAsync(request, null);
        }
        
        /// <remarks/>
        public void GetRmmSettingsAsync(SettingsRequest request, object userState) {
            if ((this.GetRmmSettingsOperationCompleted == null)) {
                this.GetRmmSettingsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetRmmSettingsOperationCompleted);
            }
            this.InvokeAsync("GetRmmSettings", new object[] {
                        request}, this.GetRmmSettingsOperationCompleted, userState);
        }
        
        private void OnGetRmmSettingsOperationCompleted(object arg) {
            if ((this.GetRmmSettingsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetRmmSettingsCompleted(this, new GetRmmSettingsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://mbs.torbero.com/v2/AuditLogOnDeleteData", RequestNamespace="http://mbs.torbero.com/v2", ResponseNamespace="http://mbs.torbero.com/v2", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void AuditLogOnDeleteData(AuditOnDeleteDataCommand command) {
            this.Invoke("AuditLogOnDeleteData", new object[] {
                        command});
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginAuditLogOnDeleteData(AuditOnDeleteDataCommand command, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("AuditLogOnDeleteData", new object[] {
                        command}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndAuditLogOnDeleteData(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        /// <remarks/>
        public void AuditLogOnDeleteDataAsync(AuditOnDeleteDataCommand command) {
            this.AuditLogOnDeleteDataAsync(command, null);
        }
        
        /// <remarks/>
        public void AuditLogOnDeleteDataAsync(AuditOnDeleteDataCommand command, object userState) {
            if ((this.AuditLogOnDeleteDataOperationCompleted == null)) {
                this.AuditLogOnDeleteDataOperationCompleted = new System.Threading.SendOrPostCallback(this.OnAuditLogOnDeleteDataOperationCompleted);
            }
            this.InvokeAsync("AuditLogOnDeleteData", new object[] {
                        command}, this.AuditLogOnDeleteDataOperationCompleted, userState);
        }
        
        private void OnAuditLogOnDeleteDataOperationCompleted(object arg) {
            if ((this.AuditLogOnDeleteDataCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.AuditLogOnDeleteDataCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://mbs.torbero.com/v2/GetQuickRestoreDownloadInfo", RequestNamespace="http://mbs.torbero.com/v2", ResponseNamespace="http://mbs.torbero.com/v2", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public QuickRestoreDownloadDto GetQuickRestoreDownloadInfo() {
            object[] results = this.Invoke("GetQuickRestoreDownloadInfo", new object[0]);
            return ((QuickRestoreDownloadDto)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetQuickRestoreDownloadInfo(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetQuickRestoreDownloadInfo", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public QuickRestoreDownloadDto EndGetQuickRestoreDownloadInfo(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((QuickRestoreDownloadDto)(results[0]));
        }
        
        /// <remarks/>
        public void GetQuickRestoreDownloadInfoAsync() {
            this.GetQuickRestoreDownloadInfoAsync(null);
        }
        
        /// <remarks/>
        public void GetQuickRestoreDownloadInfoAsync(object userState) {
            if ((this.GetQuickRestoreDownloadInfoOperationCompleted == null)) {
                this.GetQuickRestoreDownloadInfoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetQuickRestoreDownloadInfoOperationCompleted);
            }
            this.InvokeAsync("GetQuickRestoreDownloadInfo", new object[0], this.GetQuickRestoreDownloadInfoOperationCompleted, userState);
        }
        
        private void OnGetQuickRestoreDownloadInfoOperationCompleted(object arg) {
            if ((this.GetQuickRestoreDownloadInfoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetQuickRestoreDownloadInfoCompleted(this, new GetQuickRestoreDownloadInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
    }
}

#pragma warning restore 1591
