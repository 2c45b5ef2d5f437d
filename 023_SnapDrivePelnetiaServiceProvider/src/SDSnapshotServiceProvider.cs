/*
 * Serves snapshot create, bulk delete, connect, disconnect, rename, restore and attribute calls,
 * each working method delegating to its own manager or helper. Before the call it logs function
 * entry and stores the request in thread-local storage for the current thread, and a finally block
 * logs exit. Connect and disconnect also end job logging in that finally block. Bulk delete and
 * rename trace the request text before the call and the response text after it. No method catches
 * exceptions, so a failure from a manager reaches the caller and no response is returned.
 */
using System;
using System.Collections.Generic;

using SMCoreContracts;
using SnapDrive.Pelnetia.Core;
using SnapDrive.Pelnetia.Common.Logging;

namespace SnapDrive.Pelnetia.ServiceProviders
{
    //
    // SDSnapshotServiceProvider implements the SnapDrive Snapshot v1.1 interface
    //
    public class SDSnapshotServiceProvider: SDSnapshot_v1_1
    {
        public SDSnapshotCreateResponse SDSnapshotCreate(SDSnapshotCreateRequest request)  
        {
            SDSnapshotCreateResponse response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                ThreadLocalStorage.SetSmRequestBase(request);
                // The create request goes to BackupManager.Backup with false and null as its two
                // further arguments.
                response = BackupManager.Backup(request, false, null);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }

        public SDSnapshotDeleteResponse SDSnapshotDelete(SDSnapshotDeleteRequest request)  
        {
            throw new NotImplementedException();
        }

        public SDSnapshotsDeleteResponse SDSnapshotsDelete(SDSnapshotsDeleteRequest request)
        {
            SDSnapshotsDeleteResponse response = null;
            try
            {            
                PelnetiaLogger.LogBeginFunction();
                // The request text is traced before thread-local storage is set, so it is logged
                // even if storing it or removal later fails.
                PelnetiaLogger.LogTrace(request.ToString());
                ThreadLocalStorage.SetSmRequestBase(request);
                response = RemoveBackupManager.Remove(request);
                // This runs only when Remove returns without throwing, so a failed removal leaves
                // no response trace.
                PelnetiaLogger.LogTrace(response.ToString());
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        public SDSnapshotCanCreateFlexCloneResponse SDSnapshotCanCreateFlexClone(SDSnapshotCanCreateFlexCloneRequest request)
        {
            throw new NotImplementedException();
        }

        public SDSnapshotCapabilityInfoResponse SDSnapshotCapabilityInfo(SDSnapshotCapabilityInfoRequest request)  
        {
            throw new NotImplementedException();
        }

        public SDSnapshotConnectResponse1 SDSnapshotConnect(SDSnapshotConnectRequest1 request)  
        {
            SDSnapshotConnectResponse1 response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                ThreadLocalStorage.SetSmRequestBase(request);
                // Code reached from SnapConnectManager can read the request context through
                // thread-local storage, which is set just above.
                response = SnapConnectManager.SDSnapshotConnect(request);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
                // Job logging is closed after the function exit is logged, whether the connect
                // succeeded or threw; disconnect does the same.
                PelnetiaLogger.EndJobLogging();
            }

            return response;
        }

        public SDSnapshotJobResultResponse SDSnapshotJobResult(SDSnapshotJobResultRequest request)  
        {
            throw new NotImplementedException();
        }

        public SDSnapshotJobStatusResponse SDSnapshotJobStatus(SDSnapshotJobStatusRequest request)  
        {
            throw new NotImplementedException();
        }

        public SDSnapshotRenameResponse SDSnapshotRename(SDSnapshotRenameRequest request)  
        {
            throw new NotImplementedException();
        }

        public SDSnapshotsRenameResponse SDSnapshotsRename(SDSnapshotsRenameRequest request)
        {
            SDSnapshotsRenameResponse response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // The request and response traces are prefixed with their type names so the two
                // can be told apart in the log.
                PelnetiaLogger.LogTrace("SDSnapshotsRenameRequest: " + request.ToString());
                ThreadLocalStorage.SetSmRequestBase(request);
                response = RenameSnapshotHelper.RenameSnapshot(request);
                // This response trace is skipped when RenameSnapshot throws, because the exception
                // leaves the try block first.
                PelnetiaLogger.LogTrace("SDSnapshotsRenameResponse: " + response.ToString());
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }       

        public SDSnapshotRestoreResponse1 SDSnapshotRestore(SDSnapshotRestoreRequest1 request)  
        {
            SDSnapshotRestoreResponse1 response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                ThreadLocalStorage.SetSmRequestBase(request);
                // Restore runs without ending job logging, unlike connect and disconnect.
                response = RestoreBackupManager.Restore(request);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        public SDSnapshotDisconnectResponse1 SDSnapshotDisconnect(SDSnapshotDisconnectRequest1 request)  
        {   
            SDSnapshotDisconnectResponse1 response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                ThreadLocalStorage.SetSmRequestBase(request);
                // Disconnect goes to the same manager as connect and, like it, ends job logging in
                // the finally block.
                response = SnapConnectManager.SDSnapshotDisconnect(request);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
                PelnetiaLogger.EndJobLogging();
            }

            return response;
        }

        public SDSnapshotSetAttributesResponse SDSnapshotSetAttributes(SDSnapshotSetAttributesRequest request)
        {
            SDSnapshotSetAttributesResponse response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                ThreadLocalStorage.SetSmRequestBase(request);
                // Attribute updates are handled by SnapLabelManager; its response is returned
                // unchanged.
                response = SnapLabelManager.SDSnapshotSetAttributes(request);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }
    }
}
