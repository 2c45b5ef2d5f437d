/*
 * Routes discovery calls between an SMB endpoint (SnapDrive/Discovery) and a SAN endpoint
 * (SDDiscovery/v_10), following the same pattern as the other proxies. Per-request IsSmbContext
 * extensions pick the side, GetChannel returns the cached or rebuilt channel, and the forwarding
 * method casts its Proxy to SDDiscovery_v10 and passes the request through. The helpers judge only
 * the first entry of any list they look at and fall back to SMB for missing data or any exception.
 * SAN is therefore chosen only when the data points to a LUN-style path or a non-file resource.
 */
using System;
using System.Linq;
using SMCoreContracts;

namespace SnapDrive.Proxy
{
    public static class SDDiscovery_v10ProxyHelper
    {
        /// <summary>
        /// Check if the resource passed in SDDiscoveryFileSystemListInfoRequest is SMB context by Regex match
        /// to LUN strings
        /// </summary>
        /// <param name="request">SDDiscoveryFileSystemListInfoRequest</param>
        /// <returns>TRUE if SMB context, FALSE otherwise</returns>
        public static bool IsSmbContext(this SDDiscoveryFileSystemListInfoRequest request)
        {
            try
            {
                // Only the first file system name is judged, through the shared string check: a
                // UNC name such as \\server\share is SMB, while a name that fails to parse as a
                // URI is SAN only if it is a bare drive letter with optional colon or has the
                // \\?\Volume{GUID}\ form.
                if (request == null || request.FileSystemNames == null || request.FileSystemNames.Count() <= 0 || string.IsNullOrEmpty(request.FileSystemNames[0]))
                    return true;

                return request.FileSystemNames[0].IsSmbContext();
            }
            catch
            {
                return true;
            }
        }

        /// <summary>
        /// Check if the resource passed in SDDiscoverySnapshotListInfoRequest is SMB context
        /// Using the StorageResource context check the ResourceType is File or LUN
        /// </summary>
        /// <param name="request">SDDiscoverySnapshotListInfoRequest</param>
        /// <returns>TRUE if SMB context, FALSE otherwise</returns>
        public static bool IsSmbContext(this SDDiscoverySnapshotListInfoRequest request)
        {
            try
            {
                if (request == null || request.StorageResource == null)
                    return true;

                // Non-file resources such as LUNs return false here and go to the SAN endpoint; a
                // file resource is decided by its name.
                return request.StorageResource.IsSmbContext();
            }
            catch
            {
                return true;
            }
        }

        /// <summary>
        /// Check if the resource passed in SDDiscoverSnapshotsRequest is SMB context
        /// Using storage system name, and snapshot AccessPoint
        /// </summary>
        /// <param name="request">SDDiscoverSnapshotsRequest</param>
        /// <returns>TRUE if SMB context, FALSE otherwise</returns>
        public static bool IsSmbContext(this SDDiscoverSnapshotsRequest request)
        {
            try
            {
                if (request == null || request.Snapshots == null || request.Snapshots.Count() <= 0)
                    return true;

                // A non-empty StorageSystemName on the first snapshot sends the call to SMB
                // without looking at its AccessPoint; only snapshots without a system name are
                // judged by path. A null first snapshot throws here and the catch turns that into
                // SMB as well.
                if (!string.IsNullOrEmpty(request.Snapshots[0].StorageSystemName))
                    return true;

                return request.Snapshots[0].AccessPoint.IsSmbContext();
            }
            catch
            {
                return true;
            }
        }

    }

    /// <summary>
    /// Proxy for SDDiscovery and SDDiscoveryNext
    /// </summary>
    public class SDDiscovery_v10Proxy : SdProxy<SDDiscovery_v10Channel>, SDDiscovery_v10
    {
        public SDDiscovery_v10Proxy()
            : base()
        {
        }


        public SDDiscovery_v10Proxy(string host, int port)
            : base(host, port)
        {
        }

        /// <summary>
        /// Same lazy creation and fault replacement as the other proxies, guarded by a lock on the
        /// instance; the SMB slot uses the Discovery endpoint and the SAN slot the SDDiscovery/v_10
        /// endpoint.
        /// </summary>
        protected SdChannel<SDDiscovery_v10Channel> GetChannel(bool smbContext)
        {
            lock (this)
            {
                if (smbContext)
                {
                    if (SMBProxy == null)
                       SMBProxy = SdProxyFactory.GetDiscoveryProxy(Host, Port, "net.tcp://{0}:{1}/SnapDrive/Discovery");
                    else if (SMBProxy.Channel.State == System.ServiceModel.CommunicationState.Faulted)
                    {
                        SMBProxy.Dispose();
                        SMBProxy = SdProxyFactory.GetDiscoveryProxy(Host, Port, "net.tcp://{0}:{1}/SnapDrive/Discovery");
                    }

                    return SMBProxy;
                }
                else
                {
                    if (SANProxy == null)
                        SANProxy = SdProxyFactory.GetDiscoveryProxy(Host, Port, "net.tcp://{0}:{1}/SnapDrive/SDDiscovery/v_10");
                    else if (SANProxy.Channel.State == System.ServiceModel.CommunicationState.Faulted)
                    {
                        SANProxy.Dispose();
                        SANProxy = SdProxyFactory.GetDiscoveryProxy(Host, Port, "net.tcp://{0}:{1}/SnapDrive/SDDiscovery/v_10");
                    }

                    return SANProxy;
                }
            }
        }

       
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
            bool bSmb = request.IsSmbContext();
            SDDiscoveryFileSystemListInfoResponse response = ((SDDiscovery_v10)GetChannel(bSmb).Proxy).SDDiscoveryFileSystemListInfo(request);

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
            bool bSmb = request.IsSmbContext();
            // The snapshot list request is routed by its StorageResource alone, so a file share
            // resource and a LUN resource reach different services.
            SDDiscoverySnapshotListInfoResponse response = ((SDDiscovery_v10)GetChannel(bSmb).Proxy).SDDiscoverySnapshotListInfo(request);

            return response;
        }

        public SDDiscoverSnapshotsResponse SDDiscoverSnapshots(SDDiscoverSnapshotsRequest request)
        {
            bool bSmb = request.IsSmbContext();
            // Routing rests on the first snapshot only, so a mixed list is sent wholly to
            // whichever side that entry picks.
            SDDiscoverSnapshotsResponse response = ((SDDiscovery_v10)GetChannel(bSmb).Proxy).SDDiscoverSnapshots(request);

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
            // Storage virtual machine info is always sent on the SMB channel, with no context
            // check.
            GetVserverInfoResponse response = ((SDDiscovery_v10)GetChannel(true).Proxy).GetStorageVirtualMachineInfo(request);
            return response;

        }

        public SDDiscoveryPartitionListInfoResponse SDDiscoveryPartitionListInfo(SDDiscoveryPartitionListInfoRequest request)
        {
            // Partition listing is likewise fixed to the SMB channel.
            SDDiscoveryPartitionListInfoResponse response = ((SDDiscovery_v10)GetChannel(true).Proxy).SDDiscoveryPartitionListInfo(request);
            return response;
        }
    }
}
