namespace GalroLio.CorpServices.Activation.WebServices
{
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    using System.Reflection;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="WebService1Soap", Namespace="http://registration.example/service")]
    [System.Reflection.Obfuscation(Exclude=true, ApplyToMembers=true, StripAfterObfuscation=false, Feature="renaming")]
    public partial class WebService1 : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback RegisterProductOperationCompleted;
        
        private System.Threading.SendOrPostCallback RegisterProduct2OperationCompleted;
        
        public WebService1() {
            this.Url = GalroLio.CorpServices.ServiceSettings.Get("RegistrationServiceUrl", "https://www.registration.example/service/Registration.asmx");
            this.AllowAutoRedirect = true;
        }
        
        public event RegisterProductCompletedEventHandler RegisterProductCompleted;
        
        public event RegisterProduct2CompletedEventHandler RegisterProduct2Completed;
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://registration.example/service/RegisterProduct", RequestNamespace="http://registration.example/service", ResponseNamespace="http://registration.example/service", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool RegisterProduct(string code) {
            object[] results = this.Invoke("RegisterProduct", new object[] {
                        code});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginRegisterProduct(string code, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RegisterProduct", new object[] {
                        code}, callback, asyncState);
        }
        
        public bool EndRegisterProduct(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        public void RegisterProductAsync(string code) {
            this.RegisterProductAsync(code, null);
        }
        
        public void RegisterProductAsync(string code, object userState) {
            if ((this.RegisterProductOperationCompleted == null)) {
                this.RegisterProductOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRegisterProductOperationCompleted);
            }
            this.InvokeAsync("RegisterProduct", new object[] {
                        code}, this.RegisterProductOperationCompleted, userState);
        }
        
        private void OnRegisterProductOperationCompleted(object arg) {
            if ((this.RegisterProductCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RegisterProductCompleted(this, new RegisterProductCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://registration.example/service/RegisterProduct2", RequestNamespace="http://registration.example/service", ResponseNamespace="http://registration.example/service", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool RegisterProduct2(string code, out string message) {
            object[] results = this.Invoke("RegisterProduct2", new object[] {
                        code});
            message = ((string)(results[1]));
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginRegisterProduct2(string code, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RegisterProduct2", new object[] {
                        code}, callback, asyncState);
        }
        
        public bool EndRegisterProduct2(System.IAsyncResult asyncResult, out string message) {
            object[] results = this.EndInvoke(asyncResult);
            message = ((string)(results[1]));
            return ((bool)(results[0]));
        }
        
        public void RegisterProduct2Async(string code) {
            this.RegisterProduct2Async(code, null);
        }
        
        public void RegisterProduct2Async(string code, object userState) {
            if ((this.RegisterProduct2OperationCompleted == null)) {
                this.RegisterProduct2OperationCompleted = new System.Threading.SendOrPostCallback(this.OnRegisterProduct2OperationCompleted);
            }
            this.InvokeAsync("RegisterProduct2", new object[] {
                        code}, this.RegisterProduct2OperationCompleted, userState);
        }
        
        private void OnRegisterProduct2OperationCompleted(object arg) {
            if ((this.RegisterProduct2Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RegisterProduct2Completed(this, new RegisterProduct2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class RegisterProductCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal RegisterProductCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class RegisterProduct2CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        private object[] results;
        
        internal RegisterProduct2CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }
        
        public string message {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[1]));
            }
        }
    }
}
