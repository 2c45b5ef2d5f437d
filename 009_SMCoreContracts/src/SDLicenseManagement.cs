/*
 * WCF service contract with one request-response operation; the alias resolves to this same
 * namespace.
 */
namespace SMCoreContracts {
    using SDLicenseManagementContracts = SMCoreContracts;
    [System.ServiceModel.ServiceContractAttribute()]
    public interface SDLicenseManagement {

        /// <summary>
        /// With no Name set, the operation's name on the wire is the method name.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        SDLicenseManagementContracts.GetStorageFeatureStatusResponse GetStorageFeatureStatus(SDLicenseManagementContracts.GetStorageFeatureStatusRequest request);
    }
}
