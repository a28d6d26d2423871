#pragma warning disable 1591

namespace GalroLio.CorpServices.Feedback.WebServices {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.ComponentModel;
    using System.Web.Services;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ReportIssueSoap", Namespace="http://vendor.example/service")]
    public class ReportIssue : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback SubmitNotRegisteredOperationCompleted;
        
        private System.Threading.SendOrPostCallback SubmitNotRegistered2OperationCompleted;
        
        private System.Threading.SendOrPostCallback SubmitNotRegistered3OperationCompleted;
        
        private System.Threading.SendOrPostCallback SubmitNotRegistered4OperationCompleted;
        
        private System.Threading.SendOrPostCallback SubmitNotRegistered5OperationCompleted;
        
        private System.Threading.SendOrPostCallback SubmitNotRegisterdS3LogOperationCompleted;
        
        private System.Threading.SendOrPostCallback SubmitNotRegisteredAutoOperationCompleted;
        
        private System.Threading.SendOrPostCallback SubmitNotRegisteredAuto2OperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSupportSTSOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSupportSTS_LogsOperationCompleted;

        public ReportIssue() {
            this.Url = "http://stage.vendor.example/service/reportissue.asmx";
        }
        
        public event SubmitNotRegisteredCompletedEventHandler SubmitNotRegisteredCompleted;
        
        public event SubmitNotRegistered2CompletedEventHandler SubmitNotRegistered2Completed;
        
        public event SubmitNotRegistered3CompletedEventHandler SubmitNotRegistered3Completed;
        
        public event SubmitNotRegistered4CompletedEventHandler SubmitNotRegistered4Completed;
        
        public event SubmitNotRegistered5CompletedEventHandler SubmitNotRegistered5Completed;
        
        public event SubmitNotRegisterdS3LogCompletedEventHandler SubmitNotRegisterdS3LogCompleted;
        
        public event SubmitNotRegisteredAutoCompletedEventHandler SubmitNotRegisteredAutoCompleted;
        
        public event SubmitNotRegisteredAuto2CompletedEventHandler SubmitNotRegisteredAuto2Completed;
        
        public event GetSupportSTSCompletedEventHandler GetSupportSTSCompleted;
        
