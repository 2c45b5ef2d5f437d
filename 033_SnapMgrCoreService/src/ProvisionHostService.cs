/*
 * Serves the storage provisioning contract by passing some calls on to a provisioning proxy on the
 * local machine and rejecting the rest with NotSupportedException. Connect and create first run a
 * license check against a storage system named in the request. On a nonzero error code they return
 * a response that carries only that error and do not forward the request. Each forwarding method
 * opens its own channel from SdProxyFactory for the fixed local host and port, makes one call, and
 * disposes the channel when that call returns or throws, so no channel is shared between calls.
 */
using System;
using System.Collections.Generic;
using SMCoreContracts;
using SnapDrive.Proxy;
using SnapMgrCoreService.Workflows.Activities;
using SnapMgrHelper;

namespace SnapMgrCoreService
{
    /// <summary>
    /// The interface requires each of its members, so operations not handled here still appear, and
    /// each of them throws NotSupportedException to the caller.
    /// </summary>
    [Serializable]
    public class ProvisionHostService : SmServiceProvider, SDProvision_v1_1
    {
        public CreateStorageVolumeResponse CreateStorageVolume(CreateStorageVolumeRequest request)
        {
            throw new NotSupportedException();
        }

        public DeleteStorageVolumeResponse DeleteStorageVolume(DeleteStorageVolumeRequest request)
        {
            throw new NotSupportedException();
        }

        public GetAggregateListResponse GetAggregateList(GetAggregateListRequest request)
        {
            throw new NotSupportedException();
        }

        public GetVolumeListResponse GetVolumeList(GetVolumeListRequest request)
        {
            throw new NotSupportedException();
        }

        public RenameStorageVolumeResponse RenameStorageVolume(RenameStorageVolumeRequest request)
        {
            throw new NotSupportedException();
        }

        public SDProvisionAddInitiatorResponse SDProvisionAddInitiator(SDProvisionAddInitiatorRequest request)
        {
            throw new NotSupportedException();
        }

        public SDProvisionCanConnectStorageResponse SDProvisionCanConnectStorage(SDProvisionCanConnectStorageRequest request)
        {
            throw new NotSupportedException();
        }

        public SDProvisionCanCreateStorageResponse SDProvisionCanCreateStorage(SDProvisionCanCreateStorageRequest request)
        {
            throw new NotSupportedException();
        }

        public SDProvisionCanExpandStorageResponse SDProvisionCanExpandStorage(SDProvisionCanExpandStorageRequest request)
        {
            throw new NotSupportedException();
        }

        public SDProvisionCancelOperationResponse SDProvisionCancelOperation(SDProvisionCancelOperationRequest request)
        {
            throw new NotSupportedException();
        }


        public SDProvisionConnectStorageResponse SDProvisionConnectStorage(SDProvisionConnectStorageRequest request)
        {
            // This response object is returned only when the license check fails; on success the
            // proxy's own response is returned instead.
            var response = new SDProvisionConnectStorageResponse();
            // Only the storage system name of the first connect parameter is license-checked; an
            // empty StorageConnectParams throws here before any check or forwarding.
            var storageSystemNamesList = new List<string> { request.StorageConnectParams[0].StorageSystemName };

            // Any nonzero _errorCode counts as a failure: its code and message are copied into the
            // response's SDMessage and nothing is sent to the proxy.
            var result = SdwLicenseActivity.CheckLicense(null, null, storageSystemNamesList);
            if (result._errorCode != 0)
            {
                response.Message = new SDMessage();
                response.Message.SDError = result._errorCode;
                response.Message.Message = result._message;
                return response;
            }

            var sdChannel = SdProxyFactory.GetSDProvision_v1_1_Proxy("localhost", 808);
            // The using block disposes the channel after the forwarded call returns or throws;
            // exceptions from the proxy are not caught here and reach the caller.
            using (sdChannel)
            {
                return sdChannel.Proxy.SDProvisionConnectStorage(request);
            }
        }

