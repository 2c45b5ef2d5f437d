namespace SMCoreContracts {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.ServiceModel;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDCloneSplitEstimate", IsWrapped=true)]
    public partial class SDCloneSplitEstimateRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
        public SDStorageResource[] StorageResources;

        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string SnapshotName;

        [System.ServiceModel.MessageBodyMemberAttribute(Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> CloneType;

        [System.ServiceModel.MessageBodyMemberAttribute(Order=3)]
        public uint Verbose;
        
        public SDCloneSplitEstimateRequest() {
        }
        
        public SDCloneSplitEstimateRequest(SDStorageResource[] StorageResources, string SnapshotName, System.Nullable<bool> CloneType, uint Verbose) {
            this.StorageResources = StorageResources;
            this.SnapshotName = SnapshotName;
            this.CloneType = CloneType;
            this.Verbose = Verbose;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDCloneSplitEstimateResponse", IsWrapped=true)]
    public partial class SDCloneSplitEstimateResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;

        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        public SplitEstimateResult[] SplitEstimateResults;

        [System.ServiceModel.MessageBodyMemberAttribute(Order=2)]
        public SplitEstimateResult OverallEstimate;

        [System.ServiceModel.MessageBodyMemberAttribute(Order=3)]
        public bool AvailabilityStatus;
        
        public SDCloneSplitEstimateResponse() {
        }
        
        public SDCloneSplitEstimateResponse(SDMessage Message, SplitEstimateResult[] SplitEstimateResults, SplitEstimateResult OverallEstimate, bool AvailabilityStatus) {
            this.Message = Message;
            this.SplitEstimateResults = SplitEstimateResults;
            this.OverallEstimate = OverallEstimate;
            this.AvailabilityStatus = AvailabilityStatus;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDCloneSplitStart", IsWrapped=true)]
    public partial class SDCloneSplitStartRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
        public SDStorageResource[] StorageResources;

        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        public SplitMode SplitMode;

        [System.ServiceModel.MessageBodyMemberAttribute(Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> Force;

        [System.ServiceModel.MessageBodyMemberAttribute(Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> NoPrompt;
        
        public SDCloneSplitStartRequest() {
        }
        
        public SDCloneSplitStartRequest(SDStorageResource[] StorageResources, SplitMode SplitMode, System.Nullable<bool> Force, System.Nullable<bool> NoPrompt) {
            this.StorageResources = StorageResources;
            this.SplitMode = SplitMode;
            this.Force = Force;
            this.NoPrompt = NoPrompt;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDCloneSplitStartResponse", IsWrapped=true)]
    public partial class SDCloneSplitStartResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public SplitStartResult[] SplitStartResults;

        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string JobId;
        
        public SDCloneSplitStartResponse() {
        }
        
        public SDCloneSplitStartResponse(SplitStartResult[] SplitStartResults, string JobId) {
            this.SplitStartResults = SplitStartResults;
            this.JobId = JobId;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDCloneSplitStatus", IsWrapped=true)]
    public partial class SDCloneSplitStatusRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
        public SDStorageResource[] StorageResources;

        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string[] JobId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string StorageSystem;
        
        public SDCloneSplitStatusRequest() {
        }
        
        public SDCloneSplitStatusRequest(SDStorageResource[] StorageResources) {
            this.StorageResources = StorageResources;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDCloneSplitStatusResponse", IsWrapped=true)]
    public partial class SDCloneSplitStatusResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;

        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        public SplitStatusResult[] SplitStatusResults;

        [System.ServiceModel.MessageBodyMemberAttribute(Order=2)]
        public int OverallPercentComplete;
        
        public SDCloneSplitStatusResponse() {
        }
        
        public SDCloneSplitStatusResponse(SDMessage Message, SplitStatusResult[] SplitStatusResults, int OverallPercentComplete) {
            this.Message = Message;
            this.SplitStatusResults = SplitStatusResults;
            this.OverallPercentComplete = OverallPercentComplete;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDCloneSplitStop", IsWrapped=true)]
    public partial class SDCloneSplitStopRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
        public SDStorageResource[] StorageResources;

        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string[] JobId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string StorageSystem;
        
        public SDCloneSplitStopRequest() {
        }
        
        public SDCloneSplitStopRequest(SDStorageResource[] StorageResources) {
            this.StorageResources = StorageResources;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDCloneSplitStopResponse", IsWrapped=true)]
    public partial class SDCloneSplitStopResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        public SDMessage Message;

        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        public SplitStopResult[] SplitStopResults;

        [System.ServiceModel.MessageBodyMemberAttribute(Order=2)]
        public bool OverallStopStatus;
        
        public SDCloneSplitStopResponse() {
        }
        
        public SDCloneSplitStopResponse(SDMessage Message, SplitStopResult[] SplitStopResults, bool OverallStopStatus) {
            this.Message = Message;
            this.SplitStopResults = SplitStopResults;
            this.OverallStopStatus = OverallStopStatus;
        }
    }
}
