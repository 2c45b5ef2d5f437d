namespace SMCoreContracts {
    [System.ServiceModel.ServiceContractAttribute()]
    public interface SDSnapshotManagement {
        
        [System.ServiceModel.Web.WebInvokeAttribute(Method="POST", UriTemplate="CreateSnapshot")]
        [System.ServiceModel.OperationContractAttribute()]
        SMCoreContracts.CreateSnapshotResponse CreateSnapshot(SMCoreContracts.CreateSnapshotRequest request);
        
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebInvokeAttribute(Method="POST", UriTemplate="RemoveSnapshot")]
        SMCoreContracts.RemoveSnapshotResponse RemoveSnapshot(SMCoreContracts.RemoveSnapshotRequest request);
        
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebInvokeAttribute(Method="POST", UriTemplate="RestoreSnapshot")]
        SMCoreContracts.RestoreSnapshotResponse RestoreSnapshot(SMCoreContracts.RestoreSnapshotRequest request);
        
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebInvokeAttribute(Method="POST", UriTemplate="CreateClone")]
        SMCoreContracts.CreateCloneResponse CreateClone(SMCoreContracts.CreateCloneRequest request);
        
        [System.ServiceModel.Web.WebInvokeAttribute(Method="POST", UriTemplate="CreateCloneDirectory")]
        [System.ServiceModel.OperationContractAttribute()]
        SMCoreContracts.CreateCloneDirectoryResponse CreateCloneDirectory(SMCoreContracts.CreateCloneDirectoryRequest request);
        
        [System.ServiceModel.Web.WebInvokeAttribute(Method="POST", UriTemplate="SingleFileSnapshotRestore")]
        [System.ServiceModel.OperationContractAttribute()]
        SMCoreContracts.SingleFileSnapshotRestoreResponse SingleFileSnapshotRestore(SMCoreContracts.SingleFileSnapshotRestoreRequest request);
        
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebInvokeAttribute(Method="POST", UriTemplate="GetFileInfo")]
        SMCoreContracts.GetFileInfoResponse GetFileInfo(SMCoreContracts.GetFileInfoRequest request);
        
        [System.ServiceModel.Web.WebInvokeAttribute(Method="POST", UriTemplate="GetSnapshot")]
        [System.ServiceModel.OperationContractAttribute()]
        SMCoreContracts.GetSnapshotResponse GetSnapshot(SMCoreContracts.GetSnapshotRequest request);
        
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebInvokeAttribute(Method="POST", BodyStyle=System.ServiceModel.Web.WebMessageBodyStyle.WrappedRequest, UriTemplate="SetSnapshotLabel")]
        SMCoreContracts.SetSnapshotLabelResponse SetSnapshotLabel(SMCoreContracts.SetSnapshotLabelRequest request);
        
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebInvokeAttribute(Method="POST", UriTemplate="MountSnapshot")]
        SMCoreContracts.MountCloneResponse MountSnapshot(SMCoreContracts.MountCloneRequest request);
        
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebInvokeAttribute(Method="POST", UriTemplate="DismountSnapshot")]
        SMCoreContracts.DismountCloneResponse DismountSnapshot(SMCoreContracts.DismountCloneRequest request);
        
        [System.ServiceModel.Web.WebInvokeAttribute(Method="POST", UriTemplate="RenameSnapshot")]
        [System.ServiceModel.OperationContractAttribute()]
        SMCoreContracts.RenameSnapshotResponse RenameSnapshot(SMCoreContracts.RenameSnapshotRequest request);
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Name="SDSnapshot_v1.0", ConfigurationName="SDSnapshot_v10")]
    public interface SDSnapshot_v10 {
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotCreate", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotCreate", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotCreate", Name="SDNotSupportedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDSnapshotCreate", ReplyAction="urn:#SDSnapshotCreateResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SMCoreContracts.SDSnapshotCreateResponse SDSnapshotCreate(SMCoreContracts.SDSnapshotCreateRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotDelete", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotDelete", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotDelete", Name="SDNotSupportedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDSnapshotDelete", ReplyAction="urn:#SDSnapshotDeleteResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SMCoreContracts.SDSnapshotDeleteResponse SDSnapshotDelete(SMCoreContracts.SDSnapshotDeleteRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotCanCreateFlexClone", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotCanCreateFlexClone", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotCanCreateFlexClone", Name="SDNotSupportedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDSnapshotCanCreateFlexClone", ReplyAction="urn:#SDSnapshotCanCreateFlexCloneResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SMCoreContracts.SDSnapshotCanCreateFlexCloneResponse SDSnapshotCanCreateFlexClone(SMCoreContracts.SDSnapshotCanCreateFlexCloneRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotCapabilityInfo", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotCapabilityInfo", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotCapabilityInfo", Name="SDNotSupportedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDSnapshotCapabilityInfo", ReplyAction="urn:#SDSnapshotCapabilityInfoResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SMCoreContracts.SDSnapshotCapabilityInfoResponse SDSnapshotCapabilityInfo(SMCoreContracts.SDSnapshotCapabilityInfoRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotConnect", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotConnect", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotConnect", Name="SDNotSupportedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDSnapshotConnect", ReplyAction="urn:#SDSnapshotConnectResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SMCoreContracts.SDSnapshotConnectResponse SDSnapshotConnect(SMCoreContracts.SDSnapshotConnectRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotJobResult", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotJobResult", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotJobResult", Name="SDNotSupportedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDSnapshotJobResult", ReplyAction="urn:#SDSnapshotJobResultResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SMCoreContracts.SDSnapshotJobResultResponse SDSnapshotJobResult(SMCoreContracts.SDSnapshotJobResultRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotJobStatus", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotJobStatus", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotJobStatus", Name="SDNotSupportedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDSnapshotJobStatus", ReplyAction="urn:#SDSnapshotJobStatusResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SMCoreContracts.SDSnapshotJobStatusResponse SDSnapshotJobStatus(SMCoreContracts.SDSnapshotJobStatusRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotRename", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotRename", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotRename", Name="SDNotSupportedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDSnapshotRename", ReplyAction="urn:#SDSnapshotRenameResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SMCoreContracts.SDSnapshotRenameResponse SDSnapshotRename(SMCoreContracts.SDSnapshotRenameRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotRestore", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotRestore", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotRestore", Name="SDNotSupportedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDSnapshotRestore", ReplyAction="urn:#SDSnapshotRestoreResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SMCoreContracts.SDSnapshotRestoreResponse SDSnapshotRestore(SMCoreContracts.SDSnapshotRestoreRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotDisconnect", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotDisconnect", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotDisconnect", Name="SDAccessDeniedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDSnapshotDisconnect", ReplyAction="urn:#SDSnapshotDisconnectResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SMCoreContracts.SDSnapshotDisconnectResponse SDSnapshotDisconnect(SMCoreContracts.SDSnapshotDisconnectRequest request);
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="SDSnapshot_v1_1")]
    public interface SDSnapshot_v1_1 {
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotCreate", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotCreate", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotCreate", Name="SDInvalidConfigFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDSnapshotCreate", ReplyAction="urn:#SDSnapshotCreateResponse")]
        SMCoreContracts.SDSnapshotCreateResponse SDSnapshotCreate(SMCoreContracts.SDSnapshotCreateRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotDelete", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotDelete", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotDelete", Name="SDInvalidConfigFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDSnapshotDelete", ReplyAction="urn:#SDSnapshotDeleteResponse")]
        SMCoreContracts.SDSnapshotDeleteResponse SDSnapshotDelete(SMCoreContracts.SDSnapshotDeleteRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotsDelete", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotsDelete", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotsDelete", Name="SDInvalidConfigFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDSnapshotsDelete", ReplyAction="urn:#SDSnapshotsDeleteResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="deleteResults")]
        SMCoreContracts.SDSnapshotsDeleteResponse SDSnapshotsDelete(SMCoreContracts.SDSnapshotsDeleteRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotCanCreateFlexClone", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotCanCreateFlexClone", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotCanCreateFlexClone", Name="SDNotSupportedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDSnapshotCanCreateFlexClone", ReplyAction="urn:#SDSnapshotCanCreateFlexCloneResponse")]
        SMCoreContracts.SDSnapshotCanCreateFlexCloneResponse SDSnapshotCanCreateFlexClone(SMCoreContracts.SDSnapshotCanCreateFlexCloneRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotCapabilityInfo", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotCapabilityInfo", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotCapabilityInfo", Name="SDInvalidConfigFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDSnapshotCapabilityInfo", ReplyAction="urn:#SDSnapshotCapabilityInfoResponse")]
        SMCoreContracts.SDSnapshotCapabilityInfoResponse SDSnapshotCapabilityInfo(SMCoreContracts.SDSnapshotCapabilityInfoRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotConnect", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotConnect", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotConnect", Name="SDAccessDeniedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDSnapshotConnect", ReplyAction="urn:#SDSnapshotConnectResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SMCoreContracts.SDSnapshotConnectResponse1 SDSnapshotConnect(SMCoreContracts.SDSnapshotConnectRequest1 request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotJobResult", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotJobResult", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotJobResult", Name="SDInvalidConfigFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDSnapshotJobResult", ReplyAction="urn:#SDSnapshotJobResultResponse")]
        SMCoreContracts.SDSnapshotJobResultResponse SDSnapshotJobResult(SMCoreContracts.SDSnapshotJobResultRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotJobStatus", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotJobStatus", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotJobStatus", Name="SDAccessDeniedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDSnapshotJobStatus", ReplyAction="urn:#SDSnapshotJobStatusResponse")]
        SMCoreContracts.SDSnapshotJobStatusResponse SDSnapshotJobStatus(SMCoreContracts.SDSnapshotJobStatusRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotRename", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotRename", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotRename", Name="SDNotSupportedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDSnapshotRename", ReplyAction="urn:#SDSnapshotRenameResponse")]
        SMCoreContracts.SDSnapshotRenameResponse SDSnapshotRename(SMCoreContracts.SDSnapshotRenameRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotsRename", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotsRename", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotsRename", Name="SDInvalidConfigFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDSnapshotsRename", ReplyAction="urn:#SDSnapshotsRenameResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="renameResults")]
        SMCoreContracts.SDSnapshotsRenameResponse SDSnapshotsRename(SMCoreContracts.SDSnapshotsRenameRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotRestore", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotRestore", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotRestore", Name="SDInvalidConfigFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDSnapshotRestore", ReplyAction="urn:#SDSnapshotRestoreResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SMCoreContracts.SDSnapshotRestoreResponse1 SDSnapshotRestore(SMCoreContracts.SDSnapshotRestoreRequest1 request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotDisconnect", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotDisconnect", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotDisconnect", Name="SDInvalidConfigFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDSnapshotDisconnect", ReplyAction="urn:#SDSnapshotDisconnectResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SMCoreContracts.SDSnapshotDisconnectResponse1 SDSnapshotDisconnect(SMCoreContracts.SDSnapshotDisconnectRequest1 request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotSetAttributes", Name="SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotSetAttributes", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SMCoreContracts.SDMessage), Action="urn:#SDSnapshotSetAttributes", Name="SDAccessDeniedFault")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDSnapshotSetAttributes", ReplyAction="urn:#SDSnapshotSetAttributesResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="setSnapshotAttributesResults")]
        SMCoreContracts.SDSnapshotSetAttributesResponse SDSnapshotSetAttributes(SMCoreContracts.SDSnapshotSetAttributesRequest request);
    }
}
