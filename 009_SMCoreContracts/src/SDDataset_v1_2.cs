namespace SMCoreContracts {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="SDDataset_v1_2")]
    public interface SDDataset_v1_2 {
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetMemberAdd", ReplyAction="urn:#SDDatasetMemberAddResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetMemberAdd", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetMemberAdd", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetMemberAdd", Name="SDNotSupportedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        SMCoreContracts.SDDatasetMemberAddResponse SDDatasetMemberAdd(SMCoreContracts.SDDatasetMemberAddRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetBackupAdd", ReplyAction="urn:#SDDatasetBackupAddResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetBackupAdd", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetBackupAdd", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetBackupAdd", Name="SDAccessDeniedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        SMCoreContracts.SDDatasetBackupAddResponse SDDatasetBackupAdd(SMCoreContracts.SDDatasetBackupAddRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetBackupRetentionChange", ReplyAction="urn:#SDDatasetBackupRetentionChangeResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetBackupRetentionChange", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetBackupRetentionChange", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetBackupRetentionChange", Name="SDAccessDeniedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        SMCoreContracts.SDDatasetBackupRetentionChangeResponse SDDatasetBackupRetentionChange(SMCoreContracts.SDDatasetBackupRetentionChangeRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetBackupSnapshotCreate", ReplyAction="urn:#SDDatasetBackupSnapshotCreateResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetBackupSnapshotCreate", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetBackupSnapshotCreate", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetBackupSnapshotCreate", Name="SDAccessDeniedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        SMCoreContracts.SDDatasetBackupSnapshotCreateResponse SDDatasetBackupSnapshotCreate(SMCoreContracts.SDDatasetBackupSnapshotCreateRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetBackupDelete", ReplyAction="urn:#SDDatasetBackupDeleteResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetBackupDelete", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetBackupDelete", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetBackupDelete", Name="SDNotSupportedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        SMCoreContracts.SDDatasetBackupDeleteResponse SDDatasetBackupDelete(SMCoreContracts.SDDatasetBackupDeleteRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetBackupEnd", ReplyAction="urn:#SDDatasetBackupEndResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetBackupEnd", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetBackupEnd", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetBackupEnd", Name="SDNotSupportedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        SMCoreContracts.SDDatasetBackupEndResponse SDDatasetBackupEnd(SMCoreContracts.SDDatasetBackupEndRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetBackupStart", ReplyAction="urn:#SDDatasetBackupStartResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetBackupStart", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetBackupStart", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetBackupStart", Name="SDNotSupportedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        SMCoreContracts.SDDatasetBackupStartResponse SDDatasetBackupStart(SMCoreContracts.SDDatasetBackupStartRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetBackupStatus", ReplyAction="urn:#SDDatasetBackupStatusResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetBackupStatus", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetBackupStatus", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetBackupStatus", Name="SDAccessDeniedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        SMCoreContracts.SDDatasetBackupStatusResponse SDDatasetBackupStatus(SMCoreContracts.SDDatasetBackupStatusRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetConformanceInitiate", ReplyAction="urn:#SDDatasetConformanceInitiateResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetConformanceInitiate", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetConformanceInitiate", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetConformanceInitiate", Name="SDInvalidConfigFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        SMCoreContracts.SDDatasetConformanceInitiateResponse SDDatasetConformanceInitiate(SMCoreContracts.SDDatasetConformanceInitiateRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetCreate", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetCreate", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetCreate", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetCreate", Name="SDAccessDeniedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        SMCoreContracts.SDDatasetCreateResponse SDDatasetCreate(SMCoreContracts.SDDatasetCreateRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetDelete", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetDelete", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetDelete", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetDelete", Name="SDNotSupportedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        SMCoreContracts.SDDatasetDeleteResponse SDDatasetDelete(SMCoreContracts.SDDatasetDeleteRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetVSSBackupEnd", ReplyAction="urn:#SDDatasetVSSBackupEndResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetVSSBackupEnd", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetVSSBackupEnd", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetVSSBackupEnd", Name="SDAccessDeniedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        SMCoreContracts.SDDatasetVSSBackupEndResponse SDDatasetVSSBackupEnd(SMCoreContracts.SDDatasetVSSBackupEndRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetBackupLocationGet", ReplyAction="urn:#SDDatasetBackupLocationGetResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetBackupLocationGet", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetBackupLocationGet", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetBackupLocationGet", Name="SDAccessDeniedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        SMCoreContracts.SDDatasetBackupLocationGetResponse1 SDDatasetBackupLocationGet(SMCoreContracts.SDDatasetBackupLocationGetRequest1 request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetBackupMetadataGet", ReplyAction="urn:#SDDatasetBackupMetadataGetResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetBackupMetadataGet", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetBackupMetadataGet", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetBackupMetadataGet", Name="SDAccessDeniedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        SMCoreContracts.SDDatasetBackupMetadataGetResponse SDDatasetBackupMetadataGet(SMCoreContracts.SDDatasetBackupMetadataGetRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetProtectionPolicyGet", ReplyAction="urn:#SDDatasetProtectionPolicyGetResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetProtectionPolicyGet", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetProtectionPolicyGet", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetProtectionPolicyGet", Name="SDAccessDeniedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        SMCoreContracts.SDDatasetProtectionPolicyGetResponse SDDatasetProtectionPolicyGet(SMCoreContracts.SDDatasetProtectionPolicyGetRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetGetInfo", ReplyAction="urn:#SDDatasetGetInfoResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetGetInfo", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetGetInfo", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetGetInfo", Name="SDNotSupportedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        SMCoreContracts.SDDatasetGetInfoResponse1 SDDatasetGetInfo(SMCoreContracts.SDDatasetGetInfoRequest1 request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetMetadataGet", ReplyAction="urn:#SDDatasetMetadataGetResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetMetadataGet", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetMetadataGet", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetMetadataGet", Name="SDNotSupportedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        SMCoreContracts.SDDatasetMetadataGetResponse SDDatasetMetadataGet(SMCoreContracts.SDDatasetMetadataGetRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetPolicyIterEnd", ReplyAction="urn:#SDDatasetPolicyIterEndResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetPolicyIterEnd", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetPolicyIterEnd", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetPolicyIterEnd", Name="SDNotSupportedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        SMCoreContracts.SDDatasetPolicyIterEndResponse SDDatasetPolicyIterEnd(SMCoreContracts.SDDatasetPolicyIterEndRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetPolicyIterNext", ReplyAction="urn:#SDDatasetPolicyIterNextResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetPolicyIterNext", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetPolicyIterNext", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetPolicyIterNext", Name="SDAccessDeniedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        SMCoreContracts.SDDatasetPolicyIterNextResponse1 SDDatasetPolicyIterNext(SMCoreContracts.SDDatasetPolicyIterNextRequest1 request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetPolicyIterStart", ReplyAction="urn:#SDDatasetPolicyIterStartResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetPolicyIterStart", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetPolicyIterStart", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetPolicyIterStart", Name="SDInvalidConfigFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        SMCoreContracts.SDDatasetPolicyIterStartResponse SDDatasetPolicyIterStart(SMCoreContracts.SDDatasetPolicyIterStartRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetSecondaryRetentionInfoGet", ReplyAction="urn:#SDDatasetSecondaryRetentionInfoGetResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetSecondaryRetentionInfoGet", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetSecondaryRetentionInfoGet", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetSecondaryRetentionInfoGet", Name="SDInvalidConfigFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        SMCoreContracts.SDDatasetSecondaryRetentionInfoGetResponse SDDatasetSecondaryRetentionInfoGet(SMCoreContracts.SDDatasetSecondaryRetentionInfoGetRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetListBackupEnd", ReplyAction="urn:#SDDatasetListBackupEndResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetListBackupEnd", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetListBackupEnd", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetListBackupEnd", Name="SDNotSupportedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        SMCoreContracts.SDDatasetListBackupEndResponse SDDatasetListBackupEnd(SMCoreContracts.SDDatasetListBackupEndRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetListBackupNext", ReplyAction="urn:#SDDatasetListBackupNextResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetListBackupNext", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetListBackupNext", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetListBackupNext", Name="SDNotSupportedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        SMCoreContracts.SDDatasetListBackupNextResponse SDDatasetListBackupNext(SMCoreContracts.SDDatasetListBackupNextRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetListBackupStart", ReplyAction="urn:#SDDatasetListBackupStartResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetListBackupStart", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetListBackupStart", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetListBackupStart", Name="SDNotSupportedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        SMCoreContracts.SDDatasetListBackupStartResponse SDDatasetListBackupStart(SMCoreContracts.SDDatasetListBackupStartRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetBackupVersionIterEnd", ReplyAction="urn:#SDDatasetBackupVersionIterEndResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetBackupVersionIterEnd", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetBackupVersionIterEnd", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetBackupVersionIterEnd", Name="SDNotSupportedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        SMCoreContracts.SDDatasetBackupVersionIterEndResponse SDDatasetBackupVersionIterEnd(SMCoreContracts.SDDatasetBackupVersionIterEndRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetBackupVersionIterNext", ReplyAction="urn:#SDDatasetBackupVersionIterNextResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetBackupVersionIterNext", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetBackupVersionIterNext", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetBackupVersionIterNext", Name="SDNotSupportedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        SMCoreContracts.SDDatasetBackupVersionIterNextResponse1 SDDatasetBackupVersionIterNext(SMCoreContracts.SDDatasetBackupVersionIterNextRequest1 request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetBackupVersionIterStart", ReplyAction="urn:#SDDatasetBackupVersionIterStartResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetBackupVersionIterStart", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetBackupVersionIterStart", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetBackupVersionIterStart", Name="SDNotSupportedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        SMCoreContracts.SDDatasetBackupVersionIterStartResponse SDDatasetBackupVersionIterStart(SMCoreContracts.SDDatasetBackupVersionIterStartRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetDFMProxy", ReplyAction="urn:#SDDatasetDFMProxyResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetDFMProxy", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetDFMProxy", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetDFMProxy", Name="SDNotSupportedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        SMCoreContracts.SDDatasetDFMProxyResponse SDDatasetDFMProxy(SMCoreContracts.SDDatasetDFMProxyRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetMemberIterEnd", ReplyAction="urn:#SDDatasetMemberIterEndResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetMemberIterEnd", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetMemberIterEnd", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetMemberIterEnd", Name="SDNotSupportedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        SMCoreContracts.SDDatasetMemberIterEndResponse SDDatasetMemberIterEnd(SMCoreContracts.SDDatasetMemberIterEndRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetMemberIterNext", ReplyAction="urn:#SDDatasetMemberIterNextResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetMemberIterNext", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetMemberIterNext", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetMemberIterNext", Name="SDNotSupportedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        SMCoreContracts.SDDatasetMemberIterNextResponse SDDatasetMemberIterNext(SMCoreContracts.SDDatasetMemberIterNextRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetMemberIterStart", ReplyAction="urn:#SDDatasetMemberIterStartResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetMemberIterStart", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetMemberIterStart", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetMemberIterStart", Name="SDNotSupportedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        SMCoreContracts.SDDatasetMemberIterStartResponse SDDatasetMemberIterStart(SMCoreContracts.SDDatasetMemberIterStartRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetBackupConnect", ReplyAction="urn:#SDDatasetBackupConnectResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetBackupConnect", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetBackupConnect", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetBackupConnect", Name="SDNotSupportedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        SMCoreContracts.SDDatasetBackupConnectResponse1 SDDatasetBackupConnect(SMCoreContracts.SDDatasetBackupConnectRequest1 request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetVSSBackupPrepare", ReplyAction="urn:#SDDatasetVSSBackupPrepareResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetVSSBackupPrepare", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetVSSBackupPrepare", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetVSSBackupPrepare", Name="SDNotSupportedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        SMCoreContracts.SDDatasetVSSBackupPrepareResponse SDDatasetVSSBackupPrepare(SMCoreContracts.SDDatasetVSSBackupPrepareRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetProtect", ReplyAction="urn:#SDDatasetProtectResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetProtect", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetProtect", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetProtect", Name="SDAccessDeniedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        SMCoreContracts.SDDatasetProtectResponse SDDatasetProtect(SMCoreContracts.SDDatasetProtectRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetMemberRemove", ReplyAction="urn:#SDDatasetMemberRemoveResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetMemberRemove", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetMemberRemove", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetMemberRemove", Name="SDInvalidConfigFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        SMCoreContracts.SDDatasetMemberRemoveResponse SDDatasetMemberRemove(SMCoreContracts.SDDatasetMemberRemoveRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetRestore", ReplyAction="urn:#SDDatasetRestoreResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetRestore", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetRestore", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetRestore", Name="SDAccessDeniedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        SMCoreContracts.SDDatasetRestoreResponse SDDatasetRestore(SMCoreContracts.SDDatasetRestoreRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetRestoreNewPath", ReplyAction="urn:#SDDatasetRestoreNewPathResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetRestoreNewPath", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetRestoreNewPath", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetRestoreNewPath", Name="SDInvalidConfigFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        SMCoreContracts.SDDatasetRestoreNewPathResponse1 SDDatasetRestoreNewPath(SMCoreContracts.SDDatasetRestoreNewPathRequest1 request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetJobResult", ReplyAction="urn:#SDDatasetJobResultResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetJobResult", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetJobResult", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetJobResult", Name="SDInvalidConfigFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        SMCoreContracts.SDDatasetJobResultResponse SDDatasetJobResult(SMCoreContracts.SDDatasetJobResultRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetJobStatus", ReplyAction="urn:#SDDatasetJobStatusResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetJobStatus", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetJobStatus", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetJobStatus", Name="SDNotSupportedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        SMCoreContracts.SDDatasetJobStatusResponse SDDatasetJobStatus(SMCoreContracts.SDDatasetJobStatusRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetProtectionPolicySet", ReplyAction="urn:#SDDatasetProtectionPolicySetResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetProtectionPolicySet", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetProtectionPolicySet", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetProtectionPolicySet", Name="SDInvalidConfigFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        SMCoreContracts.SDDatasetProtectionPolicySetResponse SDDatasetProtectionPolicySet(SMCoreContracts.SDDatasetProtectionPolicySetRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetBackupMetadataSet", ReplyAction="urn:#SDDatasetBackupMetadataSetResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetBackupMetadataSet", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetBackupMetadataSet", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetBackupMetadataSet", Name="SDNotSupportedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        SMCoreContracts.SDDatasetBackupMetadataSetResponse SDDatasetBackupMetadataSet(SMCoreContracts.SDDatasetBackupMetadataSetRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetMetadataSet", ReplyAction="urn:#SDDatasetMetadataSetResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetMetadataSet", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetMetadataSet", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetMetadataSet", Name="SDInvalidConfigFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        SMCoreContracts.SDDatasetMetadataSetResponse SDDatasetMetadataSet(SMCoreContracts.SDDatasetMetadataSetRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDDatasetTransferNow", ReplyAction="urn:#SDDatasetTransferNowResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetTransferNow", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetTransferNow", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDDatasetTransferNow", Name="SDInvalidConfigFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        SMCoreContracts.SDDatasetTransferNowResponse SDDatasetTransferNow(SMCoreContracts.SDDatasetTransferNowRequest request);
    }
}
