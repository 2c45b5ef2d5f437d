namespace SMCoreContracts {
    using System;
    using SDProvision_v10SchemaTypes = SMCoreContracts;
    using SDProvisionSchemaTypes = SMCoreContracts;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Name="SDProvision_v1.0", ConfigurationName="SDProvision_v10", CallbackContract=typeof(SDProvision_v10Callback))]
    public interface SDProvision_v10 {
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDProvisionAddInitiator", ReplyAction="urn:#SDProvisionAddInitiatorResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SDProvision_v10SchemaTypes.SDMessage), Action="urn:#SDProvisionAddInitiator", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDProvision_v10SchemaTypes.SDMessage), Action="urn:#SDProvisionAddInitiator", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDProvision_v10SchemaTypes.SDMessage), Action="urn:#SDProvisionAddInitiator", Name="SDNotSupportedFault")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SDProvisionSchemaTypes.SDProvisionAddInitiatorResponse SDProvisionAddInitiator(SDProvisionSchemaTypes.SDProvisionAddInitiatorRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDProvisionCancelOperation", ReplyAction="urn:#SDProvisionCancelOperationResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SDProvision_v10SchemaTypes.SDMessage), Action="urn:#SDProvisionCancelOperation", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDProvision_v10SchemaTypes.SDMessage), Action="urn:#SDProvisionCancelOperation", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDProvision_v10SchemaTypes.SDMessage), Action="urn:#SDProvisionCancelOperation", Name="SDNotSupportedFault")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SDProvisionSchemaTypes.SDProvisionCancelOperationResponse SDProvisionCancelOperation(SDProvisionSchemaTypes.SDProvisionCancelOperationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDProvisionCanConnectStorage", ReplyAction="urn:#SDProvisionCanConnectStorageResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SDProvision_v10SchemaTypes.SDMessage), Action="urn:#SDProvisionCanConnectStorage", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDProvision_v10SchemaTypes.SDMessage), Action="urn:#SDProvisionCanConnectStorage", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDProvision_v10SchemaTypes.SDMessage), Action="urn:#SDProvisionCanConnectStorage", Name="SDNotSupportedFault")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SDProvisionSchemaTypes.SDProvisionCanConnectStorageResponse SDProvisionCanConnectStorage(SDProvisionSchemaTypes.SDProvisionCanConnectStorageRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDProvisionCanCreateStorage", ReplyAction="urn:#SDProvisionCanCreateStorageResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SDProvision_v10SchemaTypes.SDMessage), Action="urn:#SDProvisioncanCreateStorage", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDProvision_v10SchemaTypes.SDMessage), Action="urn:#SDProvisioncanCreateStorage", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDProvision_v10SchemaTypes.SDMessage), Action="urn:#SDProvisioncanCreateStorage", Name="SDNotSupportedFault")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SDProvisionSchemaTypes.SDProvisionCanCreateStorageResponse SDProvisionCanCreateStorage(SDProvisionSchemaTypes.SDProvisionCanCreateStorageRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDProvisionCanExpandStorage", ReplyAction="urn:#SDProvisionCanExpandStorageResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SDProvision_v10SchemaTypes.SDMessage), Action="urn:#SDProvisionCanExpandStorage", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDProvision_v10SchemaTypes.SDMessage), Action="urn:#SDProvisionCanExpandStorage", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDProvision_v10SchemaTypes.SDMessage), Action="urn:#SDProvisionCanExpandStorage", Name="SDNotSupportedFault")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SDProvisionSchemaTypes.SDProvisionCanExpandStorageResponse SDProvisionCanExpandStorage(SDProvisionSchemaTypes.SDProvisionCanExpandStorageRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDProvisionConnectStorage", ReplyAction="urn:#SDProvisionConnectStorageResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SDProvision_v10SchemaTypes.SDMessage), Action="urn:#SDProvisionConnectStorage", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDProvision_v10SchemaTypes.SDMessage), Action="urn:#SDProvisionConnectStorage", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDProvision_v10SchemaTypes.SDMessage), Action="urn:#SDProvisionConnectStorage", Name="SDNotSupportedFault")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SDProvisionSchemaTypes.SDProvisionConnectStorageResponse SDProvisionConnectStorage(SDProvisionSchemaTypes.SDProvisionConnectStorageRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDProvisionCreateStorage", ReplyAction="urn:#SDProvisionCreateStorageResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SDProvision_v10SchemaTypes.SDMessage), Action="urn:#SDProvisionCreateStorage", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDProvision_v10SchemaTypes.SDMessage), Action="urn:#SDProvisionCreateStorage", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDProvision_v10SchemaTypes.SDMessage), Action="urn:#SDProvisionCreateStorage", Name="SDNotSupportedFault")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SDProvisionSchemaTypes.SDProvisionCreateStorageResponse SDProvisionCreateStorage(SDProvisionSchemaTypes.SDProvisionCreateStorageRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDProvisionDeleteStorage", ReplyAction="urn:#SDProvisionDeleteStorageResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SDProvision_v10SchemaTypes.SDMessage), Action="urn:#SDProvisionDeleteStorage", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDProvision_v10SchemaTypes.SDMessage), Action="urn:#SDProvisionDeleteStorage", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDProvision_v10SchemaTypes.SDMessage), Action="urn:#SDProvisionDeleteStorage", Name="SDNotSupportedFault")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SDProvisionSchemaTypes.SDProvisionDeleteStorageResponse SDProvisionDeleteStorage(SDProvisionSchemaTypes.SDProvisionDeleteStorageRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDProvisionDisconnectStorage", ReplyAction="urn:#SDProvisionDisconnectStorageResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SDProvision_v10SchemaTypes.SDMessage), Action="urn:#SDProvisionDisconnectStorage", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDProvision_v10SchemaTypes.SDMessage), Action="urn:#SDProvisionDisconnectStorage", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDProvision_v10SchemaTypes.SDMessage), Action="urn:#SDProvisionDisconnectStorage", Name="SDNotSupportedFault")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SDProvisionSchemaTypes.SDProvisionDisconnectStorageResponse SDProvisionDisconnectStorage(SDProvisionSchemaTypes.SDProvisionDisconnectStorageRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDProvisionExpandStorage", ReplyAction="urn:#SDProvisionExpandStorageResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SDProvision_v10SchemaTypes.SDMessage), Action="urn:#SDProvisionExpandStorage", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDProvision_v10SchemaTypes.SDMessage), Action="urn:#SDProvisionExpandStorage", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDProvision_v10SchemaTypes.SDMessage), Action="urn:#SDProvisionExpandStorage", Name="SDNotSupportedFault")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SDProvisionSchemaTypes.SDProvisionExpandStorageResponse SDProvisionExpandStorage(SDProvisionSchemaTypes.SDProvisionExpandStorageRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDProvisionGetOperationResults", ReplyAction="urn:#SDProvisionGetOperationResultsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SDProvision_v10SchemaTypes.SDMessage), Action="urn:#SDProvisionGetOperationResults", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDProvision_v10SchemaTypes.SDMessage), Action="urn:#SDProvisionGetOperationResults", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDProvision_v10SchemaTypes.SDMessage), Action="urn:#SDProvisionGetOperationResults", Name="SDNotSupportedFault")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SDProvisionSchemaTypes.SDProvisionGetOperationResultsResponse SDProvisionGetOperationResults(SDProvisionSchemaTypes.SDProvisionGetOperationResultsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDProvisionGetOperationStatus", ReplyAction="urn:#SDProvisionGetOperationStatusResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SDProvision_v10SchemaTypes.SDMessage), Action="urn:#SDProvisionGetOperationStatus", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDProvision_v10SchemaTypes.SDMessage), Action="urn:#SDProvisionGetOperationStatus", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDProvision_v10SchemaTypes.SDMessage), Action="urn:#SDProvisionGetOperationStatus", Name="SDNotSupportedFault")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SDProvisionSchemaTypes.SDProvisionGetOperationStatusResponse SDProvisionGetOperationStatus(SDProvisionSchemaTypes.SDProvisionGetOperationStatusRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDProvisionRemoveInitiator", ReplyAction="urn:#SDProvisionRemoveInitiatorResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SDProvision_v10SchemaTypes.SDMessage), Action="urn:#SDProvisionremoveInitiator", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDProvision_v10SchemaTypes.SDMessage), Action="urn:#SDProvisionremoveInitiator", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDProvision_v10SchemaTypes.SDMessage), Action="urn:#SDProvisionremoveInitiator", Name="SDNotSupportedFault")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SDProvisionSchemaTypes.SDProvisionRemoveInitiatorResponse SDProvisionRemoveInitiator(SDProvisionSchemaTypes.SDProvisionRemoveInitiatorRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDProvisionValidateConnectStorage", ReplyAction="urn:#SDProvisionValidateConnectStorageResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SDProvision_v10SchemaTypes.SDMessage), Action="urn:#SDProvisionValidateConnectStorage", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDProvision_v10SchemaTypes.SDMessage), Action="urn:#SDProvisionValidateConnectStorage", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDProvision_v10SchemaTypes.SDMessage), Action="urn:#SDProvisionValidateConnectStorage", Name="SDNotSupportedFault")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SDProvisionSchemaTypes.SDProvisionValidateConnectStorageResponse SDProvisionValidateConnectStorage(SDProvisionSchemaTypes.SDProvisionValidateConnectStorageRequest request);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum SDHostOstype {
        solaris,
        
        windows,
        
        hpux,
        
        linux,
        
        aix,
        
        netware,
        
        vmware,
        
        openvms,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public interface SDProvision_v10Callback {
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="urn:#SDProvisionNotification")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        void SDProvisionNotification(SDProvisionSchemaTypes.SDProvisionNotification request);
    }
}
