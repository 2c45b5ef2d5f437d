/*
 * Exposes retention policy rules and SnapMirror operations. Most calls open a proxy to the local
 * snap remote service on port 808, pass the request straight through and return its answer. Status
 * and update instead call ReplicationManager directly and turn exceptions into the response's
 * Message rather than throwing them.
 */
using SMCoreContracts;
using SnapDrive.Pelnetia.Core;
using SnapDrive.Proxy;
using SnapMgrHelper;
using System;

namespace SnapMgrCoreService
{
    /// <summary>
    /// Provides wrapper around mirroring and retention policy functionality
    /// </summary>
    public class SnapMirrorService : SmServiceProvider, SDSnapRemote_v1_3
    {
        /// <summary>
        /// A new proxy is made for each call and disposed when the using block exits, after the
        /// result is returned. Any exception from the proxy call reaches the caller unchanged.
        /// </summary>
        public SDRetentionPolicyRuleGetResponse SDRetentionPolicyRuleGet(SDRetentionPolicyRuleGetRequest request)
        {
            using (SDSnapRemote_v1_3Proxy response = SdProxyFactory.GetSdSnapRemoteProxy("localhost", 808))
            {
                return response.SDRetentionPolicyRuleGet(request);
            }
        }

        public SDRetentionPolicyRuleRemoveResponse SDRetentionPolicyRuleRemove(SDRetentionPolicyRuleRemoveRequest request)
        {
            using (SDSnapRemote_v1_3Proxy response = SdProxyFactory.GetSdSnapRemoteProxy("localhost", 808))
            {
                return response.SDRetentionPolicyRuleRemove(request);
            }
        }

        public SDRetentionPolicyRuleSetResponse SDRetentionPolicyRuleSet(SDRetentionPolicyRuleSetRequest request)
        {
            using (SDSnapRemote_v1_3Proxy response = SdProxyFactory.GetSdSnapRemoteProxy("localhost", 808))
            {
                return response.SDRetentionPolicyRuleSet(request);
            }
        }

        /// <summary>
        /// Same pass-through pattern: one proxy per call, disposed on exit, with no local handling
        /// of errors.
        /// </summary>
        public SDSnapmirrorBreakResponse SDSnapmirrorBreak(SDSnapmirrorBreakRequest request)
        {
            using (SDSnapRemote_v1_3Proxy response = SdProxyFactory.GetSdSnapRemoteProxy("localhost", 808))
            {
                return response.SDSnapmirrorBreak(request);
            }
        }

        /// <summary>
        /// A new response is made up front because if ReplicationManager throws, the assignment
        /// below never happens and the catch blocks still need an object to fill.
        /// </summary>
        public SDSnapmirrorGetStatusResponse SDSnapmirrorGetStatus(SDSnapmirrorGetStatusRequest request)
        {
            SDSnapmirrorGetStatusResponse response = new SDSnapmirrorGetStatusResponse();
            try
            {
                // On success, the manager's response replaces the placeholder.
                response = ReplicationManager.SDSnapmirrorGetStatus(request);
            }
            catch (PelnetiaException ex)
            {
                // Only PelnetiaException carries an error code. Other exceptions set the message alone.
                response.Message.Message = ex.Message;
                response.Message.SDError = ex.ErrorCode;
                return response;
            }
            catch (Exception ex)
            {
                // For a general exception, SDError keeps whatever the response defaults to, and
                // only the message is filled in.
                response.Message.Message = ex.Message;
                return response;
            }
            return response;
        }

        /// <summary>
        /// Release and resync use the same per-call proxy pass-through as the retention rule
        /// operations.
        /// </summary>
        public SDSnapmirrorReleaseResponse SDSnapmirrorRelease(SDSnapmirrorReleaseRequest request)
        {
            using (SDSnapRemote_v1_3Proxy response = SdProxyFactory.GetSdSnapRemoteProxy("localhost", 808))
            {
                return response.SDSnapmirrorRelease(request);
            }
        }

        public SDSnapmirrorResyncResponse SDSnapmirrorResync(SDSnapmirrorResyncRequest request)
        {
            using (SDSnapRemote_v1_3Proxy response = SdProxyFactory.GetSdSnapRemoteProxy("localhost", 808))
            {
                return response.SDSnapmirrorResync(request);
            }
        }

        /// <summary>
        /// Handles errors the same way as SDSnapmirrorGetStatus: a placeholder response is filled
        /// from the exception if the manager call throws.
        /// </summary>
        public SDSnapmirrorUpdateResponse SDSnapmirrorUpdate(SDSnapmirrorUpdateRequest request)
        {
            SDSnapmirrorUpdateResponse response = new SDSnapmirrorUpdateResponse();
            try
            {
                response = ReplicationManager.SDSnapmirrorUpdate(request);
            }
            catch (PelnetiaException ex)
            {
                // A PelnetiaException supplies both the message and its SDError code.
                response.Message.Message = ex.Message;
                response.Message.SDError = ex.ErrorCode;
                return response;
            }
            catch (Exception ex)
            {
                // Any other exception fills the message only, so SDError stays at its default.
                response.Message.Message = ex.Message;
                return response;
            }
            return response;
        }
    }
}
