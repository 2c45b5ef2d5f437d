/*
 * WCF service contract grouping five request-response operations on port sets: add, create,
 * destroy, list, and remove a port. Each operation takes and returns its own message type, and the
 * contract itself imposes no call order.
 */
namespace SMCoreContracts {
    using SDPortSetManagementContracts = SMCoreContracts;
    [System.ServiceModel.ServiceContractAttribute()]
    public interface SDPortSetManagement {

        [System.ServiceModel.OperationContractAttribute()]
        SDPortSetManagementContracts.AddPortSetResponse AddPortSet(SDPortSetManagementContracts.AddPortSetRequest addPortSetRequest);
        
        [System.ServiceModel.OperationContractAttribute()]
        SDPortSetManagementContracts.CreatePortSetResponse CreatePortSet(SDPortSetManagementContracts.CreatePortSetRequest createPortSetRequest);
        
        [System.ServiceModel.OperationContractAttribute()]
        SDPortSetManagementContracts.DestroyPortSetResponse DestroyPortSet(SDPortSetManagementContracts.DestroyPortSetRequest destroyPortSetRequest);
        
        [System.ServiceModel.OperationContractAttribute()]
        SDPortSetManagementContracts.ListInfoPortSetResponse ListInfoPortSet(SDPortSetManagementContracts.ListInfoPortSetRequest listInfoPortSetRequest);
        
        /// <summary>
        /// With no Name set, the operation is published as RemovePortSetPort, the method name, not
        /// the request type's name; renaming the method changes the wire contract.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        SDPortSetManagementContracts.RemovePortFromPortSetResponse RemovePortSetPort(SDPortSetManagementContracts.RemovePortFromPortSetRequest removePortSetRequest);
    }
}
