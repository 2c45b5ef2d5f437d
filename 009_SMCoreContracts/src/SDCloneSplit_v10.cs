namespace SMCoreContracts
{
    using System;
    using System.Xml.Serialization;
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Name="SDCloneSplit_v1.0", ConfigurationName="SDCloneSplit_v10")]
    public interface SDCloneSplit_v10 {
        
        // CODEGEN: Generating message contract since the message SDCloneSplitEstimate does not have headers.
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDCloneSplitEstimate", ReplyAction="urn:#SDCloneSplitEstimateResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDCloneSplitEstimate", Name="SDMessage")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SDCloneSplitEstimateResponse SDCloneSplitEstimate(SDCloneSplitEstimateRequest request);
        
        // CODEGEN: Generating message contract since the operation SDCloneSplitStart is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDCloneSplitStart", ReplyAction="urn:#SDCloneSplitStartResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDCloneSplitStart", Name="SDMessage")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="SplitStartResults")]
        SDCloneSplitStartResponse SDCloneSplitStart(SDCloneSplitStartRequest request);
        
        // CODEGEN: Generating message contract since the operation SDCloneSplitStatus is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDCloneSplitStatus", ReplyAction="urn:#SDCloneSplitStatusResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDCloneSplitStatus", Name="SDMessage")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SDCloneSplitStatusResponse SDCloneSplitStatus(SDCloneSplitStatusRequest request);
        
        // CODEGEN: Generating message contract since the operation SDCloneSplitStop is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDCloneSplitStop", ReplyAction="urn:#SDCloneSplitStopResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDCloneSplitStop", Name="SDMessage")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SDCloneSplitStopResponse SDCloneSplitStop(SDCloneSplitStopRequest request);
        
        // CODEGEN: Generating message contract since the operation SDCloneSplitResult is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDCloneSplitResult", ReplyAction="urn:#SDCloneSplitResultResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDCloneSplitResult", Name="SDMessage")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SDCloneSplitResultResponse SDCloneSplitResult(SDCloneSplitResultRequest request);
    }
}
