namespace GalroLio.CorpServices.Activation.WebServices {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="Activation6Soap", Namespace="http://torbero.com/")]
    public class Activation6 : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback ActivateLicenseOperationCompleted;
        
        private System.Threading.SendOrPostCallback ReleaseLicenseActivationOperationCompleted;
        
        private System.Threading.SendOrPostCallback RequestTrialLicenseOperationCompleted;
        
        private System.Threading.SendOrPostCallback RequestFreewareLicenseOperationCompleted;
        
        public Activation6() {
            this.Url = GalroLio.CorpServices.ServiceSettings.Get("Activation6Url", "https://www.torbero.com/payment/activation6.asmx");
        }
        
        public event ActivateLicenseCompletedEventHandler ActivateLicenseCompleted;
        
        public event ReleaseLicenseActivationCompletedEventHandler ReleaseLicenseActivationCompleted;
        
        public event RequestTrialLicenseCompletedEventHandler RequestTrialLicenseCompleted;
        
        public event RequestFreewareLicenseCompletedEventHandler RequestFreewareLicenseCompleted;
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://torbero.com/ActivateLicense", RequestNamespace="http://torbero.com/", ResponseNamespace="http://torbero.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public LicenseInfo ActivateLicense(string code, string info, out int errorCode) {
            object[] results = this.Invoke("ActivateLicense", new object[] {
                        code,
                        info});
            errorCode = ((int)(results[1]));
            return ((LicenseInfo)(results[0]));
        }
        
        public System.IAsyncResult BeginActivateLicense(string code, string info, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ActivateLicense", new object[] {
                        code,
                        info}, callback, asyncState);
        }
        
        public LicenseInfo EndActivateLicense(System.IAsyncResult asyncResult, out int errorCode) {
            object[] results = this.EndInvoke(asyncResult);
            errorCode = ((int)(results[1]));
            return ((LicenseInfo)(results[0]));
        }
        
        public void ActivateLicenseAsync(string code, string info) {
            this.ActivateLicenseAsync(code, info, null);
        }
        
        public void ActivateLicenseAsync(string code, string info, object userState) {
            if ((this.ActivateLicenseOperationCompleted == null)) {
                this.ActivateLicenseOperationCompleted = new System.Threading.SendOrPostCallback(this.OnActivateLicenseOperationCompleted);
            }
            this.InvokeAsync("ActivateLicense", new object[] {
                        code,
                        info}, this.ActivateLicenseOperationCompleted, userState);
        }
        
        private void OnActivateLicenseOperationCompleted(object arg) {
            if ((this.ActivateLicenseCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ActivateLicenseCompleted(this, new ActivateLicenseCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://torbero.com/ReleaseLicenseActivation", RequestNamespace="http://torbero.com/", ResponseNamespace="http://torbero.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("errorCode")]
        public int ReleaseLicenseActivation(string code, string comment) {
            object[] results = this.Invoke("ReleaseLicenseActivation", new object[] {
                        code,
                        comment});
            return ((int)(results[0]));
        }
        
        public System.IAsyncResult BeginReleaseLicenseActivation(string code, string comment, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ReleaseLicenseActivation", new object[] {
                        code,
                        comment}, callback, asyncState);
        }
        
        public int EndReleaseLicenseActivation(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }
        
        public void ReleaseLicenseActivationAsync(string code, string comment) {
            this.ReleaseLicenseActivationAsync(code, comment, null);
        }
        
        public void ReleaseLicenseActivationAsync(string code, string comment, object userState) {
            if ((this.ReleaseLicenseActivationOperationCompleted == null)) {
                this.ReleaseLicenseActivationOperationCompleted = new System.Threading.SendOrPostCallback(this.OnReleaseLicenseActivationOperationCompleted);
            }
            this.InvokeAsync("ReleaseLicenseActivation", new object[] {
                        code,
                        comment}, this.ReleaseLicenseActivationOperationCompleted, userState);
        }
        
        private void OnReleaseLicenseActivationOperationCompleted(object arg) {
            if ((this.ReleaseLicenseActivationCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ReleaseLicenseActivationCompleted(this, new ReleaseLicenseActivationCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://torbero.com/RequestTrialLicense", RequestNamespace="http://torbero.com/", ResponseNamespace="http://torbero.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public LicenseInfo RequestTrialLicense(string code, string info, out int errorCode) {
            object[] results = this.Invoke("RequestTrialLicense", new object[] {
                        code,
                        info});
            errorCode = ((int)(results[1]));
            return ((LicenseInfo)(results[0]));
        }
        
        public System.IAsyncResult BeginRequestTrialLicense(string code, string info, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RequestTrialLicense", new object[] {
                        code,
                        info}, callback, asyncState);
        }
        
        public LicenseInfo EndRequestTrialLicense(System.IAsyncResult asyncResult, out int errorCode) {
            object[] results = this.EndInvoke(asyncResult);
            errorCode = ((int)(results[1]));
            return ((LicenseInfo)(results[0]));
        }
        
        public void RequestTrialLicenseAsync(string code, string info) {
            this.RequestTrialLicenseAsync(code, info, null);
        }
        
        public void RequestTrialLicenseAsync(string code, string info, object userState) {
            if ((this.RequestTrialLicenseOperationCompleted == null)) {
                this.RequestTrialLicenseOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRequestTrialLicenseOperationCompleted);
            }
            this.InvokeAsync("RequestTrialLicense", new object[] {
                        code,
                        info}, this.RequestTrialLicenseOperationCompleted, userState);
        }
        
        private void OnRequestTrialLicenseOperationCompleted(object arg) {
            if ((this.RequestTrialLicenseCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RequestTrialLicenseCompleted(this, new RequestTrialLicenseCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://torbero.com/RequestFreewareLicense", RequestNamespace="http://torbero.com/", ResponseNamespace="http://torbero.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public BaseLicenseInfo RequestFreewareLicense(string code, string info, out int errorCode) {
            object[] results = this.Invoke("RequestFreewareLicense", new object[] {
                        code,
                        info});
            errorCode = ((int)(results[1]));
            return ((BaseLicenseInfo)(results[0]));
        }
        
        public System.IAsyncResult BeginRequestFreewareLicense(string code, string info, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RequestFreewareLicense", new object[] {
                        code,
                        info}, callback, asyncState);
        }
        
        public BaseLicenseInfo EndRequestFreewareLicense(System.IAsyncResult asyncResult, out int errorCode) {
            object[] results = this.EndInvoke(asyncResult);
            errorCode = ((int)(results[1]));
            return ((BaseLicenseInfo)(results[0]));
        }
        
        public void RequestFreewareLicenseAsync(string code, string info) {
            this.RequestFreewareLicenseAsync(code, info, null);
        }
        
        public void RequestFreewareLicenseAsync(string code, string info, object userState) {
            if ((this.RequestFreewareLicenseOperationCompleted == null)) {
                this.RequestFreewareLicenseOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRequestFreewareLicenseOperationCompleted);
            }
            this.InvokeAsync("RequestFreewareLicense", new object[] {
                        code,
                        info}, this.RequestFreewareLicenseOperationCompleted, userState);
        }
        
        private void OnRequestFreewareLicenseOperationCompleted(object arg) {
            if ((this.RequestFreewareLicenseCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RequestFreewareLicenseCompleted(this, new RequestFreewareLicenseCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
    }
}
