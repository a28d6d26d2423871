namespace GalroLio.CorpServices.Feedback.WebServices {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="SG2Soap", Namespace="http://services.vendor.example/v2")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(UserAuthInfo))]
    public class SG2 : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback GetFtpTempAccessOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSftpTempAccessOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetS3TempAccessOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetWasabiTempAccessOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetEC2TempAccessOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetAzureTempAccessOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetAzureTempAccessSASOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetGoogleTempAccessOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetOpenStackTempAccessOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetResourceStringOperationCompleted;
        
        private System.Threading.SendOrPostCallback SGSignRequestV4OperationCompleted;
        
        private System.Threading.SendOrPostCallback GetRestoreJobOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSignedUrlOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetTempAccessOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetEncryptedTempAccessOperationCompleted;

        private System.Threading.SendOrPostCallback ErrorCodesOperationCompleted;
        
        public SG2() {
            this.Url = "http://portal.vendor.example:8087/webservices/sg2.asmx";
        }

        public event GetFtpTempAccessCompletedEventHandler GetFtpTempAccessCompleted;
        
        public event GetSftpTempAccessCompletedEventHandler GetSftpTempAccessCompleted;
        
        public event GetS3TempAccessCompletedEventHandler GetS3TempAccessCompleted;
        
        public event GetWasabiTempAccessCompletedEventHandler GetWasabiTempAccessCompleted;
        
        public event GetEC2TempAccessCompletedEventHandler GetEC2TempAccessCompleted;
        
        public event GetAzureTempAccessCompletedEventHandler GetAzureTempAccessCompleted;
        
        public event GetAzureTempAccessSASCompletedEventHandler GetAzureTempAccessSASCompleted;
        
        public event GetGoogleTempAccessCompletedEventHandler GetGoogleTempAccessCompleted;
        
        public event GetOpenStackTempAccessCompletedEventHandler GetOpenStackTempAccessCompleted;
        
        public event GetResourceStringCompletedEventHandler GetResourceStringCompleted;
        
        public event SGSignRequestV4CompletedEventHandler SGSignRequestV4Completed;
        
        public event GetRestoreJobCompletedEventHandler GetRestoreJobCompleted;
        
        public event GetSignedUrlCompletedEventHandler GetSignedUrlCompleted;
        
        public event GetTempAccessCompletedEventHandler GetTempAccessCompleted;
        
        public event GetEncryptedTempAccessCompletedEventHandler GetEncryptedTempAccessCompleted;

        public event ErrorCodesCompletedEventHandler ErrorCodesCompleted;

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.vendor.example/v2/GetFtpTempAccess", RequestNamespace="http://services.vendor.example/v2", ResponseNamespace="http://services.vendor.example/v2", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public FtpTemporaryAccessResponse GetFtpTempAccess(FtpTemporaryAccessRequest request) {
            object[] results = this.Invoke("GetFtpTempAccess", new object[] {
                        request});
            return ((FtpTemporaryAccessResponse)(results[0]));
        }
        
        public System.IAsyncResult BeginGetFtpTempAccess(FtpTemporaryAccessRequest request, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetFtpTempAccess", new object[] {
                        request}, callback, asyncState);
        }
        
        public FtpTemporaryAccessResponse EndGetFtpTempAccess(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((FtpTemporaryAccessResponse)(results[0]));
        }
        
        public void GetFtpTempAccessAsync(FtpTemporaryAccessRequest request) {
            this.GetFtpTempAccessAsync(request, null);
        }
        
        public void GetFtpTempAccessAsync(FtpTemporaryAccessRequest request, object userState) {
            if ((this.GetFtpTempAccessOperationCompleted == null)) {
                this.GetFtpTempAccessOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetFtpTempAccessOperationCompleted);
            }
            this.InvokeAsync("GetFtpTempAccess", new object[] {
                        request}, this.GetFtpTempAccessOperationCompleted, userState);
        }
        
        private void OnGetFtpTempAccessOperationCompleted(object arg) {
            if ((this.GetFtpTempAccessCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetFtpTempAccessCompleted(this, new GetFtpTempAccessCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.vendor.example/v2/GetSftpTempAccess", RequestNamespace="http://services.vendor.example/v2", ResponseNamespace="http://services.vendor.example/v2", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SftpTemporaryAccessResponse GetSftpTempAccess(SftpTemporaryAccessRequest request) {
            object[] results = this.Invoke("GetSftpTempAccess", new object[] {
                        request});
            return ((SftpTemporaryAccessResponse)(results[0]));
        }
        
        public System.IAsyncResult BeginGetSftpTempAccess(SftpTemporaryAccessRequest request, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetSftpTempAccess", new object[] {
                        request}, callback, asyncState);
        }
        
        public SftpTemporaryAccessResponse EndGetSftpTempAccess(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((SftpTemporaryAccessResponse)(results[0]));
        }
        
        public void GetSftpTempAccessAsync(SftpTemporaryAccessRequest request) {
            this.GetSftpTempAccessAsync(request, null);
        }
        
        public void GetSftpTempAccessAsync(SftpTemporaryAccessRequest request, object userState) {
            if ((this.GetSftpTempAccessOperationCompleted == null)) {
                this.GetSftpTempAccessOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSftpTempAccessOperationCompleted);
            }
            this.InvokeAsync("GetSftpTempAccess", new object[] {
                        request}, this.GetSftpTempAccessOperationCompleted, userState);
        }
        
        private void OnGetSftpTempAccessOperationCompleted(object arg) {
            if ((this.GetSftpTempAccessCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetSftpTempAccessCompleted(this, new GetSftpTempAccessCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.vendor.example/v2/GetS3TempAccess", RequestNamespace="http://services.vendor.example/v2", ResponseNamespace="http://services.vendor.example/v2", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public S3TemporaryAccessResponse GetS3TempAccess(S3TemporaryAccessRequest request) {
            object[] results = this.Invoke("GetS3TempAccess", new object[] {
                        request});
            return ((S3TemporaryAccessResponse)(results[0]));
        }
        
        public System.IAsyncResult BeginGetS3TempAccess(S3TemporaryAccessRequest request, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetS3TempAccess", new object[] {
                        request}, callback, asyncState);
        }
        
        public S3TemporaryAccessResponse EndGetS3TempAccess(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((S3TemporaryAccessResponse)(results[0]));
        }
        
        public void GetS3TempAccessAsync(S3TemporaryAccessRequest request) {
            this.GetS3TempAccessAsync(request, null);
        }
        
        public void GetS3TempAccessAsync(S3TemporaryAccessRequest request, object userState) {
            if ((this.GetS3TempAccessOperationCompleted == null)) {
                this.GetS3TempAccessOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetS3TempAccessOperationCompleted);
            }
            this.InvokeAsync("GetS3TempAccess", new object[] {
                        request}, this.GetS3TempAccessOperationCompleted, userState);
        }
        
        private void OnGetS3TempAccessOperationCompleted(object arg) {
            if ((this.GetS3TempAccessCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetS3TempAccessCompleted(this, new GetS3TempAccessCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.vendor.example/v2/GetWasabiTempAccess", RequestNamespace="http://services.vendor.example/v2", ResponseNamespace="http://services.vendor.example/v2", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public WasabiTemporaryAccessResponse GetWasabiTempAccess(WasabiTemporaryAccessRequest request) {
            object[] results = this.Invoke("GetWasabiTempAccess", new object[] {
                        request});
            return ((WasabiTemporaryAccessResponse)(results[0]));
        }
        
        public System.IAsyncResult BeginGetWasabiTempAccess(WasabiTemporaryAccessRequest request, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetWasabiTempAccess", new object[] {
                        request}, callback, asyncState);
        }
        
        public WasabiTemporaryAccessResponse EndGetWasabiTempAccess(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((WasabiTemporaryAccessResponse)(results[0]));
        }
        
        public void GetWasabiTempAccessAsync(WasabiTemporaryAccessRequest request) {
            this.GetWasabiTempAccessAsync(request, null);
        }
        
        public void GetWasabiTempAccessAsync(WasabiTemporaryAccessRequest request, object userState) {
            if ((this.GetWasabiTempAccessOperationCompleted == null)) {
                this.GetWasabiTempAccessOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetWasabiTempAccessOperationCompleted);
            }
            this.InvokeAsync("GetWasabiTempAccess", new object[] {
                        request}, this.GetWasabiTempAccessOperationCompleted, userState);
        }
        
        private void OnGetWasabiTempAccessOperationCompleted(object arg) {
            if ((this.GetWasabiTempAccessCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetWasabiTempAccessCompleted(this, new GetWasabiTempAccessCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.vendor.example/v2/GetEC2TempAccess", RequestNamespace="http://services.vendor.example/v2", ResponseNamespace="http://services.vendor.example/v2", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public S3TemporaryAccessResponse GetEC2TempAccess(S3TemporaryAccessRequest request) {
            object[] results = this.Invoke("GetEC2TempAccess", new object[] {
                        request});
            return ((S3TemporaryAccessResponse)(results[0]));
        }
        
        public System.IAsyncResult BeginGetEC2TempAccess(S3TemporaryAccessRequest request, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetEC2TempAccess", new object[] {
                        request}, callback, asyncState);
        }
        
        public S3TemporaryAccessResponse EndGetEC2TempAccess(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((S3TemporaryAccessResponse)(results[0]));
        }
        
        public void GetEC2TempAccessAsync(S3TemporaryAccessRequest request) {
            this.GetEC2TempAccessAsync(request, null);
        }
        
        public void GetEC2TempAccessAsync(S3TemporaryAccessRequest request, object userState) {
            if ((this.GetEC2TempAccessOperationCompleted == null)) {
                this.GetEC2TempAccessOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetEC2TempAccessOperationCompleted);
            }
            this.InvokeAsync("GetEC2TempAccess", new object[] {
                        request}, this.GetEC2TempAccessOperationCompleted, userState);
        }
        
        private void OnGetEC2TempAccessOperationCompleted(object arg) {
            if ((this.GetEC2TempAccessCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetEC2TempAccessCompleted(this, new GetEC2TempAccessCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.vendor.example/v2/GetAzureTempAccess", RequestNamespace="http://services.vendor.example/v2", ResponseNamespace="http://services.vendor.example/v2", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public AzureTemporaryAccessResponse GetAzureTempAccess(AzureTemporaryAccessRequest request) {
            object[] results = this.Invoke("GetAzureTempAccess", new object[] {
                        request});
            return ((AzureTemporaryAccessResponse)(results[0]));
        }
        
        public System.IAsyncResult BeginGetAzureTempAccess(AzureTemporaryAccessRequest request, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetAzureTempAccess", new object[] {
                        request}, callback, asyncState);
        }
        
        public AzureTemporaryAccessResponse EndGetAzureTempAccess(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((AzureTemporaryAccessResponse)(results[0]));
        }
        
        public void GetAzureTempAccessAsync(AzureTemporaryAccessRequest request) {
            this.GetAzureTempAccessAsync(request, null);
        }
        
        public void GetAzureTempAccessAsync(AzureTemporaryAccessRequest request, object userState) {
            if ((this.GetAzureTempAccessOperationCompleted == null)) {
                this.GetAzureTempAccessOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetAzureTempAccessOperationCompleted);
            }
            this.InvokeAsync("GetAzureTempAccess", new object[] {
                        request}, this.GetAzureTempAccessOperationCompleted, userState);
        }
        
        private void OnGetAzureTempAccessOperationCompleted(object arg) {
            if ((this.GetAzureTempAccessCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetAzureTempAccessCompleted(this, new GetAzureTempAccessCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.vendor.example/v2/GetAzureTempAccessSAS", RequestNamespace="http://services.vendor.example/v2", ResponseNamespace="http://services.vendor.example/v2", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public AzureTemporaryAccessSASResponse GetAzureTempAccessSAS(AzureTemporaryAccessSASRequest request) {
            object[] results = this.Invoke("GetAzureTempAccessSAS", new object[] {
                        request});
            return ((AzureTemporaryAccessSASResponse)(results[0]));
        }
        
        public System.IAsyncResult BeginGetAzureTempAccessSAS(AzureTemporaryAccessSASRequest request, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetAzureTempAccessSAS", new object[] {
                        request}, callback, asyncState);
        }
        
        public AzureTemporaryAccessSASResponse EndGetAzureTempAccessSAS(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((AzureTemporaryAccessSASResponse)(results[0]));
        }
        
        public void GetAzureTempAccessSASAsync(AzureTemporaryAccessSASRequest request) {
            this.GetAzureTempAccessSASAsync(request, null);
        }
        
        public void GetAzureTempAccessSASAsync(AzureTemporaryAccessSASRequest request, object userState) {
            if ((this.GetAzureTempAccessSASOperationCompleted == null)) {
                this.GetAzureTempAccessSASOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetAzureTempAccessSASOperationCompleted);
            }
            this.InvokeAsync("GetAzureTempAccessSAS", new object[] {
                        request}, this.GetAzureTempAccessSASOperationCompleted, userState);
        }
        
        private void OnGetAzureTempAccessSASOperationCompleted(object arg) {
            if ((this.GetAzureTempAccessSASCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetAzureTempAccessSASCompleted(this, new GetAzureTempAccessSASCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.vendor.example/v2/GetGoogleTempAccess", RequestNamespace="http://services.vendor.example/v2", ResponseNamespace="http://services.vendor.example/v2", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public GoogleTemporaryAccessResponse GetGoogleTempAccess(GoogleTemporaryAccessRequest request) {
            object[] results = this.Invoke("GetGoogleTempAccess", new object[] {
                        request});
            return ((GoogleTemporaryAccessResponse)(results[0]));
        }
        
        public System.IAsyncResult BeginGetGoogleTempAccess(GoogleTemporaryAccessRequest request, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetGoogleTempAccess", new object[] {
                        request}, callback, asyncState);
        }
        
        public GoogleTemporaryAccessResponse EndGetGoogleTempAccess(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((GoogleTemporaryAccessResponse)(results[0]));
        }
        
        public void GetGoogleTempAccessAsync(GoogleTemporaryAccessRequest request) {
            this.GetGoogleTempAccessAsync(request, null);
        }
        
        public void GetGoogleTempAccessAsync(GoogleTemporaryAccessRequest request, object userState) {
            if ((this.GetGoogleTempAccessOperationCompleted == null)) {
                this.GetGoogleTempAccessOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetGoogleTempAccessOperationCompleted);
            }
            this.InvokeAsync("GetGoogleTempAccess", new object[] {
                        request}, this.GetGoogleTempAccessOperationCompleted, userState);
        }
        
        private void OnGetGoogleTempAccessOperationCompleted(object arg) {
            if ((this.GetGoogleTempAccessCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetGoogleTempAccessCompleted(this, new GetGoogleTempAccessCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.vendor.example/v2/GetOpenStackTempAccess", RequestNamespace="http://services.vendor.example/v2", ResponseNamespace="http://services.vendor.example/v2", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OpenStackTemporaryAccessResponse GetOpenStackTempAccess(OpenStackTemporaryAccessRequest request) {
            object[] results = this.Invoke("GetOpenStackTempAccess", new object[] {
                        request});
            return ((OpenStackTemporaryAccessResponse)(results[0]));
        }
        
        public System.IAsyncResult BeginGetOpenStackTempAccess(OpenStackTemporaryAccessRequest request, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetOpenStackTempAccess", new object[] {
                        request}, callback, asyncState);
        }
        
        public OpenStackTemporaryAccessResponse EndGetOpenStackTempAccess(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((OpenStackTemporaryAccessResponse)(results[0]));
        }
        
        public void GetOpenStackTempAccessAsync(OpenStackTemporaryAccessRequest request) {
            this.GetOpenStackTempAccessAsync(request, null);
        }
        
        public void GetOpenStackTempAccessAsync(OpenStackTemporaryAccessRequest request, object userState) {
            if ((this.GetOpenStackTempAccessOperationCompleted == null)) {
                this.GetOpenStackTempAccessOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetOpenStackTempAccessOperationCompleted);
            }
            this.InvokeAsync("GetOpenStackTempAccess", new object[] {
                        request}, this.GetOpenStackTempAccessOperationCompleted, userState);
        }
        
        private void OnGetOpenStackTempAccessOperationCompleted(object arg) {
            if ((this.GetOpenStackTempAccessCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetOpenStackTempAccessCompleted(this, new GetOpenStackTempAccessCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.vendor.example/v2/GetResourceString", RequestNamespace="http://services.vendor.example/v2", ResponseNamespace="http://services.vendor.example/v2", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ResourceStringResponse GetResourceString(ResourceStringRequest request) {
            object[] results = this.Invoke("GetResourceString", new object[] {
                        request});
            return ((ResourceStringResponse)(results[0]));
        }
        
        public System.IAsyncResult BeginGetResourceString(ResourceStringRequest request, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetResourceString", new object[] {
                        request}, callback, asyncState);
        }
        
        public ResourceStringResponse EndGetResourceString(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((ResourceStringResponse)(results[0]));
        }
        
        public void GetResourceStringAsync(ResourceStringRequest request) {
            this.GetResourceStringAsync(request, null);
        }
        
        public void GetResourceStringAsync(ResourceStringRequest request, object userState) {
            if ((this.GetResourceStringOperationCompleted == null)) {
                this.GetResourceStringOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetResourceStringOperationCompleted);
            }
            this.InvokeAsync("GetResourceString", new object[] {
                        request}, this.GetResourceStringOperationCompleted, userState);
        }
        
        private void OnGetResourceStringOperationCompleted(object arg) {
            if ((this.GetResourceStringCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetResourceStringCompleted(this, new GetResourceStringCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.vendor.example/v2/SGSignRequestV4", RequestNamespace="http://services.vendor.example/v2", ResponseNamespace="http://services.vendor.example/v2", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SignV4Response SGSignRequestV4(SignV4Request request) {
            object[] results = this.Invoke("SGSignRequestV4", new object[] {
                        request});
            return ((SignV4Response)(results[0]));
        }
        
        public System.IAsyncResult BeginSGSignRequestV4(SignV4Request request, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SGSignRequestV4", new object[] {
                        request}, callback, asyncState);
        }
        
        public SignV4Response EndSGSignRequestV4(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((SignV4Response)(results[0]));
        }
        
        public void SGSignRequestV4Async(SignV4Request request) {
            this.SGSignRequestV4Async(request, null);
        }
        
        public void SGSignRequestV4Async(SignV4Request request, object userState) {
            if ((this.SGSignRequestV4OperationCompleted == null)) {
                this.SGSignRequestV4OperationCompleted = new System.Threading.SendOrPostCallback(this.OnSGSignRequestV4OperationCompleted);
            }
            this.InvokeAsync("SGSignRequestV4", new object[] {
                        request}, this.SGSignRequestV4OperationCompleted, userState);
        }
        
        private void OnSGSignRequestV4OperationCompleted(object arg) {
            if ((this.SGSignRequestV4Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SGSignRequestV4Completed(this, new SGSignRequestV4CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.vendor.example/v2/GetRestoreJob", RequestNamespace="http://services.vendor.example/v2", ResponseNamespace="http://services.vendor.example/v2", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetRestoreJob(RestoreJobRequest request) {
            object[] results = this.Invoke("GetRestoreJob", new object[] {
                        request});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginGetRestoreJob(RestoreJobRequest request, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetRestoreJob", new object[] {
                        request}, callback, asyncState);
        }
        
        public bool EndGetRestoreJob(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        public void GetRestoreJobAsync(RestoreJobRequest request) {
            this.GetRestoreJobAsync(request, null);
        }
        
        public void GetRestoreJobAsync(RestoreJobRequest request, object userState) {
            if ((this.GetRestoreJobOperationCompleted == null)) {
                this.GetRestoreJobOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetRestoreJobOperationCompleted);
            }
            this.InvokeAsync("GetRestoreJob", new object[] {
                        request}, this.GetRestoreJobOperationCompleted, userState);
        }
        
        private void OnGetRestoreJobOperationCompleted(object arg) {
            if ((this.GetRestoreJobCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetRestoreJobCompleted(this, new GetRestoreJobCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.vendor.example/v2/GetSignedUrl", RequestNamespace="http://services.vendor.example/v2", ResponseNamespace="http://services.vendor.example/v2", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetSignedUrl(SignedUrlRequest request) {
            object[] results = this.Invoke("GetSignedUrl", new object[] {
                        request});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginGetSignedUrl(SignedUrlRequest request, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetSignedUrl", new object[] {
                        request}, callback, asyncState);
        }
        
        public string EndGetSignedUrl(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        public void GetSignedUrlAsync(SignedUrlRequest request) {
            this.GetSignedUrlAsync(request, null);
        }
        
        public void GetSignedUrlAsync(SignedUrlRequest request, object userState) {
            if ((this.GetSignedUrlOperationCompleted == null)) {
                this.GetSignedUrlOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSignedUrlOperationCompleted);
            }
            this.InvokeAsync("GetSignedUrl", new object[] {
                        request}, this.GetSignedUrlOperationCompleted, userState);
        }
        
        private void OnGetSignedUrlOperationCompleted(object arg) {
            if ((this.GetSignedUrlCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetSignedUrlCompleted(this, new GetSignedUrlCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.vendor.example/v2/GetTempAccess", RequestNamespace="http://services.vendor.example/v2", ResponseNamespace="http://services.vendor.example/v2", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public TemporaryAccessResponse GetTempAccess(TemporaryAccessRequest request) {
            object[] results = this.Invoke("GetTempAccess", new object[] {
                        request});
            return ((TemporaryAccessResponse)(results[0]));
        }
        
        public System.IAsyncResult BeginGetTempAccess(TemporaryAccessRequest request, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetTempAccess", new object[] {
                        request}, callback, asyncState);
        }
        
        public TemporaryAccessResponse EndGetTempAccess(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((TemporaryAccessResponse)(results[0]));
        }
        
        public void GetTempAccessAsync(TemporaryAccessRequest request) {
            this.GetTempAccessAsync(request, null);
        }
        
        public void GetTempAccessAsync(TemporaryAccessRequest request, object userState) {
            if ((this.GetTempAccessOperationCompleted == null)) {
                this.GetTempAccessOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetTempAccessOperationCompleted);
            }
            this.InvokeAsync("GetTempAccess", new object[] {
                        request}, this.GetTempAccessOperationCompleted, userState);
        }
        
        private void OnGetTempAccessOperationCompleted(object arg) {
            if ((this.GetTempAccessCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetTempAccessCompleted(this, new GetTempAccessCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.vendor.example/v2/GetEncryptedTempAccess", RequestNamespace="http://services.vendor.example/v2", ResponseNamespace="http://services.vendor.example/v2", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public EncryptedTempAccessResponse GetEncryptedTempAccess(EncryptedTempAccessRequest request) {
            object[] results = this.Invoke("GetEncryptedTempAccess", new object[] {
                        request});
            return ((EncryptedTempAccessResponse)(results[0]));
        }
        
        public System.IAsyncResult BeginGetEncryptedTempAccess(EncryptedTempAccessRequest request, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetEncryptedTempAccess", new object[] {
                        request}, callback, asyncState);
        }
        
        public EncryptedTempAccessResponse EndGetEncryptedTempAccess(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((EncryptedTempAccessResponse)(results[0]));
        }
        
        public void GetEncryptedTempAccessAsync(EncryptedTempAccessRequest request) {
            this.GetEncryptedTempAccessAsync(request, null);
        }
        
        public void GetEncryptedTempAccessAsync(EncryptedTempAccessRequest request, object userState) {
            if ((this.GetEncryptedTempAccessOperationCompleted == null)) {
                this.GetEncryptedTempAccessOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetEncryptedTempAccessOperationCompleted);
            }
            this.InvokeAsync("GetEncryptedTempAccess", new object[] {
                        request}, this.GetEncryptedTempAccessOperationCompleted, userState);
        }
        
        private void OnGetEncryptedTempAccessOperationCompleted(object arg) {
            if ((this.GetEncryptedTempAccessCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetEncryptedTempAccessCompleted(this, new GetEncryptedTempAccessCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.vendor.example/v2/ErrorCodes", RequestNamespace="http://services.vendor.example/v2", ResponseNamespace="http://services.vendor.example/v2", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public WebServiceErrorCode ErrorCodes() {
            object[] results = this.Invoke("ErrorCodes", new object[0]);
            return ((WebServiceErrorCode)(results[0]));
        }
        
        public System.IAsyncResult BeginErrorCodes(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ErrorCodes", new object[0], callback, asyncState);
        }
        
        public WebServiceErrorCode EndErrorCodes(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((WebServiceErrorCode)(results[0]));
        }
        
        public void ErrorCodesAsync() {
            this.ErrorCodesAsync(null);
        }
        
        public void ErrorCodesAsync(object userState) {
            if ((this.ErrorCodesOperationCompleted == null)) {
                this.ErrorCodesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnErrorCodesOperationCompleted);
            }
            this.InvokeAsync("ErrorCodes", new object[0], this.ErrorCodesOperationCompleted, userState);
        }
        
        private void OnErrorCodesOperationCompleted(object arg) {
            if ((this.ErrorCodesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ErrorCodesCompleted(this, new ErrorCodesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
    }
}
