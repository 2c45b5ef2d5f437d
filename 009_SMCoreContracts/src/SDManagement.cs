/*
 * WCF service contract with two independent request-response operations; nothing in the contract
 * orders their calls or shares state between them.
 */
namespace SMCoreContracts {
    using SDManagementContracts = SMCoreContracts;
    [System.ServiceModel.ServiceContractAttribute()]
    public interface SDManagement {

        [System.ServiceModel.OperationContractAttribute()]
        SDManagementContracts.SDFlushBufferResponse SDFlushBuffer(SDManagementContracts.SDFlushBufferRequest sdFlushBufferRequest);
        
        /// <summary>
        /// Parameter names become wrapper element names in the message, so renaming this parameter
        /// changes the wire format.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        SDManagementContracts.SDDismountVolumeAndUninstallDeviceResponse SDDismountVolumeAndUninstallDevice(SDManagementContracts.SDDismountVolumeAndUninstallDeviceRequest sdLockAndDismountVolumeRequest);
    }
}
