namespace SMCoreContracts {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="SDSnapRemote_v1_3")]
    public interface SDSnapRemote_v1_3 {
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapmirrorBreak", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapmirrorBreak", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapmirrorBreak", Name="SDNotSupportedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDSnapmirrorBreak", ReplyAction="urn:#SDSnapmirrorBreakResponse")]
        SMCoreContracts.SDSnapmirrorBreakResponse SDSnapmirrorBreak(SMCoreContracts.SDSnapmirrorBreakRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapmirrorGetStatus", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapmirrorGetStatus", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapmirrorGetStatus", Name="SDNotSupportedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDSnapmirrorGetStatus", ReplyAction="urn:#SDSnapmirrorGetStatusResponse")]
        SMCoreContracts.SDSnapmirrorGetStatusResponse SDSnapmirrorGetStatus(SMCoreContracts.SDSnapmirrorGetStatusRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapmirrorRelease", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapmirrorRelease", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapmirrorRelease", Name="SDNotSupportedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDSnapmirrorRelease", ReplyAction="urn:#SDSnapmirrorReleaseResponse")]
        SMCoreContracts.SDSnapmirrorReleaseResponse SDSnapmirrorRelease(SMCoreContracts.SDSnapmirrorReleaseRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapmirrorResync", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapmirrorResync", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapmirrorResync", Name="SDNotSupportedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDSnapmirrorResync", ReplyAction="urn:#SDSnapmirrorResyncResponse")]
        SMCoreContracts.SDSnapmirrorResyncResponse SDSnapmirrorResync(SMCoreContracts.SDSnapmirrorResyncRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapmirrorUpdate", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapmirrorUpdate", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapmirrorUpdate", Name="SDNotSupportedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDSnapmirrorUpdate", ReplyAction="urn:#SDSnapmirrorUpdateResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SMCoreContracts.SDSnapmirrorUpdateResponse SDSnapmirrorUpdate(SMCoreContracts.SDSnapmirrorUpdateRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDRetentionPolicyRuleSet", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDRetentionPolicyRuleSet", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDRetentionPolicyRuleSet", Name="SDAccessDeniedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDRetentionPolicyRuleSet", ReplyAction="urn:#SDRetentionPolicyRuleSetResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SMCoreContracts.SDRetentionPolicyRuleSetResponse SDRetentionPolicyRuleSet(SMCoreContracts.SDRetentionPolicyRuleSetRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDRetentionPolicyRuleRemove", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDRetentionPolicyRuleRemove", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDRetentionPolicyRuleRemove", Name="SDAccessDeniedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDRetentionPolicyRuleRemove", ReplyAction="urn:#SDRetentionPolicyRuleRemoveResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SMCoreContracts.SDRetentionPolicyRuleRemoveResponse SDRetentionPolicyRuleRemove(SMCoreContracts.SDRetentionPolicyRuleRemoveRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDRetentionPolicyRuleGet", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDRetentionPolicyRuleGet", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDRetentionPolicyRuleGet", Name="SDAccessDeniedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDRetentionPolicyRuleGet", ReplyAction="urn:#SDRetentionPolicyRuleGetResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SMCoreContracts.SDRetentionPolicyRuleGetResponse SDRetentionPolicyRuleGet(SMCoreContracts.SDRetentionPolicyRuleGetRequest request);
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public interface SDSnapRemote_v1_3Callback {
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="urn:#SDSnapmirrorNotification")]
        void SDSnapmirrorNotification(SMCoreContracts.SDSnapmirrorNotification request);
    }
}
