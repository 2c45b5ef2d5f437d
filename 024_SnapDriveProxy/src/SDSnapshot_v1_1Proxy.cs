/*
 * Routes calls of the SDSnapshot_v1_1 contract to one of two SnapDrive service channels, chosen
 * per request by SDSnapshot_v1_1ProxyHelper.IsSmbContext: the Snapshot path for SMB requests and
 * the SDSnapshot/v_1_1 path otherwise. GetChannel creates each channel on first use through
 * SdProxyFactory.GetSnapshotProxy, keeps it in SMBProxy or SANProxy, and replaces it once it is
 * faulted. For the non-SMB batch delete and rename, error code 1 in each item result is rewritten
 * to 0 before returning. Several contract operations are not forwarded and throw
 * NotSupportedException.
 */
using System;
using SMCoreContracts;
using System.ServiceModel;

namespace SnapDrive.Proxy
{
    public class SDSnapshot_v1_1Proxy : SdProxy<SDSnapshot_v1_1Channel>, SDSnapshot_v1_1
    {
        #region Constructor

        public SDSnapshot_v1_1Proxy()
        { }

        /// <summary>
        /// GetSdSnapshotProxy passes GetInstallPort(host) here as the port.
        /// </summary>
        public SDSnapshot_v1_1Proxy(string host, int port)
            : base(host, port)
        { }

        #endregion

        #region Private methods
        /// <summary>
        /// Returns the cached channel for the chosen context, creating or replacing it under a lock
        /// on this instance so concurrent callers do not build two channels; the service call
        /// itself runs after the lock is released. Creation can throw, because SdChannel opens the
        /// connection in its constructor and turns failures into PelnetiaException.
        /// GetSnapshotProxy builds the URL with GetInstallPort(Host), so Port does not reach the
        /// address.
        /// </summary>
        protected SdChannel<SDSnapshot_v1_1Channel> GetChannel(bool smbContext)
        {
            lock(this)
            {
                if (smbContext)
                {
                    if (SMBProxy == null)
                    {
                        SMBProxy = SdProxyFactory.GetSnapshotProxy(Host, Port, "net.tcp://{0}:{1}/SnapDrive/Snapshot");
                    }
                    else if (SMBProxy.Channel.State == CommunicationState.Faulted)
                    {
                        // A faulted WCF channel cannot be reused, so the wrapper is disposed and a
                        // fresh one is built against the same path.
                        SMBProxy.Dispose();
                        SMBProxy = SdProxyFactory.GetSnapshotProxy(Host, Port, "net.tcp://{0}:{1}/SnapDrive/Snapshot");
                    }
                    return SMBProxy;
                }
                else
                {
                    if (SANProxy == null)
                    {
                        SANProxy = SdProxyFactory.GetSnapshotProxy(Host, Port, "net.tcp://{0}:{1}/SnapDrive/SDSnapshot/v_1_1");
                    }
                    else if (SANProxy.Channel.State == CommunicationState.Faulted)
                    {
                        SANProxy.Dispose();
                        SANProxy = SdProxyFactory.GetSnapshotProxy(Host, Port, "net.tcp://{0}:{1}/SnapDrive/SDSnapshot/v_1_1");
                    }
                    return SANProxy;
                }
            }
        }
        #endregion


        #region SDSnapshot_v1_1 Members

        public SDSnapshotCreateResponse SDSnapshotCreate(SDSnapshotCreateRequest request)
        {
            bool smbContext = SDSnapshot_v1_1ProxyHelper.IsSmbContext(request);
            return GetChannel(smbContext).Proxy.SDSnapshotCreate(request);
        }

        /// <summary>
        /// Only the batch form SDSnapshotsDelete reaches the service; this single-snapshot call is
        /// rejected.
        /// </summary>
        public SDSnapshotDeleteResponse SDSnapshotDelete(SDSnapshotDeleteRequest request)
        {
            throw new NotSupportedException();
        }

