namespace SMCoreContracts
{
    using System.Xml.Serialization;
    using System;
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Name="SDAdmin_v1.0", ConfigurationName="SDAdmin_v10")]
    public interface SDAdmin_v10 {
        
        // CODEGEN: Generating message contract since the operation SDAdminAPIProxy is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDAdminAPIProxy", ReplyAction="urn:#SDAdminAPIProxyResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDAdminAPIProxy", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDAdminAPIProxy", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDAdminAPIProxy", Name="SDNotSupportedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SDAdminAPIProxyResponse SDAdminAPIProxy(SDAdminAPIProxyRequest request);
        
        // CODEGEN: Generating message contract since the operation SDAdminLicenseListInfo is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDAdminLicenseListInfo", ReplyAction="urn:#SDAdminLicenseListInfoResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDAdminLicenseListInfo", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDAdminLicenseListInfo", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDAdminLicenseListInfo", Name="SDNotSupportedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SDAdminLicenseListInfoResponse SDAdminLicenseListInfo(SDAdminLicenseListInfoRequest request);
        
        // CODEGEN: Generating message contract since the operation SDAdminLicenseSet is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDAdminLicenseSet", ReplyAction="urn:#SDAdminLicenseSetResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDAdminLicenseSet", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDAdminLicenseSet", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDAdminLicenseSet", Name="SDNotSupportedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SDAdminLicenseSetResponse SDAdminLicenseSet(SDAdminLicenseSetRequest request);
        
        // CODEGEN: Generating message contract since the operation SDAdminProductListInfo is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDAdminProductListInfo", ReplyAction="urn:#SDAdminProductListInfoResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDAdminProductListInfo", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDAdminProductListInfo", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDAdminProductListInfo", Name="SDNotSupportedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SDAdminProductListInfoResponse SDAdminProductListInfo(SDAdminProductListInfoRequest request);
        
        // CODEGEN: Generating message contract since the operation SDAdminProductSetConfig is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDAdminProductSetConfig", ReplyAction="urn:#SDAdminProductSetConfigResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDAdminProductSetConfig", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDAdminProductSetConfig", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDAdminProductSetConfig", Name="SDNotSupportedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SDAdminProductSetConfigResponse SDAdminProductSetConfig(SDAdminProductSetConfigRequest request);
        
        // CODEGEN: Generating message contract since the operation SDAdminSendAutosupport is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDAdminSendAutosupport", ReplyAction="urn:#SDAdminSendAutosupportResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDAdminSendAutosupport", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDAdminSendAutosupport", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDAdminSendAutosupport", Name="SDNotSupportedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SDAdminSendAutosupportResponse SDAdminSendAutosupport(SDAdminSendAutosupportRequest request);
        
        // CODEGEN: Generating message contract since the operation SDAdminSetStorageSystemCredentials is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDAdminSetStorageSystemCredentials", ReplyAction="urn:#SDAdminSetStorageSystemCredentialsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDAdminSetStorageSystemCredentials", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDAdminSetStorageSystemCredentials", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDAdminSetStorageSystemCredentials", Name="SDNotSupportedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SDAdminSetStorageSystemCredentialsResponse SDAdminSetStorageSystemCredentials(SDAdminSetStorageSystemCredentialsRequest request);
        
        // CODEGEN: Generating message contract since the operation SDIsServiceLicensedOnStorageSystem is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="urn:#SDIsServiceLicensedOnStorageSystem", ReplyAction="urn:#SDIsServiceLicensedOnStorageSystemResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDIsServiceLicensedOnStorageSystem", Name="SDAccessDeniedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDIsServiceLicensedOnStorageSystem", Name="SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action="urn:#SDIsServiceLicensedOnStorageSystem", Name="SDNotSupportedFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Message")]
        SDIsServiceLicensedOnStorageSystemResponse SDIsServiceLicensedOnStorageSystem(SDIsServiceLicensedOnStorageSystemRequest request);
    }
}
