/*
 * Declares a WCF service contract with four request/response operations, each taking one request
 * message and returning one response, covering storage lookup, active storages, their file systems
 * and LUN info.
 */
namespace SMCoreContracts {
    [System.ServiceModel.ServiceContractAttribute()]
    public interface SDStorageResolution {

        [System.ServiceModel.OperationContractAttribute()]
        SMCoreContracts.Storage.SDGetStorageResponse SDGetStorage(SMCoreContracts.Storage.SDGetStorageRequest request);

        [System.ServiceModel.OperationContractAttribute()]
        SMCoreContracts.SDGetActiveStoragesResponse SDGetActiveStorages(SMCoreContracts.SDGetActiveStoragesRequest request);

        /// <summary>
        /// The operation name on the wire defaults to the method name SDGetFileSystems, so renaming
        /// this method changes the contract even if the message types stay unchanged.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        SMCoreContracts.SDGetActiveStorageFileSystemsResponse SDGetFileSystems(SMCoreContracts.SDGetActiveStorageFileSystemsRequest request);

        [System.ServiceModel.OperationContractAttribute()]
        SMCoreContracts.SDGetLunInfoResponse GetLunInfo(SMCoreContracts.SDGetLunInfoRequest request);
    }
}