        public SDSnapshotsDeleteResponse SDSnapshotsDelete(SDSnapshotsDeleteRequest request)
        {
            bool smbContext = SDSnapshot_v1_1ProxyHelper.IsSmbContext(request);
            if (smbContext)
            {
                return GetChannel(smbContext).Proxy.SDSnapshotsDelete(request);
            }

            // Non-SMB path: the result is post-processed below, while a null result or a null
            // deleteResults list is returned as it came.
            SDSnapshotsDeleteResponse result = GetChannel(smbContext).Proxy.SDSnapshotsDelete(request);

            // are we having a partial failure? If so then, ignore if snapshot does not exist.
            if(result != null && result.deleteResults != null)
            {
                foreach (SnapshotDeleteResult item in result.deleteResults)
                {
                    // Only code 1 is cleared; other codes pass through. Example: items with
                    // SDError 1, 5 and 0 come back as 0, 5 and 0. Items whose Message is null are
                    // skipped.
                    if ((item.Message != null) && (1 == item.Message.SDError))
                    {
                        item.Message.SDError = 0;
                    }
                }
            }

            return result;
        }

        public SDSnapshotCanCreateFlexCloneResponse SDSnapshotCanCreateFlexClone(SDSnapshotCanCreateFlexCloneRequest request)
        {
            throw new NotSupportedException();
        }

        public SDSnapshotCapabilityInfoResponse SDSnapshotCapabilityInfo(SDSnapshotCapabilityInfoRequest request)
        {
            throw new NotSupportedException();
        }

        public SDSnapshotConnectResponse1 SDSnapshotConnect(SDSnapshotConnectRequest1 request)
        {
            bool smbContext = SDSnapshot_v1_1ProxyHelper.IsSmbContext(request);
            return GetChannel(smbContext).Proxy.SDSnapshotConnect(request);
        }

        public SDSnapshotJobResultResponse SDSnapshotJobResult(SDSnapshotJobResultRequest request)
        {
            throw new NotSupportedException();
        }

        public SDSnapshotJobStatusResponse SDSnapshotJobStatus(SDSnapshotJobStatusRequest request)
        {
            throw new NotSupportedException();
        }

        public SDSnapshotRenameResponse SDSnapshotRename(SDSnapshotRenameRequest request)
        {
            throw new NotSupportedException();
        }

        public SDSnapshotsRenameResponse SDSnapshotsRename(SDSnapshotsRenameRequest request)
        {
            bool smbContext = SDSnapshot_v1_1ProxyHelper.IsSmbContext(request);
            if (smbContext)
            {
                return GetChannel(smbContext).Proxy.SDSnapshotsRename(request);
            }

            SDSnapshotsRenameResponse result = GetChannel(smbContext).Proxy.SDSnapshotsRename(request);

            // are we having a partial failure? If so then, clear the error information.
            if (result != null && result.renameResults != null)
            {
                foreach (SnapshotRenameResult item in result.renameResults)
                {
                    // Same rewrite as in SDSnapshotsDelete: only error code 1 becomes 0, other
                    // codes are kept.
                    if ((item.Message != null) && (1 == item.Message.SDError))
                    {
                        item.Message.SDError = 0;
                    }
                }
            }

            return result;
        }

        public SDSnapshotRestoreResponse1 SDSnapshotRestore(SDSnapshotRestoreRequest1 request)
        {
            bool smbContext = SDSnapshot_v1_1ProxyHelper.IsSmbContext(request);
            return GetChannel(smbContext).Proxy.SDSnapshotRestore(request);
        }
        public SDSnapshotDisconnectResponse1 SDSnapshotDisconnect(SDSnapshotDisconnectRequest1 request)
        {
            bool smbContext = SDSnapshot_v1_1ProxyHelper.IsSmbContext(request);
            return GetChannel(smbContext).Proxy.SDSnapshotDisconnect(request);
        }
        public SDSnapshotSetAttributesResponse SDSnapshotSetAttributes(SDSnapshotSetAttributesRequest request)
        {
            // Always uses the SMB channel, without consulting IsSmbContext.
            return GetChannel(true).Proxy.SDSnapshotSetAttributes(request);
        }
        #endregion
    }
}
