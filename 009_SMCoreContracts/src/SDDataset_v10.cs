#pragma warning disable 1591

namespace SMCoreContracts {
    
    
    [System.ServiceModel.ServiceContractAttribute(Name="SDDataset_v1.0", ConfigurationName="SDDataset_v10")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public interface SDDataset_v10 {
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetMemberAdd", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetMemberAdd", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetMemberAdd", Name="SDNotSupportedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetMemberAdd", ReplyAction="urn:#SDDatasetMemberAddResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SMCoreContracts.SDDatasetMemberAddResponse SDDatasetMemberAdd(SMCoreContracts.SDDatasetMemberAddRequest request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupAdd", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupAdd", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupAdd", Name="SDInvalidConfigFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetBackupAdd", ReplyAction="urn:#SDDatasetBackupAddResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SMCoreContracts.SDDatasetBackupAddResponse SDDatasetBackupAdd(SMCoreContracts.SDDatasetBackupAddRequest request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupRetentionChange", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupRetentionChange", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupRetentionChange", Name="SDInvalidConfigFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetBackupRetentionChange", ReplyAction="urn:#SDDatasetBackupRetentionChangeResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameter(Name="Message")]
        SMCoreContracts.SDDatasetBackupRetentionChangeResponse SDDatasetBackupRetentionChange(SMCoreContracts.SDDatasetBackupRetentionChangeRequest request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupSnapshotCreate", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupSnapshotCreate", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupSnapshotCreate", Name="SDInvalidConfigFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetBackupSnapshotCreate", ReplyAction="urn:#SDDatasetBackupSnapshotCreateResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameter(Name="Message")]
        SMCoreContracts.SDDatasetBackupSnapshotCreateResponse SDDatasetBackupSnapshotCreate(SMCoreContracts.SDDatasetBackupSnapshotCreateRequest request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupDelete", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupDelete", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupDelete", Name="SDInvalidConfigFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetBackupDelete", ReplyAction="urn:#SDDatasetBackupDeleteResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameter(Name="Message")]
        SMCoreContracts.SDDatasetBackupDeleteResponse SDDatasetBackupDelete(SMCoreContracts.SDDatasetBackupDeleteRequest request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupEnd", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupEnd", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupEnd", Name="SDInvalidConfigFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetBackupEnd", ReplyAction="urn:#SDDatasetBackupEndResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameter(Name="Message")]
        SMCoreContracts.SDDatasetBackupEndResponse SDDatasetBackupEnd(SMCoreContracts.SDDatasetBackupEndRequest request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupStart", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupStart", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupStart", Name="SDInvalidConfigFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetBackupStart", ReplyAction="urn:#SDDatasetBackupStartResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameter(Name="Message")]
        SMCoreContracts.SDDatasetBackupStartResponse SDDatasetBackupStart(SMCoreContracts.SDDatasetBackupStartRequest request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupStatus", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupStatus", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupStatus", Name="SDInvalidConfigFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetBackupStatus", ReplyAction="urn:#SDDatasetBackupStatusResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameter(Name="Message")]
        SMCoreContracts.SDDatasetBackupStatusResponse SDDatasetBackupStatus(SMCoreContracts.SDDatasetBackupStatusRequest request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetConformanceInitiate", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetConformanceInitiate", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetConformanceInitiate", Name="SDAccessDeniedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetConformanceInitiate", ReplyAction="urn:#SDDatasetConformanceInitiateResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameter(Name="Message")]
        SMCoreContracts.SDDatasetConformanceInitiateResponse SDDatasetConformanceInitiate(SMCoreContracts.SDDatasetConformanceInitiateRequest request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetCreate", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetCreate", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetCreate", Name="SDNotSupportedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetCreate", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameter(Name="Message")]
        SMCoreContracts.SDDatasetCreateResponse SDDatasetCreate(SMCoreContracts.SDDatasetCreateRequest request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetDelete", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetDelete", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetDelete", Name="SDNotSupportedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetDelete", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameter(Name="Message")]
        SMCoreContracts.SDDatasetDeleteResponse SDDatasetDelete(SMCoreContracts.SDDatasetDeleteRequest request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetVSSBackupEnd", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetVSSBackupEnd", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetVSSBackupEnd", Name="SDInvalidConfigFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetVSSBackupEnd", ReplyAction="urn:#SDDatasetVSSBackupEndResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameter(Name="Message")]
        SMCoreContracts.SDDatasetVSSBackupEndResponse SDDatasetVSSBackupEnd(SMCoreContracts.SDDatasetVSSBackupEndRequest request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupLocationGet", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupLocationGet", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupLocationGet", Name="SDInvalidConfigFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetBackupLocationGet", ReplyAction="urn:#SDDatasetBackupLocationGetResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameter(Name="Message")]
        SMCoreContracts.SDDatasetBackupLocationGetResponse SDDatasetBackupLocationGet(SMCoreContracts.SDDatasetBackupLocationGetRequest request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupMetadataGet", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupMetadataGet", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupMetadataGet", Name="SDInvalidConfigFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetBackupMetadataGet", ReplyAction="urn:#SDDatasetBackupMetadataGetResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameter(Name="Message")]
        SMCoreContracts.SDDatasetBackupMetadataGetResponse SDDatasetBackupMetadataGet(SMCoreContracts.SDDatasetBackupMetadataGetRequest request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetProtectionPolicyGet", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetProtectionPolicyGet", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetProtectionPolicyGet", Name="SDAccessDeniedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetProtectionPolicyGet", ReplyAction="urn:#SDDatasetProtectionPolicyGetResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameter(Name="Message")]
        SMCoreContracts.SDDatasetProtectionPolicyGetResponse SDDatasetProtectionPolicyGet(SMCoreContracts.SDDatasetProtectionPolicyGetRequest request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetGetInfo", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetGetInfo", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetGetInfo", Name="SDNotSupportedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetGetInfo", ReplyAction="urn:#SDDatasetGetInfoResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameter(Name="Message")]
        SMCoreContracts.SDDatasetGetInfoResponse SDDatasetGetInfo(SMCoreContracts.SDDatasetGetInfoRequest request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetMetadataGet", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetMetadataGet", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetMetadataGet", Name="SDInvalidConfigFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetMetadataGet", ReplyAction="urn:#SDDatasetMetadataGetResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameter(Name="Message")]
        SMCoreContracts.SDDatasetMetadataGetResponse SDDatasetMetadataGet(SMCoreContracts.SDDatasetMetadataGetRequest request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetPolicyIterEnd", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetPolicyIterEnd", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetPolicyIterEnd", Name="SDInvalidConfigFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetPolicyIterEnd", ReplyAction="urn:#SDDatasetPolicyIterEndResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameter(Name="Message")]
        SMCoreContracts.SDDatasetPolicyIterEndResponse SDDatasetPolicyIterEnd(SMCoreContracts.SDDatasetPolicyIterEndRequest request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetPolicyIterNext", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetPolicyIterNext", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetPolicyIterNext", Name="SDInvalidConfigFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetPolicyIterNext", ReplyAction="urn:#SDDatasetPolicyIterNextResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameter(Name="Message")]
        SMCoreContracts.SDDatasetPolicyIterNextResponse SDDatasetPolicyIterNext(SMCoreContracts.SDDatasetPolicyIterNextRequest request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetPolicyIterStart", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetPolicyIterStart", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetPolicyIterStart", Name="SDInvalidConfigFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetPolicyIterStart", ReplyAction="urn:#SDDatasetPolicyIterStartResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameter(Name="Message")]
        SMCoreContracts.SDDatasetPolicyIterStartResponse SDDatasetPolicyIterStart(SMCoreContracts.SDDatasetPolicyIterStartRequest request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetSecondaryRetentionInfoGet", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetSecondaryRetentionInfoGet", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetSecondaryRetentionInfoGet", Name="SDInvalidConfigFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetSecondaryRetentionInfoGet", ReplyAction="urn:#SDDatasetSecondaryRetentionInfoGetResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameter(Name="Message")]
        SMCoreContracts.SDDatasetSecondaryRetentionInfoGetResponse SDDatasetSecondaryRetentionInfoGet(SMCoreContracts.SDDatasetSecondaryRetentionInfoGetRequest request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetListBackupEnd", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetListBackupEnd", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetListBackupEnd", Name="SDAccessDeniedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetListBackupEnd", ReplyAction="urn:#SDDatasetListBackupEndResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameter(Name="Message")]
        SMCoreContracts.SDDatasetListBackupEndResponse SDDatasetListBackupEnd(SMCoreContracts.SDDatasetListBackupEndRequest request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetListBackupNext", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetListBackupNext", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetListBackupNext", Name="SDNotSupportedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetListBackupNext", ReplyAction="urn:#SDDatasetListBackupNextResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameter(Name="Message")]
        SMCoreContracts.SDDatasetListBackupNextResponse SDDatasetListBackupNext(SMCoreContracts.SDDatasetListBackupNextRequest request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetListBackupStart", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetListBackupStart", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetListBackupStart", Name="SDNotSupportedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetListBackupStart", ReplyAction="urn:#SDDatasetListBackupStartResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameter(Name="Message")]
        SMCoreContracts.SDDatasetListBackupStartResponse SDDatasetListBackupStart(SMCoreContracts.SDDatasetListBackupStartRequest request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupVersionIterEnd", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupVersionIterEnd", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupVersionIterEnd", Name="SDNotSupportedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetBackupVersionIterEnd", ReplyAction="urn:#SDDatasetBackupVersionIterEndResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameter(Name="Message")]
        SMCoreContracts.SDDatasetBackupVersionIterEndResponse SDDatasetBackupVersionIterEnd(SMCoreContracts.SDDatasetBackupVersionIterEndRequest request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupVersionIterNext", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupVersionIterNext", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupVersionIterNext", Name="SDInvalidConfigFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetBackupVersionIterNext", ReplyAction="urn:#SDDatasetBackupVersionIterNextResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameter(Name="Message")]
        SMCoreContracts.SDDatasetBackupVersionIterNextResponse SDDatasetBackupVersionIterNext(SMCoreContracts.SDDatasetBackupVersionIterNextRequest request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupVersionIterStart", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupVersionIterStart", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupVersionIterStart", Name="SDNotSupportedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetBackupVersionIterStart", ReplyAction="urn:#SDDatasetBackupVersionIterStartResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameter(Name="Message")]
        SMCoreContracts.SDDatasetBackupVersionIterStartResponse SDDatasetBackupVersionIterStart(SMCoreContracts.SDDatasetBackupVersionIterStartRequest request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetMemberIterEnd", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetMemberIterEnd", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetMemberIterEnd", Name="SDNotSupportedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetMemberIterEnd", ReplyAction="urn:#SDDatasetMemberIterEndResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameter(Name="Message")]
        SMCoreContracts.SDDatasetMemberIterEndResponse SDDatasetMemberIterEnd(SMCoreContracts.SDDatasetMemberIterEndRequest request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetMemberIterNext", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetMemberIterNext", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetMemberIterNext", Name="SDNotSupportedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetMemberIterNext", ReplyAction="urn:#SDDatasetMemberIterNextResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameter(Name="Message")]
        SMCoreContracts.SDDatasetMemberIterNextResponse SDDatasetMemberIterNext(SMCoreContracts.SDDatasetMemberIterNextRequest request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetMemberIterStart", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetMemberIterStart", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetMemberIterStart", Name="SDNotSupportedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetMemberIterStart", ReplyAction="urn:#SDDatasetMemberIterStartResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameter(Name="Message")]
        SMCoreContracts.SDDatasetMemberIterStartResponse SDDatasetMemberIterStart(SMCoreContracts.SDDatasetMemberIterStartRequest request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupConnect", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupConnect", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupConnect", Name="SDNotSupportedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetBackupConnect", ReplyAction="urn:#SDDatasetBackupConnectResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameter(Name="Message")]
        SMCoreContracts.SDDatasetBackupConnectResponse SDDatasetBackupConnect(SMCoreContracts.SDDatasetBackupConnectRequest request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetVSSBackupPrepare", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetVSSBackupPrepare", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetVSSBackupPrepare", Name="SDInvalidConfigFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetVSSBackupPrepare", ReplyAction="urn:#SDDatasetVSSBackupPrepareResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameter(Name="Message")]
        SMCoreContracts.SDDatasetVSSBackupPrepareResponse SDDatasetVSSBackupPrepare(SMCoreContracts.SDDatasetVSSBackupPrepareRequest request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetProtect", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetProtect", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetProtect", Name="SDInvalidConfigFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetProtect", ReplyAction="urn:#SDDatasetProtectResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SMCoreContracts.SDDatasetProtectResponse SDDatasetProtect(SMCoreContracts.SDDatasetProtectRequest request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetMemberRemove", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetMemberRemove", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetMemberRemove", Name="SDInvalidConfigFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetMemberRemove", ReplyAction="urn:#SDDatasetMemberRemoveResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameter(Name="Message")]
        SMCoreContracts.SDDatasetMemberRemoveResponse SDDatasetMemberRemove(SMCoreContracts.SDDatasetMemberRemoveRequest request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetRestore", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetRestore", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetRestore", Name="SDInvalidConfigFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetRestore", ReplyAction="urn:#SDDatasetRestoreResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameter(Name="Message")]
        SMCoreContracts.SDDatasetRestoreResponse SDDatasetRestore(SMCoreContracts.SDDatasetRestoreRequest request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetRestoreNewPath", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetRestoreNewPath", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetRestoreNewPath", Name="SDInvalidConfigFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetRestoreNewPath", ReplyAction="urn:#SDDatasetRestoreNewPathResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameter(Name="Message")]
        SMCoreContracts.SDDatasetRestoreNewPathResponse SDDatasetRestoreNewPath(SMCoreContracts.SDDatasetRestoreNewPathRequest request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetJobResult", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetJobResult", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetJobResult", Name="SDInvalidConfigFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetJobResult", ReplyAction="urn:#SDDatasetJobResultResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameter(Name="Message")]
        SMCoreContracts.SDDatasetJobResultResponse SDDatasetJobResult(SMCoreContracts.SDDatasetJobResultRequest request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetJobStatus", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetJobStatus", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetJobStatus", Name="SDAccessDeniedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetJobStatus", ReplyAction="urn:#SDDatasetJobStatusResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameter(Name="Message")]
        SMCoreContracts.SDDatasetJobStatusResponse SDDatasetJobStatus(SMCoreContracts.SDDatasetJobStatusRequest request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetProtectionPolicySet", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetProtectionPolicySet", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetProtectionPolicySet", Name="SDAccessDeniedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetProtectionPolicySet", ReplyAction="urn:#SDDatasetProtectionPolicySetResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameter(Name="Message")]
        SMCoreContracts.SDDatasetProtectionPolicySetResponse SDDatasetProtectionPolicySet(SMCoreContracts.SDDatasetProtectionPolicySetRequest request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupMetadataSet", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupMetadataSet", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupMetadataSet", Name="SDInvalidConfigFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetBackupMetadataSet", ReplyAction="urn:#SDDatasetBackupMetadataSetResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameter(Name="Message")]
        SMCoreContracts.SDDatasetBackupMetadataSetResponse SDDatasetBackupMetadataSet(SMCoreContracts.SDDatasetBackupMetadataSetRequest request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetMetadataSet", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetMetadataSet", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetMetadataSet", Name="SDInvalidConfigFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetMetadataSet", ReplyAction="urn:#SDDatasetMetadataSetResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameter(Name="Message")]
        SMCoreContracts.SDDatasetMetadataSetResponse SDDatasetMetadataSet(SMCoreContracts.SDDatasetMetadataSetRequest request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetTransferNow", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetTransferNow", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetTransferNow", Name="SDInvalidConfigFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetTransferNow", ReplyAction="urn:#SDDatasetTransferNowResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameter(Name="Message")]
        SMCoreContracts.SDDatasetTransferNowResponse SDDatasetTransferNow(SMCoreContracts.SDDatasetTransferNowRequest request);
    }
}

#pragma warning restore 1591
