/*
 * Turns a restore request into one response by one of three paths: snapshot restore through the
 * snapshot service provider, copy restore of only the partial-restorable scopes, or copy restore
 * of all scopes to an alternate host path. Each public entry point starts a response with error
 * code 0 and the request's restore context. It sets code -1 when PlugInHelper.IsValid rejects the
 * request, and turns any thrown exception into code -1 with a message. For snapshot restore, each
 * generated request is sent separately and ProcessResponse folds all results into the single
 * response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.ServiceProviders;
using SMCoreContracts;
using SnapDrive.Pelnetia.Core.Host;

namespace SnapDrivePlugIn
{
    public static class RestoreHelper
    {
        /// <summary>
        /// Runs the snapshot-level restore: it builds the snapshot graph, generates the SnapDrive
        /// requests, and sends them one at a time.
        /// </summary>
        public static SmRestoreResponse ProcessRestore(SmRestoreRequest request)
        {
            SmRestoreResponse response = new SmRestoreResponse();
            try
            {
                PelnetiaLogger.LogBeginFunction();
                response.Result = new SMResult();
                response.Result._errorCode = 0;

                response.RestoreContext = request.RestoreContext;

                if (request == null || ! PlugInHelper.IsValid(request))
                {
                    PelnetiaLogger.LogError("Restore request is invalid. Please check the input");
                    response.Result._errorCode = -1;
                    return response;
                }

                var snapShotGraph = PlugInHelper.GetSnapshotGraph(request);

                // Only the first backup component's IsSecondary flag decides whether primary or
                // secondary requests are generated for the whole restore.
                var isSecondaryRestore = request.BackupInfo.PrimaryBackup.BackupComponents[0].IsSecondary;
                PelnetiaLogger.LogTrace(String.Format("Secondary restore: {0}", isSecondaryRestore));
                List<SDSnapshotRestoreRequest1> sdrequests = null;
                if (!isSecondaryRestore)
                {
                    sdrequests = snapShotGraph.GeneratePrimaryRestoreRequests(request);
                }
                else
                {
                    sdrequests = snapShotGraph.GenerateSecondaryRestoreRequests(request);
                }
                PelnetiaLogger.LogTrace("Invoking restore");
                var sdResponses = new List<SDSnapshotRestoreResponse1>();
                // A failing request does not stop the loop, so every generated request is still
                // attempted and yields exactly one entry in sdResponses.
                foreach (SDSnapshotRestoreRequest1 sdrequest in sdrequests)
                {
                    SDSnapshotRestoreResponse1 sdResponse = null;
                    try
                    {
                        sdResponse = ServiceProviderFactory.SnapshotServiceProvider.SDSnapshotRestore(sdrequest);
                    }
                    catch (Exception ex)
                    {
                        // A thrown call becomes a response with error code 102 and the exception
                        // text, so ProcessResponse counts it as a failure like any other.
                        sdResponse = new SDSnapshotRestoreResponse1();
                        sdResponse.Message = new SDMessage();
                        sdResponse.Message.SDError = 102;
                        sdResponse.Message.Message = ex.Message;
                    }

                    sdResponses.Add(sdResponse);
                }

                ProcessResponse(sdResponses, response);
                return response;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError(ex);
                response.Result._errorCode = -1;
                response.Result._message = String.Format(
                    "Restore Failed. Details: {0}",
                     ex.Message);
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Process restore responses from SnapDrive
        /// </summary>
        /// <param name="sdResponses">responses from SnapDrive</param>
        /// <param name="smResponse">final response</param>
        private static void ProcessResponse(List<SDSnapshotRestoreResponse1> sdResponses, SmRestoreResponse smResponse)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                if (sdResponses == null || sdResponses.Count() <= 0)
                {
                    PelnetiaLogger.LogTrace(String.Format("sdResponses is empty."));
                    smResponse.Result._errorCode = -1;
                    return;
                }

                // Query syntax: first project each response to its Message, then keep only
                // non-null messages with a nonzero SDError.
                var failedresults = from itr in sdResponses
                                    select itr.Message
                                        into message
                                        where message != null && message.SDError != 0
                                    select message;
                // The query is lazy, so each Count() call here and below re-enumerates
                // sdResponses.
                if (failedresults == null || failedresults.Count() <= 0)
                {
                    PelnetiaLogger.LogTrace("Restore: All is well");
                    return;
                }
                PelnetiaLogger.LogTrace(String.Format("failedresults: {0}", failedresults.Count()));
                smResponse.Result._errorCode = -1;
                smResponse.Result._message = String.Format(
                    "Restore failed. Details: {0}",
                    failedresults.Select(itr => itr.Message).
                        Where(message => string.IsNullOrEmpty(message) == false).
                        Aggregate((msg, nextmsg) => msg + "," + nextmsg));
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Looks only at the first snapshot of the first backup component. It returns false
        /// whenever any link on that path is null or empty, and true only when the storage
        /// footprint names a virtual resource with a non-empty ResourceName.
        /// </summary>
        public static bool IsVirtualDiskRestore(SmBackupInfo backupInfo)
        {
            if (backupInfo == null || backupInfo.PrimaryBackup == null || backupInfo.PrimaryBackup.BackupComponents == null ||
                backupInfo.PrimaryBackup.BackupComponents.Count() <= 0 || backupInfo.PrimaryBackup.BackupComponents[0].SmSnapshots == null
                ||
                backupInfo.PrimaryBackup.BackupComponents[0].SmSnapshots.Count() <= 0 ||
                backupInfo.PrimaryBackup.BackupComponents[0].SmSnapshots[0] == null)
            {
                return false;
            }

            if (backupInfo.PrimaryBackup.BackupComponents[0].SmSnapshots[0].SnapshotLocator == null ||
                backupInfo.PrimaryBackup.BackupComponents[0].SmSnapshots[0].SnapshotLocator.StorageFootprint == null)
            {
                return false;
            }
            if (backupInfo.PrimaryBackup.BackupComponents[0].SmSnapshots[0].SnapshotLocator.StorageFootprint.VirtualResource != null
                &&
                !string.IsNullOrEmpty(
                    backupInfo.PrimaryBackup.BackupComponents[0].SmSnapshots[0].SnapshotLocator.StorageFootprint.VirtualResource.
                        ResourceName))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Extension that gives the Path of each application file. It returns null, not an empty
        /// sequence, when there are no files, so callers must check for null.
        /// </summary>
        public static IEnumerable<string> GetFiles(this SmSnapshotInfo snapInfo)
        {
            if (snapInfo == null || snapInfo.AppFiles == null || snapInfo.AppFiles.Count() <= 0)
            {
                return null;
            }

            // Select is deferred, so the paths are read from AppFiles when the caller enumerates.
            return snapInfo.AppFiles.Select(file => file.Path);
        }

        /// <summary>
        /// Copies back only the scopes the restore context reports as partial restorables, and does
        /// nothing when there are none.
        /// </summary>
        public static SmRestoreResponse ProcessSubVirtualDiskRestore(SmRestoreRequest request)
        {
            SmRestoreResponse response = new SmRestoreResponse();
            try
            {
                PelnetiaLogger.LogBeginFunction();
                response.Result = new SMResult();
                response.Result._errorCode = 0;
                response.RestoreContext = request.RestoreContext;
                if (request == null || ! PlugInHelper.IsValid(request))
                {
                    PelnetiaLogger.LogError("Restore request is invalid. Please check the input");
                    response.Result._errorCode = -1;
                    return response;
                }

                IEnumerable<SmRestoreScope> restoreScopes = request.RestoreContext.GetPartialRestorables();

                if (restoreScopes == null || restoreScopes.Count() <= 0)
                {
                    PelnetiaLogger.LogTrace("No file level restore is needed");
                    // Success with code 0, since nothing needs copying.
                    return response;
                }

                // The local machine's disks are rescanned before the copy manager runs.
                DiskManager.Rescan(Environment.MachineName);

                CopyRestoreManager copyRestore = new CopyRestoreManager(restoreScopes);
                var res = copyRestore.CopyRestore();

                // A null result counts as a failure too. The copy manager's own message is passed
                // on when present, otherwise a fixed text is used.
                if (res == null || res._errorCode != 0)
                {
                    response.Result._errorCode = -1;
                    if (res != null && !string.IsNullOrEmpty(res._message))
                    {
                        response.Result._message = res._message;
                    }
                    else
                    {
                        response.Result._message = "Restore failed. Unknown error.";
                    }
                }
                return response;
            }
            catch (Exception ex)
            {
                response.Result._errorCode = -1;
                response.Result._message = String.Format(
                    "Restore Failed. Details: {0}",
                     ex.Message);
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

        }

        /// <summary>
        /// Copies every restore scope in the context, not only partial restorables, and otherwise
        /// mirrors ProcessSubVirtualDiskRestore, with alternate-path failure texts.
        /// </summary>
        public static SmRestoreResponse ProcessAlternateHostPathRestore(SmRestoreRequest request)
        {
            SmRestoreResponse response = new SmRestoreResponse();
            try
            {
                PelnetiaLogger.LogBeginFunction();
                response.Result = new SMResult();
                response.Result._errorCode = 0;
                response.RestoreContext = request.RestoreContext;

                if (request == null || ! PlugInHelper.IsValid(request))
                {
                    PelnetiaLogger.LogError("Restore request is invalid. Please check the input");
                    response.Result._errorCode = -1;
                    return response;
                }

                DiskManager.Rescan(Environment.MachineName);

                CopyRestoreManager copyRestore = new CopyRestoreManager(request.RestoreContext.RestoreScopes);
                var res = copyRestore.CopyRestore();

                if (res == null || res._errorCode != 0)
                {
                    response.Result._errorCode = -1;
                    if (res != null && !string.IsNullOrEmpty(res._message))
                    {
                        response.Result._message = res._message;
                    }
                    else
                    {
                        response.Result._message = "Restore to alternate path failed. Unknown error.";
                    }
                }
                return response;
            }
            catch (Exception ex)
            {
                response.Result._errorCode = -1;
                response.Result._message = String.Format(
                    "Restore to alternate path failed. Details: {0}",
                     ex.Message);
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

    }
}
