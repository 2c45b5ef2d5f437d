/*
 * Declares a one-operation WCF service contract that returns a storage system version response for
 * a request.
 */
namespace SMCoreContracts {

    [System.ServiceModel.ServiceContractAttribute()]
    public interface SDSystemManagement {
        
        [System.ServiceModel.OperationContractAttribute()]
        SMCoreContracts.GetStorageSystemVersionResponse GetStorageSystemVersion(SMCoreContracts.GetStorageSystemVersionRequest request);
    }
}
