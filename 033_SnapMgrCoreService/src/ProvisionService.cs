/*
 * Serves provisioning calls along two paths. Volume listing and CIFS share creation and removal
 * run in-process through ServiceProviderFactory.ProvisioningServiceProvider. On that path any
 * exception is turned into Result.Message, plus SDError for a PelnetiaException. Volume
 * provisioning, volume removal and space reclamation are instead forwarded over a channel to the
 * provisioning management endpoint on localhost port 808. Nothing catches on that path, so its
 * exceptions reach the caller. Each forwarded call opens its own channel and disposes it when the
 * call ends.
 */
using System;

namespace SnapMgrCoreService
{
    using SnapDrive.Proxy;
    using SMCoreContracts;
    using SnapDrive.Pelnetia.ServiceProviders;
    using SnapManager.Log;
    using SnapMgrContracts;
    using SnapMgrHelper;
    using System;

    [Serializable]
    public class ProvisionService :SmServiceProvider, SDProvisioningManagement
    {
        public GetVolumesResponse GetVolumes(GetVolumesRequest request)
        {
            // Returned as-is when the provider throws, because the assignment in the try never
            // completed; its Result then holds the error.
            GetVolumesResponse response = new GetVolumesResponse();
            try
            {
                response = ServiceProviderFactory.ProvisioningServiceProvider.GetVolumes(request);                
            }
            catch (PelnetiaException pelnetia)
            {
                response.Result.Message = pelnetia.Message;
                response.Result.SDError = (int)pelnetia.ErrorCode;
                return response;
            }
            catch (Exception ex)
            {
                response.Result.Message = ex.Message;
                return response;
            }

            return response;
        }

        /// <summary>
        /// Creates a CIFS share in-process. A failure comes back in Result rather than as an
        /// exception, so callers must inspect Result.
        /// </summary>
        public ProvisionCIFSShareResponse ProvisionCIFSShare(ProvisionCIFSShareRequest request)
        {
            ProvisionCIFSShareResponse response = new ProvisionCIFSShareResponse();

            try
            {
                response = ServiceProviderFactory.ProvisioningServiceProvider.ProvisionCIFSShare(request);                
            }
            catch (PelnetiaException pelnetia)
            {
                response.Result.Message = pelnetia.Message;
                response.Result.SDError = (int)pelnetia.ErrorCode;
                return response;
            }
            catch (Exception ex)
            {
                response.Result.Message = ex.Message;
                return response;
            }
            
            return response;
        }

        /// <summary>
        /// Forwarded to the local provisioning endpoint; the using block disposes the channel once
        /// the remote call returns or throws.
        /// </summary>
        public ProvisionVolumeResponse ProvisionVolume(ProvisionVolumeRequest request)
        {
            using (SdChannel<SDProvisioningManagementChannel> proxy = SdProxyFactory.GetProvisioningManagementProxy("localhost", 808))
            {
                return proxy.Proxy.ProvisionVolume(request);
            }
        }

        /// <summary>
        /// Removes a CIFS share in-process. Unlike RemoveVolume below, errors are reported in
        /// Result and not thrown.
        /// </summary>
        public SDGetRemoveCIFSShareResponse RemoveCIFSShare(SDGetRemoveCIFSShareRequest request)
        {
            SDGetRemoveCIFSShareResponse response = new SDGetRemoveCIFSShareResponse();

            try
            {
                response = ServiceProviderFactory.ProvisioningServiceProvider.RemoveCIFSShare(request);                
            }
            catch (PelnetiaException pelnetia)
            {
                response.Result.Message = pelnetia.Message;
                response.Result.SDError = (int)pelnetia.ErrorCode;
                return response;
            }
            catch (Exception ex)
            {
                response.Result.Message = ex.Message;
                return response;
            }
            
            return response;
        }

        /// <summary>
        /// A failure to open the channel or in the remote call propagates to the caller, since
        /// nothing here catches it.
        /// </summary>
        public SDGetRemoveVolumeResponse RemoveVolume(SDGetRemoveVolumeRequest request)
        {
            using (SdChannel<SDProvisioningManagementChannel> proxy = SdProxyFactory.GetProvisioningManagementProxy("localhost", 808))
            {
                return proxy.Proxy.RemoveVolume(request);
            }
        }

        /// <summary>
        /// Takes the same remote path as ProvisionVolume; the request and response types are
        /// qualified with SMCoreContracts explicitly.
        /// </summary>
        public SMCoreContracts.SpaceReclamationResponse StartSpaceReclaimation(SMCoreContracts.SpaceReclamationRequest request)
        {
            using (SdChannel<SDProvisioningManagementChannel> proxy = SdProxyFactory.GetProvisioningManagementProxy("localhost", 808))
            {
                return proxy.Proxy.StartSpaceReclaimation(request);
            }
        }
    }
}
