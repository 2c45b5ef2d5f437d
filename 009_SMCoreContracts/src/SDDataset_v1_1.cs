namespace SMCoreContracts {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="SDDataset_v1_1")]
    public interface SDDataset_v1_1 {
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetMemberAdd", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetMemberAdd", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetMemberAdd", Name="SDNotSupportedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetMemberAdd", ReplyAction="urn:#SDDatasetMemberAddResponse")]
        SMCoreContracts.SDDatasetMemberAddResponse SDDatasetMemberAdd(SMCoreContracts.SDDatasetMemberAddRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupAdd", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupAdd", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupAdd", Name="SDNotSupportedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetBackupAdd", ReplyAction="urn:#SDDatasetBackupAddResponse")]
        SMCoreContracts.SDDatasetBackupAddResponse SDDatasetBackupAdd(SMCoreContracts.SDDatasetBackupAddRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupRetentionChange", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupRetentionChange", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupRetentionChange", Name="SDNotSupportedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetBackupRetentionChange", ReplyAction="urn:#SDDatasetBackupRetentionChangeR" +
            "esponse")]
        SMCoreContracts.SDDatasetBackupRetentionChangeResponse SDDatasetBackupRetentionChange(SMCoreContracts.SDDatasetBackupRetentionChangeRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupSnapshotCreate", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupSnapshotCreate", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupSnapshotCreate", Name="SDInvalidConfigFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetBackupSnapshotCreate", ReplyAction="urn:#SDDatasetBackupSnapshotCreateResponse")]
        SMCoreContracts.SDDatasetBackupSnapshotCreateResponse SDDatasetBackupSnapshotCreate(SMCoreContracts.SDDatasetBackupSnapshotCreateRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupDelete", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupDelete", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupDelete", Name="SDInvalidConfigFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetBackupDelete", ReplyAction="urn:#SDDatasetBackupDeleteResponse")]
        SMCoreContracts.SDDatasetBackupDeleteResponse SDDatasetBackupDelete(SMCoreContracts.SDDatasetBackupDeleteRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupEnd", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupEnd", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupEnd", Name="SDInvalidConfigFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetBackupEnd", ReplyAction="urn:#SDDatasetBackupEndResponse")]
        SMCoreContracts.SDDatasetBackupEndResponse SDDatasetBackupEnd(SMCoreContracts.SDDatasetBackupEndRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupStart", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupStart", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupStart", Name="SDNotSupportedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetBackupStart", ReplyAction="urn:#SDDatasetBackupStartResponse")]
        SMCoreContracts.SDDatasetBackupStartResponse SDDatasetBackupStart(SMCoreContracts.SDDatasetBackupStartRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupStatus", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupStatus", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupStatus", Name="SDNotSupportedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetBackupStatus", ReplyAction="urn:#SDDatasetBackupStatusResponse")]
        SMCoreContracts.SDDatasetBackupStatusResponse SDDatasetBackupStatus(SMCoreContracts.SDDatasetBackupStatusRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetConformanceInitiate", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetConformanceInitiate", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetConformanceInitiate", Name="SDInvalidConfigFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetConformanceInitiate", ReplyAction="urn:#SDDatasetConformanceInitiateRes" +
            "ponse")]
        SMCoreContracts.SDDatasetConformanceInitiateResponse SDDatasetConformanceInitiate(SMCoreContracts.SDDatasetConformanceInitiateRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetCreate", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetCreate", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetCreate", Name="SDInvalidConfigFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetCreate", ReplyAction="*")]
        SMCoreContracts.SDDatasetCreateResponse SDDatasetCreate(SMCoreContracts.SDDatasetCreateRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetDelete", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetDelete", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetDelete", Name="SDInvalidConfigFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetDelete", ReplyAction="*")]
        SMCoreContracts.SDDatasetDeleteResponse SDDatasetDelete(SMCoreContracts.SDDatasetDeleteRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetVSSBackupEnd", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetVSSBackupEnd", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetVSSBackupEnd", Name="SDInvalidConfigFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetVSSBackupEnd", ReplyAction="urn:#SDDatasetVSSBackupEndResponse")]
        SMCoreContracts.SDDatasetVSSBackupEndResponse SDDatasetVSSBackupEnd(SMCoreContracts.SDDatasetVSSBackupEndRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupLocationGet", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupLocationGet", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupLocationGet", Name="SDInvalidConfigFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetBackupLocationGet", ReplyAction="urn:#SDDatasetBackupLocationGetRespons" +
            "e")]
        SMCoreContracts.SDDatasetBackupLocationGetResponse SDDatasetBackupLocationGet(SMCoreContracts.SDDatasetBackupLocationGetRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupMetadataGet", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupMetadataGet", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupMetadataGet", Name="SDNotSupportedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetBackupMetadataGet", ReplyAction="urn:#SDDatasetBackupMetadataGetRespo" +
            "nse")]
        SMCoreContracts.SDDatasetBackupMetadataGetResponse SDDatasetBackupMetadataGet(SMCoreContracts.SDDatasetBackupMetadataGetRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetProtectionPolicyGet", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetProtectionPolicyGet", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetProtectionPolicyGet", Name="SDNotSupportedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetProtectionPolicyGet", ReplyAction="urn:#SDDatasetProtectionPolicyGetR" +
            "esponse")]
        SMCoreContracts.SDDatasetProtectionPolicyGetResponse SDDatasetProtectionPolicyGet(SMCoreContracts.SDDatasetProtectionPolicyGetRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetGetInfo", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetGetInfo", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetGetInfo", Name="SDNotSupportedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetGetInfo", ReplyAction="urn:#SDDatasetGetInfoResponse")]
        SMCoreContracts.SDDatasetGetInfoResponse SDDatasetGetInfo(SMCoreContracts.SDDatasetGetInfoRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetMetadataGet", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetMetadataGet", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetMetadataGet", Name="SDAccessDeniedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetMetadataGet", ReplyAction="urn:#SDDatasetMetadataGetResponse")]
        SMCoreContracts.SDDatasetMetadataGetResponse SDDatasetMetadataGet(SMCoreContracts.SDDatasetMetadataGetRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetPolicyIterEnd", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetPolicyIterEnd", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetPolicyIterEnd", Name="SDInvalidConfigFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetPolicyIterEnd", ReplyAction="urn:#SDDatasetPolicyIterEndResponse")]
        SMCoreContracts.SDDatasetPolicyIterEndResponse SDDatasetPolicyIterEnd(SMCoreContracts.SDDatasetPolicyIterEndRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetPolicyIterNext", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetPolicyIterNext", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetPolicyIterNext", Name="SDNotSupportedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetPolicyIterNext", ReplyAction="urn:#SDDatasetPolicyIterNextResponse")]
        SMCoreContracts.SDDatasetPolicyIterNextResponse SDDatasetPolicyIterNext(SMCoreContracts.SDDatasetPolicyIterNextRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetPolicyIterStart", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetPolicyIterStart", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetPolicyIterStart", Name="SDNotSupportedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetPolicyIterStart", ReplyAction="urn:#SDDatasetPolicyIterStartResponse")]
        SMCoreContracts.SDDatasetPolicyIterStartResponse SDDatasetPolicyIterStart(SMCoreContracts.SDDatasetPolicyIterStartRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetSecondaryRetentionInfoGet", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetSecondaryRetentionInfoGet", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetSecondaryRetentionInfoGet", Name="SDAccessDeniedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetSecondaryRetentionInfoGet", ReplyAction="urn:#SDDatasetSecondaryRetentio" +
            "nInfoGetResponse")]
        SMCoreContracts.SDDatasetSecondaryRetentionInfoGetResponse SDDatasetSecondaryRetentionInfoGet(SMCoreContracts.SDDatasetSecondaryRetentionInfoGetRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetListBackupEnd", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetListBackupEnd", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetListBackupEnd", Name="SDAccessDeniedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetListBackupEnd", ReplyAction="urn:#SDDatasetListBackupEndResponse")]
        SMCoreContracts.SDDatasetListBackupEndResponse SDDatasetListBackupEnd(SMCoreContracts.SDDatasetListBackupEndRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetListBackupNext", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetListBackupNext", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetListBackupNext", Name="SDAccessDeniedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetListBackupNext", ReplyAction="urn:#SDDatasetListBackupNextResponse")]
        SMCoreContracts.SDDatasetListBackupNextResponse SDDatasetListBackupNext(SMCoreContracts.SDDatasetListBackupNextRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetListBackupStart", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetListBackupStart", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetListBackupStart", Name="SDInvalidConfigFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetListBackupStart", ReplyAction="urn:#SDDatasetListBackupStartResponse")]
        SMCoreContracts.SDDatasetListBackupStartResponse SDDatasetListBackupStart(SMCoreContracts.SDDatasetListBackupStartRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupVersionIterEnd", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupVersionIterEnd", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupVersionIterEnd", Name="SDInvalidConfigFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetBackupVersionIterEnd", ReplyAction="urn:#SDDatasetBackupVersionIterEndR" +
            "esponse")]
        SMCoreContracts.SDDatasetBackupVersionIterEndResponse SDDatasetBackupVersionIterEnd(SMCoreContracts.SDDatasetBackupVersionIterEndRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupVersionIterNext", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupVersionIterNext", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupVersionIterNext", Name="SDAccessDeniedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetBackupVersionIterNext", ReplyAction="urn:#SDDatasetBackupVersionIterNex" +
            "tResponse")]
        SMCoreContracts.SDDatasetBackupVersionIterNextResponse SDDatasetBackupVersionIterNext(SMCoreContracts.SDDatasetBackupVersionIterNextRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupVersionIterStart", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupVersionIterStart", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupVersionIterStart", Name="SDAccessDeniedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetBackupVersionIterStart", ReplyAction="urn:#SDDatasetBackupVersionIterSt" +
            "artResponse")]
        SMCoreContracts.SDDatasetBackupVersionIterStartResponse SDDatasetBackupVersionIterStart(SMCoreContracts.SDDatasetBackupVersionIterStartRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetMemberIterEnd", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetMemberIterEnd", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetMemberIterEnd", Name="SDNotSupportedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetMemberIterEnd", ReplyAction="urn:#SDDatasetMemberIterEndResponse")]
        SMCoreContracts.SDDatasetMemberIterEndResponse SDDatasetMemberIterEnd(SMCoreContracts.SDDatasetMemberIterEndRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetMemberIterNext", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetMemberIterNext", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetMemberIterNext", Name="SDInvalidConfigFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetMemberIterNext", ReplyAction="urn:#SDDatasetMemberIterNextResponse")]
        SMCoreContracts.SDDatasetMemberIterNextResponse SDDatasetMemberIterNext(SMCoreContracts.SDDatasetMemberIterNextRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetMemberIterStart", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetMemberIterStart", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetMemberIterStart", Name="SDInvalidConfigFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetMemberIterStart", ReplyAction="urn:#SDDatasetMemberIterStartResponse")]
        SMCoreContracts.SDDatasetMemberIterStartResponse SDDatasetMemberIterStart(SMCoreContracts.SDDatasetMemberIterStartRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupConnect", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupConnect", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupConnect", Name="SDNotSupportedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetBackupConnect", ReplyAction="urn:#SDDatasetBackupConnectResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SMCoreContracts.SDDatasetBackupConnectResponse1 SDDatasetBackupConnect(SMCoreContracts.SDDatasetBackupConnectRequest1 request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetVSSBackupPrepare", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetVSSBackupPrepare", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetVSSBackupPrepare", Name="SDInvalidConfigFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetVSSBackupPrepare", ReplyAction="urn:#SDDatasetVSSBackupPrepareResponse")]
        SMCoreContracts.SDDatasetVSSBackupPrepareResponse SDDatasetVSSBackupPrepare(SMCoreContracts.SDDatasetVSSBackupPrepareRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetProtect", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetProtect", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetProtect", Name="SDNotSupportedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetProtect", ReplyAction="urn:#SDDatasetProtectResponse")]
        SMCoreContracts.SDDatasetProtectResponse SDDatasetProtect(SMCoreContracts.SDDatasetProtectRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetMemberRemove", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetMemberRemove", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetMemberRemove", Name="SDNotSupportedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetMemberRemove", ReplyAction="urn:#SDDatasetMemberRemoveResponse")]
        SMCoreContracts.SDDatasetMemberRemoveResponse SDDatasetMemberRemove(SMCoreContracts.SDDatasetMemberRemoveRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetRestore", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetRestore", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetRestore", Name="SDInvalidConfigFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetRestore", ReplyAction="urn:#SDDatasetRestoreResponse")]
        SMCoreContracts.SDDatasetRestoreResponse SDDatasetRestore(SMCoreContracts.SDDatasetRestoreRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetRestoreNewPath", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetRestoreNewPath", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetRestoreNewPath", Name="SDNotSupportedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetRestoreNewPath", ReplyAction="urn:#SDDatasetRestoreNewPathResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SMCoreContracts.SDDatasetRestoreNewPathResponse1 SDDatasetRestoreNewPath(SMCoreContracts.SDDatasetRestoreNewPathRequest1 request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetJobResult", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetJobResult", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetJobResult", Name="SDInvalidConfigFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetJobResult", ReplyAction="urn:#SDDatasetJobResultResponse")]
        SMCoreContracts.SDDatasetJobResultResponse SDDatasetJobResult(SMCoreContracts.SDDatasetJobResultRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetJobStatus", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetJobStatus", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetJobStatus", Name="SDNotSupportedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetJobStatus", ReplyAction="urn:#SDDatasetJobStatusResponse")]
        SMCoreContracts.SDDatasetJobStatusResponse SDDatasetJobStatus(SMCoreContracts.SDDatasetJobStatusRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetProtectionPolicySet", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetProtectionPolicySet", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetProtectionPolicySet", Name="SDAccessDeniedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetProtectionPolicySet", ReplyAction="urn:#SDDatasetProtectionPolicySetR" +
            "esponse")]
        SMCoreContracts.SDDatasetProtectionPolicySetResponse SDDatasetProtectionPolicySet(SMCoreContracts.SDDatasetProtectionPolicySetRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupMetadataSet", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupMetadataSet", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetBackupMetadataSet", Name="SDNotSupportedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetBackupMetadataSet", ReplyAction="urn:#SDDatasetBackupMetadataSetRespo" +
            "nse")]
        SMCoreContracts.SDDatasetBackupMetadataSetResponse SDDatasetBackupMetadataSet(SMCoreContracts.SDDatasetBackupMetadataSetRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetMetadataSet", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetMetadataSet", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetMetadataSet", Name="SDNotSupportedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetMetadataSet", ReplyAction="urn:#SDDatasetMetadataSetResponse")]
        SMCoreContracts.SDDatasetMetadataSetResponse SDDatasetMetadataSet(SMCoreContracts.SDDatasetMetadataSetRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetTransferNow", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetTransferNow", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDDatasetTransferNow", Name="SDInvalidConfigFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetTransferNow", ReplyAction="urn:#SDDatasetTransferNowResponse")]
        SMCoreContracts.SDDatasetTransferNowResponse SDDatasetTransferNow(SMCoreContracts.SDDatasetTransferNowRequest request);
    }
}
