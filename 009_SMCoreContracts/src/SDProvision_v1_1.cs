namespace SMCoreContracts {
    using System;
    using System.ServiceModel;
    
    
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="SDProvision_v1_1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public interface SDProvision_v1_1 {
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:#CreateStorageVolume", ReplyAction="urn:#SDCreateStorageVolumeResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#CreateStorageVolume", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#CreateStorageVolume", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#CreateStorageVolume", Name="SDNotSupportedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Use=System.ServiceModel.OperationFormatUse.Literal)]
        CreateStorageVolumeResponse CreateStorageVolume(CreateStorageVolumeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:#DeleteStorageVolume", ReplyAction="urn:#SDDeleteStorageVolumeResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#DeleteStorageVolume", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#DeleteStorageVolume", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#DeleteStorageVolume", Name="SDNotSupportedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Use=System.ServiceModel.OperationFormatUse.Literal)]
        DeleteStorageVolumeResponse DeleteStorageVolume(DeleteStorageVolumeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:#RenameStorageVolume", ReplyAction="urn:#SDRenameStorageVolumeResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#RenameStorageVolume", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#RenameStorageVolume", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#RenameStorageVolume", Name="SDNotSupportedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Use=System.ServiceModel.OperationFormatUse.Literal)]
        RenameStorageVolumeResponse RenameStorageVolume(RenameStorageVolumeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:#GetVolumeList", ReplyAction="urn:#SDGetVolumeListInfoResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#GetVolumeList", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#GetVolumeList", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#GetVolumeList", Name="SDNotSupportedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Use=System.ServiceModel.OperationFormatUse.Literal)]
        GetVolumeListResponse GetVolumeList(GetVolumeListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:#GetAggregateList", ReplyAction="urn:#SDGetAggregateListInfoResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#GetAggregatList", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#GetAggregatList", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#GetAggregatList", Name="SDAccessDeniedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Use=System.ServiceModel.OperationFormatUse.Literal)]
        GetAggregateListResponse GetAggregateList(GetAggregateListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDProvisionAddInitiator", ReplyAction="urn:#SDProvisionAddInitiatorResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDProvisionAddInitiator", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDProvisionAddInitiator", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDProvisionAddInitiator", Name="SDNotSupportedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Use=System.ServiceModel.OperationFormatUse.Literal)]
        SDProvisionAddInitiatorResponse SDProvisionAddInitiator(SDProvisionAddInitiatorRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDProvisionCancelOperation", ReplyAction="urn:#SDProvisionCancelOperationResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDProvisionCancelOperation", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDProvisionCancelOperation", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDProvisionCancelOperation", Name="SDNotSupportedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Use=System.ServiceModel.OperationFormatUse.Literal)]
        SDProvisionCancelOperationResponse SDProvisionCancelOperation(SDProvisionCancelOperationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDProvisionCanConnectStorage", ReplyAction="urn:#SDProvisionCanConnectStorageResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDProvisionCanConnectStorage", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDProvisionCanConnectStorage", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDProvisionCanConnectStorage", Name="SDNotSupportedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Use=System.ServiceModel.OperationFormatUse.Literal)]
        SDProvisionCanConnectStorageResponse SDProvisionCanConnectStorage(SDProvisionCanConnectStorageRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDProvisionCanCreateStorage", ReplyAction="urn:#SDProvisionCanCreateStorageResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDProvisioncanCreateStorage", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDProvisioncanCreateStorage", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDProvisioncanCreateStorage", Name="SDNotSupportedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Use=System.ServiceModel.OperationFormatUse.Literal)]
        SDProvisionCanCreateStorageResponse SDProvisionCanCreateStorage(SDProvisionCanCreateStorageRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDProvisionCanExpandStorage", ReplyAction="urn:#SDProvisionCanExpandStorageResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDProvisionCanExpandStorage", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDProvisionCanExpandStorage", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDProvisionCanExpandStorage", Name="SDNotSupportedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Use=System.ServiceModel.OperationFormatUse.Literal)]
        SDProvisionCanExpandStorageResponse SDProvisionCanExpandStorage(SDProvisionCanExpandStorageRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDProvisionConnectStorage", ReplyAction="urn:#SDProvisionConnectStorageResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDProvisionConnectStorage", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDProvisionConnectStorage", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDProvisionConnectStorage", Name="SDNotSupportedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Use=System.ServiceModel.OperationFormatUse.Literal)]
        SDProvisionConnectStorageResponse SDProvisionConnectStorage(SDProvisionConnectStorageRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDProvisionCreateStorage", ReplyAction="urn:#SDProvisionCreateStorageResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDProvisionCreateStorage", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDProvisionCreateStorage", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDProvisionCreateStorage", Name="SDNotSupportedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Use=System.ServiceModel.OperationFormatUse.Literal)]
        SDProvisionCreateStorageResponse SDProvisionCreateStorage(SDProvisionCreateStorageRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDProvisionDeleteStorage", ReplyAction="urn:#SDProvisionDeleteStorageResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDProvisionDeleteStorage", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDProvisionDeleteStorage", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDProvisionDeleteStorage", Name="SDNotSupportedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Use=System.ServiceModel.OperationFormatUse.Literal)]
        SDProvisionDeleteStorageResponse SDProvisionDeleteStorage(SDProvisionDeleteStorageRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDProvisionDisconnectStorage", ReplyAction="urn:#SDProvisionDisconnectStorageResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDProvisionDisconnectStorage", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDProvisionDisconnectStorage", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDProvisionDisconnectStorage", Name="SDNotSupportedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Use=System.ServiceModel.OperationFormatUse.Literal)]
        SDProvisionDisconnectStorageResponse SDProvisionDisconnectStorage(SDProvisionDisconnectStorageRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDProvisionExpandStorage", ReplyAction="urn:#SDProvisionExpandStorageResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDProvisionExpandStorage", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDProvisionExpandStorage", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDProvisionExpandStorage", Name="SDNotSupportedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Use=System.ServiceModel.OperationFormatUse.Literal)]
        SDProvisionExpandStorageResponse SDProvisionExpandStorage(SDProvisionExpandStorageRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDProvisionGetOperationResults", ReplyAction="urn:#SDProvisionGetOperationResultsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDProvisionGetOperationResults", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDProvisionGetOperationResults", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDProvisionGetOperationResults", Name="SDNotSupportedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Use=System.ServiceModel.OperationFormatUse.Literal)]
        SDProvisionGetOperationResultsResponse SDProvisionGetOperationResults(SDProvisionGetOperationResultsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDProvisionGetOperationStatus", ReplyAction="urn:#SDProvisionGetOperationStatusResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDProvisionGetOperationStatus", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDProvisionGetOperationStatus", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDProvisionGetOperationStatus", Name="SDNotSupportedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Use=System.ServiceModel.OperationFormatUse.Literal)]
        SDProvisionGetOperationStatusResponse SDProvisionGetOperationStatus(SDProvisionGetOperationStatusRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDProvisionRemoveInitiator", ReplyAction="urn:#SDProvisionRemoveInitiatorResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDProvisionremoveInitiator", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDProvisionremoveInitiator", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDProvisionremoveInitiator", Name="SDNotSupportedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Use=System.ServiceModel.OperationFormatUse.Literal)]
        SDProvisionRemoveInitiatorResponse SDProvisionRemoveInitiator(SDProvisionRemoveInitiatorRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDProvisionValidateConnectStorage", ReplyAction="urn:#SDProvisionValidateConnectStorageResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDProvisionValidateConnectStorage", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDProvisionValidateConnectStorage", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDProvisionValidateConnectStorage", Name="SDNotSupportedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Use=System.ServiceModel.OperationFormatUse.Literal)]
        SDProvisionValidateConnectStorageResponse SDProvisionValidateConnectStorage(SDProvisionValidateConnectStorageRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:#GetAvailableDriveLetters", ReplyAction="urn:#GetAvailableDriveLetterResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#GetAvailableDriveLetters", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#GetAvailableDriveLetters", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#GetAvailableDriveLetters", Name="SDNotSupportedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Use=System.ServiceModel.OperationFormatUse.Literal)]
        GetAvailableDriveLetterResponse GetAvailableDriveLetters(GetAvailableDriveLetterRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDProvisionGetResizeDiskLimit", ReplyAction="urn:#SDProvisionGetResizeDiskLimitResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDProvisionGetResizeDiskLimit", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDProvisionGetResizeDiskLimit", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDProvisionGetResizeDiskLimit", Name="SDNotSupportedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Use=System.ServiceModel.OperationFormatUse.Literal)]
        SDProvisionGetResizeDiskLimitResponse SDProvisionGetResizeDiskLimit(SDProvisionGetResizeDiskLimitRequest request);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public interface SDProvision_v1_1Callback {
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="urn:#SDProvisionNotification")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Use=System.ServiceModel.OperationFormatUse.Literal)]
        void SDProvisionNotification(SDProvisionNotification request);
    }
}
