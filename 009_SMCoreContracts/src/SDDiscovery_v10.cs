namespace SMCoreContracts {
    using System;
    using SDDiscovery_v10SchemaTypes = SMCoreContracts;
    using SDDiscoverySchemaTypes = SMCoreContracts;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Name="SDDiscovery_v1.0", ConfigurationName="SDDiscovery_v10")]
    public interface SDDiscovery_v10 {
        
        [System.ServiceModel.OperationContractAttribute()]
        GetVserverInfoResponse GetStorageVirtualMachineInfo(GetVserverInfoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDiscoveryBaseDeviceListInfo", ReplyAction="urn:#SDDiscoveryBaseDeviceListInfoResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SDDiscovery_v10SchemaTypes.SDMessage), Action="urn:#SDDiscoveryBaseDeviceListInfo", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDDiscovery_v10SchemaTypes.SDMessage), Action="urn:#SDDiscoveryBaseDeviceListInfo", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDDiscovery_v10SchemaTypes.SDMessage), Action="urn:#SDDiscoveryBaseDeviceListInfo", Name="SDNotSupportedFault")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SDDiscoverySchemaTypes.SDDiscoveryBaseDeviceListInfoResponse SDDiscoveryBaseDeviceListInfo(SDDiscoverySchemaTypes.SDDiscoveryBaseDeviceListInfoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDiscoveryDiskGroupListInfo", ReplyAction="urn:#SDDiscoveryDiskGroupListInfoResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SDDiscovery_v10SchemaTypes.SDMessage), Action="urn:#SDDiscoveryDiskGroupListInfo", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDDiscovery_v10SchemaTypes.SDMessage), Action="urn:#SDDiscoveryDiskGroupListInfo", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDDiscovery_v10SchemaTypes.SDMessage), Action="urn:#SDDiscoveryDiskGroupListInfo", Name="SDNotSupportedFault")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SDDiscoverySchemaTypes.SDDiscoveryDiskGroupListInfoResponse SDDiscoveryDiskGroupListInfo(SDDiscoverySchemaTypes.SDDiscoveryDiskGroupListInfoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDiscoveryFileSystemListInfo", ReplyAction="urn:#SDDiscoveryFileSystemListInfoResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SDDiscovery_v10SchemaTypes.SDMessage), Action="urn:#SDDiscoveryFileSystemListInfo", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDDiscovery_v10SchemaTypes.SDMessage), Action="urn:#SDDiscoveryFileSystemListInfo", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDDiscovery_v10SchemaTypes.SDMessage), Action="urn:#SDDiscoveryFileSystemListInfo", Name="SDNotSupportedFault")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SDDiscoverySchemaTypes.SDDiscoveryFileSystemListInfoResponse SDDiscoveryFileSystemListInfo(SDDiscoverySchemaTypes.SDDiscoveryFileSystemListInfoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDiscoveryGetInfo", ReplyAction="urn:#SDDiscoveryGetInfoResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SDDiscovery_v10SchemaTypes.SDMessage), Action="urn:#SDDiscoveryGetInfo", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDDiscovery_v10SchemaTypes.SDMessage), Action="urn:#SDDiscoveryGetInfo", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDDiscovery_v10SchemaTypes.SDMessage), Action="urn:#SDDiscoveryGetInfo", Name="SDNotSupportedFault")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SDDiscoverySchemaTypes.SDDiscoveryGetInfoResponse SDDiscoveryGetInfo(SDDiscoverySchemaTypes.SDDiscoveryGetInfoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDiscoveryInitiatorListInfo", ReplyAction="urn:#SDDiscoveryInitiatorListInfoResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SDDiscovery_v10SchemaTypes.SDMessage), Action="urn:#SDDiscoveryInitiatorListInfo", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDDiscovery_v10SchemaTypes.SDMessage), Action="urn:#SDDiscoveryInitiatorListInfo", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDDiscovery_v10SchemaTypes.SDMessage), Action="urn:#SDDiscoveryInitiatorListInfo", Name="SDNotSupportedFault")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SDDiscoverySchemaTypes.SDDiscoveryInitiatorListInfoResponse SDDiscoveryInitiatorListInfo(SDDiscoverySchemaTypes.SDDiscoveryInitiatorListInfoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDiscoveryInitiatorTargetListInfo", ReplyAction="urn:#SDDiscoveryInitiatorTargetListInfoResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SDDiscovery_v10SchemaTypes.SDMessage), Action="urn:#SDDiscoveryInitiatorTargetListInfo", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDDiscovery_v10SchemaTypes.SDMessage), Action="urn:#SDDiscoveryInitiatorTargetListInfo", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDDiscovery_v10SchemaTypes.SDMessage), Action="urn:#SDDiscoveryInitiatorTargetListInfo", Name="SDNotSupportedFault")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SDDiscoverySchemaTypes.SDDiscoveryInitiatorTargetListInfoResponse SDDiscoveryInitiatorTargetListInfo(SDDiscoverySchemaTypes.SDDiscoveryInitiatorTargetListInfoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDiscoverySnapshotListInfo", ReplyAction="urn:#SDDiscoverySnapshotListInfoResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SDDiscovery_v10SchemaTypes.SDMessage), Action="urn:#SDDiscoverySnapshotListInfo", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDDiscovery_v10SchemaTypes.SDMessage), Action="urn:#SDDiscoverySnapshotListInfo", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDDiscovery_v10SchemaTypes.SDMessage), Action="urn:#SDDiscoverySnapshotListInfo", Name="SDNotSupportedFault")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SDDiscoverySchemaTypes.SDDiscoverySnapshotListInfoResponse SDDiscoverySnapshotListInfo(SDDiscoverySchemaTypes.SDDiscoverySnapshotListInfoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDiscoverSnapshots", ReplyAction="urn:#SDDiscoverSnapshotsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SDDiscovery_v10SchemaTypes.SDMessage), Action="urn:#SDDiscoverSnapshots", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDDiscovery_v10SchemaTypes.SDMessage), Action="urn:#SDDiscoverSnapshots", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDDiscovery_v10SchemaTypes.SDMessage), Action="urn:#SDDiscoverSnapshots", Name="SDNotSupportedFault")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SDDiscoverySchemaTypes.SDDiscoverSnapshotsResponse SDDiscoverSnapshots(SDDiscoverySchemaTypes.SDDiscoverSnapshotsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDiscoveryStorageResourceListInfo", ReplyAction="urn:#SDDiscoveryStorageResourceListInfoResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SDDiscovery_v10SchemaTypes.SDMessage), Action="urn:#SDDiscoveryStorageResourceListInfo", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDDiscovery_v10SchemaTypes.SDMessage), Action="urn:#SDDiscoveryStorageResourceListInfo", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDDiscovery_v10SchemaTypes.SDMessage), Action="urn:#SDDiscoveryStorageResourceListInfo", Name="SDNotSupportedFault")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SDDiscoverySchemaTypes.SDDiscoveryStorageResourceListInfoResponse SDDiscoveryStorageResourceListInfo(SDDiscoverySchemaTypes.SDDiscoveryStorageResourceListInfoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDiscoveryVolumeListInfo", ReplyAction="urn:#SDDiscoveryVolumeListInfoResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SDDiscovery_v10SchemaTypes.SDMessage), Action="urn:#SDDiscoveryVolumeListInfo", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDDiscovery_v10SchemaTypes.SDMessage), Action="urn:#SDDiscoveryVolumeListInfo", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDDiscovery_v10SchemaTypes.SDMessage), Action="urn:#SDDiscoveryVolumeListInfo", Name="SDNotSupportedFault")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SDDiscoverySchemaTypes.SDDiscoveryVolumeListInfoResponse SDDiscoveryVolumeListInfo(SDDiscoverySchemaTypes.SDDiscoveryVolumeListInfoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDiscoveryPartitionListInfo", ReplyAction="urn:#SDDiscoveryPartitionListInfoResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SDDiscovery_v10SchemaTypes.SDMessage), Action="urn:#SDDiscoveryPartitionListInfo", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDDiscovery_v10SchemaTypes.SDMessage), Action="urn:#SDDiscoveryPartitionListInfo", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDDiscovery_v10SchemaTypes.SDMessage), Action="urn:#SDDiscoveryPartitionListInfo", Name="SDNotSupportedFault")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SDDiscoverySchemaTypes.SDDiscoveryPartitionListInfoResponse SDDiscoveryPartitionListInfo(SDDiscoverySchemaTypes.SDDiscoveryPartitionListInfoRequest request);
    }
}
