using System;
using System.ServiceModel;

namespace SMCoreContracts
{
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName = "SDAdmin")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public interface SDAdmin
    {
        /// <summary>
        /// Returns SDW information 
        /// </summary>
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action = "urn:#SDAdminGetWebServicesInfo", Name = "SDInvalidConfigFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action = "urn:#SDAdminGetWebServicesInfo", Name = "SDNotSupportedFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(SDMessage), Action = "urn:#SDAdminGetWebServicesInfo", Name = "SDAccessDeniedFault")]
        [System.ServiceModel.OperationContractAttribute(Action = "urn:#SDAdminGetWebServicesInfo", ReplyAction = "urn:#SDAdminGetWebServicesInfoResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name = "SnapDriveVersion")]
        SDAdminGetWebServicesInfoResponse SDAdminGetWebServicesInfo(SDAdminGetWebServicesInfoRequest request);
    }
}
