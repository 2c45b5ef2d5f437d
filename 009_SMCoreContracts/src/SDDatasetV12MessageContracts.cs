namespace SMCoreContracts {

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDDatasetBackupLocationGet", IsWrapped=true)]
    public class SDDatasetBackupLocationGetRequest1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string DatasetName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> BackupVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=2)]
        public int BackupId;
        
        public SDDatasetBackupLocationGetRequest1() {
        }
        
        public SDDatasetBackupLocationGetRequest1(string DatasetName, System.Nullable<int> BackupVersion, int BackupId) {
            this.DatasetName = DatasetName;
            this.BackupVersion = BackupVersion;
            this.BackupId = BackupId;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDDatasetBackupLocationGetResponse", IsWrapped=true)]
    public class SDDatasetBackupLocationGetResponse1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public BackupLocationInfo1[] BackupLocations;
        
        public SDDatasetBackupLocationGetResponse1() {
        }
        
        public SDDatasetBackupLocationGetResponse1(SDMessage Message, BackupLocationInfo1[] BackupLocations) {
            this.Message = Message;
            this.BackupLocations = BackupLocations;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDDatasetGetInfo", IsWrapped=true)]
    public class SDDatasetGetInfoRequest1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string DatasetName;
        
        public SDDatasetGetInfoRequest1() {
        }
        
        public SDDatasetGetInfoRequest1(string DatasetName) {
            this.DatasetName = DatasetName;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDDatasetGetInfoResponse", IsWrapped=true)]
    public class SDDatasetGetInfoResponse1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public DatasetInfo1 DatasetInfo;
        
        public SDDatasetGetInfoResponse1() {
        }
        
        public SDDatasetGetInfoResponse1(SDMessage Message, DatasetInfo1 DatasetInfo) {
            this.Message = Message;
            this.DatasetInfo = DatasetInfo;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDDatasetPolicyIterNext", IsWrapped=true)]
    public class SDDatasetPolicyIterNextRequest1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string Tag;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        public int Maximum;
        
        public SDDatasetPolicyIterNextRequest1() {
        }
        
        public SDDatasetPolicyIterNextRequest1(string Tag, int Maximum) {
            this.Tag = Tag;
            this.Maximum = Maximum;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDDatasetPolicyIterNextResponse", IsWrapped=true)]
    public class SDDatasetPolicyIterNextResponse1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public DatasetPolicyInfo1[] PolicyInfoList;
        
        public SDDatasetPolicyIterNextResponse1() {
        }
        
        public SDDatasetPolicyIterNextResponse1(SDMessage Message, DatasetPolicyInfo1[] PolicyInfoList) {
            this.Message = Message;
            this.PolicyInfoList = PolicyInfoList;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDDatasetBackupVersionIterNext", IsWrapped=true)]
    public class SDDatasetBackupVersionIterNextRequest1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string Tag;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        public int Maximum;
        
        public SDDatasetBackupVersionIterNextRequest1() {
        }
        
        public SDDatasetBackupVersionIterNextRequest1(string Tag, int Maximum) {
            this.Tag = Tag;
            this.Maximum = Maximum;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDDatasetBackupVersionIterNextResponse", IsWrapped=true)]
    public class SDDatasetBackupVersionIterNextResponse1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public BackupVersionInfo[] BackupVersions;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=2)]
        public int Records;
        
        public SDDatasetBackupVersionIterNextResponse1() {
        }
        
        public SDDatasetBackupVersionIterNextResponse1(SDMessage Message, BackupVersionInfo[] BackupVersions, int Records) {
            this.Message = Message;
            this.BackupVersions = BackupVersions;
            this.Records = Records;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDDatasetDFMProxy", IsWrapped=true)]
    public class SDDatasetDFMProxyRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string DFMRequest;
        
        public SDDatasetDFMProxyRequest() {
        }
        
        public SDDatasetDFMProxyRequest(string DFMRequest) {
            this.DFMRequest = DFMRequest;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDDatasetDFMProxyResponse", IsWrapped=true)]
    public class SDDatasetDFMProxyResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string DFMResponse;
        
        public SDDatasetDFMProxyResponse() {
        }
        
        public SDDatasetDFMProxyResponse(SDMessage Message, string DFMResponse) {
            this.Message = Message;
            this.DFMResponse = DFMResponse;
        }
    }
}
