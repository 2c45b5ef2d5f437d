/*
 * Exposes snapshot, file-system, partition and vserver discovery as a WCF service, and the service
 * behavior marks it reentrant. Each working method logs function entry and exit around a call into
 * a core component, with the exit logged in a finally block. Most of them first store the request
 * in thread-local storage, so code further down can read it on the same thread. The file-system
 * handler passes its request straight to a converter without that step. The partition handler
 * builds and fills its own response and folds any exception into an error code instead of letting
 * it propagate.
 */
using SMCoreContracts;
using SnapDrive.Pelnetia.Core;
using SnapDrive.Pelnetia.Core.Host;
using SnapDrive.Pelnetia.Core.Storage;
using SnapDrive.Pelnetia.Common.Logging;
using System;
using System.Collections.Generic;
using System.Linq;

using System.ServiceModel;

namespace SnapDrive.Pelnetia.ServiceProviders
{
    //
    // SDDiscoveryServiceProvider implements the SnapDrive Discovery v1.0 interface
    //
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Reentrant)]
    public class SDDiscoveryServiceProvider: SDDiscovery_v10
    {
        public SDDiscoveryBaseDeviceListInfoResponse SDDiscoveryBaseDeviceListInfo(SDDiscoveryBaseDeviceListInfoRequest request)
        {
            throw new NotImplementedException();
        }

        public SDDiscoveryDiskGroupListInfoResponse SDDiscoveryDiskGroupListInfo(SDDiscoveryDiskGroupListInfoRequest request)
        {
            throw new NotImplementedException();
        }

        public SDDiscoveryFileSystemListInfoResponse SDDiscoveryFileSystemListInfo(SDDiscoveryFileSystemListInfoRequest request)
        {
            // Exceptions from the converter reach the caller after the finally block logs the
            // function end; nothing is folded into the response here.
            SDDiscoveryFileSystemListInfoResponse response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // No thread-local request is set before this call, unlike the snapshot and vserver
                // handlers.
                response = HostToStorageConverter.SDDiscoveryFileSystemListInfo(request);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        public SDDiscoveryGetInfoResponse SDDiscoveryGetInfo(SDDiscoveryGetInfoRequest request)
        {
            throw new NotImplementedException();
        }

        public SDDiscoveryInitiatorListInfoResponse SDDiscoveryInitiatorListInfo(SDDiscoveryInitiatorListInfoRequest request)
        {
            throw new NotImplementedException();
        }

        public SDDiscoveryInitiatorTargetListInfoResponse SDDiscoveryInitiatorTargetListInfo(SDDiscoveryInitiatorTargetListInfoRequest request)
        {
            throw new NotImplementedException();
        }

        public SDDiscoverySnapshotListInfoResponse SDDiscoverySnapshotListInfo(SDDiscoverySnapshotListInfoRequest request)
        {

            // Both snapshot discovery entry points hand their request to the same
            // DiscoverSnapshots call, which is given the specific request type.
            SDDiscoverySnapshotListInfoResponse response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // Stores the request for the current thread so code reached from DiscoverSnapshots
                // can read the request context; it has to run before that call.
                ThreadLocalStorage.SetSmRequestBase(request);
                response = SnapshotDiscoveryManager.DiscoverSnapshots(request);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        public SDDiscoverSnapshotsResponse SDDiscoverSnapshots(SDDiscoverSnapshotsRequest request)
        {
            SDDiscoverSnapshotsResponse response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                ThreadLocalStorage.SetSmRequestBase(request);
                response = SnapshotDiscoveryManager.DiscoverSnapshots(request);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
                // Unlike SDDiscoverySnapshotListInfo, this also ends job logging, and it does so
                // even when discovery throws.
                PelnetiaLogger.EndJobLogging();
            }

            return response;
        }

        public SDDiscoveryStorageResourceListInfoResponse SDDiscoveryStorageResourceListInfo(SDDiscoveryStorageResourceListInfoRequest request)
        {
            throw new NotImplementedException();
        }

        public SDDiscoveryVolumeListInfoResponse SDDiscoveryVolumeListInfo(SDDiscoveryVolumeListInfoRequest request)
        {
            throw new NotImplementedException();
        }

        public GetVserverInfoResponse GetStorageVirtualMachineInfo(GetVserverInfoRequest request)
        {
            GetVserverInfoResponse response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                ThreadLocalStorage.SetSmRequestBase(request);
                // The work goes to a provider taken from the factory rather than to a static
                // manager; its exceptions propagate unchanged.
                response = StorageServiceProviderFactory.VserverManagementServiceProvider.GetVserverInfo(request);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        public SDDiscoveryPartitionListInfoResponse SDDiscoveryPartitionListInfo(SDDiscoveryPartitionListInfoRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            SDDiscoveryPartitionListInfoResponse response = null;
            // The response is prefilled with SDError 0 and empty text, so a normal return reports
            // success and only the catch block changes it.
            response = new SDDiscoveryPartitionListInfoResponse();
            response.Message = new SDMessage();
            response.Message.SDError = 0;
            response.Message.Message = string.Empty;

            try
            {
                // Log a trace message
                PelnetiaLogger.LogTrace(
                    string.Format("Get partitions on host {0}, called from client {1}",
                        string.IsNullOrEmpty(request.HostName) ? "" : request.HostName,
                        string.IsNullOrEmpty(request.ClientName)  ? "" : request.ClientName),
                        null,
                        null);

                // Fetch the partitions
                HostDiscoveryManager hostDiscoveryManager = new HostDiscoveryManager();
                // Only the host name from the request is used for the lookup; the client name
                // appears in the trace alone.
                List<Partition> partitions = hostDiscoveryManager.GetPartitions(request.HostName);

                // Set the response
                response.partitions = partitions.ToArray();

            }
            catch (Exception exc)
            {
                // Any exception becomes SDError -1 with the exception text, replacing the success
                // message; partitions stays unassigned if the failure came before the ToArray
                // assignment.
                response.Message = new SDMessage();
                response.Message.SDError = -1;
                response.Message.Message = exc.Message;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            // Failures inside the try are reported through Message.SDError rather than thrown, so
            // callers must check it.
            return response;
        }

    }
}
