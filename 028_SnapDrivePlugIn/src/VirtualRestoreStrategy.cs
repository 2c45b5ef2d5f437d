/*
 * Restore phases for virtual disks. PreRestore sets each scope to full restore or verify-only.
 * Scopes set to full restore have their volumes locked and dismounted through DiskRestoreManager.
 * Restore hands the request to RestoreHelper. PostRestore asks DiskRestoreManager to remount
 * whatever pre-restore locked under the same job id. Both PreRestore and PostRestore return the
 * request's restore context in their response, and PreRestore sets the mode on each of that
 * context's scopes first.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace SnapDrivePlugIn
{
    using SnapDrive.Pelnetia.Common.Logging;
    using SnapDrive.Pelnetia.Common.Infrastructure.JobCommon;
    using SnapDrive.Pelnetia.Common.Infrastructure.Utils;
    using SMCoreContracts;
    
    public class VirtualRestoreStrategy : IRestoreStrategy
    {
        #region Public Method

        public SmPreRestoreResponse PreRestore(SmPreRestoreRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                SmPreRestoreResponse response = new SmPreRestoreResponse();
                response.Result = new SMResult();
                response.Result._errorCode = 0;
                // Set before validation, so even a rejected request's response carries its
                // context; a null request gives a null context.
                response.RestoreContext = request != null ? request.RestoreContext : null;

                // A rejected request gets error code -1 with no message set on the result.
                if (request == null || !PlugInHelper.IsValid(request) || request.RestoreContext == null ||
                                        request.RestoreContext.RestoreScopes == null ||
                                        request.RestoreContext.RestoreScopes.Count() <= 0)
                {
                    PelnetiaLogger.LogError("Restore request is invalid. Please check the input");
                    response.Result._errorCode = -1;
                    return response;
                }

                var snapInfoList = new List<SmSnapshotInfo>();
                foreach(var restoreScope in request.RestoreContext.RestoreScopes)
                {
                    SmSnapshotInfo snapInfo = restoreScope.SourceSnapshotInfo;
                    string fsMountDir = snapInfo.GetFileSystemMountPoint();
                    IEnumerable<string> filelist = RestoreHelper.GetFiles(snapInfo);
                    // PathUtils reports whether the mount directory holds files beyond those
                    // listed for the snapshot.
                    bool allFilesNotAppInMountDir = PathUtils.IsThereAnyOtherFilesInTheFilesystem(fsMountDir, filelist);
                    if(allFilesNotAppInMountDir == false)
                    {
                        snapInfoList.Add(snapInfo);
                    }

                    // When that check is true the scope gets VerifyOnlyRestore and its volume is
                    // left mounted. Otherwise it gets FullRestore and its snapshot joins the list
                    // to be locked and dismounted.
                    restoreScope.RestoreMode = allFilesNotAppInMountDir == true ? SmRestoreMode.VerifyOnlyRestore : SmRestoreMode.FullRestore;
                    PelnetiaLogger.LogTrace(string.Format("{0} - RestoreMode {1}", fsMountDir, restoreScope.RestoreMode));
                }

                // Pre-processing runs only when at least one scope needs a full restore; otherwise
                // no volumes are locked and no context is stored for this job.
                if(snapInfoList != null && snapInfoList.Count() > 0)
                {
                    PelnetiaLogger.LogTrace("Pre-Processing full restorables");
                    SMResult result = DiskRestoreManager.ProcessPreRestore(request, snapInfoList);
                    // A failure is copied into the response, which is still returned normally with
                    // the updated scopes.
                    if(result._errorCode != 0)
                    {
                        PelnetiaLogger.LogError("Prerestore failed for full scope");
                        response.Result._errorCode = result._errorCode;
                        response.Result._message = result._message;
                    }
                }
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        public SmRestoreResponse Restore(SmRestoreRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // No extra checks here; the response and any failure come straight from
                // RestoreHelper.
                return RestoreHelper.ProcessSubVirtualDiskRestore(request);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        public SmPostRestoreResponse PostRestore(SmPostRestoreRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                SmPostRestoreResponse response = new SmPostRestoreResponse();
                response.Result = new SMResult();
                response.Result._errorCode = 0;
                response.RestoreContext = request.RestoreContext;

                PelnetiaLogger.LogTrace("Post-Processing full restorables");

                // Called unconditionally. When pre-restore stored nothing for this job id, the
                // manager returns success without doing anything.
                SMResult result = DiskRestoreManager.ProcessPostRestore(request);
                if(result._errorCode != 0)
                {
                    PelnetiaLogger.LogError("Post restore failed for full scope");
                    response.Result._errorCode = result._errorCode;
                    response.Result._message = result._message;
                }
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        #endregion
    }
}
