namespace GalroLio.CorpServices.Activation.WebServices {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="Activation7Soap", Namespace="http://torbero.com/")]
    public class Activation7 : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        public Activation7() {
            this.Url = GalroLio.CorpServices.ServiceSettings.Get("Activation7Url", "https://www.torbero.com/payment/activation7.asmx");
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://torbero.com/ActivateLicense", RequestNamespace="http://torbero.com/", ResponseNamespace="http://torbero.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public LicenseInfo ActivateLicense(string code, string info, out int errorCode) {
            object[] results = this.Invoke("ActivateLicense", new object[] {
                        code,
                        info});
            errorCode = ((int)(results[1]));
            return ((LicenseInfo)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://torbero.com/RequestTrial", RequestNamespace="http://torbero.com/", ResponseNamespace="http://torbero.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public LicenseInfo RequestTrial(string code, string info, out int errorCode) {
            object[] results = this.Invoke("RequestTrial", new object[] {
                        code,
                        info});
            errorCode = ((int)(results[1]));
            return ((LicenseInfo)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://torbero.com/RequestFreeware", RequestNamespace="http://torbero.com/", ResponseNamespace="http://torbero.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public BaseLicenseInfo RequestFreeware(string code, string info, out int errorCode) {
            object[] results = this.Invoke("RequestFreeware", new object[] {
                        code,
                        info});
            errorCode = ((int)(results[1]));
            return ((BaseLicenseInfo)(results[0]));
        }
    }
    
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(LicenseInfo))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://torbero.com/")]
    public class BaseLicenseInfo {
        
        public string LicenseXML { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://torbero.com/")]
    public class LicenseInfo : BaseLicenseInfo {
        
        public string FeatureSet { get; set; }
    }
    
    public delegate void ActivateLicenseCompletedEventHandler(object sender, ActivateLicenseCompletedEventArgs e);
    
    public delegate void ReleaseLicenseActivationCompletedEventHandler(object sender, ReleaseLicenseActivationCompletedEventArgs e);
    
    public delegate void RequestTrialLicenseCompletedEventHandler(object sender, RequestTrialLicenseCompletedEventArgs e);
    
    public delegate void RequestFreewareLicenseCompletedEventHandler(object sender, RequestFreewareLicenseCompletedEventArgs e);
    
    public delegate void RegisterProductCompletedEventHandler(object sender, RegisterProductCompletedEventArgs e);
    
    public delegate void RegisterProduct2CompletedEventHandler(object sender, RegisterProduct2CompletedEventArgs e);
    
    /// <summary>The results of one asynchronous call, as the generated proxies hand them over.</summary>
    public class InvokeResultsEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        protected readonly object[] results;
        
        internal InvokeResultsEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
    }
    
    public class ActivateLicenseCompletedEventArgs : InvokeResultsEventArgs {
        internal ActivateLicenseCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public class ReleaseLicenseActivationCompletedEventArgs : InvokeResultsEventArgs {
        internal ReleaseLicenseActivationCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public class RequestTrialLicenseCompletedEventArgs : InvokeResultsEventArgs {
        internal RequestTrialLicenseCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public class RequestFreewareLicenseCompletedEventArgs : InvokeResultsEventArgs {
        internal RequestFreewareLicenseCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
}
