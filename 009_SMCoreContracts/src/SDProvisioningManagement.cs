/*
 * WCF service contract for provisioning and removing CIFS shares and volumes, listing volumes and
 * starting space reclamation; every operation exchanges one request object for one response
 * object.
 */
namespace SMCoreContracts {
    using System.ServiceModel;
    
    
    [System.ServiceModel.ServiceContractAttribute()]
    public interface SDProvisioningManagement {
        
        [System.ServiceModel.OperationContractAttribute()]
        ProvisionCIFSShareResponse ProvisionCIFSShare(ProvisionCIFSShareRequest request);
        
        [System.ServiceModel.OperationContractAttribute()]
        ProvisionVolumeResponse ProvisionVolume(ProvisionVolumeRequest request);
        
        [System.ServiceModel.OperationContractAttribute()]
        SDGetRemoveCIFSShareResponse RemoveCIFSShare(SDGetRemoveCIFSShareRequest request);
        
        [System.ServiceModel.OperationContractAttribute()]
        SDGetRemoveVolumeResponse RemoveVolume(SDGetRemoveVolumeRequest request);
        
        [System.ServiceModel.OperationContractAttribute()]
        GetVolumesResponse GetVolumes(GetVolumesRequest request);
        
        /// <summary>
        /// Default attributes derive the operation name and action from the method name as spelled,
        /// so renaming the method changes what clients must send.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        SpaceReclamationResponse StartSpaceReclaimation(SpaceReclamationRequest request);
    }
}
