namespace GalroLio.CorpServices.Promo.WebServices {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="promoSoap", Namespace="http://www.promo-vendor.example/")]
    public partial class Promo : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback GetPromoLineTextOperationCompleted;
        
        public System.Threading.SendOrPostCallback GetPromoLineTextV2OperationCompleted;
        
        private System.Threading.SendOrPostCallback GetPromoLineTextByPositionOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetPromoLineTextByPositionV2OperationCompleted;
        
        private System.Threading.SendOrPostCallback GetPromoXMLOperationCompleted;
        
        private System.Threading.SendOrPostCallback PutPromoXMLOperationCompleted;

        /// <remarks/>
        public Promo() {
            this.Url = "https://www.promo-vendor.example/promo.asmx";
        }

        /// <remarks/>
        public event GetPromoLineTextCompletedEventHandler GetPromoLineTextCompleted;

        /// <remarks/>
        public event GetPromoLineTextV2CompletedEventHandler GetPromoLineTextV2Completed;

        /// <remarks/>
        public event GetPromoLineTextByPositionCompletedEventHandler GetPromoLineTextByPositionCompleted;

        /// <remarks/>
        public event GetPromoLineTextByPositionV2CompletedEventHandler GetPromoLineTextByPositionV2Completed;

        /// <remarks/>
        public event GetPromoXMLCompletedEventHandler GetPromoXMLCompleted;

        /// <remarks/>
        public event PutPromoXMLCompletedEventHandler PutPromoXMLCompleted;

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.promo-vendor.example/GetPromoLineText", RequestNamespace="http://www.promo-vendor.example/", ResponseNamespace="http://www.promo-vendor.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetPromoLineText(out int pos) {
            object[] results = this.Invoke("GetPromoLineText", new object[0]);
            pos = ((int)(results[1]));
            return ((string)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BeginGetPromoLineText(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetPromoLineText", new object[0], callback, asyncState);
        }

        /// <remarks/>
        public string EndGetPromoLineText(System.IAsyncResult asyncResult, out int pos) {
            object[] results = this.EndInvoke(asyncResult);
            pos = ((int)(results[1]));
            return ((string)(results[0]));
        }

        /// <remarks/>
        public void GetPromoLineTextAsync() {
            this.GetPromoLineTextAsync(null);
        }

        /// <remarks/>
        public void GetPromoLineTextAsync(object userState) {
            if ((this.GetPromoLineTextOperationCompleted == null)) {
                this.GetPromoLineTextOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetPromoLineTextOperationCompleted);
            }
            this.InvokeAsync("GetPromoLineText", new object[0], this.GetPromoLineTextOperationCompleted, userState);
        }
        
        private void OnGetPromoLineTextOperationCompleted(object arg) {
            if ((this.GetPromoLineTextCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetPromoLineTextCompleted(this, new GetPromoLineTextCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.promo-vendor.example/GetPromoLineTextV2", RequestNamespace="http://www.promo-vendor.example/", ResponseNamespace="http://www.promo-vendor.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetPromoLineTextV2(string alias, out int pos) {
            object[] results = this.Invoke("GetPromoLineTextV2", new object[] {
                        alias});
            pos = ((int)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetPromoLineTextV2(string alias, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetPromoLineTextV2", new object[] {
                        alias}, callback, asyncState);
        }
        
        /// <remarks/>
        public string EndGetPromoLineTextV2(System.IAsyncResult asyncResult, out int pos) {
            object[] results = this.EndInvoke(asyncResult);
            pos = ((int)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void GetPromoLineTextV2Async(string alias) {
            this.GetPromoLineTextV2Async(alias, null);
        }
        
        /// <remarks/>
        public void GetPromoLineTextV2Async(string alias, object userState) {
            if ((this.GetPromoLineTextV2OperationCompleted == null)) {
                this.GetPromoLineTextV2OperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetPromoLineTextV2OperationCompleted);
            }
            this.InvokeAsync("GetPromoLineTextV2", new object[] {
                        alias}, this.GetPromoLineTextV2OperationCompleted, userState);
        }
        
        private void OnGetPromoLineTextV2OperationCompleted(object arg) {
            if ((this.GetPromoLineTextV2Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetPromoLineTextV2Completed(this, new GetPromoLineTextV2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.promo-vendor.example/GetPromoLineTextByPosition", RequestNamespace="http://www.promo-vendor.example/", ResponseNamespace="http://www.promo-vendor.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetPromoLineTextByPosition(ref int pos) {
            object[] results = this.Invoke("GetPromoLineTextByPosition", new object[] {
                        pos});
            pos = ((int)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetPromoLineTextByPosition(int pos, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetPromoLineTextByPosition", new object[] {
                        pos}, callback, asyncState);
        }
        
        /// <remarks/>
        public string EndGetPromoLineTextByPosition(System.IAsyncResult asyncResult, out int pos) {
            object[] results = this.EndInvoke(asyncResult);
            pos = ((int)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void GetPromoLineTextByPositionAsync(int pos) {
            this.GetPromoLineTextByPositionAsync(pos, null);
        }
        
        /// <remarks/>
        public void GetPromoLineTextByPositionAsync(int pos, object userState) {
            if ((this.GetPromoLineTextByPositionOperationCompleted == null)) {
                this.GetPromoLineTextByPositionOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetPromoLineTextByPositionOperationCompleted);
            }
            this.InvokeAsync("GetPromoLineTextByPosition", new object[] {
                        pos}, this.GetPromoLineTextByPositionOperationCompleted, userState);
        }
        
        private void OnGetPromoLineTextByPositionOperationCompleted(object arg) {
            if ((this.GetPromoLineTextByPositionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetPromoLineTextByPositionCompleted(this, new GetPromoLineTextByPositionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.promo-vendor.example/GetPromoLineTextByPositionV2", RequestNamespace="http://www.promo-vendor.example/", ResponseNamespace="http://www.promo-vendor.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetPromoLineTextByPositionV2(string alias, ref int pos) {
            object[] results = this.Invoke("GetPromoLineTextByPositionV2", new object[] {
                        alias,
                        pos});
            pos = ((int)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetPromoLineTextByPositionV2(string alias, int pos, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetPromoLineTextByPositionV2", new object[] {
                        alias,
                        pos}, callback, asyncState);
        }
        
        /// <remarks/>
        public string EndGetPromoLineTextByPositionV2(System.IAsyncResult asyncResult, out int pos) {
            object[] results = this.EndInvoke(asyncResult);
            pos = ((int)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void GetPromoLineTextByPositionV2Async(string alias, int pos) {
            this.GetPromoLineTextByPositionV2Async(alias, pos, null);
        }
        
        /// <remarks/>
        public void GetPromoLineTextByPositionV2Async(string alias, int pos, object userState) {
            if ((this.GetPromoLineTextByPositionV2OperationCompleted == null)) {
                this.GetPromoLineTextByPositionV2OperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetPromoLineTextByPositionV2OperationCompleted);
            }
            this.InvokeAsync("GetPromoLineTextByPositionV2", new object[] {
                        alias,
                        pos}, this.GetPromoLineTextByPositionV2OperationCompleted, userState);
        }
        
        private void OnGetPromoLineTextByPositionV2OperationCompleted(object arg) {
            if ((this.GetPromoLineTextByPositionV2Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetPromoLineTextByPositionV2Completed(this, new GetPromoLineTextByPositionV2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.promo-vendor.example/GetPromoXML", RequestNamespace="http://www.promo-vendor.example/", ResponseNamespace="http://www.promo-vendor.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetPromoXML() {
            object[] results = this.Invoke("GetPromoXML", new object[0]);
            return ((string)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BeginGetPromoXML(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetPromoXML", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public string EndGetPromoXML(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void GetPromoXMLAsync() {
            this.GetPromoXMLAsync(null);
        }
        
        /// <remarks/>
        public void GetPromoXMLAsync(object userState) {
            if ((this.GetPromoXMLOperationCompleted == null)) {
                this.GetPromoXMLOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetPromoXMLOperationCompleted);
            }
            this.InvokeAsync("GetPromoXML", new object[0], this.GetPromoXMLOperationCompleted, userState);
        }
        
        private void OnGetPromoXMLOperationCompleted(object arg) {
            if ((this.GetPromoXMLCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetPromoXMLCompleted(this, new GetPromoXMLCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.promo-vendor.example/PutPromoXML", RequestNamespace="http://www.promo-vendor.example/", ResponseNamespace="http://www.promo-vendor.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void PutPromoXML(string xml) {
            this.Invoke("PutPromoXML", new object[] {
                        xml});
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginPutPromoXML(string xml, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("PutPromoXML", new object[] {
                        xml}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndPutPromoXML(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }

        /// <remarks/>
        public void PutPromoXMLAsync(string xml) {
            this.PutPromoXMLAsync(xml, null);
        }

        /// <remarks/>
        public void PutPromoXMLAsync(string xml, object userState) {
            if ((this.PutPromoXMLOperationCompleted == null)) {
                this.PutPromoXMLOperationCompleted = new System.Threading.SendOrPostCallback(this.OnPutPromoXMLOperationCompleted);
            }
            this.InvokeAsync("PutPromoXML", new object[] {
                        xml}, this.PutPromoXMLOperationCompleted, userState);
        }
        
        private void OnPutPromoXMLOperationCompleted(object arg) {
            if ((this.PutPromoXMLCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.PutPromoXMLCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class GetPromoLineTextCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal GetPromoLineTextCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
        
        /// <remarks/>
        public int pos {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[1]));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class GetPromoLineTextV2CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal GetPromoLineTextV2CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
        
        /// <remarks/>
        public int pos {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[1]));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class GetPromoLineTextByPositionCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal GetPromoLineTextByPositionCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
        
        /// <remarks/>
        public int pos {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[1]));
            }
        }
    }
}
