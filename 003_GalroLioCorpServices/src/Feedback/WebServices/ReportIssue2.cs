namespace GalroLio.CorpServices.Feedback.WebServices {
    using GalroLio.CorpServices.Activation.WebServices;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ReportIssue2Soap", Namespace="http://vendor.example/service")]
    public class ReportIssue2 : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendor.example/service/ReportIssue", RequestNamespace="http://vendor.example/service", ResponseNamespace="http://vendor.example/service", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ReportIssueSubmitResponse ReportIssue(ReportIssueSubmitRequest request) {
            object[] results = this.Invoke("ReportIssue", new object[] {
                        request});
            return ((ReportIssueSubmitResponse)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendor.example/service/ReportIssueSTS", RequestNamespace="http://vendor.example/service", ResponseNamespace="http://vendor.example/service", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ReportIssueGetSTSSubmitResponse ReportIssueSTS(ReportIssueGetSTSSubmitRequest request) {
            object[] results = this.Invoke("ReportIssueSTS", new object[] {
                        request});
            return ((ReportIssueGetSTSSubmitResponse)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendor.example/service/ReportIssueEmail", RequestNamespace="http://vendor.example/service", ResponseNamespace="http://vendor.example/service", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ReportIssueSubmitResponse ReportIssueEmail(ReportIssueSendSupportEmailsSubmitRequest request) {
            object[] results = this.Invoke("ReportIssueEmail", new object[] {
                        request});
            return ((ReportIssueSubmitResponse)(results[0]));
        }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://vendor.example/service")]
    public enum MBSBuildType {
        
        Standalone,
        
        Managed,
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://vendor.example/service")]
    public class ReportIssueSubmitBase {
        
        public string ComputerName { get; set; }
        
        public string ProductID { get; set; }
        
        public MBSBuildType BuildType { get; set; }
        
        public string BuildVersion { get; set; }
        
        public string UserFirstName { get; set; }
        
        public string UserEmail { get; set; }
        
        public string Message { get; set; }
        
        public string HID { get; set; }
        
        public System.Guid OwnerID { get; set; }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://vendor.example/service")]
    public class ReportIssueSubmitRequest : ReportIssueSubmitBase {
        
        public string Data { get; set; }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://vendor.example/service")]
    public class ReportIssueGetSTSSubmitRequest : ReportIssueSubmitBase {
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://vendor.example/service")]
    public class ReportIssueSendSupportEmailsSubmitRequest : ReportIssueSubmitBase {
        
        public int SupportCaseId { get; set; }
    }
    
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ReportIssueGetSTSSubmitResponse))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://vendor.example/service")]
    public class ReportIssueSubmitResponse {
        
        public bool Result { get; set; }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://vendor.example/service")]
    public class ReportIssueGetSTSSubmitResponse : ReportIssueSubmitResponse {
        
        public int SupportCaseId { get; set; }
    }
    
    public delegate void SubmitNotRegisteredCompletedEventHandler(object sender, SubmitNotRegisteredCompletedEventArgs e);
    
    public class SubmitNotRegisteredCompletedEventArgs : InvokeResultsEventArgs {
        internal SubmitNotRegisteredCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public delegate void SubmitNotRegistered2CompletedEventHandler(object sender, SubmitNotRegistered2CompletedEventArgs e);
    
    public class SubmitNotRegistered2CompletedEventArgs : InvokeResultsEventArgs {
        internal SubmitNotRegistered2CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public delegate void SubmitNotRegistered3CompletedEventHandler(object sender, SubmitNotRegistered3CompletedEventArgs e);
    
    public class SubmitNotRegistered3CompletedEventArgs : InvokeResultsEventArgs {
        internal SubmitNotRegistered3CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public delegate void SubmitNotRegistered4CompletedEventHandler(object sender, SubmitNotRegistered4CompletedEventArgs e);
    
    public class SubmitNotRegistered4CompletedEventArgs : InvokeResultsEventArgs {
        internal SubmitNotRegistered4CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public delegate void SubmitNotRegistered5CompletedEventHandler(object sender, SubmitNotRegistered5CompletedEventArgs e);
    
    public class SubmitNotRegistered5CompletedEventArgs : InvokeResultsEventArgs {
        internal SubmitNotRegistered5CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public delegate void SubmitNotRegisterdS3LogCompletedEventHandler(object sender, SubmitNotRegisterdS3LogCompletedEventArgs e);
    
    public class SubmitNotRegisterdS3LogCompletedEventArgs : InvokeResultsEventArgs {
        internal SubmitNotRegisterdS3LogCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public delegate void SubmitNotRegisteredAutoCompletedEventHandler(object sender, SubmitNotRegisteredAutoCompletedEventArgs e);
    
    public class SubmitNotRegisteredAutoCompletedEventArgs : InvokeResultsEventArgs {
        internal SubmitNotRegisteredAutoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public delegate void SubmitNotRegisteredAuto2CompletedEventHandler(object sender, SubmitNotRegisteredAuto2CompletedEventArgs e);
    
    public class SubmitNotRegisteredAuto2CompletedEventArgs : InvokeResultsEventArgs {
        internal SubmitNotRegisteredAuto2CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public delegate void GetSupportSTSCompletedEventHandler(object sender, GetSupportSTSCompletedEventArgs e);
    
    public class GetSupportSTSCompletedEventArgs : InvokeResultsEventArgs {
        internal GetSupportSTSCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public delegate void GetSupportSTS_LogsCompletedEventHandler(object sender, GetSupportSTS_LogsCompletedEventArgs e);
    
    public class GetSupportSTS_LogsCompletedEventArgs : InvokeResultsEventArgs {
        internal GetSupportSTS_LogsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
}
