/*
 * Runs snapshot, clone, restore, label and mount operations against storage systems by building
 * PowerShell commands and running them over pooled connections. The commands are either Nc cmdlets
 * or raw API XML sent through Invoke-NcSystemApi. Most public methods follow one path: check the
 * request, resolve the storage system id through StorageSystemManager, borrow a connection from
 * PoolFactory, run the command through its PSInvoker, then turn output or exceptions into an
 * SDError code and message on the response. Remove and rename spread work over distinct volumes
 * with Parallel.ForEach. Mount and dismount spread it over storage system groups and then volumes,
 * handing the per-volume work to a mount strategy. SingleFileSnapshotRestore first recreates
 * missing parent directories through RestoreMissingDirectory, which calls this class's GetFileInfo
 * and CreateCloneDirectory.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Text;
using System.Threading.Tasks;
using DataONTAP.C.Types.Lun;

using DataONTAP.C.Types.Snapshot;

using SMCoreContracts;

using SnapDrive.Pelnetia.Common.Configuration;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Infrastructure.Utils;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Resources;


namespace SnapDrive.Pelnetia.Core.Storage
{
	/// <summary>
	/// Declares no fields, so each call works only on its request, its response and locals.
	/// Parallel loop bodies share the response and guard their writes to it with locks where the
	/// code takes them.
	/// </summary>
	public class SnapshotManagementServiceProvider : SDSnapshotManagement
	{
        /// <summary>
        /// ----------------------------------------------------------------------------
        /// Name                        : CreateSnapshot
        /// Description                 : This function 
        /// 1.	Validates the storage system and gets a connection from the pool
        /// 2.	Creates the snapshot in the array
        /// ----------------------------------------------------------------------------
        /// </summary>
        public CreateSnapshotResponse CreateSnapshot(CreateSnapshotRequest request)
        {
            // LogEndFunction and EndJobLogging sit in the finally below, so they run on the two
            // early validation returns as well as after the command.
            PelnetiaLogger.LogBeginFunction();
            var response = new CreateSnapshotResponse();
            // The response starts as success. Each failure path below overwrites SDError, and the
            // success path hands the cmdlet output to GenerateCreateSnapshotResult.
            response.Result.SDError = (int)SDAPIErrors.SDAPI_SUCCESS;
            try
            {
                #region Validate request and generate default snapshot name if not provided

                // A null or invalid request returns SDAPI_INVALID_INPUT before the thread-local
                // context is set or any connection is borrowed.
                if (request == null || !request.IsValid())
                {
                    response.Result.SDError = (int)SDAPIErrors.SDAPI_INVALID_INPUT;
                    response.Result.Message = SDResources.SNAPSHOT_ERRORTHECR_259;
                    PelnetiaLogger.LogCriticalError(response.Result.Message);
                    return response;
                }
                // Generate snapshot name only if it is not specified in the request
                if (string.IsNullOrEmpty(request.Snapshot))
                {
                    var curetime = DateTime.Now;

                    // Date and time components are joined by underscores without zero padding. For
                    // hour 9, minute 5, second 7 and millisecond 42, the time part ends in
                    // _9_5_7_42.
                    var dateCurrentStr = string.Format("{0}_{1}_{2}_{3}_{4}_{5}_{6}", curetime.Year,
                                                       curetime.Month, curetime.Day,
                                                       curetime.Hour, curetime.Minute, curetime.Second,
                                                       curetime.Millisecond);

                    // The name is SDSnap_, then a fresh Guid, then the time part, so two names
                    // made in the same millisecond still differ. It is written back into the
                    // request, so the event log entries, the catch block and
                    // GenerateCreateSnapshotResult all use the generated name instead of an empty
                    // one.
                    request.Snapshot = string.Format("SDSnap_{0}_{1}", System.Guid.NewGuid().ToString(), dateCurrentStr);

                    PelnetiaLogger.LogTrace(string.Format("Defaulting snapshot name [{0}]"
                                                                , request.Snapshot));
                }

                #endregion

                // push messages into Threadlocal storage .
                // it will be used later when ever the logger is invoked .
                ThreadLocalStorage.SetSmRequestBase(request);

                PelnetiaLogger.LogTrace("Looking up StoragesystemId");

                // Validate storage system as well.
                var storageSystemId = StorageSystemManager.GetStorageSystemId(request.StorageSystemId);
                // A null or invalid id means no credentials are configured for that storage
                // system. The call then returns SDAPI_INVALID_INPUT, with the requested id in the
                // message.
                if (null == storageSystemId || !storageSystemId.IsValid)
                {
                    response.Result.SDError = (int)SDAPIErrors.SDAPI_INVALID_INPUT;
                    response.Result.Message = String.Format(SDResources.CIFSSERV_ERRORTHECR_227, request.StorageSystemId);
                    PelnetiaLogger.LogCriticalError(response.Result.Message);
                    return response;
                }

                // Aggregate joins the volume names with commas for the trace. For example, vol1
                // and vol2 give vol1,vol2.
                PelnetiaLogger.LogTrace(string.Format("Volumes to be snaped: {0}", request.StorageVolumes.Aggregate((vol, volappend) => vol + "," + volappend)));
               
                PelnetiaLogger.LogTrace(string.Format("Storage system id: {0}", storageSystemId.Identity));

                PelnetiaLogger.LogTrace("Getting a connection from pool");

                // attempt to lookup storage system credentials
                using (var pool = PoolFactory.GetStorageConnectionPool(request).GetResource(storageSystemId))
                {
                    // The using block hands the pooled resource back when the command finishes or
                    // throws. Its Instance supplies both the controller object and the PowerShell
                    // invoker used below.
                    var userConnection = pool.Instance;

                    PelnetiaLogger.LogTrace("Creating connection parameters");

                    // New-NcSnapshotMulti takes the whole volume list in one call under one
                    // snapshot name. RemoveSnapshot and RenameSnapshot instead run one command per
                    // volume. NoCleanup is passed straight from the request.
                    var command = new Command("New-NcSnapshotMulti");

                    command.Parameters.Add("Controller", userConnection.StorageSystem);
                    command.Parameters.Add("Volumes", request.StorageVolumes.ToArray());
                    command.Parameters.Add("SnapName", request.Snapshot);
                    command.Parameters.Add("NoCleanup", request.NoCleanup);

                    PelnetiaLogger.LogEvent(EventLogEntryType.Information, (uint)SmMessages.CATEGORY, (uint)SmMessages.SNAPSHOT_CREATE_BEGIN, request.Snapshot);

                    PelnetiaLogger.LogTrace("invoking command");
                    // RunCommand returns the cmdlet output typed as SnapshotMultiResult.
                    // GenerateCreateSnapshotResult reads it together with the request to fill the
                    // response.
                    var result = userConnection.PSInvoker.RunCommand<SnapshotMultiResult>(command);
                    PelnetiaLogger.LogTrace("invoking command-done");

                    // parse output
                    response.GenerateCreateSnapshotResult(result, request);
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the pool, the cmdlet or result parsing all land here. The code
                // becomes SDAPI_SNAP_CREATE_FAILED, and the message is the text of a
                // PelnetiaException built from SNAPSHOT_ERRORSNAPS_260 and the caught exception.
                response.Result.SDError = (int)SDAPIErrors.SDAPI_SNAP_CREATE_FAILED;
                // Log Exception.
                PelnetiaLogger.LogError("Error: Snapshot operation failed", ex);
                var pelnetiaFault = new PelnetiaException(SDResources.SNAPSHOT_ERRORSNAPS_260, ex);

                response.Result.Message = pelnetiaFault.ToString();
                // Logs to windows eventlog too.
                PelnetiaLogger.LogEvent(EventLogEntryType.Error, (uint)SmMessages.CATEGORY, (uint)SmMessages.SNAPSHOT_CREATE_FAIL, request.StorageVolumes.Aggregate((vol, volAppend) => vol + "," + volAppend), request.Snapshot, response.Result.SDError.ToString(), response.Result.Message); 
            }
            finally
            {
                // Unlike GetFileInfo and CreateCloneDirectory, this operation ends the job logging
                // itself once it is finished.
                PelnetiaLogger.LogEndFunction();

                PelnetiaLogger.EndJobLogging();
            }

            return response;
        }

        /// <summary>
        /// ----------------------------------------------------------------------------
        /// Name                        : RemoveSnapshot
        /// Description                 : This function 
        /// 1.	Validates the storage system and gets a connection from the pool
        /// 2.	Removes the snapshot on each of the specified volumes
        /// ----------------------------------------------------------------------------
        /// </summary>
        public RemoveSnapshotResponse RemoveSnapshot(RemoveSnapshotRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            var response = new RemoveSnapshotResponse();

            // The result starts as success with an empty message. Per-volume failures in the
            // parallel loop overwrite it, so afterwards it holds the code and message of whichever
            // failing volume wrote last, or success if none failed.
            response.Result.SDError = (int)SMCoreContracts.SDAPIErrors.SDAPI_SUCCESS;
            response.Result.Message = string.Empty;

            try
            {
                #region Checking Input Parameters
                // An invalid request returns with SnapshotResults cleared to null, so the caller
                // gets no per-volume entries.
                if (request == null || !request.IsValid())
                {
                    response.Result.SDError = (int)SDAPIErrors.SDAPI_INVALID_INPUT;
                    response.Result.Message = SDResources.SNAPSHOT_INPUTERROR_261;
                    response.SnapshotResults = null;
                    PelnetiaLogger.LogCriticalError(response.Result.Message);
                    return response;
                }
                #endregion

                // The request becomes the thread-local logging context for the calling thread
                // only. The parallel bodies below do not set it again.
                ThreadLocalStorage.SetSmRequestBase(request);

                // Validate storage system as well.
                var storageSystemId = StorageSystemManager.GetStorageSystemId(request.StorageSystem);
                if (null == storageSystemId || !storageSystemId.IsValid)
                {
                    response.Result.SDError = (int)SDAPIErrors.SDAPI_INVALID_INPUT;
                    response.Result.Message = String.Format(SDResources.CIFSSERV_ERRORTHECR_227, request.StorageSystem);
                    response.SnapshotResults = null;
                    PelnetiaLogger.LogCriticalError(response.Result.Message);
                    return response;
                }

                // Process  removal of the snap on each volume in parallel.
                PelnetiaLogger.LogTrace("StorageSystemId: " + storageSystemId.Identity );
                // Distinct drops repeated volume names, so vol1, vol2, vol1 runs two bodies and
                // removes from vol1 once. Each body borrows its own pooled connection, so removals
                // on different volumes can run at the same time.
                Parallel.ForEach(request.StorageVolumes.Distinct(), volume=> 
                    {
                        PelnetiaLogger.LogTrace("Constructing remove snapshot parameters on volume:" + volume);

                        // attempt to lookup storage system credentials
                        PelnetiaLogger.LogTrace("Getting a connection from pool");
                        using (var pool = PoolFactory.GetStorageConnectionPool(request).GetResource(storageSystemId))
                        {
                            // A missing pool or instance is thrown outside the body's try. It
                            // escapes Parallel.ForEach inside an AggregateException and reaches
                            // the outer catch, which reports SNAPSHOT_ERRORREMOV_263 rather than a
                            // per-volume entry.
                            if (pool == null || pool.Instance == null)
                            {
                                var ex = new PelnetiaException(
                                    String.Format(SnapDrive.Resources.SDResources.CIFSSERV_ERRORFAILE_228,
                                                  request.StorageSystem), SDResources.CIFSSERV_RESOLUTION_229);
                                PelnetiaLogger.LogCriticalError(ex.ToString());
                                throw ex;
                            }

                            var userConnection = pool.Instance;
                            try
                            {
                                // create command
                                var command = new Command("Remove-NcSnapshot");
                                command.Parameters.Add("Volume", volume);
                                command.Parameters.Add("Snapshot", request.Snapshot);
                                // Confirm false makes the removal run without a confirmation
                                // prompt. Controller is added only when the connection carries
                                // one.
                                command.Parameters.Add("confirm", false);
                                if (userConnection.StorageSystem != null)
                                {
                                    command.Parameters.Add("Controller", userConnection.StorageSystem);
                                }
                                PelnetiaLogger.LogTrace(string.Format("Command starts: Remove-NcSnapshot -Volume {0} -Snapshot {1}",
                                                                 volume, request.Snapshot));
                                PelnetiaLogger.LogEvent(EventLogEntryType.Information, (uint)SmMessages.CATEGORY, (uint)SmMessages.SNAPSHOT_REMOVE_BEGIN, request.Snapshot);
                                // execute command (against Storage)
                                userConnection.PSInvoker.RunCommand(command);

                                PelnetiaLogger.LogTrace(string.Format("Command completes: Remove-NcSnapshot -Volume {0} -Snapshot {1}",
                                                                 volume, request.Snapshot));
                                // On success, the volume is recorded through the two-argument
                                // overload. The failure path below passes the shared
                                // response.Result as a third argument instead.
                                response.GenerateRemoveSnapshotResult(volume, request);
                            }
                            catch (Exception ex)
                            {
                                PelnetiaLogger.LogCriticalError(string.Format("Failed to remove the snapshot {0} on volume {1}.",
                                    request.Snapshot, volume), ex);

                                var pelnetiaFault = new PelnetiaException(
                                    string.Format(SDResources.SNAPSHOT_ERRORREMOV_262, request.Snapshot, volume), ex);

                                // A failing volume sets the shared code to SnapshotRemoveFailed
                                // and the message to its fault text, then records the volume with
                                // that result. The exception does not leave the body, so the other
                                // volumes keep running.
                                response.Result.SDError = (int)SDAPIErrors.SnapshotRemoveFailed;
                                response.Result.Message = pelnetiaFault.ToString();

                                response.GenerateRemoveSnapshotResult(volume, request, response.Result);

                            }
                        }
                    }
                );
            }
            catch (Exception ex)
            {
                // This catches exceptions thrown on the calling thread and the AggregateException
                // from the loop. The whole call is then marked SnapshotRemoveFailed with a generic
                // message.
                PelnetiaLogger.LogCriticalError("Failed to remove the snapshot.", ex);

                var pelnetiaFault = new PelnetiaException(SDResources.SNAPSHOT_ERRORREMOV_263, ex);

                response.Result.SDError = (int)SDAPIErrors.SnapshotRemoveFailed;
                response.Result.Message = pelnetiaFault.ToString();

            }
            finally
            {
                PelnetiaLogger.LogEndFunction();

                PelnetiaLogger.EndJobLogging();

            }
            return response;
        }

        /// <summary>
        /// ----------------------------------------------------------------------------
        /// Name                        : RenameSnapshot
        /// Description                 : This function 
        /// 1.	Validates the storage system and gets a connection from the pool
        /// 2.	Renames the snapshot in the list on the volumes specified on the array
        /// ----------------------------------------------------------------------------
        /// </summary>
        public RenameSnapshotResponse RenameSnapshot(RenameSnapshotRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            // This constructor takes the starting code and message directly: success with an empty
            // message.
            var response = new RenameSnapshotResponse((SDAPIErrors.SDAPI_SUCCESS), string.Empty);

            try
            {
                #region Checking Input Parameters

                if (request == null || !request.IsValid())
                {
                    response.Result.SDError = (int)SDAPIErrors.SDAPI_INVALID_INPUT;
                    response.Result.Message = SDResources.SNAPSHOT_RENAMESNAP_264;
                    response.SnapshotResults = null;
                    PelnetiaLogger.LogCriticalError(response.Result.Message);
                    return response;
                }
                #endregion

                ThreadLocalStorage.SetSmRequestBase(request);

                PelnetiaLogger.LogTrace("RenameSnapshot Request: " + request.ToString());


                // Validate storage system as well.
                var storageSystemId = StorageSystemManager.GetStorageSystemId(request.StorageSystem);
                if (null == storageSystemId || !storageSystemId.IsValid)
                {
                    response.Result.SDError = (int)SDAPIErrors.SDAPI_INVALID_INPUT;
                    response.Result.Message = string.Format(SDResources.SNAPSHOT_RENAMESNAP_265, request.StorageSystem);
                    response.SnapshotResults = null;
                    PelnetiaLogger.LogCriticalError(response.Result.Message);
                    return response;
                }

                // Process  Rename of the specified snap on each volume.
                Parallel.ForEach(request.StorageVolumes.Distinct(), volume =>
                {
                    // attempt to lookup storage system credentials
                    using (var pool = PoolFactory.GetStorageConnectionPool(request).GetResource(storageSystemId))
                    {
                        if (pool == null || pool.Instance == null)
                        {
                            var ex = new PelnetiaException(
                                String.Format(SnapDrive.Resources.SDResources.CIFSSERV_ERRORFAILE_228,
                                              request.StorageSystem), SDResources.CIFSSERV_RESOLUTION_229);
                            PelnetiaLogger.LogCriticalError(ex.ToString());
                            throw ex;
                        }

                        var userConnection = pool.Instance;
                        try
                        {
                            var command = new Command("Rename-NcSnapshot");
                            command.Parameters.Add("Volume", volume);
                            command.Parameters.Add("Snapshot", request.Snapshot);
                            command.Parameters.Add("NewName", request.NewName);
                            // Snapshot is the current name and NewName the target name. Confirm
                            // false lets the rename run without a prompt, and Controller is added
                            // only when the connection has one.
                            command.Parameters.Add("confirm", false);
                            if (userConnection.StorageSystem != null)
                            {
                                command.Parameters.Add("Controller", userConnection.StorageSystem);
                            }
                            PelnetiaLogger.LogTrace(string.Format("RenameSnapshot: BEGIN: Volume {0} Snapshot {1} NewName {2}",
                                        volume, request.Snapshot, request.NewName));

                            PelnetiaLogger.LogEvent(EventLogEntryType.Information, (uint)SmMessages.CATEGORY, (uint)SmMessages.SNAPSHOT_RENAME_BEGIN, request.Snapshot, request.NewName);
                            // execute command
                            var result = userConnection.PSInvoker.RunCommand<SnapshotInfo>(command);

                            PelnetiaLogger.LogTrace(string.Format("RenameSnapshot: END: Rename-NcSnapshot -Volume {0} -Snapshot {1} -NewName {2}",
                                                     volume, request.Snapshot, request.NewName));

                            // A null output becomes an exception that the catch below handles, so
                            // that volume is reported with RenameSnapshotFailed while the other
                            // volumes continue.
                            if (result == null)
                            {
                                throw new PelnetiaException(String.Format(SDResources.SNAPSHOT_UNXPECTEDO_266, result != null ? result.Count().ToString() : SDResources.CIFSSERV_NULL_234));
                            }

                            // When exactly one SnapshotInfo comes back,
                            // GenerateRenameSnapshotResult parses it. Zero or several items go to
                            // the else branch, which reports success for the volume without
                            // reading the output.
                            if (result.Count() == 1)
                            {
                                response.GenerateRenameSnapshotResult(volume, result, request);
                            }
                            else
                            {
                                // The locally built entry has code 0, an empty message, NewName as
                                // the snapshot, the connection's Vserver as the storage system,
                                // and this volume. SnapshotResults is created lazily and appended
                                // inside the response lock, because several bodies can reach this
                                // point at once.
                                var tempresult = new RenameSnapshotResult(volume, request.Snapshot, request.StorageSystem);
                                tempresult.SDError = 0;
                                tempresult.Message = string.Empty;
                                tempresult.Snapshot = request.NewName;
                                PelnetiaLogger.LogTrace(string.Format("RenameSnapshot: result.Snapshot = '{0}'", tempresult.Snapshot));
                                tempresult.StorageSystem = userConnection.StorageSystem.Vserver;
                                PelnetiaLogger.LogTrace(string.Format("RenameSnapshot: result.StorageSystem = '{0}'", tempresult.StorageSystem));
                                tempresult.StorageVolume = volume;
                                PelnetiaLogger.LogTrace(string.Format("RenameSnapshot: result.StorageVolume = '{0}'", tempresult.StorageVolume));

                                PelnetiaLogger.LogTrace(string.Format("RenameSnapshot: Rename Snapshot {0} on {1} is successful.",
                                                                 request.Snapshot, volume));
                                lock (response)
                                {
                                    if (response.SnapshotResults == null)
                                        response.SnapshotResults = new List<RenameSnapshotResult>();
                                    response.SnapshotResults.Add(tempresult);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            PelnetiaLogger.LogCriticalError(
                                String.Format("Failed to rename the snapshot on volume {0}. Request : {1}.",
                                              volume, request.ToString()), ex);

                            // The exception may have been wrapped 3 layers deep.  Unpack the the depth of the
                            // message to extract the actual error reported by powershell client and communicated
                            // back across the protocol stack.
                            var fmtmsg = string.Empty;
                            // Unwraps at most two levels. A fault wrapping A, which in turn wraps
                            // B, gives B's message. With only A, A's message is used. With no
                            // inner exception the text stays empty.
                            if (ex.InnerException != null
                                 && ex.InnerException.InnerException != null)
                                fmtmsg = ex.InnerException.InnerException.Message;
                            else if (ex.InnerException != null)
                                fmtmsg = ex.InnerException.Message;

                            // The per-volume fault is built from that unwrapped text alone, so the
                            // response message shows the innermost error rather than the wrapper
                            // chain.
                            var pelnetiaFault = new PelnetiaException(fmtmsg);

                            response.Result.SDError = (int)SDAPIErrors.RenameSnapshotFailed;
                            response.Result.Message = pelnetiaFault.ToString();

                            // Null output and the shared failing Result are passed, so this volume
                            // is recorded with RenameSnapshotFailed.
                            response.GenerateRenameSnapshotResult(volume, null, request, response.Result);

                        }
                        finally
                        {
                            // The other volumes' bodies add their results under this lock while
                            // this one lists them.
                            lock (response)
                            {
                                PelnetiaLogger.LogTrace("Response: " + response.ToString());
                            }
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                // Validation failures from inside the loop arrive here wrapped in an
                // AggregateException. The overall code becomes RenameSnapshotFailed with a generic
                // message.
                PelnetiaLogger.LogCriticalError("Failed to rename the snapshot.", ex);

                var pelnetiaFault = new PelnetiaException(SDResources.SNAPSHOT_ERRORRENAM_268, ex);

                response.Result.SDError = (int)SDAPIErrors.RenameSnapshotFailed;
                response.Result.Message = pelnetiaFault.ToString();

            }
            finally
            {
                // The response is traced in the finally, so early validation returns are logged
                // along with completed runs.
                PelnetiaLogger.LogTrace("RenameSnapshot Response: " + response.ToString());
                PelnetiaLogger.LogEndFunction();

                PelnetiaLogger.EndJobLogging();
            }
            return response;
        }
        /// <summary>
        /// ----------------------------------------------------------------------------
        /// Name                        : RestoreSnapshot
        /// Description                 : This function 
        /// 1.	Validates the storage system and gets a connection from the pool
        /// 2.	Restores the snapshot to terget on the array
        /// ----------------------------------------------------------------------------
        /// </summary>
        public RestoreSnapshotResponse RestoreSnapshot(RestoreSnapshotRequest request)
        {
            // Unlike the other write operations, this method neither sets the thread-local request
            // nor calls EndJobLogging.
            PelnetiaLogger.LogBeginFunction();           
            var response = new RestoreSnapshotResponse();
            response.Result.SDError = (int)SDAPIErrors.SDAPI_SUCCESS;
            response.Result.Message = string.Empty;
            try
            {
                #region Checking Input Parameters

                // An invalid request returns with SnapshotResults null. The finally still runs
                // GenerateRestoreSnapshotResult afterwards.
                if (request == null || !request.IsValid())
                {
                    response.Result.SDError = (int)SDAPIErrors.SDAPI_INVALID_INPUT;
                    response.Result.Message = SDResources.SNAPSHOT_INPUTERROR_261;
                    response.SnapshotResults = null;
                    PelnetiaLogger.LogCriticalError(response.Result.Message);
                    return response;
                }
                #endregion

                PelnetiaLogger.LogTrace("Request: " + request.ToString());

                // Validate storage system as well.
                var storageSystemId = StorageSystemManager.GetStorageSystemId(request.StorageSystem);
                if (null == storageSystemId || !storageSystemId.IsValid)
                {
                    response.Result.SDError = (int)SDAPIErrors.SDAPI_INVALID_INPUT;
                    response.Result.Message = String.Format(SDResources.CIFSSERV_ERRORTHECR_227, request.StorageSystem);
                    response.SnapshotResults = null;
                    PelnetiaLogger.LogCriticalError(response.Result.Message);
                    return response;
                }

                PelnetiaLogger.LogTrace("StorageSystemId: " + storageSystemId.Identity);

                // attempt to lookup storage system credentials
                PelnetiaLogger.LogTrace("Getting a connection from pool");
                // One connection serves the single restore. A null pool or instance throws, and
                // the catch below reports that like a failed restore.
                using (var pool = PoolFactory.GetStorageConnectionPool(request).GetResource(storageSystemId))
                {
                    if (pool == null || pool.Instance == null)
                    {
                        var ex = new PelnetiaException(
                            String.Format(SnapDrive.Resources.SDResources.CIFSSERV_ERRORFAILE_228,
                                          request.StorageSystem), SDResources.CIFSSERV_RESOLUTION_229);
                        PelnetiaLogger.LogCriticalError(ex.ToString());
                        throw ex;
                    }

                    var userConnection = pool.Instance;

                    Command command;
                    var commandInfo = string.Empty;

                    // FileLevelRestore picks the cmdlet. Restore-NcSnapshotFile takes the Path.
                    // Restore-NcSnapshotVolume takes the StorageVolume plus Confirm false, so only
                    // the volume restore carries that flag.
                    if (request.FileLevelRestore)
                    {
                        PelnetiaLogger.LogTrace("Constructing restore snapshot parameters on path:" + request.Path);

                        // create command for restoring a single file
                        command = new Command("Restore-NcSnapshotFile");
                        command.Parameters.Add("Path", request.Path);
                        commandInfo = "Restore-NcSnapshotFile";
                    }
                    else
                    {
                        PelnetiaLogger.LogTrace("Constructing restore snapshot parameters on volume:" + request.StorageVolume);

                        // create command for restoring a volume
                        command = new Command("Restore-NcSnapshotVolume");
                        command.Parameters.Add("Volume", request.StorageVolume);
                        command.Parameters.Add("Confirm", false);
                        commandInfo = "Restore-NcSnapshotVolume";
                    }

                    // Added after the branch because both cmdlets take the snapshot under the same
                    // SnapName parameter. Controller is then added only when the connection has
                    // one.
                    command.Parameters.Add("SnapName", request.Snapshot);
                    if (userConnection.StorageSystem != null)
                    {
                        command.Parameters.Add("Controller", userConnection.StorageSystem);
                    }       

                    // commandInfo is the cmdlet name followed by the request text. It is used only
                    // in the start and completion traces.
                    commandInfo += request.ToString();
                    PelnetiaLogger.LogTrace("Command starts: " + commandInfo);
                    // execute command
                    userConnection.PSInvoker.RunCommand(command);
                    PelnetiaLogger.LogTrace("Command completes: " + commandInfo);
                }
            }
            catch (Exception ex)
            {
                // The failure names the Path for a file restore or the StorageVolume for a volume
                // restore, matching the branch taken above.
                PelnetiaLogger.LogCriticalError(string.Format("Failed to restore the snapshot on {0}.",
                                                         request.FileLevelRestore ? request.Path : request.StorageVolume)
                    , ex);

                var pelnetiaFault = new PelnetiaException(string.Format(SDResources.SNAPSHOT_ERRORRESTO_269, request.FileLevelRestore
                                                                         ? request.Path
                                                                         : request.StorageVolume),
                                                ex);

                response.Result.SDError = (int)SDAPIErrors.SessionExec_PostConnect_ScriptFailed;
                response.Result.Message = pelnetiaFault.ToString();
            }
            finally
            {
                // A finally runs on every exit from its try, including the early validation
                // returns. So the restore result is generated from the request after failures as
                // well as successes.
                response.GenerateRestoreSnapshotResult(request);
                PelnetiaLogger.LogTrace("Response: " + response.ToString());

                PelnetiaLogger.LogEndFunction();
            }
            return response;

        }
        /// <summary>
        /// ----------------------------------------------------------------------------
        /// Name                        : CreateClone
        /// Description                 : This function 
        /// 1.	Validates the storage system and gets a connection from the pool
        /// 2.	Creates the clone on the array
        /// ----------------------------------------------------------------------------
        /// </summary>

        public CreateCloneResponse CreateClone(CreateCloneRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            
            var response = new CreateCloneResponse();
            response.Result.SDError = (int)SDAPIErrors.SDAPI_SUCCESS;
            response.Result.Message = string.Empty;

            try
            {
                #region Checking Input Parameters

                // Validation failure returns with CloneResult null. The finally still calls
                // GenerateCreateCloneResult afterwards.
                if (request == null || !request.IsValid())
                {
                    response.Result.SDError = (int)SDAPIErrors.SDAPI_INVALID_INPUT;
                    response.Result.Message = SDResources.SNAPSHOT_INPUTERROR_261;
                    response.CloneResult = null;
                    PelnetiaLogger.LogCriticalError(string.Format("Clone File {0}", response.Result.Message));
                    return response;
                }    
                #endregion

                // Validate storage system as well.
                var storageSystemId = StorageSystemManager.GetStorageSystemId(request.StorageSystem);
                if (null == storageSystemId || !storageSystemId.IsValid)
                {
                    response.Result.SDError = (int)SDAPIErrors.SDAPI_INVALID_INPUT;
                    response.Result.Message = string.Format(SDResources.CIFSSERV_ERRORTHECR_227, request.StorageSystem);
                    response.CloneResult = null;
                    PelnetiaLogger.LogCriticalError(response.Result.Message);
                    return response;
                }

                PelnetiaLogger.LogTrace("StorageSystemId: " + storageSystemId.Identity );

                // attempt to lookup storage system credentials
                PelnetiaLogger.LogTrace("Getting a connection from pool");
                using (var pool = PoolFactory.GetStorageConnectionPool(request).GetResource(storageSystemId))
                {
                    if (pool == null || pool.Instance == null)
                    {
                        var ex = new PelnetiaException(
                            String.Format(SnapDrive.Resources.SDResources.CIFSSERV_ERRORFAILE_228,
                                          request.StorageSystem), SDResources.CIFSSERV_RESOLUTION_229);
                        PelnetiaLogger.LogCriticalError(ex.ToString());
                        throw ex;
                    }

                    var userConnection = pool.Instance;

                    PelnetiaLogger.LogTrace("Constructing create clone parameters on volume:" + request.StorageVolume);

                    // create command for cloning a volume
                    // This is of the following format:
                    //<clone-create>
                    //  <volume>flex1</volume>  -- volume where these files exist
                    //  <source-path>/f1/Application Files/f1host_0_fc_disk_930.jar</source-path> -- can be absolute path. The path should exist in the snapshot and it does not contain /vol/<volume-name>/.snapshot/<snap-name>
                    //  <destination-path>/f1/ff2/ff222/Application Files/f1host_0_fc_disk_930.jar</destination-path> -- can be absolute path. path where the source should be cloned. If destination path exists and needs to be overwritten then destination-exists element should be passed.
                    //  <destination-exists>true/false</destination-exists> -- can be optional if it does not exist but should be passed if it needs to be overwriitten.
                    //  <ignore-locks>true/false</ignore-locks> -- can be optional
                    //  <block-ranges> -- optional
                    //    <block-range>
                    //      <source-block-number>10</source-block-number>
                    //      <destination-block-number>20</destination-block-number>
                    //      <block-count>20></block-count>
                    //    </block-range>
                    //  </block-ranges>
                    //</clone-create>
                    var commandString = new StringBuilder();
                    // The request XML is assembled by hand. Volume and path strings pass through
                    // Serializer.XmlEscape before being placed between tags, while the block
                    // numbers further down are appended as they are.
                    commandString.Append("<clone-create>");
                    commandString.Append("<volume>");
                    commandString.Append(Serializer.XmlEscape(request.StorageVolume));
                    commandString.Append("</volume>");
                    commandString.Append("<source-path>");
                    commandString.Append(Serializer.XmlEscape(request.SourcePath));
                    commandString.Append("</source-path>");
                    commandString.Append("<destination-path>");
                    commandString.Append(Serializer.XmlEscape(request.DestinationPath));
                    commandString.Append("</destination-path>");
                    // DestinationExists is a nullable flag. The element is written only when it
                    // has a value and that value is true, so null and false both leave it out.
                    if (request.DestinationExists != null && (bool)request.DestinationExists)
                    {
                        commandString.Append("<destination-exists>true</destination-exists>");
                    }
                    // Ignore-locks comes from configuration, not from the request. While that
                    // setting is on, every clone request carries ignore-locks true.
                    var isIgnoreLocksRequested = ConfigManager.GetIgnoreLocksFlag();
                    if (isIgnoreLocksRequested)
                    {
                        commandString.Append("<ignore-locks>true</ignore-locks>");
                    }
                    // Block ranges are written only for a non-empty list, one block-range element
                    // per entry in list order. A null or empty list produces no block-ranges
                    // element at all.
                    if (request.BlockRanges != null && request.BlockRanges.Count > 0)
                    {
                        commandString.Append("<block-ranges>");
                        foreach (var block in request.BlockRanges)
                        {
                            commandString.Append("<block-range>");
                            commandString.Append("<source-block-number>");
                            commandString.Append(block.source_block_number);
                            commandString.Append("</source-block-number>");
                            commandString.Append("<destination-block-number>");
                            commandString.Append(block.destination_block_number);
                            commandString.Append("</destination-block-number>");
                            commandString.Append("<block-count>");
                            commandString.Append(block.block_count);
                            commandString.Append("</block-count>");
                            commandString.Append("</block-range>");
                        }
                        commandString.Append("</block-ranges>");
                    }
                    // bypass-license-check true is appended unconditionally as the last child
                    // element. With no optional settings, the document holds just volume,
                    // source-path, destination-path and bypass-license-check.
                    commandString.Append("<bypass-license-check>true</bypass-license-check>");
                    commandString.Append("</clone-create>");

                    PelnetiaLogger.LogTrace(commandString.ToString());
                    PelnetiaLogger.LogEvent(EventLogEntryType.Information, (uint)SmMessages.CATEGORY, (uint)SmMessages.CLONE_CREATE_BEGIN, request.Snapshot, request.StorageVolume);
                    // Invoke-NcSystemApi sends the XML as RequestXML to the pooled connection's
                    // controller. Its output is not read, so success here means only that no
                    // exception was raised.
                    var command = new Command("Invoke-NcSystemApi");
                    command.Parameters.Add("Controller", userConnection.StorageSystem);
                    command.Parameters.Add("RequestXML", commandString.ToString());

                    // execute command
                    userConnection.PSInvoker.RunCommand(command);
                }
            }
            catch (Exception ex)
            {
                // Both the log entry and the fault use the inner exception when there is one, so
                // the immediate cause is reported instead of the outer exception.
                PelnetiaLogger.LogCriticalError(string.Format("Failed to clone the file {0}.", request.SourcePath), ex.InnerException == null ? ex : ex.InnerException);

                var pelnetiaFault = new PelnetiaException(string.Format(SDResources.SNAPSHOT_ERRORCLONE_270, request.SourcePath), ex.InnerException == null ? ex : ex.InnerException);

                response.Result.SDError = (int)SDAPIErrors.CloneStartFailed;
                response.Result.Message = pelnetiaFault.ToString();
            }
            finally
            {
                // GenerateCreateCloneResult runs in the finally, after validation returns and
                // failures as well as after success.
                response.GenerateCreateCloneResult(request);
                PelnetiaLogger.LogEndFunction();                
            }
            return response;
        }


		/// <summary>
		/// ----------------------------------------------------------------------------
		/// Name                        : CreateCloneDirectory
		/// Description                 : This function 
		/// 1.	Validates the storage system and gets a connection from the pool
		/// 2.	Create the clone directory on the array
		/// ----------------------------------------------------------------------------
		/// </summary>
		public CreateCloneDirectoryResponse CreateCloneDirectory(CreateCloneDirectoryRequest request)
		{
			PelnetiaLogger.LogBeginFunction();

            // RestoreMissingDirectory also calls this once per missing directory during a
            // SingleFileSnapshotRestore. It does not call EndJobLogging, which leaves that to the
            // outer operation's finally.
            var response = new CreateCloneDirectoryResponse();
            response.Result.SDError = (int)SDAPIErrors.SDAPI_SUCCESS;
            response.Result.Message = string.Empty;
			
            try
			{
			#region Checking Input Parameters

                if (request == null || !request.IsValid())
                {
                    response.Result.SDError = (int)SDAPIErrors.SDAPI_INVALID_INPUT;
                    response.Result.Message = SDResources.SNAPSHOT_INPUTERROR_261;
                    response.CloneResult = null;
                    PelnetiaLogger.LogCriticalError(string.Format("Clone Directory {0}", response.Result.Message));
                    return response;
                }
			#endregion

                PelnetiaLogger.LogTrace("Request: " + request.ToString());

                // Validate storage system as well.
                var storageSystemId = StorageSystemManager.GetStorageSystemId(request.StorageSystem);
                if (null == storageSystemId || !storageSystemId.IsValid)
                {
                    response.Result.SDError = (int)SDAPIErrors.SDAPI_INVALID_INPUT;
                    response.Result.Message = string.Format(SDResources.CIFSSERV_ERRORTHECR_227, request.StorageSystem);
                    response.CloneResult = null;
                    PelnetiaLogger.LogCriticalError(response.Result.Message);
                    return response;
                }

                PelnetiaLogger.LogTrace("StorageSystemId: " + storageSystemId.Identity);

                // attempt to lookup storage system credentials
                PelnetiaLogger.LogTrace("Getting a connection from pool");
                using (var pool = PoolFactory.GetStorageConnectionPool(request).GetResource(storageSystemId))
                {
                    if (pool == null || pool.Instance == null)
                    {
                        var ex = new PelnetiaException(
                            String.Format(SnapDrive.Resources.SDResources.CIFSSERV_ERRORFAILE_228,
                                          request.StorageSystem), SDResources.CIFSSERV_RESOLUTION_229);
                        PelnetiaLogger.LogCriticalError(ex.ToString());
                        throw ex;
                    }

                    var userConnection = pool.Instance;

                    PelnetiaLogger.LogTrace("Constructing create clone directory parameters on volume:" + request.StorageVolume);

                    var commandString = new StringBuilder();
                    // Builds a cifs-shadowcopy-restore-dir request from the escaped volume, source
                    // directory and destination directory. with-content is always written, as true
                    // or false from request.WithContent.
                    commandString.Append("<cifs-shadowcopy-restore-dir>");
                    commandString.Append("<volume>");
                    commandString.Append(Serializer.XmlEscape(request.StorageVolume));
                    commandString.Append("</volume>");
                    commandString.Append("<src-dir>");
                    commandString.Append(Serializer.XmlEscape(request.SourceDirectory));
                    commandString.Append("</src-dir>");
                    commandString.Append("<dst-dir>");
                    commandString.Append(Serializer.XmlEscape(request.DestinationDirectory));
                    commandString.Append("</dst-dir>");
                    if (request.WithContent)
                    {
                        commandString.Append("<with-content>true</with-content>");
                    }
                    else
                    {
                        commandString.Append("<with-content>false</with-content>");
                    }
                    commandString.Append("</cifs-shadowcopy-restore-dir>");

                    PelnetiaLogger.LogTrace(commandString.ToString());

                    // create command for creating clone
                    var command = new Command("Invoke-NcSystemApi");
                    // Sent through Invoke-NcSystemApi as in CreateClone, using the pooled
                    // connection's controller. Only an exception counts as failure.
                    command.Parameters.Add("Controller", userConnection.StorageSystem);
                    command.Parameters.Add("RequestXML", commandString.ToString());

                    PelnetiaLogger.LogEvent(EventLogEntryType.Information, (uint)SmMessages.CATEGORY, (uint)SmMessages.CLONE_CREATEDIR_BEGIN, request.SourceDirectory, request.StorageVolume);

                    PelnetiaLogger.LogTrace("Command starts: Invoke-NcSystemApi" + request.ToString());
                    // execute command
                    userConnection.PSInvoker.RunCommand(command);
                    PelnetiaLogger.LogTrace("Command completes: Invoke-NcSystemApi" + request.ToString());
                }
			}
			catch (Exception ex)
			{
				// The log gets the full exception, but the fault is built from the inner exception
				// when one exists. The code is CloneStartFailed.
				PelnetiaLogger.LogCriticalError(string.Format("Failed to clone the directory {0}.", request.SourceDirectory), ex);

				var pelnetiaFault = new PelnetiaException(string.Format(SDResources.SNAPSHOT_ERRORCLONE_271, request.SourceDirectory), ex.InnerException == null ? ex : ex.InnerException);

                response.Result.SDError = (int)SDAPIErrors.CloneStartFailed;
                response.Result.Message = pelnetiaFault.ToString();
            }
            finally
            {
                // The result is generated here on every path. RestoreMissingDirectory then reads
                // this response's Result.SDError to decide whether to go on.
                response.GenerateCreateCloneDirectoryResult(request);
                PelnetiaLogger.LogTrace("Response: " + response.ToString());
                
                PelnetiaLogger.LogEndFunction();
            }
            return response;
		}

        
		/// <summary>
        /// ----------------------------------------------------------------------------
        /// Name                        : GetSnapshot
        /// Description                 : This function 
        /// 1.	Obtains a connection to the storage system
        /// 2.	Retrieves the snapshots from the storage system and returns it .
        /// ----------------------------------------------------------------------------
        /// </summary>
        public GetSnapshotResponse GetSnapshot(GetSnapshotRequest request)
        {
            // The outer try/finally makes LogEndFunction run on every return, including the
            // validation returns from the inner try. This read-only query does not call
            // EndJobLogging.
            try
            {
                PelnetiaLogger.LogBeginFunction();
                var response = new GetSnapshotResponse();
                response.Result.SDError = (int)SDAPIErrors.SDAPI_SUCCESS;

                try
                {
                    #region Checking Input Parameters

                    if (request == null || !request.IsValid())
                    {
                        response.Result.SDError = (int) SDAPIErrors.SDAPI_INVALID_INPUT;
                        response.Result.Message = SDResources.SNAPSHOT_ERRORTHESN_272;
                        PelnetiaLogger.LogCriticalError(response.Result.Message);
                        return response;
                    }

                    #endregion

                    PelnetiaLogger.LogTrace("Looking up StoragesystemId");

                    // Validate storage system as well.
                    var storageSystemId = StorageSystemManager.GetStorageSystemId(request.StorageSystemId);
                    if (null == storageSystemId || !storageSystemId.IsValid)
                    {
                        response.Result.SDError = (int)SDAPIErrors.SDAPI_INVALID_INPUT;
                        response.Result.Message = String.Format(SDResources.CIFSSERV_ERRORTHECR_227, request.StorageSystemId);
                        PelnetiaLogger.LogCriticalError(response.Result.Message);
                        return response;
                    }

                    // Volumes are only traced here. They reach the cmdlet only in the branch below
                    // that runs when no version UUIDs are given.
                    if (request.StorageVolumes != null && request.StorageVolumes.Count() > 0)
                    {    
                        PelnetiaLogger.LogTrace(string.Format("Snapshots will be enumerated for volumes : {0}", request.StorageVolumes.Aggregate((vol, volappend) => vol + "," + volappend)));
                    }
                    else
                    {
                        PelnetiaLogger.LogTrace("No volumes have been specified. Snapshot from all the volumes will be enumerated.");    
                    }
                    
                    PelnetiaLogger.LogTrace(string.Format("Connecting to Storage system id: {0}", storageSystemId.Identity ));

                    // attempt to lookup storage system credentials
                    var pool = PoolFactory.GetStorageConnectionPool(request).GetResource(storageSystemId);
                    // The resource is not in a using block. The finally below disposes it and
                    // skips Dispose when GetResource returned null, so the connection goes back
                    // whether Get-NcSnapshot succeeds or throws.
                    try
                    {
                        var userConnection = pool.Instance;

                        PelnetiaLogger.LogTrace("Creating connection parameters");

                        var command = new Command("Get-NcSnapshot");

                        command.Parameters.Add("Controller", userConnection.StorageSystem);

                        // When version UUIDs are given, the call switches to a Query object and
                        // StorageVolumes is not passed at all. Otherwise it filters with the
                        // Volume and SnapName parameters.
                        var isSnapVersionsProvided = (request.SnapshotVersionUuids != null && request.SnapshotVersionUuids.Count() > 0);
                        if (isSnapVersionsProvided)
                        {
                            // Since multiple snapshots can have same names on a volume take the UUID
                            // of snapshots as search pattern
                            var snapshotToFind = new SnapshotInfo();
                            
                            // Names and UUIDs each become a pattern joined by ' | '. For example,
                            // names s1 and s2 with UUID u1 give Name 's1 | s2' and
                            // SnapshotVersionUuid 'u1'. With no names, Name becomes '*', so only
                            // the UUIDs narrow the query.
                            var snapshotSearchPattern = MakeSnapshotSearchExpression(request.SnapShotNames);

                            snapshotToFind.Name = (string.IsNullOrEmpty(snapshotSearchPattern)) ? "*" : snapshotSearchPattern;

                            var snapVersionSearchPattern = MakeSnapshotSearchExpression(request.SnapshotVersionUuids);

                            snapshotToFind.SnapshotVersionUuid = snapVersionSearchPattern;

                            command.Parameters.Add("Query", snapshotToFind);

                            PelnetiaLogger.LogTrace(string.Format("Query by {0} and {1}", snapshotToFind.Name, snapshotToFind.SnapshotVersionUuid));
                        }
                        else
                        {
                            // Volume is passed only for a non-empty list, and SnapName only for a
                            // non-empty pattern. A request with neither sends Get-NcSnapshot just
                            // the Controller parameter.
                            if (request.StorageVolumes != null && request.StorageVolumes.Count > 0)
                            {
                                command.Parameters.Add("Volume", request.StorageVolumes.ToArray());
                            }

                            string snapNamesQuery = MakeSnapshotSearchExpression(request.SnapShotNames);

                            if (!string.IsNullOrEmpty(snapNamesQuery))
                            {
                                command.Parameters.Add("SnapName", snapNamesQuery);
                                PelnetiaLogger.LogTrace(string.Format("SnapName: {0}", snapNamesQuery));
                            }
                        }

                        PelnetiaLogger.LogTrace("invoking command");
                        // execute command
                        var result = userConnection.PSInvoker.RunCommand<SnapshotInfo>(command);
                        PelnetiaLogger.LogTrace("invoking command-done");

                        // parse output
                        response.GenerateGetSnapshotResult(result, request);
                    }
                    finally
                    {
                        // return the connection to the pool
                        if (pool != null)
                        {
                            pool.Dispose();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Failures from the pool, the command or parsing all give
                    // SnapshotRetrieveFailed, with the message built from SNAPSHOT_ERRORSNAPS_273
                    // and the caught exception.
                    response.Result.SDError = (int)SDAPIErrors.SnapshotRetrieveFailed;

                    // GetSnapshot is a read only operation, so errors encountered
                    // here are not logged as critical.
                    PelnetiaLogger.LogError("Error: Snapshot enumeration failed", ex);
                    var pelnetiaFault = new PelnetiaException(SDResources.SNAPSHOT_ERRORSNAPS_273, ex);
                    response.Result.Message = pelnetiaFault.ToString();
                }
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
        /// <summary>
		/// ----------------------------------------------------------------------------
		/// Name			: SingleFileSnapshotRestore
		/// Description		: This function 
		/// 1. Checks for valid input parameters
		/// 2. Connects to the storage system
		/// 3. Issues the API for SF-SR
		/// ----------------------------------------------------------------------------
		/// </summary>
		public SingleFileSnapshotRestoreResponse SingleFileSnapshotRestore(SingleFileSnapshotRestoreRequest request)
		{
			PelnetiaLogger.LogBeginFunction();
			// Validation failures here throw instead of returning. They pass through the
			// PelnetiaException handler and end with SnapshotSFSRFailed.
			var response = new SingleFileSnapshotRestoreResponse();
			try
			{
				response.Result.SDError = (int)SDAPIErrors.SDAPI_SUCCESS;

                // Path must start with /vol/, as in /vol/v1/dir/file. RestoreMissingDirectory
                // depends on that prefix to find where the volume name ends.
                if (request == null || string.IsNullOrEmpty(request.StorageSystem) || string.IsNullOrEmpty(request.Path) || string.IsNullOrEmpty(request.SnapName) || !request.Path.StartsWith("/vol/"))
				{
					var ex = new PelnetiaException(SDResources.SFSR_INVALID_INPUT, SDResources.CIFSSERV_PLEASEVERI_232);
					PelnetiaLogger.LogError(ex);
					throw ex;
				}

                // push messages into Threadlocal storage .
                // it will be used later when ever the logger is invoked .
                ThreadLocalStorage.SetSmRequestBase(request);

                // restore the directory path if it is not available
                RestoreMissingDirectory(request);

				// Missing directories are restored above, before the storage system is validated
				// here. That step resolves the storage system on its own, through GetFileInfo and
				// CreateCloneDirectory.
				PelnetiaLogger.LogTrace("Looking up StoragesystemId");

				// Validate storage system as well.
				var storageSystemId = StorageSystemManager.GetStorageSystemId(request.StorageSystem);
				// An unresolved storage system returns directly with
				// CifsServersStatus_GetStatus_Failed. Only thrown errors are given the
				// SnapshotSFSRFailed code.
				if (null == storageSystemId || !storageSystemId.IsValid)
				{
					response.Result.SDError = (int)SDAPIErrors.CifsServersStatus_GetStatus_Failed;
					response.Result.Message = String.Format(SDResources.CIFSSERV_ERRORTHECR_227, request.StorageSystem);
					PelnetiaLogger.LogCriticalError(response.Result.Message);
					return response;
				}

				PelnetiaLogger.LogTrace(string.Format("Storage system id: {0}", storageSystemId.Identity));

				PelnetiaLogger.LogTrace("Getting a connection from pool");

				
					// attempt to lookup storage system credentials
					using (var pool = PoolFactory.GetStorageConnectionPool(request).GetResource(storageSystemId))
					{
						if (pool == null)
						{
                            var ex = new PelnetiaException(String.Format(SDResources.CIFSSERV_FAILEDTOGE_219, request.StorageSystem));
                            PelnetiaLogger.LogError(ex);
							throw ex;
						}

						var userConnection = pool.Instance;

						// Controller, Path and SnapName are always passed. RestorePath, Uuid and
						// Volume are added only when they are non-empty.
						var command = new Command("Restore-NcSnapshotFile");
						command.Parameters.Add("Controller", userConnection.StorageSystem);
						command.Parameters.Add("Path", request.Path);
						command.Parameters.Add("SnapName", request.SnapName);
						PelnetiaLogger.LogTrace(string.Format("Path: {0}, Snapshot: {1}", request.Path, request.SnapName));

						if (!string.IsNullOrEmpty(request.RestorePath))
						{
							command.Parameters.Add("RestorePath", request.RestorePath);
							PelnetiaLogger.LogTrace(string.Format("RestorePath: {0}", request.RestorePath));
						}

                        if (!string.IsNullOrEmpty(request.SnapshotInstanceUuid))
                        {
                            command.Parameters.Add("Uuid", request.SnapshotInstanceUuid);
                            PelnetiaLogger.LogTrace(string.Format("Uuid: {0}", request.SnapshotInstanceUuid));
                        }
                        
                        if (!string.IsNullOrEmpty(request.Volume))
                        {
                            command.Parameters.Add("Volume", request.Volume);
                            PelnetiaLogger.LogTrace(string.Format("Volume: {0}", request.Volume));
                        }

                        if (request.SpaceEfficientSplitDisabled)
                        {
                            // Added by name with no value, so it works as a switch parameter that
                            // appears only when the flag is set.
                            command.Parameters.Add("SpaceEfficientSplitDisabled");
                            PelnetiaLogger.LogTrace("SpaceEfficientSplitDisabled is true");
                        }


						// Confirm false makes the file restore run without prompting.
						command.Parameters.Add("confirm", false);
						IEnumerable<LunInfo> output = null;

						try
						{
							PelnetiaLogger.LogEvent(EventLogEntryType.Information, (uint)SmMessages.CATEGORY, (uint)SmMessages.FILE_RESTORE_MULTIVOLUME_BEGIN, request.Path, request.SnapName);
							PelnetiaLogger.LogTrace("invoking command");
							// execute command
							output = userConnection.PSInvoker.RunCommand<LunInfo>(command);
							PelnetiaLogger.LogTrace("invoking command-done");

                            // The LunInfo output is checked only for null and is not read any
                            // further. A null output becomes an exception in the catch just below.
                            if (output == null)
                            {
                                throw new PelnetiaException(string.Format(SDResources.SFSR_INVALID_RESPONSE, SDResources.CIFSSERV_NULL_234));
                            }
						}
						catch (Exception ex)
						{
                            // ProcessPstException builds the fault from the caught exception with
                            // SFSR_FAILED. It is logged and rethrown to the outer catch blocks.
                            var pelnetiaFault = PelnetiaException.ProcessPstException(ex, SDResources.SFSR_FAILED);
							PelnetiaLogger.LogError(pelnetiaFault);
							throw pelnetiaFault;                            
						}

						PelnetiaLogger.LogTrace("Restore-NcSnapshotFile is successful");
						// On success the response is returned unchanged, with its initial
						// SDAPI_SUCCESS. The finally still closes the function and job logging.
						return response;
					}
					
				
			}
			catch (PelnetiaException ex)
			{
                // An PelnetiaException thrown anywhere above, including inside RestoreMissingDirectory,
                // becomes the result message. Its error code is then overwritten with
                // SnapshotSFSRFailed.
                response.Result = ex;
                response.Result.SDError = (int)SDAPIErrors.SnapshotSFSRFailed;
				PelnetiaLogger.LogError(ex);
			}
			catch (Exception ex)
			{
				// Exceptions that are not PelnetiaExceptions, such as one from the pool lookup,
				// are wrapped with SFSR_FAILED and get the same SnapshotSFSRFailed code.
				var pelnetiaFault = new PelnetiaException(SDResources.SFSR_FAILED, ex);
                response.Result = pelnetiaFault;
                response.Result.SDError = (int)SDAPIErrors.SnapshotSFSRFailed;
				PelnetiaLogger.LogError(pelnetiaFault);
			}
			finally
			{
				 PelnetiaLogger.LogEndFunction();
                 PelnetiaLogger.EndJobLogging();
			}

			return response;
		}

        /// <summary>
        /// Gets the file info for the file. If there is an error in getting file information, error will be 
        /// present in response
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public GetFileInfoResponse GetFileInfo(GetFileInfoRequest request)
        {
            PelnetiaLogger.LogBeginFunction();

            // RestoreMissingDirectory calls this per directory and reads the result through
            // DirectoryNotExist. No EndJobLogging happens here, so the outer job's logging stays
            // open.
            var response = new GetFileInfoResponse();

            try
            {
                #region validate inputs

                // The same /vol/ prefix rule as SingleFileSnapshotRestore applies. A violation
                // throws, so the PelnetiaException handler sets GetStorageResourceInfoError.
                if (request == null || string.IsNullOrEmpty(request.StorageSystem) || string.IsNullOrEmpty(request.Path) || !request.Path.StartsWith("/vol/"))
                {
                    var ex = new PelnetiaException(SDResources.SNAPCONNECT_INVALID_INPUT);
                    PelnetiaLogger.LogError(SDResources.SNAPCONNECT_INVALID_INPUT);
                    throw ex;
                }

                #endregion

                PelnetiaLogger.LogTrace("Looking up StoragesystemId");

                // Validate storage system as well.
                var storageSystemId = StorageSystemManager.GetStorageSystemId(request.StorageSystem);
                if (null == storageSystemId || !storageSystemId.IsValid)
                {
                    // An unconfigured storage system returns a result rather than throwing, so the
                    // PelnetiaException handler's error code does not apply here.
                    response.Result.SDError = (int)SDAPIErrors.QuiesceApplicationFailedNojobselected1006005;
                    response.Result.Message = String.Format(SDResources.CIFSSERV_ERRORTHECR_227, request.StorageSystem);
                    PelnetiaLogger.LogCriticalError(response.Result.Message);
                    return response;
                }

                PelnetiaLogger.LogTrace(string.Format("Storage system id: {0}", storageSystemId.Identity));

                PelnetiaLogger.LogTrace("Getting a connection from pool");

                // attempt to lookup storage system credentials
                using (var pool = PoolFactory.GetStorageConnectionPool(request).GetResource(storageSystemId))
                {
                    if (pool == null)
                    {
                        var ex = new PelnetiaException(String.Format(SDResources.CIFSSERV_FAILEDTOGE_219, request.StorageSystem));
                        PelnetiaLogger.LogError(ex);
                        throw ex;
                    }

                    var userConnection = pool.Instance;

                    // Get-NcFile runs with only Controller and Path. GetStorageSystemFileInfo maps
                    // its raw PSObject output.
                    var command = new Command("Get-NcFile");
                    command.Parameters.Add("Controller", userConnection.StorageSystem);
                    command.Parameters.Add("Path", request.Path);

                    PelnetiaLogger.LogTrace("invoking command");
                    IEnumerable<PSObject> output = null;

                    output = userConnection.PSInvoker.RunCommand(command);
                    PelnetiaLogger.LogTrace("invoking command-done");

                    // A null output throws. An empty output still reports success but leaves
                    // FileInfo unset, so the caller sees success with no file info.
                    if (output == null)
                    {
                        throw new PelnetiaException("Invalid response returned by Get-NcFile");
                    }

                    PelnetiaLogger.LogTrace("Get-NcFile is successful");
                    response.Result.SDError = (int)SDAPIErrors.SDAPI_SUCCESS;

                    if (output != null && output.Count() > 0)
                    {
                        response.FileInfo = GetStorageSystemFileInfo(output);
                    }

                    return response;
                }
            }
            catch (PelnetiaException ex)
            {
                // Assigning the exception replaces the whole Result, and its code is then forced
                // to GetStorageResourceInfoError. Validation throws, a null pool and a null
                // Get-NcFile output therefore all end with that code.
                response.Result = ex;
                response.Result.SDError = (int)SDAPIErrors.GetStorageResourceInfoError;
                PelnetiaLogger.LogError(ex);
            }
            catch (Exception ex)
            {
                var pelnetiaEx = new PelnetiaException(ex);
                response.Result = pelnetiaEx;
                response.Result.SDError = (int)SDAPIErrors.GetStorageResourceInfoError;
                PelnetiaLogger.LogError(pelnetiaEx);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Sets the specified label to the snapshot on the filer
        /// </summary>
        /// <param name="request"></param>
        public SetSnapshotLabelResponse SetSnapshotLabel(SetSnapshotLabelRequest request)
        {
            // The response is created at the start of the try, before any check that throws. The
            // handlers below therefore have it to write into when validation fails.
            SetSnapshotLabelResponse response = null;

            try
            {
                PelnetiaLogger.LogBeginFunction();

                response = new SetSnapshotLabelResponse();
                // The message starts as a fresh success SDMessage. The exception handlers later
                // replace the whole object with the exception itself.
                response.SnapshotSetAttributesResult.Message = new SDMessage();
                response.SnapshotSetAttributesResult.Message.SDError = (int)SDAPIErrors.SDAPI_SUCCESS;
                response.SnapshotSetAttributesResult.Message.Message = string.Empty;

                #region Validate Inputs

                if (request == null)
                {
                    var ex = new PelnetiaException(SDResources.SETLABEL_INVALIDINPUT);
                    PelnetiaLogger.LogError("Error: Invalid input parameter specified for attaching label to snapshot");
                    throw ex;
                }

                ThreadLocalStorage.SetSmRequestBase(request);

                // The locator is copied into the result before it is validated, so even a rejected
                // request returns the locator it sent.
                response.SnapshotSetAttributesResult.Snapshot = request.SnapLocator;

                // Validate snap locator
                if (request.SnapLocator == null || !request.SnapLocator.IsSnapLocatorValid())
                {
                    var ex = new PelnetiaException(SDResources.SETLABEL_INVALIDINPUT);
                    PelnetiaLogger.LogError("Error: Invalid input specified for attaching label to snapshot");
                    throw ex;
                }

                #endregion

                PelnetiaLogger.LogTrace("Looking up StoragesystemId");

                // Validate storage system as well.
                var storageSystemId = StorageSystemManager.GetStorageSystemId(request.SnapLocator.StorageSystemName);
                // An unresolved storage system returns directly with SDAPI_SNAP_CREATE_FAILED, the
                // same code the exception handlers force.
                if (null == storageSystemId || !storageSystemId.IsValid)
                {
                    response.SnapshotSetAttributesResult.Message.SDError = (int)SDAPIErrors.SDAPI_SNAP_CREATE_FAILED;
                    response.SnapshotSetAttributesResult.Message.Message = String.Format(SDResources.CIFSSERV_ERRORTHECR_227, request.SnapLocator.StorageSystemName);
                    PelnetiaLogger.LogCriticalError(string.Format("Error: The credentials for Storagesystem {0} is not configured", request.SnapLocator.StorageSystemName));
                    return response;
                }
                PelnetiaLogger.LogTrace(string.Format("Storage system id: {0}", storageSystemId.Identity));

                // attempt to lookup storage system credentials
                using (var pool = PoolFactory.GetStorageConnectionPool(request).GetResource(storageSystemId))
                {
                    if (pool == null)
                    {
                        var ex = new PelnetiaException(String.Format(SDResources.CIFSSERV_FAILEDTOGE_219, request.SnapLocator.StorageSystemName));
                        PelnetiaLogger.LogError(string.Format("Failed to get storage system connection for storage system id : {0}", request.SnapLocator.StorageSystemName));
                        throw ex;
                    }
                    var userConnection = pool.Instance;
                    var command = new Command("Set-NcSnapshot");
                    command.Parameters.Add("Controller", userConnection.StorageSystem);
                    // Set-NcSnapshot gets the controller and its Vserver, plus the volume and
                    // snapshot named in the locator.
                    command.Parameters.Add("Vserver", userConnection.StorageSystem.Vserver);
                    command.Parameters.Add("Volume", request.SnapLocator.StorageVolumeName);
                    command.Parameters.Add("Snapshot", request.SnapLocator.SnapshotName);
                    // Both branches pass SnapmirrorLabel. A null or empty label is sent as an
                    // explicit empty string, so a null Label yields SnapmirrorLabel set to empty.
                    if (string.IsNullOrEmpty(request.Label))
                    {
                        PelnetiaLogger.LogTrace("Setting label as empty");
                        command.Parameters.Add("SnapmirrorLabel", string.Empty);
                    }
                    else
                    {
                        command.Parameters.Add("SnapmirrorLabel", request.Label);
                    }
                    IEnumerable<PSObject> output = null;

                    try
                    {
                        PelnetiaLogger.LogTrace("invoking command");

                        output = userConnection.PSInvoker.RunCommand(command);

                        PelnetiaLogger.LogTrace("invoking command-done");

                        // Exactly one non-null object must come back. No output, or two objects,
                        // throws with the count or 'null' in the message, and the catch below
                        // turns that into the fault.
                        if (output == null || output.Count() != 1 || output.ElementAt(0) == null)
                        {
                            throw new PelnetiaException(string.Format(SDResources.SETLABEL_INVALID_RESPONSE, output != null ? output.Count().ToString() : "null"));
                        }
                    }
                    catch (Exception ex)
                    {
                        // The snapshot name is appended in parentheses when known, so snapshot
                        // snap1 gives SETLABEL_ERROR followed by (snap1). ProcessPstException then
                        // builds the fault that is rethrown.
                        var errorString = SDResources.SETLABEL_ERROR;
                        if (request.SnapLocator != null && !string.IsNullOrEmpty(request.SnapLocator.SnapshotName))
                        {
                            errorString += "(" + request.SnapLocator.SnapshotName + ")";
                        }

                        var pelnetiaFault = PelnetiaException.ProcessPstException(ex, errorString);
                        PelnetiaLogger.LogError("Failed to attach label to the specified snapshot");
                        throw pelnetiaFault;
                    }

                    PelnetiaLogger.LogTrace("Set snapshot label-successful");
                    return response;
                }
            }
            catch (PelnetiaException ex)
            {
                // An PelnetiaException replaces the whole message object, then the code is forced to
                // CreateSnapshotFailed.
                response.SnapshotSetAttributesResult.Message = ex;
                response.SnapshotSetAttributesResult.Message.SDError = (int)SDAPIErrors.SDAPI_SNAP_CREATE_FAILED;
            }
            catch (Exception ex)
            {
                // Adds the same name suffix for errors that are not PelnetiaExceptions, such as a
                // failed pool lookup.
                var errorString = SDResources.SETLABEL_ERROR;
                if (request.SnapLocator != null && !string.IsNullOrEmpty(request.SnapLocator.SnapshotName))
                {
                    errorString += "(" + request.SnapLocator.SnapshotName + ")";
                }
                var pelnetiaFault = new PelnetiaException(errorString, ex);

                response.SnapshotSetAttributesResult.Message = pelnetiaFault;
                response.SnapshotSetAttributesResult.Message.SDError = (int)SDAPIErrors.SDAPI_SNAP_CREATE_FAILED;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
                PelnetiaLogger.EndJobLogging();
            }

            return response;
        }


        /// <summary>
        /// Implements the mount snapshot api. Implements the mount snapshot algorithm
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MountCloneResponse MountSnapshot(MountCloneRequest request)
        {
            MountCloneResponse response = null;

            try
            {
			    ThreadLocalStorage.SetSmRequestBase(request);

                PelnetiaLogger.LogBeginFunction();

                // Errors thrown inside either parallel loop do not escape their bodies. They are
                // queued in the ConcurrentQueue declared next, which both loop levels share, and
                // raised together after the loops end.
                response = new MountCloneResponse();

                // Collect all the exceptions
                var exceptions = new ConcurrentQueue<Exception>();

                #region Validate Inputs
                // Needs a snapshot with a name and at least one resource. Otherwise a
                // PelnetiaException is thrown on the calling thread, which gives
                // MountClonesFailed.
                if (request == null || request.Snapshot == null || string.IsNullOrEmpty(request.Snapshot.SnapshotName)
                        || request.Resources == null || request.Resources.Count <= 0)
                {
                    var ex = new PelnetiaException(SDResources.SNAPCONNECT_INVALID_INPUT);
                    PelnetiaLogger.LogError(SDResources.SNAPCONNECT_INVALID_INPUT);
                    throw ex;
                }

                // The strategy chosen from the resources does the sorting, cloning, mounting and
                // post-mount work. A null strategy counts as invalid input.
                var mountStrategy = MountStrategyHelper.GetMountStrategy(request.Resources);

                if (mountStrategy == null)
                {
                    var ex = new PelnetiaException(SDResources.SNAPCONNECT_INVALID_INPUT);
                    PelnetiaLogger.LogError(SDResources.SNAPCONNECT_INVALID_INPUT);
                    throw ex;
                }
                #endregion

                // Two throttles bound the work: GetMountSVMThrottle for storage system groups and
                // GetMountVolumeThrottle for volumes within each group. Up to their product of
                // volumes can be in flight, so 2 and 4 allow 8.
                var svmParallelOptions = new ParallelOptions()
                {
                    MaxDegreeOfParallelism = ConfigManager.GetMountSVMThrottle(),
                };
                
                PelnetiaLogger.LogTrace("sorting based on svm and volume");
                
                // SortVolumeToResources groups resources by storage system key, then maps each
                // volume name to its ResourceCloneInfo list. It also returns per-resource results
                // from the sorting step.
                var storageCloneMapping = mountStrategy.SortVolumeToResources(request.Resources);
                PelnetiaLogger.LogTrace("sorting based on svm and volume-Done");
                // A resource that failed a check while sorting is in no mapping; its result is reported.
                response.MountResults.AddRange(storageCloneMapping.MountResults.Where(r => r.SDError != (int)SDAPIErrors.SDAPI_SUCCESS));

                //Having a lock to address concurrent updates from multiple threads to the response
                var lockResponse = new object();

                //Parellel foreach on the storage system to volume and resource info mapping
                Parallel.ForEach(storageCloneMapping.StorageCloneMapping, svmParallelOptions, (itrStorageCloneMapping) =>
                {
                    try
                    {
                        // Each body sets the thread-local request again, because parallel bodies
                        // can run on thread-pool threads that lack the caller's value. The inner
                        // volume loop does the same.
                        ThreadLocalStorage.SetSmRequestBase(request);

                        PelnetiaLogger.LogTrace(string.Format("filer: {0}", itrStorageCloneMapping.Key));

                        var volumeToResourceInfoMap = itrStorageCloneMapping.Value;

                        if (volumeToResourceInfoMap == null || volumeToResourceInfoMap.Count <= 0)
                        {
                            var ex = new PelnetiaException(SDResources.SNAPCONNECT_INVALID_INPUT);
                            PelnetiaLogger.LogError(SDResources.SNAPCONNECT_INVALID_INPUT);
                            throw ex;
                        }

                        #region determine required volumes in the batch of volumes and resources

                        // The storage system id comes from the first resource of the first volume
                        // entry. That id is then used for every volume in this group.
                        var volumeToResourceInfoMapFirstEntry = volumeToResourceInfoMap.First();
                        var resourceCloneInfos = volumeToResourceInfoMapFirstEntry.Value;

                        if (resourceCloneInfos != null && resourceCloneInfos.Count <= 0)
                        {
                            var ex = new PelnetiaException(SDResources.SNAPCONNECT_INVALID_INPUT);
                            PelnetiaLogger.LogError(SDResources.SNAPCONNECT_INVALID_INPUT);
                            throw ex;
                        }

                        var resourceCloneInfoFirst = resourceCloneInfos.First();

                        var storageSystemId = resourceCloneInfoFirst.StorageSystemId;

                        // One GetVolumes call fetches all volumes of the group at once and carries
                        // the caller's operation context and job.
                        var getVolumesByStorageSystemIdRequest = new GetVolumesRequest(storageSystemId.Identity, volumeToResourceInfoMap.Keys.ToList())
                        {
                            UserOperationContext = request.UserOperationContext,
                            Job = request.Job
                        };

                        var volumeToResourceInfoMapResponse = StorageServiceProviderFactory.VolumeManagementServiceProvider.GetVolumes(getVolumesByStorageSystemIdRequest);

                        // A failed lookup marks the whole call GetVolFailed and appends its
                        // message under the lock. It then skips this group without queuing an
                        // exception, so other groups continue.
                        if (volumeToResourceInfoMapResponse == null
                            || volumeToResourceInfoMapResponse.Result.SDError != (int)SDAPIErrors.SDAPI_SUCCESS)
                        {
                            var tmpResponseError = string.Format("An error occured while enumerating storage system volume information {0}",
                                volumeToResourceInfoMapResponse != null && volumeToResourceInfoMapResponse.Result != null &&
                                !string.IsNullOrEmpty(volumeToResourceInfoMapResponse.Result.Message) ?
                                volumeToResourceInfoMapResponse.Result.Message : string.Empty);

                            lock (lockResponse)
                            {
                                response.Result.SDError = (int)SDAPIErrors.GetVolFailed;
                                response.Result.Message += tmpResponseError;
                            }

                            PelnetiaLogger.LogError(response.Result.Message);
                            return;
                        }

                        #endregion

                        // These bags belong to this group. The volume bodies fill them
                        // concurrently, and they are merged into the response under the lock after
                        // the volume loop.
                        var MountResults = new ConcurrentBag<MountResult>();
                        var FlexVolResults = new ConcurrentBag<SDMessage>();

                        var volParallelOptions = new ParallelOptions()
                        {
                            MaxDegreeOfParallelism = ConfigManager.GetMountVolumeThrottle(),
                        };

                        //Start processing multiple volumes
                        Parallel.ForEach(volumeToResourceInfoMap.Keys, volParallelOptions, (volume) =>
                        {
                            try
                            {
                                ThreadLocalStorage.SetSmRequestBase(request);

                                PelnetiaLogger.LogTrace(string.Format("volume: {0}", volume));

                                // The volume's status entry goes into the bag before any check, so
                                // the early returns below leave their error there for the merge. A
                                // volume that gets through keeps success here, and its mount
                                // outcome goes to MountResults.
                                var tmpResult = new SDMessage();
                                tmpResult.SDError = (int)SDAPIErrors.SDAPI_SUCCESS;
                                FlexVolResults.Add(tmpResult);

                                //for each volume clone create and then mount
                                List<ResourceCloneInfo> mappedResources;
                                var isVolAvailable = volumeToResourceInfoMap.TryGetValue(volume, out mappedResources);

                                if (!isVolAvailable || mappedResources == null)
                                {
                                    tmpResult.SDError = (int)SDAPIErrors.SDAPI_INTERNAL_ERROR;
                                    tmpResult.Message = string.Format(SDResources.INVALID_CLONE_INFO, volume);
                                    PelnetiaLogger.LogError(tmpResult.Message);
                                    return;
                                }

                                // Matches the volume by exact name among the GetVolumes results.
                                // No match reports FAILED_GET_VOL_INFO for this volume only.
                                var matchingParentVolume = volumeToResourceInfoMapResponse.GetVolumesResult.Select(volResult =>volResult.Volume ).FirstOrDefault(vol => vol.Name == volume);

                                if (matchingParentVolume == null)
                                {
                                    tmpResult.SDError = (int)SDAPIErrors.SDAPI_INTERNAL_ERROR;
                                    tmpResult.Message = string.Format(SDResources.FAILED_GET_VOL_INFO, volume);
                                    PelnetiaLogger.LogError(tmpResult.Message);
                                    return;
                                }

                                // Carries this volume's resources, its parent volume, the snapshot
                                // name and the group's storage system id. Cloning must succeed
                                // before MountResource is called.
                                var cloneResourcesRequest = new CreateCloneResourcesRequest(request);
                                cloneResourcesRequest.ResourceCloneInfos = mappedResources;
                                cloneResourcesRequest.ParentVolume = matchingParentVolume;
                                cloneResourcesRequest.SnapshotName = request.Snapshot.SnapshotName;
                                cloneResourcesRequest.StorageSystemId = storageSystemId.Identity;
                                cloneResourcesRequest.MountCloneInfo = request.MountCloneInfo;

                                var createCloneResourcesResult = mountStrategy.CloneResources(cloneResourcesRequest);

                                if (createCloneResourcesResult == null || createCloneResourcesResult.Result == null ||
                                    createCloneResourcesResult.Result.SDError != (int)SDAPIErrors.SDAPI_SUCCESS)
                                {
                                    // Uses the strategy's own message when there is one. Otherwise
                                    // it falls back to RESTOREB_ERRORCLONE_436 with the volume
                                    // name.
                                    tmpResult.SDError = (int)SDAPIErrors.CloneFailed;

                                    if (createCloneResourcesResult != null && createCloneResourcesResult.Result != null &&
                                        !string.IsNullOrEmpty(createCloneResourcesResult.Result.Message))
                                    {
                                        tmpResult.Message = createCloneResourcesResult.Result.Message;
                                    }
                                    else
                                    {
                                        tmpResult.Message = string.Format(SDResources.RESTOREB_ERRORCLONE_436, volume);
                                    }
                                    PelnetiaLogger.LogError(tmpResult.Message);
                                    return;
                                }

                                // MountResource writes its per-resource outcomes into this group's
                                // shared MountResults bag rather than returning them.
                                var mountResourceRequest = new MountResourceRequest(request)
                                {
                                    ResourceCloneInfos = mappedResources,
                                    MountCloneInfo = request.MountCloneInfo,
                                    MountResults = MountResults
                                };
                                mountStrategy.MountResource(mountResourceRequest);
                            } // end of foreach volume
                            catch (Exception ex)
                            {
                                PelnetiaLogger.LogError("An error occured while processing mount clone request for the storage system volume");
                                PelnetiaLogger.LogError(ex);
                                // Queued rather than rethrown, so one failing volume does not stop
                                // Parallel.ForEach from processing the others.
                                exceptions.Enqueue(ex);
                            }
                        });

                        // Merging is locked because groups finish concurrently and all append to
                        // one response. Each failed volume adds its message plus ', ', so A and B
                        // give 'A, B, ' in ConcurrentBag order, which is not fixed. SDError ends
                        // as the code of the last failure visited.
                        lock (lockResponse)
                        {
                            foreach (var flexVolResult in FlexVolResults)
                            {
                                if (flexVolResult.SDError != (int)SDAPIErrors.SDAPI_SUCCESS)
                                {
                                    response.Result.Message += flexVolResult.Message + ", ";
                                    response.Result.SDError = flexVolResult.SDError;
                                }
                            }

                            response.MountResults.AddRange(MountResults);

                            // This pass walks the whole response.MountResults list, not just this
                            // group's entries, and applies the same message and code rule.
                            foreach (var mountResult in response.MountResults)
                            {
                                if (mountResult.SDError != (int)SDAPIErrors.SDAPI_SUCCESS)
                                {
                                    response.Result.Message += mountResult.Message + ", ";
                                    response.Result.SDError = mountResult.SDError;
                                }
                            }

                            // PostMountActivity gets only this group's mount results and storage
                            // system id. Because it runs under the lock, post-mount steps of
                            // different groups do not overlap.
                            mountStrategy.PostMountActivity(MountResults, request, storageSystemId);
                        }
                    }
                    catch (Exception ex)
                    {
                        PelnetiaLogger.LogError("An error occured while processing mount clone request for the filer");
                        PelnetiaLogger.LogError(ex);
                        exceptions.Enqueue(ex);
                    }
                });  // end of foreach storage system loop

                // Any queued exception turns the whole call into a failure. Because
                // AggregateException is not an PelnetiaException, it is handled by the generic handler
                // with SNAPCONNECT_FAIL.
                if (exceptions.Count() > 0)
                {
                    var finalAggregateException = new AggregateException(exceptions);
                    throw finalAggregateException;
                }
            }
            catch (PelnetiaException mountException)
            {
                // Only PelnetiaExceptions thrown directly on the calling thread land here, such as the
                // input checks. Errors from inside the loops arrive wrapped.
                response.Result = mountException;
                response.Result.SDError = (int)SDAPIErrors.MountClonesFailed;
            }
            catch (Exception ex)
            {
                var errorString = SDResources.SNAPCONNECT_FAIL;
                var pelnetiaFault = new PelnetiaException(errorString, ex);

                response.Result = pelnetiaFault;
                response.Result.SDError = (int)SDAPIErrors.MountClonesFailed;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
                PelnetiaLogger.EndJobLogging();
            }

            return response;
        }

        public DismountCloneResponse DismountSnapshot(DismountCloneRequest request)
        {
            // Runs MountSnapshot's flow in reverse: for each storage system group and each volume,
            // it dismounts the resources and then deletes their clones. Exceptions are queued and
            // results merged under a lock, as there.
            var response = new DismountCloneResponse();
            var exceptions = new ConcurrentQueue<Exception>();

            try
            {
			    ThreadLocalStorage.SetSmRequestBase(request);

                PelnetiaLogger.LogBeginFunction();

                #region Validate Inputs
                // Needs at least one clone resource. A strategy is then chosen from those
                // resources, and a null strategy is invalid input.
                if (request == null || request.CloneResource == null || request.CloneResource.Count <= 0)
                {
                    var ex = new PelnetiaException(SDResources.SNAPCONNECT_INVALID_INPUT);
                    PelnetiaLogger.LogError(SDResources.SNAPCONNECT_INVALID_INPUT);
                    throw ex;
                }

                var mountStrategy = MountStrategyHelper.GetMountStrategy(request.CloneResource);

                if (mountStrategy == null)
                {
                    var ex = new PelnetiaException(SDResources.SNAPCONNECT_INVALID_INPUT);
                    PelnetiaLogger.LogError(SDResources.SNAPCONNECT_INVALID_INPUT);
                    throw ex;
                }
                #endregion

                var svmParallelOptions = new ParallelOptions()
                {
                    MaxDegreeOfParallelism = ConfigManager.GetMountSVMThrottle(),
                };

                var storageCloneMapping = mountStrategy.SortVolumeToResources(request.CloneResource);
                // A resource that failed a check while sorting is in no mapping; its result is reported.
                response.MountResults.AddRange(storageCloneMapping.MountResults.Where(r => r.SDError != (int)SDAPIErrors.SDAPI_SUCCESS));

                //Having a lock to address concurrent updates from multiple threads to the response
                var lockResponse = new object();

                //Parellel foreach on the storage system to volume and resource info mapping
                Parallel.ForEach(storageCloneMapping.StorageCloneMapping, svmParallelOptions, (itrStorageCloneMapping) =>
                {
                    try
                    {
			            ThreadLocalStorage.SetSmRequestBase(request);

                        PelnetiaLogger.LogTrace(string.Format("filer: {0}", itrStorageCloneMapping.Key));

                        var volumeToResourceInfoMap = itrStorageCloneMapping.Value;

                        #region determine required volumes in the batch of volumes and resources

                        var volumeToResourceInfoMapFirstEntry = volumeToResourceInfoMap.First();
                        // Counts distinct storage system ids in the first volume's list. The count
                        // is zero only when that list is empty, which is treated as invalid input.
                        var storageSystemIdCount = volumeToResourceInfoMapFirstEntry.Value.Select(cloneInfo => cloneInfo.StorageSystemId.Identity).Distinct().Count();
                        if (storageSystemIdCount <= 0)
                        {
                            var ex = new PelnetiaException(SDResources.SNAPCONNECT_INVALID_INPUT);
                            PelnetiaLogger.LogError(SDResources.SNAPCONNECT_INVALID_INPUT);
                            throw ex;
                        }

                        // The first entry is read again here, and its first resource supplies the
                        // storage system id for the whole group.
                        var volumeToResourceInfoMapEntry = volumeToResourceInfoMap.First();
                        var resourceCloneInfos = volumeToResourceInfoMapEntry.Value;

                        if (resourceCloneInfos != null && resourceCloneInfos.Count <= 0)
                        {
                            var ex = new PelnetiaException(SDResources.SNAPCONNECT_INVALID_INPUT);
                            PelnetiaLogger.LogError(SDResources.SNAPCONNECT_INVALID_INPUT);
                            throw ex;
                        }

                        var storageSystemId = resourceCloneInfos.First().StorageSystemId;

                        var mountResults = new ConcurrentBag<MountResult>();
                        var FlexVolResults = new ConcurrentBag<SDMessage>();

                        var storageVolumeMangementServiceProvider = StorageServiceProviderFactory.VolumeManagementServiceProvider;

                        var volumeNames = volumeToResourceInfoMap.Keys.ToList();

                        // This GetVolumesRequest is built from the dismount request itself, then
                        // given the group's id and its volume names.
                        var getVolumesByStorageSystemIdRequest = new GetVolumesRequest(request)
                        {
                            StorageSystemId = storageSystemId.Identity,
                            Volumes = volumeNames,
                        };

                        var volumeToResourceInfoMapResponse = storageVolumeMangementServiceProvider.GetVolumes(getVolumesByStorageSystemIdRequest);

                        // The lookup is checked only when Result is present. A failed code or an
                        // empty volume list marks the call SDAPI_INTERNAL_ERROR and skips the
                        // group without queuing an exception.
                        if (volumeToResourceInfoMapResponse.Result != null)
                        {
                            if (volumeToResourceInfoMapResponse.Result.SDError != (int)SDAPIErrors.SDAPI_SUCCESS ||
                                volumeToResourceInfoMapResponse.GetVolumesResult == null ||
                                volumeToResourceInfoMapResponse.GetVolumesResult.Count <= 0)
                            {
                                var tmpResponseError = string.Format("An error occured while enumerating storage system volume information {0}",
								volumeToResourceInfoMapResponse != null && volumeToResourceInfoMapResponse.Result != null &&
								!string.IsNullOrEmpty(volumeToResourceInfoMapResponse.Result.Message) ?
								volumeToResourceInfoMapResponse.Result.Message : string.Empty);

                                lock (lockResponse)
                                {
                                    response.Result.SDError = (int)SDAPIErrors.SDAPI_INTERNAL_ERROR;
                                    response.Result.Message += tmpResponseError;
                                }

                                PelnetiaLogger.LogError(response.Result.Message);
                                return;
                            }
                        }

                        #endregion

                        var volParallelOptions = new ParallelOptions()
                        {
                            MaxDegreeOfParallelism = ConfigManager.GetMountVolumeThrottle(),
                        };

                        //Start processing volumes
                        Parallel.ForEach(volumeToResourceInfoMap.Keys, volParallelOptions, (volume) =>
                        {
                            try
                            {
				                ThreadLocalStorage.SetSmRequestBase(request);

                                PelnetiaLogger.LogTrace(string.Format("volume: {0}", volume));

                                var tmpResult = new SDMessage();
                                tmpResult.SDError = (int)SDAPIErrors.SDAPI_SUCCESS;
                                // Added before the checks, so the early returns below keep their
                                // error in the bag for the merge.
                                FlexVolResults.Add(tmpResult);

                                //for each volume dismount and then delete the clone
                                List<ResourceCloneInfo> mappedResources;
                                bool isVolAvailable = volumeToResourceInfoMap.TryGetValue(volume, out mappedResources);

                                if (!isVolAvailable || mappedResources == null)
                                {
                                    tmpResult.SDError = (int)SDAPIErrors.SDAPI_INTERNAL_ERROR;
                                    tmpResult.Message = SDResources.INVALID_CLONE_INFO;
                                    PelnetiaLogger.LogError(SDResources.INVALID_CLONE_INFO);
                                    return;
                                }

                                // Finds the parent volume by name with Equals. It becomes the
                                // CloneVolume of the delete request further down.
                                var matchingParentVolumeResult = volumeToResourceInfoMapResponse.GetVolumesResult
                                                                .Where(volResult => volResult.Volume.Name.Equals(volume)).FirstOrDefault();

                                if (matchingParentVolumeResult == null)
                                {
                                    tmpResult.SDError = (int)SDAPIErrors.SDAPI_INTERNAL_ERROR;
                                    tmpResult.Message = string.Format("Cannot get storage volume information for volume name {0}", volume);
                                    PelnetiaLogger.LogError(tmpResult.Message);
                                    return;
                                }

                                var matchingParentVolume = matchingParentVolumeResult.Volume;

                                // Dismounting comes before deleting clones. If the dismount fails,
                                // the volume returns early and its clones are left undeleted.
                                var dismountResourceRequest = new DismountResourceRequest(request)
                                {
                                    ResourceCloneInfos = mappedResources,
                                    StorageSystemId = storageSystemId.Identity,
                                    MountResults = mountResults
                                };

                                var dismountResourceResult = mountStrategy.DismountResource(dismountResourceRequest);

                                if (dismountResourceResult == null ||
                                    dismountResourceResult.SDError != (int)SDAPIErrors.SDAPI_SUCCESS)
                                {
                                    tmpResult.SDError = dismountResourceResult.SDError;
                                    tmpResult.Message = dismountResourceResult.Message;
                                    PelnetiaLogger.LogError(tmpResult.Message);
                                    return;
                                }

                                var deleteResourcesRequest = new DeleteCloneResourcesRequest(request);
                                deleteResourcesRequest.ResourceCloneInfos = mappedResources;
                                deleteResourcesRequest.CloneVolume = matchingParentVolume;
                                deleteResourcesRequest.StorageSystemId = storageSystemId.Identity;

                                // Runs only after a successful dismount. A failed delete copies
                                // its code and message into the volume's entry.
                                var deleteResourcesResult = mountStrategy.DeleteCloneResources(deleteResourcesRequest);

                                if (deleteResourcesResult == null ||
                                    deleteResourcesResult.Result == null ||
                                    deleteResourcesResult.Result.SDError != (int)SDAPIErrors.SDAPI_SUCCESS)
                                {
                                    var deleteResult = deleteResourcesResult.Result;
                                    tmpResult.SDError = deleteResult.SDError;
                                    tmpResult.Message = deleteResult.Message;
                                    PelnetiaLogger.LogError(tmpResult.Message);
                                    return;
                                }
                            }
                            catch (Exception ex)
                            {
                                PelnetiaLogger.LogError("An error occured while processing dismount clone request for the volume");
                                PelnetiaLogger.LogError(ex);
                                exceptions.Enqueue(ex);
                            }
                        }); // end of foreach volume

                        lock (lockResponse)
                        {
                            // Dismount outcomes are appended first. Failed volume messages are
                            // then concatenated with no separator, so A and B give 'AB', and
                            // SDError takes the last failing code visited.
                            response.MountResults.AddRange(mountResults);

                            foreach (var flexVolResult in FlexVolResults)
                            {
                                if (flexVolResult.SDError != (int)SDAPIErrors.SDAPI_SUCCESS)
                                {
                                    response.Result.Message += flexVolResult.Message;
                                    response.Result.SDError = flexVolResult.SDError;

                                    PelnetiaLogger.LogError(flexVolResult.Message);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        PelnetiaLogger.LogError("An error occured while processing dismount clone request for the filer");
                        PelnetiaLogger.LogError(ex);
                        exceptions.Enqueue(ex);
                    }
                }); // end of foreach storage system

                // Any queued exception from either loop level becomes one AggregateException. The
                // generic catch handles it with SNAPDISCONNECT_FAILED and DismountClonesFailed.
                if (exceptions.Count() > 0)
                {
                    var finalAggregateException = new AggregateException(exceptions);
                    throw finalAggregateException;
                }
            }
            catch (PelnetiaException mountException)
            {
                response.Result = mountException;
                response.Result.SDError = (int)SDAPIErrors.DismountClonesFailed;
            }
            catch (Exception ex)
            {
                var errorString = SDResources.SNAPDISCONNECT_FAILED;
                var pelnetiaFault = new PelnetiaException(errorString, ex);

                response.Result = pelnetiaFault;
                response.Result.SDError = (int)SDAPIErrors.DismountClonesFailed;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
                PelnetiaLogger.EndJobLogging();
            }

            return response;
        }

        /// <summary>
		///  makes a search pattern for snapshots for the provided snapshot names or versions
		/// </summary>
		/// <param name="searchItems"></param>
		/// <returns></returns>
		private string MakeSnapshotSearchExpression(List<string> searchItems)
		{
            // Null or empty input gives an empty string, which callers treat as no filter.
            if (searchItems == null || searchItems.Count() <= 0)
                return string.Empty;

			// Distinct keeps items in first-occurrence order, so a, b, a becomes 'a | b'. A single
			// item comes back unchanged, with no separator.
			var distinctSearchItems = searchItems.Distinct();
			
            var searchPattern = new StringBuilder();
            foreach (string name in distinctSearchItems)
			{
				if(searchPattern.Length > 0)
				{
					searchPattern.Append(" | ");
				}

				searchPattern.Append(name);
			}

            return searchPattern.ToString();
		}

        


        /// <summary>
        /// Returns the storage system handle file info
        /// </summary>
        /// <param name="psObjects"></param>
        /// <returns></returns>
        private StorageSystemFileInfo GetStorageSystemFileInfo(IEnumerable<PSObject> psObjects)
        {
            // Null or empty output gives null. GetFileInfo calls this only for non-empty output.
            if (psObjects == null || psObjects.Count() <= 0)
            {
                return null;
            }

            // For GetFileInfo cmdlet we will get always a single object
            var resultPsObject = psObjects.First();

            // Each property is read by name and converted with as. A null value, or a value of
            // another type, becomes null in the nullable field instead of throwing; a FileSize
            // held as long would come back null.
            var fileInfo = new StorageSystemFileInfo();

            fileInfo.AccessedTimestamp = resultPsObject.Properties["AccessedTimestamp"].Value as uint?;
            fileInfo.AccessedTimestampDT = resultPsObject.Properties["AccessedTimestampDT"].Value as DateTime?;
            fileInfo.AclType = resultPsObject.Properties["AclType"].Value as string;
            fileInfo.BytesUsed = resultPsObject.Properties["BytesUsed"].Value as decimal?;
            fileInfo.ChangedTimestamp = resultPsObject.Properties["ChangedTimestamp"].Value as uint?;
            fileInfo.ChangedTimestampDT = resultPsObject.Properties["ChangedTimestampDT"].Value as DateTime?;
            fileInfo.CreationTimestamp = resultPsObject.Properties["CreationTimestamp"].Value as uint?;
            fileInfo.CreationTimestampDT = resultPsObject.Properties["CreationTimestampDT"].Value as DateTime?;
            fileInfo.FileSize = resultPsObject.Properties["FileSize"].Value as decimal?;
            fileInfo.FileType = resultPsObject.Properties["FileType"].Value as string;
            fileInfo.GroupId = resultPsObject.Properties["GroupId"].Value as long?;
            fileInfo.HardLinksCount = resultPsObject.Properties["HardLinksCount"].Value as long?;
            fileInfo.InodeGenNumber = resultPsObject.Properties["InodeGenNumber"].Value as long?;
            fileInfo.InodeNumber = resultPsObject.Properties["InodeNumber"].Value as long?;
            fileInfo.IsEmpty = resultPsObject.Properties["IsEmpty"].Value as bool?;
            fileInfo.IsJunction = resultPsObject.Properties["IsJunction"].Value as bool?;
            fileInfo.IsVmAligned = resultPsObject.Properties["IsVmAligned"].Value as bool?;
            fileInfo.ModifiedTimestamp = resultPsObject.Properties["ModifiedTimestamp"].Value as uint?;
            fileInfo.ModifiedTimestampDT = resultPsObject.Properties["ModifiedTimestampDT"].Value as DateTime?;
            fileInfo.Name = resultPsObject.Properties["Name"].Value as string;
            fileInfo.OwnerId = resultPsObject.Properties["OwnerId"].Value as long?;
            fileInfo.Perm = resultPsObject.Properties["Perm"].Value as int?;

            return fileInfo;
        }

        /// <summary>
        /// Restores missing directory in the specified SFSR request.
        /// </summary>
        /// <param name="request"></param>
        private void RestoreMissingDirectory(SingleFileSnapshotRestoreRequest request)
        {
            PelnetiaLogger.LogBeginFunction();

            try
            {
                // Walks up from the file's parent directory toward the volume root, collecting
                // directories that GetFileInfo reports missing, and stops at the first one that
                // does not. It then recreates the collected ones from the snapshot, parents first.
                var dirList = new List<string>();

                // volOffset is 5, the length of /vol/. A last slash at or before that index means
                // the path is no deeper than /vol/name.
                int volOffset = "/vol/".Length;

                string targetPath = request.Path;

                while (true)
                {
                    int index = targetPath.LastIndexOf('/');

                    // must be in /vol/volname/dirname..., check 'vol/volname' level only
                    if (index <= volOffset)
                    {
                        break;
                    }

                    // Cuts request.Path at the last slash of the current prefix, which equals
                    // trimming targetPath since it is a prefix of request.Path. For
                    // /vol/v1/d1/d2/file.txt the passes give /vol/v1/d1/d2, then /vol/v1/d1, then
                    // /vol/v1.
                    targetPath = request.Path.Substring(0, index);
                    PelnetiaLogger.LogTrace(targetPath);

                    // reach volume level
                    if (targetPath.IndexOf('/', volOffset) <= 0)
                    {
                        // With no slash after the volume name, targetPath is the volume itself, as
                        // in /vol/v1. The volume is never checked or restored.
                        break;
                    }

                    // check if directory exists
                    var fileInfoRequest = new GetFileInfoRequest(request.StorageSystem, targetPath, request);

                    // Each check is a full GetFileInfo call with its own pooled connection. Any
                    // result for which DirectoryNotExist is false ends the walk, including a
                    // failed lookup.
                    var fileInfo = GetFileInfo(fileInfoRequest);

                    if (fileInfo == null || !fileInfo.DirectoryNotExist())
                    {
                        break;
                    }

                    dirList.Add(targetPath);
                }

                if (dirList.Count() > 0)
                {
                    // reverse list for restoring
                    dirList.Reverse();

                    // After reversing, parents come before children: the example above handles
                    // /vol/v1/d1 before /vol/v1/d1/d2.
                    foreach (var dir in dirList)
                    {
                        PelnetiaLogger.LogTrace(string.Format("Restore directory: {0}", dir));

                        // The path from GetFilePathInLunPath gets a leading slash if it lacks one.
                        // The source is /.snapshot/, then the snapshot name, then that path, so
                        // snap1 and /d1 give /.snapshot/snap1/d1.
                        var destDirPath = PathUtils.GetFilePathInLunPath(dir);

                        if (!destDirPath.StartsWith("/"))
                        {
                            destDirPath = "/" + destDirPath;
                        }

                        var sourceDirPath = "/.snapshot/" + request.SnapName + destDirPath;

                        PelnetiaLogger.LogTrace(string.Format("sourceDirPath: {0} destDirPath: {1}", sourceDirPath, destDirPath));

                        // WithContent is set to false after construction, so with-content false is
                        // sent whatever the last constructor argument set.
                        var cloneDirectoryRequest = new CreateCloneDirectoryRequest(request.Volume, sourceDirPath, destDirPath, request.SnapName, request.StorageSystem, true);
                        cloneDirectoryRequest.WithContent = false;
                        var response = CreateCloneDirectory(cloneDirectoryRequest);

                        // A null response or any code other than success stops the loop.
                        // Directories already recreated in earlier passes stay in place.
                        if (response == null || response.Result.SDError != (int)SDAPIErrors.SDAPI_SUCCESS)
                        {
                            PelnetiaLogger.LogError(string.Format("Failed to restore directory: {0}", dir));

                            // Throwing here aborts SingleFileSnapshotRestore before the file
                            // restore is issued. Its PelnetiaException handler turns this into a
                            // SnapshotSFSRFailed result.
                            throw new PelnetiaException("Failed to restore missing directory.", response.Result.Message);
                        }
                    }
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
	}
}
