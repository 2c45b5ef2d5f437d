namespace SMCoreContracts {
    using System;
    using System.ServiceModel;
    using System.Xml.Serialization;
    using System.Diagnostics;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDCloneSplitResult", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class SDCloneSplitResultRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
        public SDStorageResource[] StorageResources;

        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string JobId;

        public SDCloneSplitResultRequest() {
        }

        public SDCloneSplitResultRequest(SDStorageResource[] StorageResources, string JobId) {
            this.StorageResources = StorageResources;
            this.JobId = JobId;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDCloneSplitResultResponse", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class SDCloneSplitResultResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;

        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        public SplitJobResult[] SplitJobResults;

        [System.ServiceModel.MessageBodyMemberAttribute(Order=2)]
        public bool OverallResult;

        public SDCloneSplitResultResponse() {
        }

        public SDCloneSplitResultResponse(SDMessage Message, SplitJobResult[] SplitJobResults, bool OverallResult) {
            this.Message = Message;
            this.SplitJobResults = SplitJobResults;
            this.OverallResult = OverallResult;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public partial class SDCloneSplit_v10Client : System.ServiceModel.ClientBase<SDCloneSplit_v10>, SDCloneSplit_v10 {

        public SDCloneSplit_v10Client() {
        }

        public SDCloneSplit_v10Client(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }

        public SDCloneSplit_v10Client(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }

        public SDCloneSplit_v10Client(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }

        public SDCloneSplit_v10Client(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SDCloneSplitEstimateResponse SDCloneSplit_v10.SDCloneSplitEstimate(SDCloneSplitEstimateRequest request) {
            return base.Channel.SDCloneSplitEstimate(request);
        }

        public SDMessage SDCloneSplitEstimate(SDStorageResource[] StorageResources, string SnapshotName, System.Nullable<bool> CloneType, uint Verbose, out SplitEstimateResult[] SplitEstimateResults, out SplitEstimateResult OverallEstimate, out bool AvailabilityStatus) {
            SDCloneSplitEstimateRequest inValue = new SDCloneSplitEstimateRequest();
            inValue.StorageResources = StorageResources;
            inValue.SnapshotName = SnapshotName;
            inValue.CloneType = CloneType;
            inValue.Verbose = Verbose;
            SDCloneSplitEstimateResponse retVal = ((SDCloneSplit_v10)(this)).SDCloneSplitEstimate(inValue);
            SplitEstimateResults = retVal.SplitEstimateResults;
            OverallEstimate = retVal.OverallEstimate;
            AvailabilityStatus = retVal.AvailabilityStatus;
            return retVal.Message;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SDCloneSplitStartResponse SDCloneSplit_v10.SDCloneSplitStart(SDCloneSplitStartRequest request) {
            return base.Channel.SDCloneSplitStart(request);
        }

        public SplitStartResult[] SDCloneSplitStart(SDStorageResource[] StorageResources, SplitMode SplitMode, System.Nullable<bool> Force, System.Nullable<bool> NoPrompt, out string JobId) {
            SDCloneSplitStartRequest inValue = new SDCloneSplitStartRequest();
            inValue.StorageResources = StorageResources;
            inValue.SplitMode = SplitMode;
            inValue.Force = Force;
            inValue.NoPrompt = NoPrompt;
            SDCloneSplitStartResponse retVal = ((SDCloneSplit_v10)(this)).SDCloneSplitStart(inValue);
            JobId = retVal.JobId;
            return retVal.SplitStartResults;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SDCloneSplitStatusResponse SDCloneSplit_v10.SDCloneSplitStatus(SDCloneSplitStatusRequest request) {
            return base.Channel.SDCloneSplitStatus(request);
        }

        public SDMessage SDCloneSplitStatus(SDStorageResource[] StorageResources, out SplitStatusResult[] SplitStatusResults, out int OverallPercentComplete) {
            SDCloneSplitStatusRequest inValue = new SDCloneSplitStatusRequest();
            inValue.StorageResources = StorageResources;
            SDCloneSplitStatusResponse retVal = ((SDCloneSplit_v10)(this)).SDCloneSplitStatus(inValue);
            SplitStatusResults = retVal.SplitStatusResults;
            OverallPercentComplete = retVal.OverallPercentComplete;
            return retVal.Message;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SDCloneSplitStopResponse SDCloneSplit_v10.SDCloneSplitStop(SDCloneSplitStopRequest request) {
            return base.Channel.SDCloneSplitStop(request);
        }

        public SDMessage SDCloneSplitStop(SDStorageResource[] StorageResources, out SplitStopResult[] SplitStopResults, out bool OverallStopStatus) {
            SDCloneSplitStopRequest inValue = new SDCloneSplitStopRequest();
            inValue.StorageResources = StorageResources;
            SDCloneSplitStopResponse retVal = ((SDCloneSplit_v10)(this)).SDCloneSplitStop(inValue);
            SplitStopResults = retVal.SplitStopResults;
            OverallStopStatus = retVal.OverallStopStatus;
            return retVal.Message;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SDCloneSplitResultResponse SDCloneSplit_v10.SDCloneSplitResult(SDCloneSplitResultRequest request) {
            return base.Channel.SDCloneSplitResult(request);
        }

        public SDMessage SDCloneSplitResult(SDStorageResource[] StorageResources, string JobId, out SplitJobResult[] SplitJobResults, out bool OverallResult) {
            SDCloneSplitResultRequest inValue = new SDCloneSplitResultRequest();
            inValue.StorageResources = StorageResources;
            inValue.JobId = JobId;
            SDCloneSplitResultResponse retVal = ((SDCloneSplit_v10)(this)).SDCloneSplitResult(inValue);
            SplitJobResults = retVal.SplitJobResults;
            OverallResult = retVal.OverallResult;
            return retVal.Message;
        }
    }
}
