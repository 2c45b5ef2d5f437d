/*
 * Serves SnapMirror status and update calls and retention-policy rule set, remove and get calls,
 * and every working method follows one pattern. It logs function entry, stores the request in
 * thread-local storage for the calling thread, delegates to a static manager, and logs exit in a
 * finally block. The exit record is therefore written even when the manager throws. Mirror calls
 * go to ReplicationManager and retention rule calls go to SnapMirrorPolicyManager. No method
 * catches exceptions, so failures reach the caller unchanged.
 */
using System;

using SMCoreContracts;
using SnapDrive.Pelnetia.Core;
using SnapDrive.Pelnetia.Common.Logging;

namespace SnapDrive.Pelnetia.ServiceProviders
{
    //
    // SDSnapRemoteServiceProvider implements the SnapDrive SnapRemote v1.3 interface
    //
    public class SDSnapRemoteServiceProvider: SDSnapRemote_v1_3
    {
        
        public SDSnapmirrorBreakResponse SDSnapmirrorBreak(SDSnapmirrorBreakRequest request)
        {
            throw new NotImplementedException();
        }

        public SDSnapmirrorGetStatusResponse SDSnapmirrorGetStatus(SDSnapmirrorGetStatusRequest request)
        {
            SDSnapmirrorGetStatusResponse response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // The request must be stored before the manager call, because code reached from it
                // runs on this thread and reads the request from thread-local storage.
                ThreadLocalStorage.SetSmRequestBase(request);
                response = ReplicationManager.SDSnapmirrorGetStatus(request);
            }
            finally
            {
                // The finally block only closes the function log entry; the exception, if any,
                // keeps propagating.
                PelnetiaLogger.LogEndFunction();
            }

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
            SDSnapmirrorUpdateResponse response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                ThreadLocalStorage.SetSmRequestBase(request);
                // Whatever the manager returns is passed back as is; this method adds no status or
                // message of its own.
                response = ReplicationManager.SDSnapmirrorUpdate(request);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        public SDRetentionPolicyRuleSetResponse SDRetentionPolicyRuleSet(SDRetentionPolicyRuleSetRequest request)
        {
            SDRetentionPolicyRuleSetResponse response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                ThreadLocalStorage.SetSmRequestBase(request);
                // The three retention rule methods share SnapMirrorPolicyManager and differ only
                // in the request and response types they pass through.
                response = SnapMirrorPolicyManager.SDRetentionPolicyRuleSet(request);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        public SDRetentionPolicyRuleRemoveResponse SDRetentionPolicyRuleRemove(SDRetentionPolicyRuleRemoveRequest request)
        {
            SDRetentionPolicyRuleRemoveResponse response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                ThreadLocalStorage.SetSmRequestBase(request);
                response = SnapMirrorPolicyManager.SDRetentionPolicyRuleRemove(request);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }

        public SDRetentionPolicyRuleGetResponse SDRetentionPolicyRuleGet(SDRetentionPolicyRuleGetRequest request)
        {
            SDRetentionPolicyRuleGetResponse response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                ThreadLocalStorage.SetSmRequestBase(request);
                response = SnapMirrorPolicyManager.SDRetentionPolicyRuleGet(request);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }
    }
}