        public event GetSupportSTS_LogsCompletedEventHandler GetSupportSTS_LogsCompleted;

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendor.example/service/SubmitNotRegistered", RequestNamespace="http://vendor.example/service", ResponseNamespace="http://vendor.example/service", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SubmitNotRegistered(string productID, string buildNumber, string userName, string userEmail, string message, bool postToForum, string data) {
            object[] results = this.Invoke("SubmitNotRegistered", new object[] {
                        productID,
                        buildNumber,
                        userName,
                        userEmail,
                        message,
                        postToForum,
                        data});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginSubmitNotRegistered(string productID, string buildNumber, string userName, string userEmail, string message, bool postToForum, string data, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SubmitNotRegistered", new object[] {
                        productID,
                        buildNumber,
                        userName,
                        userEmail,
                        message,
                        postToForum,
                        data}, callback, asyncState);
        }
        
        public bool EndSubmitNotRegistered(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        public void SubmitNotRegisteredAsync(string productID, string buildNumber, string userName, string userEmail, string message, bool postToForum, string data) {
            this.SubmitNotRegisteredAsync(productID, buildNumber, userName, userEmail, message, postToForum, data, null);
        }
        
        public void SubmitNotRegisteredAsync(string productID, string buildNumber, string userName, string userEmail, string message, bool postToForum, string data, object userState) {
            if ((this.SubmitNotRegisteredOperationCompleted == null)) {
                this.SubmitNotRegisteredOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSubmitNotRegisteredOperationCompleted);
            }
            this.InvokeAsync("SubmitNotRegistered", new object[] {
                        productID,
                        buildNumber,
                        userName,
                        userEmail,
                        message,
                        postToForum,
                        data}, this.SubmitNotRegisteredOperationCompleted, userState);
        }
        
        private void OnSubmitNotRegisteredOperationCompleted(object arg) {
            if ((this.SubmitNotRegisteredCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SubmitNotRegisteredCompleted(this, new SubmitNotRegisteredCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendor.example/service/SubmitNotRegistered2", RequestNamespace="http://vendor.example/service", ResponseNamespace="http://vendor.example/service", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SubmitNotRegistered2(string productID, string buildNumber, string userName, string userEmail, string message, bool postToForum, string data, out int supportCaseID) {
            object[] results = this.Invoke("SubmitNotRegistered2", new object[] {
                        productID,
                        buildNumber,
                        userName,
                        userEmail,
                        message,
                        postToForum,
                        data});
            supportCaseID = ((int)(results[1]));
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginSubmitNotRegistered2(string productID, string buildNumber, string userName, string userEmail, string message, bool postToForum, string data, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SubmitNotRegistered2", new object[] {
                        productID,
                        buildNumber,
                        userName,
                        userEmail,
                        message,
                        postToForum,
                        data}, callback, asyncState);
        }
        
        public bool EndSubmitNotRegistered2(System.IAsyncResult asyncResult, out int supportCaseID) {
            object[] results = this.EndInvoke(asyncResult);
            supportCaseID = ((int)(results[1]));
            return ((bool)(results[0]));
        }
        
        public void SubmitNotRegistered2Async(string productID, string buildNumber, string userName, string userEmail, string message, bool postToForum, string data) {
            this.SubmitNotRegistered2Async(productID, buildNumber, userName, userEmail, message, postToForum, data, null);
        }
        
        public void SubmitNotRegistered2Async(string productID, string buildNumber, string userName, string userEmail, string message, bool postToForum, string data, object userState) {
            if ((this.SubmitNotRegistered2OperationCompleted == null)) {
                this.SubmitNotRegistered2OperationCompleted = new System.Threading.SendOrPostCallback(this.OnSubmitNotRegistered2OperationCompleted);
            }
            this.InvokeAsync("SubmitNotRegistered2", new object[] {
                        productID,
                        buildNumber,
                        userName,
                        userEmail,
                        message,
                        postToForum,
                        data}, this.SubmitNotRegistered2OperationCompleted, userState);
        }
        
        private void OnSubmitNotRegistered2OperationCompleted(object arg) {
            if ((this.SubmitNotRegistered2Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SubmitNotRegistered2Completed(this, new SubmitNotRegistered2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendor.example/service/SubmitNotRegistered3", RequestNamespace="http://vendor.example/service", ResponseNamespace="http://vendor.example/service", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SubmitNotRegistered3(string productID, string buildNumber, string userName, string userEmail, string message, bool postToForum, string data, string serial, out int supportCaseID) {
            object[] results = this.Invoke("SubmitNotRegistered3", new object[] {
                        productID,
                        buildNumber,
                        userName,
                        userEmail,
                        message,
                        postToForum,
                        data,
                        serial});
            supportCaseID = ((int)(results[1]));
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginSubmitNotRegistered3(string productID, string buildNumber, string userName, string userEmail, string message, bool postToForum, string data, string serial, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SubmitNotRegistered3", new object[] {
                        productID,
                        buildNumber,
                        userName,
                        userEmail,
                        message,
                        postToForum,
                        data,
                        serial}, callback, asyncState);
        }
        
        public bool EndSubmitNotRegistered3(System.IAsyncResult asyncResult, out int supportCaseID) {
            object[] results = this.EndInvoke(asyncResult);
            supportCaseID = ((int)(results[1]));
            return ((bool)(results[0]));
        }
        
        public void SubmitNotRegistered3Async(string productID, string buildNumber, string userName, string userEmail, string message, bool postToForum, string data, string serial) {
            this.SubmitNotRegistered3Async(productID, buildNumber, userName, userEmail, message, postToForum, data, serial, null);
        }
        
        public void SubmitNotRegistered3Async(string productID, string buildNumber, string userName, string userEmail, string message, bool postToForum, string data, string serial, object userState) {
            if ((this.SubmitNotRegistered3OperationCompleted == null)) {
                this.SubmitNotRegistered3OperationCompleted = new System.Threading.SendOrPostCallback(this.OnSubmitNotRegistered3OperationCompleted);
            }
            this.InvokeAsync("SubmitNotRegistered3", new object[] {
                        productID,
                        buildNumber,
                        userName,
                        userEmail,
                        message,
                        postToForum,
                        data,
                        serial}, this.SubmitNotRegistered3OperationCompleted, userState);
        }
        
        private void OnSubmitNotRegistered3OperationCompleted(object arg) {
            if ((this.SubmitNotRegistered3Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SubmitNotRegistered3Completed(this, new SubmitNotRegistered3CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendor.example/service/SubmitNotRegistered4", RequestNamespace="http://vendor.example/service", ResponseNamespace="http://vendor.example/service", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SubmitNotRegistered4(string productID, string buildNumber, string userName, string userEmail, string message, bool postToForum, string data, string serial, string licenseKey, out int supportCaseID) {
            object[] results = this.Invoke("SubmitNotRegistered4", new object[] {
                        productID,
                        buildNumber,
                        userName,
                        userEmail,
                        message,
                        postToForum,
                        data,
                        serial,
                        licenseKey});
            supportCaseID = ((int)(results[1]));
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginSubmitNotRegistered4(string productID, string buildNumber, string userName, string userEmail, string message, bool postToForum, string data, string serial, string licenseKey, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SubmitNotRegistered4", new object[] {
                        productID,
                        buildNumber,
                        userName,
                        userEmail,
                        message,
                        postToForum,
                        data,
                        serial,
                        licenseKey}, callback, asyncState);
        }
        
        public bool EndSubmitNotRegistered4(System.IAsyncResult asyncResult, out int supportCaseID) {
            object[] results = this.EndInvoke(asyncResult);
            supportCaseID = ((int)(results[1]));
            return ((bool)(results[0]));
        }
        
        public void SubmitNotRegistered4Async(string productID, string buildNumber, string userName, string userEmail, string message, bool postToForum, string data, string serial, string licenseKey) {
            this.SubmitNotRegistered4Async(productID, buildNumber, userName, userEmail, message, postToForum, data, serial, licenseKey, null);
        }
        
        public void SubmitNotRegistered4Async(string productID, string buildNumber, string userName, string userEmail, string message, bool postToForum, string data, string serial, string licenseKey, object userState) {
            if ((this.SubmitNotRegistered4OperationCompleted == null)) {
                this.SubmitNotRegistered4OperationCompleted = new System.Threading.SendOrPostCallback(this.OnSubmitNotRegistered4OperationCompleted);
            }
            this.InvokeAsync("SubmitNotRegistered4", new object[] {
                        productID,
                        buildNumber,
                        userName,
                        userEmail,
                        message,
                        postToForum,
                        data,
                        serial,
                        licenseKey}, this.SubmitNotRegistered4OperationCompleted, userState);
        }
        
        private void OnSubmitNotRegistered4OperationCompleted(object arg) {
            if ((this.SubmitNotRegistered4Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SubmitNotRegistered4Completed(this, new SubmitNotRegistered4CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendor.example/service/SubmitNotRegistered5", RequestNamespace="http://vendor.example/service", ResponseNamespace="http://vendor.example/service", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SubmitNotRegistered5(string alias, string buildNumber, string userName, string userEmail, string message, bool postToForum, string data, string serial, string licenseKey, out int supportCaseID) {
            object[] results = this.Invoke("SubmitNotRegistered5", new object[] {
                        alias,
                        buildNumber,
                        userName,
                        userEmail,
                        message,
                        postToForum,
                        data,
                        serial,
                        licenseKey});
            supportCaseID = ((int)(results[1]));
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginSubmitNotRegistered5(string alias, string buildNumber, string userName, string userEmail, string message, bool postToForum, string data, string serial, string licenseKey, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SubmitNotRegistered5", new object[] {
                        alias,
                        buildNumber,
                        userName,
                        userEmail,
                        message,
                        postToForum,
                        data,
                        serial,
                        licenseKey}, callback, asyncState);
        }
        
        public bool EndSubmitNotRegistered5(System.IAsyncResult asyncResult, out int supportCaseID) {
            object[] results = this.EndInvoke(asyncResult);
            supportCaseID = ((int)(results[1]));
            return ((bool)(results[0]));
        }
        
        public void SubmitNotRegistered5Async(string alias, string buildNumber, string userName, string userEmail, string message, bool postToForum, string data, string serial, string licenseKey) {
            this.SubmitNotRegistered5Async(alias, buildNumber, userName, userEmail, message, postToForum, data, serial, licenseKey, null);
        }
        
        public void SubmitNotRegistered5Async(string alias, string buildNumber, string userName, string userEmail, string message, bool postToForum, string data, string serial, string licenseKey, object userState) {
            if ((this.SubmitNotRegistered5OperationCompleted == null)) {
                this.SubmitNotRegistered5OperationCompleted = new System.Threading.SendOrPostCallback(this.OnSubmitNotRegistered5OperationCompleted);
            }
            this.InvokeAsync("SubmitNotRegistered5", new object[] {
                        alias,
                        buildNumber,
                        userName,
                        userEmail,
                        message,
                        postToForum,
                        data,
                        serial,
                        licenseKey}, this.SubmitNotRegistered5OperationCompleted, userState);
        }
        
        private void OnSubmitNotRegistered5OperationCompleted(object arg) {
            if ((this.SubmitNotRegistered5Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SubmitNotRegistered5Completed(this, new SubmitNotRegistered5CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendor.example/service/SubmitNotRegisterdS3Log", RequestNamespace="http://vendor.example/service", ResponseNamespace="http://vendor.example/service", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SubmitNotRegisterdS3Log(string alias, string buildNumber, string userName, string userEmail, string message, string serial, string licenseKey, string fileName) {
            object[] results = this.Invoke("SubmitNotRegisterdS3Log", new object[] {
                        alias,
                        buildNumber,
                        userName,
                        userEmail,
                        message,
                        serial,
                        licenseKey,
                        fileName});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginSubmitNotRegisterdS3Log(string alias, string buildNumber, string userName, string userEmail, string message, string serial, string licenseKey, string fileName, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SubmitNotRegisterdS3Log", new object[] {
                        alias,
                        buildNumber,
                        userName,
                        userEmail,
                        message,
                        serial,
                        licenseKey,
                        fileName}, callback, asyncState);
        }
        
        public bool EndSubmitNotRegisterdS3Log(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        public void SubmitNotRegisterdS3LogAsync(string alias, string buildNumber, string userName, string userEmail, string message, string serial, string licenseKey, string fileName) {
            this.SubmitNotRegisterdS3LogAsync(alias, buildNumber, userName, userEmail, message, serial, licenseKey, fileName, null);
        }
        
        public void SubmitNotRegisterdS3LogAsync(string alias, string buildNumber, string userName, string userEmail, string message, string serial, string licenseKey, string fileName, object userState) {
            if ((this.SubmitNotRegisterdS3LogOperationCompleted == null)) {
                this.SubmitNotRegisterdS3LogOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSubmitNotRegisterdS3LogOperationCompleted);
            }
            this.InvokeAsync("SubmitNotRegisterdS3Log", new object[] {
                        alias,
                        buildNumber,
                        userName,
                        userEmail,
                        message,
                        serial,
                        licenseKey,
                        fileName}, this.SubmitNotRegisterdS3LogOperationCompleted, userState);
        }
        
        private void OnSubmitNotRegisterdS3LogOperationCompleted(object arg) {
            if ((this.SubmitNotRegisterdS3LogCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SubmitNotRegisterdS3LogCompleted(this, new SubmitNotRegisterdS3LogCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendor.example/service/SubmitNotRegisteredAuto", RequestNamespace="http://vendor.example/service", ResponseNamespace="http://vendor.example/service", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SubmitNotRegisteredAuto(string productID, string buildNumber, string userName, string userEmail, string message, bool postToForum, string data, string serial, out int supportCaseID) {
            object[] results = this.Invoke("SubmitNotRegisteredAuto", new object[] {
                        productID,
                        buildNumber,
                        userName,
                        userEmail,
                        message,
                        postToForum,
                        data,
                        serial});
            supportCaseID = ((int)(results[1]));
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginSubmitNotRegisteredAuto(string productID, string buildNumber, string userName, string userEmail, string message, bool postToForum, string data, string serial, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SubmitNotRegisteredAuto", new object[] {
                        productID,
                        buildNumber,
                        userName,
                        userEmail,
                        message,
                        postToForum,
                        data,
                        serial}, callback, asyncState);
        }
        
        public bool EndSubmitNotRegisteredAuto(System.IAsyncResult asyncResult, out int supportCaseID) {
            object[] results = this.EndInvoke(asyncResult);
            supportCaseID = ((int)(results[1]));
            return ((bool)(results[0]));
        }
        
        public void SubmitNotRegisteredAutoAsync(string productID, string buildNumber, string userName, string userEmail, string message, bool postToForum, string data, string serial) {
            this.SubmitNotRegisteredAutoAsync(productID, buildNumber, userName, userEmail, message, postToForum, data, serial, null);
        }
        
        public void SubmitNotRegisteredAutoAsync(string productID, string buildNumber, string userName, string userEmail, string message, bool postToForum, string data, string serial, object userState) {
            if ((this.SubmitNotRegisteredAutoOperationCompleted == null)) {
                this.SubmitNotRegisteredAutoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSubmitNotRegisteredAutoOperationCompleted);
            }
            this.InvokeAsync("SubmitNotRegisteredAuto", new object[] {
                        productID,
                        buildNumber,
                        userName,
                        userEmail,
                        message,
                        postToForum,
                        data,
                        serial}, this.SubmitNotRegisteredAutoOperationCompleted, userState);
        }
        
        private void OnSubmitNotRegisteredAutoOperationCompleted(object arg) {
            if ((this.SubmitNotRegisteredAutoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SubmitNotRegisteredAutoCompleted(this, new SubmitNotRegisteredAutoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendor.example/service/SubmitNotRegisteredAuto2", RequestNamespace="http://vendor.example/service", ResponseNamespace="http://vendor.example/service", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SubmitNotRegisteredAuto2(string productID, string buildNumber, string userName, string userEmail, string message, bool postToForum, string data, string serial, string licenseKey, out int supportCaseID) {
            object[] results = this.Invoke("SubmitNotRegisteredAuto2", new object[] {
                        productID,
                        buildNumber,
                        userName,
                        userEmail,
                        message,
                        postToForum,
                        data,
                        serial,
                        licenseKey});
            supportCaseID = ((int)(results[1]));
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginSubmitNotRegisteredAuto2(string productID, string buildNumber, string userName, string userEmail, string message, bool postToForum, string data, string serial, string licenseKey, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SubmitNotRegisteredAuto2", new object[] {
                        productID,
                        buildNumber,
                        userName,
                        userEmail,
                        message,
                        postToForum,
                        data,
                        serial,
                        licenseKey}, callback, asyncState);
        }
        
        public bool EndSubmitNotRegisteredAuto2(System.IAsyncResult asyncResult, out int supportCaseID) {
            object[] results = this.EndInvoke(asyncResult);
            supportCaseID = ((int)(results[1]));
            return ((bool)(results[0]));
        }
        
        public void SubmitNotRegisteredAuto2Async(string productID, string buildNumber, string userName, string userEmail, string message, bool postToForum, string data, string serial, string licenseKey) {
            this.SubmitNotRegisteredAuto2Async(productID, buildNumber, userName, userEmail, message, postToForum, data, serial, licenseKey, null);
        }
        
        public void SubmitNotRegisteredAuto2Async(string productID, string buildNumber, string userName, string userEmail, string message, bool postToForum, string data, string serial, string licenseKey, object userState) {
            if ((this.SubmitNotRegisteredAuto2OperationCompleted == null)) {
                this.SubmitNotRegisteredAuto2OperationCompleted = new System.Threading.SendOrPostCallback(this.OnSubmitNotRegisteredAuto2OperationCompleted);
            }
            this.InvokeAsync("SubmitNotRegisteredAuto2", new object[] {
                        productID,
                        buildNumber,
                        userName,
                        userEmail,
                        message,
                        postToForum,
                        data,
                        serial,
                        licenseKey}, this.SubmitNotRegisteredAuto2OperationCompleted, userState);
        }
        
        private void OnSubmitNotRegisteredAuto2OperationCompleted(object arg) {
            if ((this.SubmitNotRegisteredAuto2Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SubmitNotRegisteredAuto2Completed(this, new SubmitNotRegisteredAuto2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendor.example/service/GetSupportSTS", RequestNamespace="http://vendor.example/service", ResponseNamespace="http://vendor.example/service", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetSupportSTS(string ticketID) {
            object[] results = this.Invoke("GetSupportSTS", new object[] {
                        ticketID});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginGetSupportSTS(string ticketID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetSupportSTS", new object[] {
                        ticketID}, callback, asyncState);
        }
        
        public string EndGetSupportSTS(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        public void GetSupportSTSAsync(string ticketID) {
            this.GetSupportSTSAsync(ticketID, null);
        }
        
        public void GetSupportSTSAsync(string ticketID, object userState) {
            if ((this.GetSupportSTSOperationCompleted == null)) {
                this.GetSupportSTSOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSupportSTSOperationCompleted);
            }
            this.InvokeAsync("GetSupportSTS", new object[] {
                        ticketID}, this.GetSupportSTSOperationCompleted, userState);
        }
        
        private void OnGetSupportSTSOperationCompleted(object arg) {
            if ((this.GetSupportSTSCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetSupportSTSCompleted(this, new GetSupportSTSCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendor.example/service/GetSupportSTS_Logs", RequestNamespace="http://vendor.example/service", ResponseNamespace="http://vendor.example/service", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetSupportSTS_Logs(string GUID) {
            object[] results = this.Invoke("GetSupportSTS_Logs", new object[] {
                        GUID});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginGetSupportSTS_Logs(string GUID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetSupportSTS_Logs", new object[] {
                        GUID}, callback, asyncState);
        }
        
        public string EndGetSupportSTS_Logs(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        public void GetSupportSTS_LogsAsync(string GUID) {
            this.GetSupportSTS_LogsAsync(GUID, null);
        }
        
        public void GetSupportSTS_LogsAsync(string GUID, object userState) {
            if ((this.GetSupportSTS_LogsOperationCompleted == null)) {
                this.GetSupportSTS_LogsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSupportSTS_LogsOperationCompleted);
            }
            this.InvokeAsync("GetSupportSTS_Logs", new object[] {
                        GUID}, this.GetSupportSTS_LogsOperationCompleted, userState);
        }
        
        private void OnGetSupportSTS_LogsOperationCompleted(object arg) {
            if ((this.GetSupportSTS_LogsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetSupportSTS_LogsCompleted(this, new GetSupportSTS_LogsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
    }
}

#pragma warning restore 1591
