/*
 * Routes SnapMirror and retention policy calls between the SnapshotRemote endpoint for SMB context
 * and SDSnapRemote/v_1_3 for SAN. It uses per-request IsSmbContext extensions and keeps one lazily
 * created, fault-replaced channel per side. Among the forwarding methods only SnapMirror update
 * inspects its request; status and retention policy calls are fixed to SMB, so they never reach
 * the SAN endpoint.
 */
using SMCoreContracts;
using System;

namespace SnapDrive.Proxy
{
    public static class SDSnapRemote_v1_3ProxyHelper
    {
        /// <summary>
        /// Check whether the context of the SDSnapmirrorUpdateRequest is SMB or not.
        /// Requests carrying SnapMirror relationships are SMB context.
        /// </summary>
        /// <param name="request">SDSnapmirrorUpdateRequest</param>
        /// <returns>true if SMB context, false otherwise</returns>
        public static bool IsSmbContext(this SDSnapmirrorUpdateRequest request)
        {
            try
            {
                // A missing request or resource, or any exception below, routes to SMB.
                if (request == null || request.SDStorageResource == null)
                    return true;

                // The order matters: a null SDStorageResource already returns SMB before
                // relationships are looked at, and a non-empty relationship list overrides the
                // resource, so an update carrying relationships is SMB even for a LUN resource.
                // Only with no relationships does the resource type and name decide.
                if (request.SnapMirrorRelationships != null && request.SnapMirrorRelationships.Length > 0)
                    return true;

                return request.SDStorageResource.IsSmbContext();
            }
            catch
            {
                return true;
            }
        }

        /// <summary>
        /// Retention policy requests are always SMB context
        /// </summary>
        /// <param name="request">SDRetentionPolicyRuleSetRequest</param>
        /// <returns>TRUE</returns>
        public static bool IsSmbContext(this SDRetentionPolicyRuleSetRequest request)
        {
            return true;
        }

        /// <summary>
        /// Retention policy requests are always SMB context
        /// </summary>
        /// <param name="request">SDRetentionPolicyRuleRemoveRequest</param>
        /// <returns>TRUE</returns>
        public static bool IsSmbContext(this SDRetentionPolicyRuleRemoveRequest request)
        {
            return true;
        }

        /// <summary>
        /// Retention policy requests are always SMB context
        /// </summary>
        /// <param name="request">SDRetentionPolicyRuleGetRequest</param>
        /// <returns>TRUE</returns>
        public static bool IsSmbContext(this SDRetentionPolicyRuleGetRequest request)
        {
            return true;
        }
    }

    /// <summary>
    /// Proxy for SDSnapRemote and SDSnapRemoteNext
    /// </summary>
    public class SDSnapRemote_v1_3Proxy : SdProxy<SDSnapRemote_v1_3Channel>, SDSnapRemote_v1_3
    {
        /// <summary>
        /// The parameterless constructor uses the base defaults of localhost and port 808.
        /// </summary>
        public SDSnapRemote_v1_3Proxy()
            : base()
        {
        }
        public SDSnapRemote_v1_3Proxy(string host, int port)
            : base(host, port)
        {
        }

        /// <summary>
        /// Locks the instance while reading and replacing the two channel slots so that concurrent
        /// calls share one channel per side. A slot whose channel is in the Faulted state is
        /// disposed and recreated from the same endpoint template with the stored Host and Port; a
        /// channel in any other state is returned as it is.
        /// </summary>
        protected SdChannel<SDSnapRemote_v1_3Channel> GetChannel(bool smbContext)
        {
            lock (this)
            {
                if (smbContext)
                {
                    if (SMBProxy == null)
                       SMBProxy = SdProxyFactory.GetSnapRemoteProxy(Host, Port, "net.tcp://{0}:{1}/SnapDrive/SnapshotRemote");
                    else if (SMBProxy.Channel.State == System.ServiceModel.CommunicationState.Faulted)
                    {
                        SMBProxy.Dispose();
                        SMBProxy = SdProxyFactory.GetSnapRemoteProxy(Host, Port, "net.tcp://{0}:{1}/SnapDrive/SnapshotRemote");
                    }
                    
                    return SMBProxy;
                }
                else
                {
                    if (SANProxy == null)
                        SANProxy = SdProxyFactory.GetSnapRemoteProxy(Host, Port, "net.tcp://{0}:{1}/SnapDrive/SDSnapRemote/v_1_3");
                    else if (SANProxy.Channel.State == System.ServiceModel.CommunicationState.Faulted)
                    {
                        SANProxy.Dispose();
                        SANProxy = SdProxyFactory.GetSnapRemoteProxy(Host, Port, "net.tcp://{0}:{1}/SnapDrive/SDSnapRemote/v_1_3");
                    }

                    return SANProxy;
                }
            }
        } 

        public SDSnapmirrorBreakResponse SDSnapmirrorBreak(SDSnapmirrorBreakRequest request)
        {
            throw new NotImplementedException();
        }

        public SDSnapmirrorGetStatusResponse SDSnapmirrorGetStatus(SDSnapmirrorGetStatusRequest request)
        {
            // Status queries skip the context check and always use the SMB channel.
            bool bSmb = true;
            SDSnapmirrorGetStatusResponse response = ((SDSnapRemote_v1_3)GetChannel(bSmb).Proxy).SDSnapmirrorGetStatus(request);

            return response;
        }

        public SDSnapmirrorReleaseResponse SDSnapmirrorRelease(SDSnapmirrorReleaseRequest request)
        {
            throw new NotImplementedException();
        }

        public SDSnapmirrorResyncResponse SDSnapmirrorResync(SDSnapmirrorResyncRequest request)
        {
            throw new NotImplementedException();
        }

        public SDSnapmirrorUpdateResponse SDSnapmirrorUpdate(SDSnapmirrorUpdateRequest request)
        {
            // The only call in this class whose routing depends on the request's contents.
            bool bSmb = request.IsSmbContext();
            SDSnapmirrorUpdateResponse response = ((SDSnapRemote_v1_3)GetChannel(bSmb).Proxy).SDSnapmirrorUpdate(request);

            return response;
        }

        public SDRetentionPolicyRuleSetResponse SDRetentionPolicyRuleSet(SDRetentionPolicyRuleSetRequest request)
        {
            bool bSmb = request.IsSmbContext();
            // Retention policy helpers always return true, so the three retention calls share the
            // SMB channel and the SAN slot is never created by them.
            SDRetentionPolicyRuleSetResponse response = ((SDSnapRemote_v1_3)GetChannel(bSmb).Proxy).SDRetentionPolicyRuleSet(request);
            return response;
        }

        public SDRetentionPolicyRuleRemoveResponse SDRetentionPolicyRuleRemove(SDRetentionPolicyRuleRemoveRequest request)
        {
            bool bSmb = request.IsSmbContext();

            SDRetentionPolicyRuleRemoveResponse response = ((SDSnapRemote_v1_3)GetChannel(bSmb).Proxy).SDRetentionPolicyRuleRemove(request);
            return response;
        }

        public SDRetentionPolicyRuleGetResponse SDRetentionPolicyRuleGet(SDRetentionPolicyRuleGetRequest request)
        {
            bool bSmb = request.IsSmbContext();

            SDRetentionPolicyRuleGetResponse response = ((SDSnapRemote_v1_3)GetChannel(bSmb).Proxy).SDRetentionPolicyRuleGet(request);
            return response;
        }
    }
}