        public SDProvisionCreateStorageResponse SDProvisionCreateStorage(SDProvisionCreateStorageRequest request)
        {
            var response = new SDProvisionCreateStorageResponse();
            // The license check uses the storage system of the first LUN of the first create
            // parameter, so either array being empty throws before the check runs.
            var storageSystemNamesList = new List<string> { request.StorageCreateParams[0].LunInfo[0].StorageSystemName };

            // This is the same license gate as in SDProvisionConnectStorage: a nonzero error code
            // ends the call with that error in the response.
            var result = SdwLicenseActivity.CheckLicense(null, null, storageSystemNamesList);
            if (result._errorCode != 0)
            {
                response.Message = new SDMessage();
                response.Message.SDError = result._errorCode;
                response.Message.Message = result._message;
                return response;
            }
            var sdChannel = SdProxyFactory.GetSDProvision_v1_1_Proxy("localhost", 808);
            using (sdChannel)
            {
                return sdChannel.Proxy.SDProvisionCreateStorage(request);
            }


        }

        public SDProvisionDeleteStorageResponse SDProvisionDeleteStorage(SDProvisionDeleteStorageRequest request)
        {
            // Delete, disconnect and expand skip the license check and forward the request
            // unchanged.
            var sdChannel = SdProxyFactory.GetSDProvision_v1_1_Proxy("localhost", 808);
            using (sdChannel)
            {
                return sdChannel.Proxy.SDProvisionDeleteStorage(request);
            }
        }

        public SDProvisionDisconnectStorageResponse SDProvisionDisconnectStorage(SDProvisionDisconnectStorageRequest request)
        {
            var sdChannel = SdProxyFactory.GetSDProvision_v1_1_Proxy("localhost", 808);
            using (sdChannel)
            {
                return sdChannel.Proxy.SDProvisionDisconnectStorage(request);
            }
        }

        public SDProvisionExpandStorageResponse SDProvisionExpandStorage(SDProvisionExpandStorageRequest request)
        {
            var sdChannel = SdProxyFactory.GetSDProvision_v1_1_Proxy("localhost", 808);
            using (sdChannel)
            {
                return sdChannel.Proxy.SDProvisionExpandStorage(request);
            }
        }

        public SDProvisionGetOperationResultsResponse SDProvisionGetOperationResults(SDProvisionGetOperationResultsRequest request)
        {
            throw new NotSupportedException();
        }

        public SDProvisionGetOperationStatusResponse SDProvisionGetOperationStatus(SDProvisionGetOperationStatusRequest request)
        {
            throw new NotSupportedException();
        }

        public SDProvisionRemoveInitiatorResponse SDProvisionRemoveInitiator(SDProvisionRemoveInitiatorRequest request)
        {
            throw new NotSupportedException();
        }

        public SDProvisionValidateConnectStorageResponse SDProvisionValidateConnectStorage(SDProvisionValidateConnectStorageRequest request)
        {
            throw new NotSupportedException();
        }

        public GetAvailableDriveLetterResponse GetAvailableDriveLetters(GetAvailableDriveLetterRequest request)
        {
            // Forwarded without a license check, like the resize limit query below.
            var sdChannel = SdProxyFactory.GetSDProvision_v1_1_Proxy("localhost", 808);
            using (sdChannel)
            {
                return sdChannel.Proxy.GetAvailableDriveLetters(request);
            }
        }


        public SDProvisionGetResizeDiskLimitResponse SDProvisionGetResizeDiskLimit(SDProvisionGetResizeDiskLimitRequest request)
        {
            var sdChannel = SdProxyFactory.GetSDProvision_v1_1_Proxy("localhost", 808);
            using (sdChannel)
            {
                return sdChannel.Proxy.SDProvisionGetResizeDiskLimit(request);
            }
        }
    }
}
