namespace SMCoreContracts {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.ServiceModel;
    using System.ComponentModel;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class SDAdminClient : System.ServiceModel.ClientBase<SDAdmin>, SDAdmin {
        
        public SDAdminClient() {
        }
        
        public SDAdminClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public SDAdminClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public SDAdminClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public SDAdminClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        SDAdminGetWebServicesInfoResponse SDAdmin.SDAdminGetWebServicesInfo(SDAdminGetWebServicesInfoRequest request) {
            return base.Channel.SDAdminGetWebServicesInfo(request);
        }
        
        public VersionInfo SDAdminGetWebServicesInfo(out WebServiceInfo[] WebServicesInfo) {
            SDAdminGetWebServicesInfoRequest inValue = new SDAdminGetWebServicesInfoRequest();
            SDAdminGetWebServicesInfoResponse retVal = ((SDAdmin)(this)).SDAdminGetWebServicesInfo(inValue);
            WebServicesInfo = retVal.WebServicesInfo;
            return retVal.SnapDriveVersion;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDAdminAPIProxy", IsWrapped=true)]
    public partial class SDAdminAPIProxyRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public APIProxyRequest Request;

        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string Target;

        [System.ServiceModel.MessageBodyMemberAttribute(Order=2)]
        public uint TimeOut;

        [System.ServiceModel.MessageBodyMemberAttribute(Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string Username;
        
        public SDAdminAPIProxyRequest() {
        }
        
        public SDAdminAPIProxyRequest(APIProxyRequest Request, string Target, uint TimeOut, string Username) {
            this.Request = Request;
            this.Target = Target;
            this.TimeOut = TimeOut;
            this.Username = Username;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDAdminAPIProxyResponse", IsWrapped=true)]
    public partial class SDAdminAPIProxyResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;

        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public APIProxyResponse APIResponse;
        
        public SDAdminAPIProxyResponse() {
        }
        
        public SDAdminAPIProxyResponse(SDMessage Message, APIProxyResponse APIResponse) {
            this.Message = Message;
            this.APIResponse = APIResponse;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDAdminLicenseListInfo", IsWrapped=true)]
    public partial class SDAdminLicenseListInfoRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Name")]
        public string[] ProductNames;
        
        public SDAdminLicenseListInfoRequest() {
        }
        
        public SDAdminLicenseListInfoRequest(string[] ProductNames) {
            this.ProductNames = ProductNames;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDAdminLicenseListInfoResponse", IsWrapped=true)]
    public partial class SDAdminLicenseListInfoResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;

        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
        public SDLicenseInfo[] Licenses;
        
        public SDAdminLicenseListInfoResponse() {
        }
        
        public SDAdminLicenseListInfoResponse(SDMessage Message, SDLicenseInfo[] Licenses) {
            this.Message = Message;
            this.Licenses = Licenses;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDAdminLicenseSet", IsWrapped=true)]
    public partial class SDAdminLicenseSetRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
        public SDLicenseInfo[] Licenses;
        
        public SDAdminLicenseSetRequest() {
        }
        
        public SDAdminLicenseSetRequest(SDLicenseInfo[] Licenses) {
            this.Licenses = Licenses;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDAdminLicenseSetResponse", IsWrapped=true)]
    public partial class SDAdminLicenseSetResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;

        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
        public SDLicenseInfo[] Licenses;
        
        public SDAdminLicenseSetResponse() {
        }
        
        public SDAdminLicenseSetResponse(SDMessage Message, SDLicenseInfo[] Licenses) {
            this.Message = Message;
            this.Licenses = Licenses;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDAdminProductListInfo", IsWrapped=true)]
    public partial class SDAdminProductListInfoRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Name")]
        public string[] ProductNames;
        
        public SDAdminProductListInfoRequest() {
        }
        
        public SDAdminProductListInfoRequest(string[] ProductNames) {
            this.ProductNames = ProductNames;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDAdminProductListInfoResponse", IsWrapped=true)]
    public partial class SDAdminProductListInfoResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;

        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
        public SDProductInfo[] Products;
        
        public SDAdminProductListInfoResponse() {
        }
        
        public SDAdminProductListInfoResponse(SDMessage Message, SDProductInfo[] Products) {
            this.Message = Message;
            this.Products = Products;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDAdminProductSetConfig", IsWrapped=true)]
    public partial class SDAdminProductSetConfigRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string ProductName;

        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
        public ConfigurationParam[] ConfigSets;
        
        public SDAdminProductSetConfigRequest() {
        }
        
        public SDAdminProductSetConfigRequest(string ProductName, ConfigurationParam[] ConfigSets) {
            this.ProductName = ProductName;
            this.ConfigSets = ConfigSets;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDAdminProductSetConfigResponse", IsWrapped=true)]
    public partial class SDAdminProductSetConfigResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        public SDAdminProductSetConfigResponse() {
        }
        
        public SDAdminProductSetConfigResponse(SDMessage Message) {
            this.Message = Message;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDAdminSendAutosupport", IsWrapped=true)]
    public partial class SDAdminSendAutosupportRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public AutosupportMessage AutosupportMessage;

        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string StorageSystemName;

        [System.ServiceModel.MessageBodyMemberAttribute(Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDStorageResource StorageResource;
        
        public SDAdminSendAutosupportRequest() {
        }
        
        public SDAdminSendAutosupportRequest(AutosupportMessage AutosupportMessage, string StorageSystemName, SDStorageResource StorageResource) {
            this.AutosupportMessage = AutosupportMessage;
            this.StorageSystemName = StorageSystemName;
            this.StorageResource = StorageResource;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDAdminSendAutosupportResponse", IsWrapped=true)]
    public partial class SDAdminSendAutosupportResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        public SDAdminSendAutosupportResponse() {
        }
        
        public SDAdminSendAutosupportResponse(SDMessage Message) {
            this.Message = Message;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDAdminSetStorageSystemCredentials", IsWrapped=true)]
    public partial class SDAdminSetStorageSystemCredentialsRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
        public StorageSystemCredential[] StorageSystemCredentials;
        
        public SDAdminSetStorageSystemCredentialsRequest() {
        }
        
        public SDAdminSetStorageSystemCredentialsRequest(StorageSystemCredential[] StorageSystemCredentials) {
            this.StorageSystemCredentials = StorageSystemCredentials;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDAdminSetStorageSystemCredentialsResponse", IsWrapped=true)]
    public partial class SDAdminSetStorageSystemCredentialsResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        public SDAdminSetStorageSystemCredentialsResponse() {
        }
        
        public SDAdminSetStorageSystemCredentialsResponse(SDMessage Message) {
            this.Message = Message;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDIsServiceLicensedOnStorageSystem", IsWrapped=true)]
    public partial class SDIsServiceLicensedOnStorageSystemRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        public StorageSystemIdentity StorageSystemIdentity;

        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        public string ServiceName;
        
        public SDIsServiceLicensedOnStorageSystemRequest() {
        }
        
        public SDIsServiceLicensedOnStorageSystemRequest(StorageSystemIdentity StorageSystemIdentity, string ServiceName) {
            this.StorageSystemIdentity = StorageSystemIdentity;
            this.ServiceName = ServiceName;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDIsServiceLicensedOnStorageSystemResponse", IsWrapped=true)]
    public partial class SDIsServiceLicensedOnStorageSystemResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;

        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        public bool IsServiceLicensed;
        
        public SDIsServiceLicensedOnStorageSystemResponse() {
        }
        
        public SDIsServiceLicensedOnStorageSystemResponse(SDMessage Message, bool IsServiceLicensed) {
            this.Message = Message;
            this.IsServiceLicensed = IsServiceLicensed;
        }
    }
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class SDAdmin_v10Client : System.ServiceModel.ClientBase<SDAdmin_v10>, SDAdmin_v10 {
        
        public SDAdmin_v10Client() {
        }
        
        public SDAdmin_v10Client(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public SDAdmin_v10Client(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public SDAdmin_v10Client(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public SDAdmin_v10Client(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        SDAdminAPIProxyResponse SDAdmin_v10.SDAdminAPIProxy(SDAdminAPIProxyRequest request) {
            return base.Channel.SDAdminAPIProxy(request);
        }
        
        public SDMessage SDAdminAPIProxy(APIProxyRequest Request, string Target, uint TimeOut, string Username, out APIProxyResponse APIResponse) {
            SDAdminAPIProxyRequest inValue = new SDAdminAPIProxyRequest();
            inValue.Request = Request;
            inValue.Target = Target;
            inValue.TimeOut = TimeOut;
            inValue.Username = Username;
            SDAdminAPIProxyResponse retVal = ((SDAdmin_v10)(this)).SDAdminAPIProxy(inValue);
            APIResponse = retVal.APIResponse;
            return retVal.Message;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        SDAdminLicenseListInfoResponse SDAdmin_v10.SDAdminLicenseListInfo(SDAdminLicenseListInfoRequest request) {
            return base.Channel.SDAdminLicenseListInfo(request);
        }
        
        public SDMessage SDAdminLicenseListInfo(string[] ProductNames, out SDLicenseInfo[] Licenses) {
            SDAdminLicenseListInfoRequest inValue = new SDAdminLicenseListInfoRequest();
            inValue.ProductNames = ProductNames;
            SDAdminLicenseListInfoResponse retVal = ((SDAdmin_v10)(this)).SDAdminLicenseListInfo(inValue);
            Licenses = retVal.Licenses;
            return retVal.Message;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        SDAdminLicenseSetResponse SDAdmin_v10.SDAdminLicenseSet(SDAdminLicenseSetRequest request) {
            return base.Channel.SDAdminLicenseSet(request);
        }
        
        public SDMessage SDAdminLicenseSet(ref SDLicenseInfo[] Licenses) {
            SDAdminLicenseSetRequest inValue = new SDAdminLicenseSetRequest();
            inValue.Licenses = Licenses;
            SDAdminLicenseSetResponse retVal = ((SDAdmin_v10)(this)).SDAdminLicenseSet(inValue);
            Licenses = retVal.Licenses;
            return retVal.Message;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        SDAdminProductListInfoResponse SDAdmin_v10.SDAdminProductListInfo(SDAdminProductListInfoRequest request) {
            return base.Channel.SDAdminProductListInfo(request);
        }
        
        public SDMessage SDAdminProductListInfo(string[] ProductNames, out SDProductInfo[] Products) {
            SDAdminProductListInfoRequest inValue = new SDAdminProductListInfoRequest();
            inValue.ProductNames = ProductNames;
            SDAdminProductListInfoResponse retVal = ((SDAdmin_v10)(this)).SDAdminProductListInfo(inValue);
            Products = retVal.Products;
            return retVal.Message;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        SDAdminProductSetConfigResponse SDAdmin_v10.SDAdminProductSetConfig(SDAdminProductSetConfigRequest request) {
            return base.Channel.SDAdminProductSetConfig(request);
        }
        
        public SDMessage SDAdminProductSetConfig(string ProductName, ConfigurationParam[] ConfigSets) {
            SDAdminProductSetConfigRequest inValue = new SDAdminProductSetConfigRequest();
            inValue.ProductName = ProductName;
            inValue.ConfigSets = ConfigSets;
            SDAdminProductSetConfigResponse retVal = ((SDAdmin_v10)(this)).SDAdminProductSetConfig(inValue);
            return retVal.Message;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        SDAdminSendAutosupportResponse SDAdmin_v10.SDAdminSendAutosupport(SDAdminSendAutosupportRequest request) {
            return base.Channel.SDAdminSendAutosupport(request);
        }
        
        public SDMessage SDAdminSendAutosupport(AutosupportMessage AutosupportMessage, string StorageSystemName, SDStorageResource StorageResource) {
            SDAdminSendAutosupportRequest inValue = new SDAdminSendAutosupportRequest();
            inValue.AutosupportMessage = AutosupportMessage;
            inValue.StorageSystemName = StorageSystemName;
            inValue.StorageResource = StorageResource;
            SDAdminSendAutosupportResponse retVal = ((SDAdmin_v10)(this)).SDAdminSendAutosupport(inValue);
            return retVal.Message;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        SDAdminSetStorageSystemCredentialsResponse SDAdmin_v10.SDAdminSetStorageSystemCredentials(SDAdminSetStorageSystemCredentialsRequest request) {
            return base.Channel.SDAdminSetStorageSystemCredentials(request);
        }
        
        public SDMessage SDAdminSetStorageSystemCredentials(StorageSystemCredential[] StorageSystemCredentials) {
            SDAdminSetStorageSystemCredentialsRequest inValue = new SDAdminSetStorageSystemCredentialsRequest();
            inValue.StorageSystemCredentials = StorageSystemCredentials;
            SDAdminSetStorageSystemCredentialsResponse retVal = ((SDAdmin_v10)(this)).SDAdminSetStorageSystemCredentials(inValue);
            return retVal.Message;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        SDIsServiceLicensedOnStorageSystemResponse SDAdmin_v10.SDIsServiceLicensedOnStorageSystem(SDIsServiceLicensedOnStorageSystemRequest request) {
            return base.Channel.SDIsServiceLicensedOnStorageSystem(request);
        }
        
        public SDMessage SDIsServiceLicensedOnStorageSystem(StorageSystemIdentity StorageSystemIdentity, string ServiceName, out bool IsServiceLicensed) {
            SDIsServiceLicensedOnStorageSystemRequest inValue = new SDIsServiceLicensedOnStorageSystemRequest();
            inValue.StorageSystemIdentity = StorageSystemIdentity;
            inValue.ServiceName = ServiceName;
            SDIsServiceLicensedOnStorageSystemResponse retVal = ((SDAdmin_v10)(this)).SDIsServiceLicensedOnStorageSystem(inValue);
            IsServiceLicensed = retVal.IsServiceLicensed;
            return retVal.Message;
        }
    }
}
