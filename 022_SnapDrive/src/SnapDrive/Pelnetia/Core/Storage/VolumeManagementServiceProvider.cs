/*
 * Runs volume and qtree operations on a storage system by building cmdlets (Get-NcVol, New-NcVol,
 * Update-NcVol, Remove-NcVol, Set-NcVol, Dismount-NcVol, Get-NcQtree, Invoke-NcSystemApi and the
 * volume option, autosize and total-files setters) and running them through the PSInvoker of a
 * pooled StorageConnection. Each public operation resolves the storage system id through
 * StorageSystemManager, takes a connection handle from the pool inside a using block, runs its
 * cmdlet and fills a typed response. Six operations turn failures into an SDError code and message
 * on the response, while UpdateExportPolicy and GetQtrees let wrapped exceptions reach the caller.
 * Provisioning runs in a fixed order: create, update attributes built by GetVolumeAttributes, then
 * option, autosize and total-files cmdlets through the shared InvokePSCommandNonFatal helper,
 * which takes its inputs as private delegates. The class has no fields, so calls share no state
 * beyond the connection pool.
 */
using System;
using System.Text;
using System.Linq;
using System.Collections;
using System.Diagnostics;
using System.Collections.Generic;
using DataONTAP.C.Types.Volume;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.PowerShell;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using DataONTAP.C.Types.Qtree;
using SnapDrive.Pelnetia.Common.Configuration;
using SnapDrive.Resources;

namespace SnapDrive.Pelnetia.Core.Storage
{
    /// <summary>
    /// This class provides methods to create, clone, remove and query volumes in storage system
    /// </summary>
    public class VolumeManagementServiceProvider : SDVolumeManagement
    {
        /// <summary>
        /// Callback that InvokePSCommandNonFatal runs once a cmdlet finishes or fails. The success
        /// path passes null, while both failure paths pass an exception, so a success callback must
        /// not read its argument.
        /// </summary>
        private delegate void eventLogCallback(Exception e);
        /// <summary>
        /// This delegate and the getCommand, getErrorMessage and getSuccessMessage delegates after
        /// it return their text only when InvokePSCommandNonFatal calls them, so a caller can point
        /// a local delegate at new text between two calls, as ApplyAutoSizeOptions does for its
        /// second autosize call.
        /// </summary>
        private delegate string getBeginMessage();
        private delegate string getCommand();
        private delegate string getErrorMessage();
        /// <summary>
        /// Callers return a captured list rather than a copy, so parameters added to that list
        /// after the delegate is created, but before InvokePSCommandNonFatal runs, are still passed
        /// to the cmdlet.
        /// </summary>
        private delegate List<KeyValuePair<string, object>> getParams();
        private delegate string getSuccessMessage();

        /// <summary>
        /// Looks up volumes either by name or by junction path and, on request, adds aggregate
        /// space from the first vserver entry; the reply itself is built by
        /// GetVolumesExtension.GenerateGetVolumesResult. Every failure inside the inner try ends as
        /// SDInvalidInput on the returned response, so this method does not throw to its caller.
        /// </summary>
        public GetVolumesResponse GetVolumes(GetVolumesRequest request)
        {
            // The outer try exists only so the finally logs the function end on every exit,
            // including the early returns for a bad request or an unknown storage system.
            try
            {
                PelnetiaLogger.LogBeginFunction();
                GetVolumesResponse response = new GetVolumesResponse();
                // Start from success; each failure branch below overwrites both the code and the
                // message.
                response.Result.SDError = (int)SDError.SDNoError;

                try
                {
                    // A null or invalid request is answered directly with SDInvalidInput and
                    // returned, without going through the catch below.
                    if (null == request || !request.IsValid())
                    {
                        response.Result.SDError = (int)SDError.SDInvalidInput;
                        response.Result.Message = SDResources.VOLUMEMA_ERRORTHEGE_468;
                        PelnetiaLogger.LogCriticalError("Error: The GetVolumes request is invalid.");
                        return response;
                    }

                    PelnetiaLogger.LogTrace("Looking up StoragesystemId");
                    // A null or invalid id means no credentials are configured for that storage
                    // system, and the response is returned with SDInvalidInput and a formatted
                    // message instead of throwing.
                    SDStorageSystemId storageSystemId = StorageSystemManager.GetStorageSystemId(request.StorageSystemId);
                    if (null == storageSystemId || !storageSystemId.IsValid)
                    {
                        response.Result.SDError = (int)SDError.SDInvalidInput;
                        response.Result.Message = string.Format(SDResources.CIFSSERV_ERRORTHECR_227, request.StorageSystemId);
                        PelnetiaLogger.LogCriticalError(String.Format("The credentials for Storagesystem {0} is not configured", request.StorageSystemId));
                        return response;
                    }
                    PelnetiaLogger.LogTrace(string.Format("Storage system id: {0}", storageSystemId.Identity));

                    PelnetiaLogger.LogTrace("Getting a connection from pool");
                    // A using block accepts a null handle and skips the dispose, which is why the
                    // null check can sit inside it; a handle that is not null is disposed on every
                    // exit from the block, returning the connection to the pool.
                    PelnetiaObjectHandle<StorageConnection> connectionHandle = PoolFactory.GetStorageConnectionPool(request).GetResource(storageSystemId);
                    using (connectionHandle)
                    {
                        // Thrown here so the inner catch turns it into the response's error
                        // message like any other failure.
                        if (null == connectionHandle)
                        {
                            PelnetiaException nsfex = new PelnetiaException(String.Format(SDResources.CIFSSERV_ERRORFAILE_228, request.StorageSystemId), SDResources.CIFSSHAD_RESOLUTION_238);
                            PelnetiaLogger.LogError(String.Format("Error: Failed to get connection for storage system id : {0}. Resolution: Please check the Storage System IPAddress, FQDN and also the credentials.", request.StorageSystemId));
                            throw nsfex;
                        }

                        StorageConnection connection = connectionHandle.Instance;
                        //Prepare command
                        Command cmd = new Command("Get-NcVol");
                        cmd.Parameters.Add("Controller", connection.StorageSystem);
                        // Query template with only VolumeIdAttributes filled in; it is sent only
                        // in the junction path branch.
                        VolumeAttributes volAttributes = new VolumeAttributes();
                        volAttributes.VolumeIdAttributes = new VolumeIdAttributes();
                        // Name lookup is used only when nested junction paths are not requested
                        // and at least one volume name is given. With Volumes ["vol1","vol2"] and
                        // GetNestJunctionPath false the cmdlet gets Name as a two-element array
                        // and the trace reads "Name: vol1,vol2". With GetNestJunctionPath true the
                        // junction path query is used even if names were given.
                        if (!request.GetNestJunctionPath && request.Volumes != null && request.Volumes.Count() > 0)
                        {
                            cmd.Parameters.Add("Name", request.Volumes.ToArray());
                            if (request.Volumes != null && request.Volumes.Count() > 0)
                            {
                                PelnetiaLogger.LogTrace(string.Format("Name: {0}", request.Volumes.Aggregate<string>((vol, volappend) => vol + "," + volappend)));
                            }
                        }
                        else
                        {
                            // The junction path is copied as it stands, including when the request
                            // holds null for it.
                            volAttributes.VolumeIdAttributes.JunctionPath = request.JunctionPath;
                            cmd.Parameters.Add("Query", volAttributes);
                            PelnetiaLogger.LogTrace(string.Format("Query on {0}", volAttributes.VolumeIdAttributes.JunctionPath));
                        }

                        PelnetiaLogger.LogTrace("invoking Get-NcVol command");
                        IEnumerable<VolumeAttributes> volAttribs = connection.PSInvoker.RunCommand<VolumeAttributes>(cmd, null);
                        PelnetiaLogger.LogTrace("invoking Get-NcVol command-done");

                        List<VserverAggregateInfo> aggregateAttribs = null;
                        // GetAggregateSpace is nullable, so both null and false skip the vserver
                        // lookup and leave aggregateAttribs null for the reply builder.
                        if (request.GetAggregateSpace != null && request.GetAggregateSpace == true)
                        {
                            var getVserverInfo = new GetVserverInfoRequest(storageSystemId.Identity);
                            var getVserverInfoResult = StorageServiceProviderFactory.VserverManagementServiceProvider.GetVserverInfo(getVserverInfo);
                            // The vserver reply must have succeeded and carry at least one entry
                            // whose first element has a vserver name; any gap throws, and the
                            // inner catch reports it as a failed retrieval.
                            if (getVserverInfoResult == null || getVserverInfoResult.Result == null || getVserverInfoResult.Result.SDError != (int)SDError.SDNoError
                                || getVserverInfoResult.VserverInfo == null || getVserverInfoResult.VserverInfo.Count <= 0 || getVserverInfoResult.VserverInfo[0] == null ||
                                String.IsNullOrEmpty(getVserverInfoResult.VserverInfo[0].VserverName))
                            {
                                throw new PelnetiaException(SDResources.COULD_NOT_DETERMINE_VSERVER_INFO);
                            }
                            PelnetiaLogger.LogTrace(string.Format("Vserver name : {0}", getVserverInfoResult.VserverInfo[0].VserverName));
                            // Only the first vserver entry's aggregate list is used, whatever the
                            // count of entries returned.
                            aggregateAttribs = getVserverInfoResult.VserverInfo[0].AggrInfoList;
                        }

                        //Build the reply
                        GetVolumesExtension.GenerateGetVolumesResult(response, volAttribs, request, aggregateAttribs);
                    }
                }
                catch (Exception ex)
                {
                    // Every caught failure, whether a missing connection, a cmdlet error or a
                    // vserver lookup error, is reported as SDInvalidInput, with the message taken
                    // from the wrapping exception's ToString so the inner cause appears in it.
                    response.Result.SDError = (int)SDError.SDInvalidInput;
                    PelnetiaLogger.LogError("Error: Retrieving storage system volume information failed", ex);
                    PelnetiaException pelnetiaEx = new PelnetiaException(SDResources.VOLUMEMA_ERRORRETRI_469, ex);
                    response.Result.Message = pelnetiaEx.ToString();
                }
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Creates a volume with New-NcVol, then applies further attributes and options with
        /// follow-up cmdlets on the same pooled connection. Any PelnetiaException, including those
        /// from the follow-up steps, sets SDGenericError on the result and writes error event 135;
        /// other exceptions are wrapped first.
        /// </summary>
        public ProvisionVolumeResponse ProvisionVolume(ProvisionVolumeRequest request)
        {
            PelnetiaLogger.LogBeginFunction();

            ProvisionVolumeResponse response = new ProvisionVolumeResponse();
            try
            {
                // Result is set before validation so the early return for an unknown storage
                // system still reports through the same response object.
                response.Result.SDError = (int)SDError.SDNoError;

                // Name, aggregate, size, junction path and storage system are all required; a
                // missing one throws, and the PelnetiaException catch below reports it as
                // SDGenericError with error event 135 naming the volume, or an empty name when
                // VolumeInfo itself is null.
                if (null == request || null == request.VolumeInfo || string.IsNullOrEmpty(request.VolumeInfo.Name) ||
                    string.IsNullOrEmpty(request.VolumeInfo.Aggregate) || string.IsNullOrEmpty(request.VolumeInfo.Size) ||
                    string.IsNullOrEmpty(request.VolumeInfo.JunctionPath) || string.IsNullOrEmpty(request.VolumeInfo.StorageSystem))
                {
                    PelnetiaException pelnetiaEx = new PelnetiaException(SDResources.VOLUMEMA_INVALIDINP_470, SDResources.CIFSSERV_PLEASEVERI_232);
                    PelnetiaLogger.LogError("Invalid input specified for creation of Volume. Please verify the input specified.");
                    throw pelnetiaEx;
                }

                PelnetiaLogger.LogTrace("Looking up StoragesystemId");
                SDStorageSystemId storageSystemId = StorageSystemManager.GetStorageSystemId(request.VolumeInfo.StorageSystem);
                // Returns at once with SDGenericError and no event log entry, unlike the failure
                // paths that go through the catch blocks.
                if (null == storageSystemId || !storageSystemId.IsValid)
                {
                    response.Result.SDError = (int)SDError.SDGenericError;
                    response.Result.Message = string.Format(SDResources.CIFSSERV_ERRORTHECR_227, request.VolumeInfo.StorageSystem);
                    PelnetiaLogger.LogCriticalError(String.Format("Error: The credentials for Storagesystem {0} is not configured", request.VolumeInfo.StorageSystem));
                    return response;
                }
                PelnetiaLogger.LogTrace(string.Format("Storage system id: {0}", storageSystemId.Identity));

                PelnetiaLogger.LogTrace("Getting a connection from pool");
                // The handle is released at the end of the using block, after all follow-up
                // cmdlets have run on this one connection.
                PelnetiaObjectHandle<StorageConnection> connectionHandle = PoolFactory.GetStorageConnectionPool(request).GetResource(storageSystemId);
                using (connectionHandle)
                {
                    if (null == connectionHandle)
                    {
                        PelnetiaException nsfex = new PelnetiaException(String.Format(SDResources.CIFSSERV_FAILEDTOGE_219, request.VolumeInfo.StorageSystem));
                        PelnetiaLogger.LogError(String.Format("Failed to get storage system connection for storage system id : {0}", request.VolumeInfo.StorageSystem));
                        throw nsfex;
                    }

                    StorageConnection connection = connectionHandle.Instance;

                    //Prepare command

                    //create only basic volume
                    Command cmd = new Command("New-NcVol");
                    // These five parameters are always sent; validation above has already ensured
                    // each is non-empty.
                    cmd.Parameters.Add("Controller", connection.StorageSystem);
                    cmd.Parameters.Add("Name", request.VolumeInfo.Name);
                    cmd.Parameters.Add("Aggregate", request.VolumeInfo.Aggregate);
                    cmd.Parameters.Add("Size", request.VolumeInfo.Size);
                    cmd.Parameters.Add("JunctionPath", request.VolumeInfo.JunctionPath);

                    // Optional string settings are passed only when non-empty, and nullable
                    // settings only when they have a value, so the cmdlet's own defaults apply to
                    // anything left unset.
                    if (!string.IsNullOrEmpty(request.VolumeInfo.VirtualStorageServerContext))
                    {
                        cmd.Parameters.Add("VserverContext", request.VolumeInfo.VirtualStorageServerContext);
                    }

                    if (!string.IsNullOrEmpty(request.VolumeInfo.AntivirusOnAccessPolicy))
                    {
                        cmd.Parameters.Add("AntivirusOnAccessPolicy", request.VolumeInfo.AntivirusOnAccessPolicy);
                    }

                    if (!string.IsNullOrEmpty(request.VolumeInfo.Comment))
                    {
                        cmd.Parameters.Add("Comment", request.VolumeInfo.Comment);
                    }

                    if (!string.IsNullOrEmpty(request.VolumeInfo.ExportPolicy))
                    {
                        cmd.Parameters.Add("ExportPolicy", request.VolumeInfo.ExportPolicy);
                    }

                    if (!string.IsNullOrEmpty(request.VolumeInfo.FlexCacheCachePolicy))
                    {
                        cmd.Parameters.Add("FlexCacheCachePolicy", request.VolumeInfo.FlexCacheCachePolicy);
                    }

                    if (!string.IsNullOrEmpty(request.VolumeInfo.FlexCacheFillPolicy))
                    {
                        cmd.Parameters.Add("FlexCacheFillPolicy", request.VolumeInfo.FlexCacheFillPolicy);
                    }

                    if (!string.IsNullOrEmpty(request.VolumeInfo.FlexCacheOriginVolume))
                    {
                        cmd.Parameters.Add("FlexCacheOriginVolume", request.VolumeInfo.FlexCacheOriginVolume);
                    }

                    if (request.VolumeInfo.GroupId.HasValue)
                    {
                        cmd.Parameters.Add("GroupId", request.VolumeInfo.GroupId);
                    }

                    if (request.VolumeInfo.IndexDirectoryFormat.HasValue)
                    {
                        cmd.Parameters.Add("IndexDirectoryFormat", request.VolumeInfo.IndexDirectoryFormat);
                    }

                    if (request.VolumeInfo.JunctionActive.HasValue)
                    {
                        cmd.Parameters.Add("JunctionActive", request.VolumeInfo.JunctionActive);
                    }

                    if (request.VolumeInfo.MaxDirectorySize.HasValue)
                    {
                        cmd.Parameters.Add("MaxDirectorySize", request.VolumeInfo.MaxDirectorySize);
                    }

                    if (request.VolumeInfo.NvFailEnabled.HasValue)
                    {
                        cmd.Parameters.Add("NvFailEnabled", request.VolumeInfo.NvFailEnabled);
                    }

                    if (!string.IsNullOrEmpty(request.VolumeInfo.SecurityStyle))
                    {
                        cmd.Parameters.Add("SecurityStyle", request.VolumeInfo.SecurityStyle);
                    }

                    if (!string.IsNullOrEmpty(request.VolumeInfo.SnapshotPolicy))
                    {
                        cmd.Parameters.Add("SnapshotPolicy", request.VolumeInfo.SnapshotPolicy);
                    }

                    if (!string.IsNullOrEmpty(request.VolumeInfo.SpaceGuarantee))
                    {
                        // The SpaceGuarantee setting is sent under the cmdlet parameter name
                        // SpaceReserve.
                        cmd.Parameters.Add("SpaceReserve", request.VolumeInfo.SpaceGuarantee);
                    }

                    if (!string.IsNullOrEmpty(request.VolumeInfo.State))
                    {
                        cmd.Parameters.Add("State", request.VolumeInfo.State);
                    }

                    if (!string.IsNullOrEmpty(request.VolumeInfo.Type))
                    {
                        cmd.Parameters.Add("Type", request.VolumeInfo.Type);
                    }

                    if (!string.IsNullOrEmpty(request.VolumeInfo.UnixPermissions))
                    {
                        cmd.Parameters.Add("UnixPermissions", request.VolumeInfo.UnixPermissions);
                    }

                    if (request.VolumeInfo.UserId.HasValue)
                    {
                        cmd.Parameters.Add("UserId", request.VolumeInfo.UserId);
                    }

                    if (request.VolumeInfo.VirtualStorageServerRoot.HasValue)
                    {
                        // VirtualStorageServerRoot is sent as VserverRoot here and again to
                        // Update-NcVol below.
                        cmd.Parameters.Add("VserverRoot", request.VolumeInfo.VirtualStorageServerRoot);
                    }

                    if (!string.IsNullOrEmpty(request.VolumeInfo.QosPolicyGroup))
                    {
                        cmd.Parameters.Add("QosPolicyGroup", request.VolumeInfo.QosPolicyGroup);
                    }

                    if (request.VolumeInfo.VmAlignSector.HasValue)
                    {
                        cmd.Parameters.Add("VmAlignSector", request.VolumeInfo.VmAlignSector);
                    }

                    if (!string.IsNullOrEmpty(request.VolumeInfo.VmAlignSuffix))
                    {
                        cmd.Parameters.Add("VmAlignSuffix", request.VolumeInfo.VmAlignSuffix);
                    }

                    IEnumerable<VolumeAttributes> createOutput = null;
                    try
                    {
                        // Information event 135 is written before the cmdlet runs, so a failed
                        // creation leaves both this entry and the error entry from the catch
                        // blocks.
                        PelnetiaLogger.LogEvent(EventLogEntryType.Information, 20, 135, new string[] { request.VolumeInfo.Name });
                        PelnetiaLogger.LogTrace("invoking command");
                        createOutput = connection.PSInvoker.RunCommand<VolumeAttributes>(cmd, null);
                        PelnetiaLogger.LogTrace("invoking command-done");
                        // Creation must return exactly one non-null result. A null output formats
                        // the message with "null", and two results format it with "2"; the throw
                        // lands in the catch right below, which wraps it.
                        if (createOutput == null || createOutput.Count() != 1 || createOutput.ElementAt(0) == null)
                        {
                            throw new PelnetiaException(String.Format(SDResources.VOLUMEMA_INVALIDRES_472, createOutput != null ? createOutput.Count().ToString() : "null"));
                        }
                    }
                    catch (System.Exception ex)
                    {
                        // ProcessPstException wraps the cmdlet error with the resource text. That
                        // PelnetiaException reaches the outer PelnetiaException catch, which sets
                        // SDGenericError.
                        PelnetiaException pelnetiaEx = PelnetiaException.ProcessPstException(ex, SDResources.VOLUMEMA_FAILEDTOCR_471);
                        PelnetiaLogger.LogError("Failed to create volume.");
                        throw pelnetiaEx;
                    }
                    PelnetiaLogger.LogTrace("Creation of volume-successful");

                    //Update volume options using Update-NcVol commands

                    //Prepare the update volume command
                    VolumeAttributes query = new VolumeAttributes();
                    // Update-NcVol selects the target by this query, which carries only the volume
                    // name.
                    query.Name = request.VolumeInfo.Name;
                    // GetVolumeAttributes always fills in snapshot, space, autosize, autodelete
                    // and security parts, so this update runs on every provisioning call, not only
                    // when extra settings were given.
                    VolumeAttributes volumeUpdate = GetVolumeAttributes(request.VolumeInfo);
                    volumeUpdate.NcController = connection.StorageSystem;
                    Command cmdUpdateVolume = new Command("Update-NcVol");
                    cmdUpdateVolume.Parameters.Add("Controller", connection.StorageSystem);
                    cmdUpdateVolume.Parameters.Add("Attributes", volumeUpdate);
                    cmdUpdateVolume.Parameters.Add("Query", query);
                    if (request.VolumeInfo.VirtualStorageServerRoot.HasValue)
                    {
                        cmdUpdateVolume.Parameters.Add("VserverRoot", request.VolumeInfo.VirtualStorageServerRoot);
                    }

                    //Execute the ps command
                    IEnumerable<PSObject> updateOutput = null;
                    try
                    {
                        PelnetiaLogger.LogTrace("invoking update-ncvol command");
                        // Only a null output is treated as failure here; an empty output passes.
                        updateOutput = connection.PSInvoker.RunCommand(cmdUpdateVolume, null);
                        PelnetiaLogger.LogTrace("invoking update-ncvol command - done");
                        if (updateOutput == null)
                        {
                            throw new PelnetiaException(String.Format(SDResources.VOLUMEMA_INVALIDRES_473));
                        }
                    }
                    catch (System.Exception ex)
                    {
                        PelnetiaException pelnetiaEx = PelnetiaException.ProcessPstException(ex, SDResources.VOLUMEMA_FAILEDTOUP_474);
                        PelnetiaLogger.LogError("Failed to update volume settings");
                        throw pelnetiaEx;
                    }

                    PelnetiaLogger.LogTrace("Update of volume-successful");

                    // These three steps run in this order after the update; each returns early
                    // when its settings are empty. A cmdlet exception in any of them is rethrown
                    // by InvokePSCommandNonFatal, so the method reports SDGenericError even though
                    // the volume already exists, while a null output is only logged and the next
                    // step still runs.
                    ApplyOtherVolumeOptions(request, connection);
                    ApplyAutoSizeOptions(request, connection);
                    ApplyTotalFiles(request, connection);
                    // The response volume is built from the request values, not from the cmdlet
                    // output.
                    response.Volume = new SDStorageVolume(request.VolumeInfo.Name, request.VolumeInfo.StorageSystem, request.VolumeInfo.JunctionPath, request.VolumeInfo.SecurityStyle);
                    return response;
                }
            }
            catch (PelnetiaException pelnetiaEx)
            {
                // The exception itself becomes the result, so its message and resolution text are
                // what the caller sees.
                response.Result = pelnetiaEx;
                response.Result.SDError = (int)SDError.SDGenericError;
                PelnetiaLogger.LogEvent(EventLogEntryType.Error, 20, 135, new string[] { request != null && request.VolumeInfo != null ? request.VolumeInfo.Name : string.Empty });
            }
            catch (Exception ex)
            {
                // Non-Pelnetia exceptions are wrapped so the caller still gets a PelnetiaException
                // result with the inner exception kept.
                PelnetiaException pelnetiaEx = new PelnetiaException(SDResources.VOLUMEMA_FAILEDTOPR_475, ex);
                response.Result = pelnetiaEx;
                response.Result.SDError = (int)SDError.SDGenericError;
                PelnetiaLogger.LogEvent(EventLogEntryType.Error, 20, 135, new string[] { request != null && request.VolumeInfo != null ? request.VolumeInfo.Name : string.Empty });
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Sets the read_realloc, schedsnapname and extent options in one set-ncvoloption call when
        /// at least one of them is given. The call is made through InvokePSCommandNonFatal, so a
        /// null output is only logged while a thrown error propagates to ProvisionVolume.
        /// </summary>
        private void ApplyOtherVolumeOptions(ProvisionVolumeRequest request, StorageConnection connection)
        {
            PelnetiaLogger.LogBeginFunction();

            // Returns before building anything when none of the three settings is given, so no
            // cmdlet runs.
            if (string.IsNullOrEmpty(request.VolumeInfo.ReadRealloc) && string.IsNullOrEmpty(request.VolumeInfo.SchedSnapName) && string.IsNullOrEmpty(request.VolumeInfo.ExtentEnabled))
            {
                PelnetiaLogger.LogTrace("nothing to do");
                return;
            }

            // The parameter list holds Name and, once any option is collected, Options; the
            // controller travels on each option object through NcController.
            List<KeyValuePair<string, object>> kparams = new List<KeyValuePair<string, object>>();
            KeyValuePair<string, object> param1 = new KeyValuePair<string, object>("Name", request.VolumeInfo.Name);
            kparams.Add(param1);

            List<VolumeOptionInfo> listOfOptions = new List<VolumeOptionInfo>();

            // The delegate is created before Options is added, but it returns the same list
            // object, so the later addition is still passed when the helper calls it.
            getParams parameters = () => { return kparams; };

            // Each non-empty setting becomes one VolumeOptionInfo. With only ReadRealloc and
            // ExtentEnabled set, Options holds two entries, read_realloc and extent, in that
            // order.
            if (!string.IsNullOrEmpty(request.VolumeInfo.ReadRealloc))
            {
                PelnetiaLogger.LogTrace("setting read_realloc");
                var readReallocOption = new VolumeOptionInfo();
                readReallocOption.Name = "read_realloc";
                readReallocOption.Value = request.VolumeInfo.ReadRealloc;
                readReallocOption.NcController = connection.StorageSystem;
                listOfOptions.Add(readReallocOption);
            }

            if (!string.IsNullOrEmpty(request.VolumeInfo.SchedSnapName))
            {
                PelnetiaLogger.LogTrace("setting schedsnapname");
                var schedsnapNameOption = new VolumeOptionInfo();
                schedsnapNameOption.Name = "schedsnapname";
                schedsnapNameOption.Value = request.VolumeInfo.SchedSnapName;
                schedsnapNameOption.NcController = connection.StorageSystem;
                listOfOptions.Add(schedsnapNameOption);
            }

            if (!string.IsNullOrEmpty(request.VolumeInfo.ExtentEnabled))
            {
                PelnetiaLogger.LogTrace("setting extentenabled");
                var extentEnabledOption = new VolumeOptionInfo();
                extentEnabledOption.Name = "extent";
                extentEnabledOption.Value = request.VolumeInfo.ExtentEnabled;
                extentEnabledOption.NcController = connection.StorageSystem;
                listOfOptions.Add(extentEnabledOption);
            }

            // After the early return at least one setting is non-empty, so this count is greater
            // than zero whenever it is reached.
            if (listOfOptions.Count > 0)
            {
                KeyValuePair<string, object> param2 = new KeyValuePair<string, object>("Options", listOfOptions);
                kparams.Add(param2);
            }

            getBeginMessage startMessage = () => { return "Setting read-realloc, schedsnapname for volume"; };
            getCommand getCommand = () => { return "set-ncvoloption"; };
            getErrorMessage getErrorMsg = () => { return SDResources.SETVOLOPT_BADRESULT; };
            getSuccessMessage getSuccessMsg = () => { return "Set read-realloc, schedsnapname for volume finished"; };
            // Success and failure both log event 133, as Information or Error. On a null output
            // the error callback is given an exception built from the error message, so e.Message
            // is always set when the failure branch reads it.
            eventLogCallback logError = (Exception e) =>
            {
                PelnetiaLogger.LogError(string.Format("Setting volume options failed {0} : for {1}", e.Message, request.VolumeInfo.Name));
                PelnetiaLogger.LogEvent(EventLogEntryType.Error, 20, 133, new string[] { request.VolumeInfo.Name });
            };
            eventLogCallback logSuccess = (Exception e) => { PelnetiaLogger.LogEvent(EventLogEntryType.Information, 20, 133, new string[] { request.VolumeInfo.Name }); };
            InvokePSCommandNonFatal(connection, startMessage, getCommand, parameters, getErrorMsg, getSuccessMsg, logError, logSuccess);

            PelnetiaLogger.LogEndFunction();
        }

        /// <summary>
        /// Applies autosize settings with up to two set-ncvolautosize calls that share one
        /// parameter list: a first call for Mode with the grow and shrink thresholds, then a second
        /// call that enables autosize with the increment and maximum size.
        /// </summary>
        private void ApplyAutoSizeOptions(ProvisionVolumeRequest request, StorageConnection connection)
        {
            PelnetiaLogger.LogBeginFunction();

            // Returns without any call only when all five autosize settings are empty.
            if (request.VolumeInfo.AutosizeGrowThresholdPercent == null &&
                request.VolumeInfo.AutosizeShrinkThresholdPercent == null &&
                string.IsNullOrEmpty(request.VolumeInfo.MaxAutosize) &&
                string.IsNullOrEmpty(request.VolumeInfo.AutosizeIncrement) &&
                string.IsNullOrEmpty(request.VolumeInfo.AutoSizeMode) )
            {
                PelnetiaLogger.LogTrace("nothing to do");
                return;
            }

            // Name and Controller are kept in locals so they can be put back after the list is
            // cleared between the two calls.
            List<KeyValuePair<string, object>> kparams = new List<KeyValuePair<string, object>>();
            KeyValuePair<string, object> param1 = new KeyValuePair<string, object>("Name", request.VolumeInfo.Name);
            KeyValuePair<string, object> param2 = new KeyValuePair<string, object>("Controller", connection.StorageSystem);
            kparams.Add(param1);
            kparams.Add(param2);

            getBeginMessage startMessage = () => { return "Setting autosize for volume"; };
            getCommand getCommand = () => { return "set-ncvolautosize"; };
            // The parameters delegate returns the shared kparams list, so each call sends whatever
            // the list holds at the moment of that call.
            getParams parameters = () => { return kparams; };
            getErrorMessage getErrorMsg = () => { return SDResources.SETVOL_AUTOSIZE_BADRESULT; };
            getSuccessMessage getSuccessMsg = () => { return "Set autosize for volume finished"; };
            eventLogCallback logError = (Exception e) => 
            { 
                PelnetiaLogger.LogError(string.Format("setting volume Autosize failed: {0} for volume: {1} ", e.Message, request.VolumeInfo.Name));
                PelnetiaLogger.LogEvent(EventLogEntryType.Error, 20, 134, new string[] { request.VolumeInfo.Name }); 
            };
            eventLogCallback logSuccess = (Exception e) => { PelnetiaLogger.LogEvent(EventLogEntryType.Information, 20, 134, new string[] { request.VolumeInfo.Name }); };

            // The grow and shrink thresholds are sent only inside this branch, so they go to the
            // cmdlet only together with a mode. With Mode "grow", GrowThresholdPercent 90 and
            // nothing else, the first call sends Name, Controller, Mode and GrowThresholdPercent,
            // and the second sends Name, Controller and Enabled.
            if (!string.IsNullOrEmpty(request.VolumeInfo.AutoSizeMode))
            {
                PelnetiaLogger.LogTrace("setting autosize");
                KeyValuePair<string, object> mode = new KeyValuePair<string, object>("Mode", request.VolumeInfo.AutoSizeMode);
                kparams.Add(mode);

                if (request.VolumeInfo.AutosizeGrowThresholdPercent != null)
                {
                    PelnetiaLogger.LogTrace("setting GrowThresholdPercent");
                    KeyValuePair<string, object> autoSizeGrowThreshold = new KeyValuePair<string, object>("GrowThresholdPercent", request.VolumeInfo.AutosizeGrowThresholdPercent);
                    kparams.Add(autoSizeGrowThreshold);
                }

                if (request.VolumeInfo.AutosizeShrinkThresholdPercent != null)
                {
                    PelnetiaLogger.LogTrace("setting ShrinkThresholdPercent");
                    KeyValuePair<string, object> autoSizeShrinkThreshold = new KeyValuePair<string, object>("ShrinkThresholdPercent", request.VolumeInfo.AutosizeShrinkThresholdPercent);
                    kparams.Add(autoSizeShrinkThreshold);
                }

                startMessage = () => { return "Setting autosize MODE for volume"; };
                InvokePSCommandNonFatal(connection, startMessage, getCommand, parameters, getErrorMsg, getSuccessMsg, logError, logSuccess);

                // clear parameters
                getSuccessMsg = () => { return "Set autosize MODE for volume finished"; };
                // The list is cleared and refilled with Name and Controller, so the second call
                // does not resend the mode or thresholds; the start and success messages are reset
                // for that call.
                kparams.Clear();
                kparams.Add(param1);
                kparams.Add(param2);
                startMessage = () => { return "Setting autosize for volume"; };
                getSuccessMsg = () => { return "Set autosize for volume finished"; };
            }

            if (!string.IsNullOrEmpty(request.VolumeInfo.AutosizeIncrement))
            {
                PelnetiaLogger.LogTrace("setting IncrementSize");
                KeyValuePair<string, object> autoSizeIncrement = new KeyValuePair<string, object>("IncrementSize", request.VolumeInfo.AutosizeIncrement);
                kparams.Add(autoSizeIncrement);
            }

            if (!string.IsNullOrEmpty(request.VolumeInfo.MaxAutosize))
            {
                PelnetiaLogger.LogTrace("setting MaxSize");
                KeyValuePair<string, object> autoSizeMaxiumSize = new KeyValuePair<string, object>("MaximumSize", request.VolumeInfo.MaxAutosize);
                kparams.Add(autoSizeMaxiumSize);
            }

            // Once past the early return, the final call always runs and always sends Enabled as
            // true, even when only a mode or thresholds were given.
            KeyValuePair<string, object> autoSizeEnable = new KeyValuePair<string, object>("Enabled", true);
            kparams.Add(autoSizeEnable);

            InvokePSCommandNonFatal(connection, startMessage, getCommand, parameters, getErrorMsg, getSuccessMsg, logError, logSuccess);

            PelnetiaLogger.LogEndFunction();
        }

        /// <summary>
        /// Sets the volume's total file count with set-NcVolTotalFiles when Files is given; the
        /// helper logs event 136 as Information or Error.
        /// </summary>
        private void ApplyTotalFiles(ProvisionVolumeRequest request, StorageConnection connection)
        {
            PelnetiaLogger.LogBeginFunction();

            // A null Files means no call at all; any non-null value, including zero, is sent.
            if ( request.VolumeInfo.Files == null)
            {
                PelnetiaLogger.LogTrace("nothing to do");
                return;
            }

            List<KeyValuePair<string, object>> kparams = new List<KeyValuePair<string, object>>();
            KeyValuePair<string, object> param1 = new KeyValuePair<string, object>("Name", request.VolumeInfo.Name);
            KeyValuePair<string, object> param2 = new KeyValuePair<string, object>("Controller", connection.StorageSystem);
            kparams.Add(param1);
            kparams.Add(param2);

            getBeginMessage startMessage = () => { return "Setting files/total files for volume"; };
            getCommand getCommand = () => { return "set-NcVolTotalFiles"; };
            getParams parameters = () => { return kparams; };
            getErrorMessage getErrorMsg = () => { return SDResources.SETVOL_TOTAL_FILES_ERROR; };
            getSuccessMessage getSuccessMsg = () => { return "Set total files for volume finished"; };
            eventLogCallback logError = (Exception e) => 
            { 
                PelnetiaLogger.LogError(string.Format("setting volume total files failed: {0} for volume: {1} ", e.Message, request.VolumeInfo.Name));
                PelnetiaLogger.LogEvent(EventLogEntryType.Error, 20, 136, new string[] { request.VolumeInfo.Name }); 
            };
            eventLogCallback logSuccess = (Exception e) => { PelnetiaLogger.LogEvent(EventLogEntryType.Information, 20, 136, new string[] { request.VolumeInfo.Name }); };

            KeyValuePair<string, object> autoSizeIncrement = new KeyValuePair<string, object>("TotalFiles", request.VolumeInfo.Files);
            kparams.Add(autoSizeIncrement);

            // Force is always sent as true together with TotalFiles.
            KeyValuePair<string, object> autoSizeMaxiumSize = new KeyValuePair<string, object>("Force", true);
            kparams.Add(autoSizeMaxiumSize);

            InvokePSCommandNonFatal(connection, startMessage, getCommand, parameters, getErrorMsg, getSuccessMsg, logError, logSuccess);
            PelnetiaLogger.LogEndFunction();
        }

        /// <summary>
        /// Builds the cmdlet from the delegates and runs it on the given connection. A null output
        /// is only logged, with the error callback given an exception holding the error message, and execution carries on. A thrown
        /// error is logged, passed to logError, wrapped and rethrown, so it fails the caller.
        /// </summary>
        private void InvokePSCommandNonFatal(StorageConnection connection, getBeginMessage logBeginMessage, getCommand cmdletName, getParams cmdletParams, getErrorMessage loggingErrorMessage, getSuccessMessage loggingSuccessMessage, eventLogCallback logError, eventLogCallback logSuccess)
        {
            // Each delegate is called at the point its text is needed, so the error message
            // delegate may run twice on a failure path.
            PelnetiaLogger.LogTrace(logBeginMessage());

            Command cmd = new Command(cmdletName());
            // Parameters are added in list order; a repeated key in the list is passed to
            // Parameters.Add again rather than merged.
            List<KeyValuePair<string, object>> parameters = cmdletParams();
            foreach (var param in parameters)
                cmd.Parameters.Add(param.Key, param.Value);

            IEnumerable<PSObject> output = null;
            try
            {
                PelnetiaLogger.LogTrace(string.Format("invoking {0} command", cmd.CommandText));
                output = connection.PSInvoker.RunCommand(cmd, null);
                PelnetiaLogger.LogTrace(string.Format("invoking {0} command done", cmd.CommandText));
                // A null output does not stop the caller: the error is logged and reported to
                // logError, and the method goes on to log the success message.
                if (output == null)
                {
                    PelnetiaLogger.LogError(loggingErrorMessage());
                    if (logError != null) logError(new PelnetiaException(loggingErrorMessage()));
                }
                else
                {
                    if (logSuccess != null) logSuccess(null);
                }
            }
            catch (Exception ex)
            {
                // The exception is wrapped with the error text before the callbacks run, and
                // logError receives the original exception, not the wrapper.
                PelnetiaException pelnetiaEx = PelnetiaException.ProcessPstException(ex, loggingErrorMessage());
                PelnetiaLogger.LogError(loggingErrorMessage());
                if (logError != null) logError(ex);
                throw pelnetiaEx;
            }

            PelnetiaLogger.LogTrace(loggingSuccessMessage());
        }

        /// <summary>
        /// Maps VolumeSettings onto a VolumeAttributes object for Update-NcVol. Snapshot, space,
        /// autosize, autodelete and security parts are always created, even when empty; the
        /// infinite volume part is created only when EnableSnapdiff is set. Null or empty settings
        /// leave the matching attribute unset.
        /// </summary>
        protected VolumeAttributes GetVolumeAttributes(VolumeSettings settings)
        {
            VolumeAttributes volumeAttributes = new VolumeAttributes();
            volumeAttributes.Name = settings.Name;

            volumeAttributes.VolumeSnapshotAttributes = new VolumeSnapshotAttributes();

            if (settings.SnapshotCloneDependency != null)
            {
                volumeAttributes.VolumeSnapshotAttributes.SnapshotCloneDependencyEnabled = settings.SnapshotCloneDependency;
            }

            if (settings.EnableSnapdiff != null)
            {
                // EnableSnapdiff and the two space threshold values set their Specified flag
                // together with the value, while the other fields here are assigned without such a
                // flag.
                volumeAttributes.VolumeInfinitevolAttributes = new VolumeInfinitevolAttributes();
                volumeAttributes.VolumeInfinitevolAttributes.EnableSnapdiff = settings.EnableSnapdiff;
                volumeAttributes.VolumeInfinitevolAttributes.EnableSnapdiffSpecified = true;
            }

            volumeAttributes.VolumeSpaceAttributes = new VolumeSpaceAttributes();
            if (settings.SnapReserve != null)
            {
                volumeAttributes.VolumeSpaceAttributes.PercentageSnapshotReserve = settings.SnapReserve;
            }
            if (settings.FractionalReserve != null)
            {
                volumeAttributes.VolumeSpaceAttributes.PercentageFractionalReserve = settings.FractionalReserve;
            }
            if (!string.IsNullOrEmpty(settings.SpaceMgmtTryFirst))
            {
                volumeAttributes.VolumeSpaceAttributes.SpaceMgmtOptionTryFirst = settings.SpaceMgmtTryFirst;
            }
            if (settings.SpaceNearlyFullThresholdPercent != null)
            {
                volumeAttributes.VolumeSpaceAttributes.SpaceNearlyFullThresholdPercent = settings.SpaceNearlyFullThresholdPercent;
                volumeAttributes.VolumeSpaceAttributes.SpaceNearlyFullThresholdPercentSpecified = true;
            }
            if (settings.SpaceFullThresholdPercent != null)
            {
                volumeAttributes.VolumeSpaceAttributes.SpaceFullThresholdPercent = settings.SpaceFullThresholdPercent;
                volumeAttributes.VolumeSpaceAttributes.SpaceFullThresholdPercentSpecified = true;
            }
            if (settings.FilesysSizeFixed != null)
            {
                volumeAttributes.VolumeSpaceAttributes.IsFilesysSizeFixed = settings.FilesysSizeFixed;
            }
            // The autosize part is attached empty; autosize values are sent by
            // ApplyAutoSizeOptions instead.
            volumeAttributes.VolumeAutosizeAttributes = new VolumeAutosizeAttributes();
            volumeAttributes.VolumeSnapshotAutodeleteAttributes = new VolumeSnapshotAutodeleteAttributes();
            if (settings.AutoDeleteEnabled.HasValue)
            {
                volumeAttributes.VolumeSnapshotAutodeleteAttributes.IsAutodeleteEnabled = settings.AutoDeleteEnabled;
            }
            if (!String.IsNullOrEmpty(settings.Commitment))
            {
                volumeAttributes.VolumeSnapshotAutodeleteAttributes.Commitment = settings.Commitment;
            }
            if (!String.IsNullOrEmpty(settings.DeferDelete))
            {
                volumeAttributes.VolumeSnapshotAutodeleteAttributes.DeferDelete = settings.DeferDelete;
            }
            if (!String.IsNullOrEmpty(settings.Deleteorder))
            {
                volumeAttributes.VolumeSnapshotAutodeleteAttributes.DeleteOrder = settings.Deleteorder;
            }
            if (!String.IsNullOrEmpty(settings.DeferDeletePrefix))
            {
                // DeferDeletePrefix is stored in the Prefix field of the autodelete attributes.
                volumeAttributes.VolumeSnapshotAutodeleteAttributes.Prefix = settings.DeferDeletePrefix;
            }
            if (settings.TargetFreeSpace != null)
            {
                volumeAttributes.VolumeSnapshotAutodeleteAttributes.TargetFreeSpace = settings.TargetFreeSpace;
            }
            if (!String.IsNullOrEmpty(settings.Trigger))
            {
                volumeAttributes.VolumeSnapshotAutodeleteAttributes.Trigger = settings.Trigger;
            }
            if (!String.IsNullOrEmpty(settings.DestroyList))
            {
                volumeAttributes.VolumeSnapshotAutodeleteAttributes.DestroyList = settings.DestroyList;
            }
            
            volumeAttributes.VolumeSecurityAttributes = new VolumeSecurityAttributes();
            try
            {
                // Enum.Parse runs with ignoreCase true, so a style differing only in letter case
                // from a member name still parses. An empty style gives Mixed, and a string that
                // fails to parse is logged as a critical error and also falls back to Mixed, so
                // this method never throws on the style.
                if (!String.IsNullOrEmpty(settings.SecurityStyle))
                {
                    volumeAttributes.VolumeSecurityAttributes.Style = (VolumeSecurityStyle)Enum.Parse(typeof(VolumeSecurityStyle), settings.SecurityStyle, true);
                }
                else
                {
                    volumeAttributes.VolumeSecurityAttributes.Style = VolumeSecurityStyle.Mixed;
                }
            }
            catch (Exception)
            {
                PelnetiaLogger.LogCriticalError("Error: Unknown security style: " + settings.SecurityStyle);
                volumeAttributes.VolumeSecurityAttributes.Style = VolumeSecurityStyle.Mixed;
            }
            return volumeAttributes;
        }

        /// <summary>
        /// Creates a volume clone by sending a hand-built volume-clone-create request through
        /// Invoke-NcSystemApi. Only an exception counts as failure; the cmdlet output is not
        /// inspected.
        /// </summary>
        public CreateVolumeCloneResponse CreateVolumeClone(CreateVolumeCloneRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            CreateVolumeCloneResponse response = new CreateVolumeCloneResponse();

            try
            {
                // Result is replaced with a new SDMessage before use, unlike the other operations,
                // which rely on the one the response already holds.
                response.Result = new SDMessage();
                response.Result.SDError = (int)SDError.SDNoError;

                // Clone name, parent volume name and storage system are required; a missing one is
                // reported as SDGenericError through the PelnetiaException catch.
                if (null == request || String.IsNullOrEmpty(request.CloneVolumeName) ||
                    String.IsNullOrEmpty(request.ParentVolumeName) || String.IsNullOrEmpty(request.StorageSystem))
                {
                    PelnetiaException pelnetiaEx = new PelnetiaException(SDResources.VOLCLONE_INVALID_INPUT);
                    PelnetiaLogger.LogError("Error: Invalid input specified for volume clone operation");
                    throw pelnetiaEx;
                }

                // Get storage system id.
                PelnetiaLogger.LogTrace("Looking up StoragesystemId");
                SDStorageSystemId storageSystemId = StorageSystemManager.GetStorageSystemId(request.StorageSystem);
                if (null == storageSystemId || !storageSystemId.IsValid)
                {
                    response.Result.SDError = (int)SDError.SDGenericError;
                    response.Result.Message = string.Format(SDResources.CIFSSERV_ERRORTHECR_227, request.StorageSystem);
                    PelnetiaLogger.LogCriticalError(String.Format("Error: The credentials for Storagesystem {0} is not configured", request.StorageSystem));
                    return response;
                }

                PelnetiaLogger.LogTrace(string.Format("Storage system id: {0}", storageSystemId.Identity));

                // Get the connection object.
                PelnetiaLogger.LogTrace("Getting a connection from pool");
                PelnetiaObjectHandle<StorageConnection> connectionHandle = PoolFactory.GetStorageConnectionPool(request).GetResource(storageSystemId);

                using (connectionHandle)
                {

                    if (null == connectionHandle)
                    {
                        PelnetiaException nsfex = new PelnetiaException(String.Format(SDResources.CIFSSERV_FAILEDTOGE_219, request.StorageSystem));
                        PelnetiaLogger.LogError(String.Format("Failed to get storage system connection for storage system id : {0}", request.StorageSystem));
                        throw nsfex;
                    }

                    StorageConnection connection = connectionHandle.Instance;


                    // Each value goes through XmlEscape before being placed in an element. With
                    // clone "c1", parent "p1" and snapshot "s1" the request reads
                    // <volume-clone-create><volume>c1</volume><parent-volume>p1</parent-volume><parent-snapshot>s1</parent-snapshot></volume-clone-create>.
                    StringBuilder createCloneRequest = new StringBuilder();
                    createCloneRequest.Append("<volume-clone-create>");
                    createCloneRequest.Append("<volume>");
                    createCloneRequest.Append(SnapDrive.Pelnetia.Common.Infrastructure.Serializer.XmlEscape(request.CloneVolumeName));
                    createCloneRequest.Append("</volume>");
                    createCloneRequest.Append("<parent-volume>");
                    createCloneRequest.Append(SnapDrive.Pelnetia.Common.Infrastructure.Serializer.XmlEscape(request.ParentVolumeName));
                    createCloneRequest.Append("</parent-volume>");
                    // Optional elements are written only when their value is non-empty, and in
                    // this fixed order.
                    if (!String.IsNullOrEmpty(request.ParentSnapshotName))
                    {
                        createCloneRequest.Append("<parent-snapshot>");
                        createCloneRequest.Append(SnapDrive.Pelnetia.Common.Infrastructure.Serializer.XmlEscape(request.ParentSnapshotName));
                        createCloneRequest.Append("</parent-snapshot>");
                    }

                    if (!String.IsNullOrEmpty(request.SpaceReserve))
                    {
                        createCloneRequest.Append("<space-reserve>");
                        createCloneRequest.Append(SnapDrive.Pelnetia.Common.Infrastructure.Serializer.XmlEscape(request.SpaceReserve));
                        createCloneRequest.Append("</space-reserve>");
                    }

                    if (!String.IsNullOrEmpty(request.JunctionPath))
                    {
                        createCloneRequest.Append("<junction-path>");
                        createCloneRequest.Append(SnapDrive.Pelnetia.Common.Infrastructure.Serializer.XmlEscape(request.JunctionPath));
                        createCloneRequest.Append("</junction-path>");
                    }

                    // The two flags are written only when true; false and null both leave the
                    // element out.
                    if (request.JunctionActive !=null && request.JunctionActive == true)
                    {
                        createCloneRequest.Append("<junction-active>true</junction-active>");
                    }

                    if (request.UseSnaprestoreLicense != null && request.UseSnaprestoreLicense == true)
                    {
                        createCloneRequest.Append("<use-snaprestore-license>true</use-snaprestore-license>");
                    }


                    createCloneRequest.Append("</volume-clone-create>");


                    // The full request text, including all escaped values, is written to the trace
                    // log.
                    PelnetiaLogger.LogTrace(createCloneRequest.ToString());

                    // Information event 159 names both the clone and its parent; no error event is
                    // written on failure.
                    PelnetiaLogger.LogEvent(EventLogEntryType.Information, 20, 159, new string[] { request.CloneVolumeName, request.ParentVolumeName });

                    //Prepare PS command
                    Command cmdVolumeCloneCreate = new Command("Invoke-NcSystemApi");
                    cmdVolumeCloneCreate.Parameters.Add("Controller", connection.StorageSystem);
                    cmdVolumeCloneCreate.Parameters.Add("RequestXML", createCloneRequest.ToString());
                    //Execute the ps command
                    try
                    {
                        PelnetiaLogger.LogTrace("Invoking volume-clone-create" + request.ToString());
                        connection.PSInvoker.RunCommand(cmdVolumeCloneCreate, null);
                        PelnetiaLogger.LogTrace("Invoking volume-clone-create - Done");
                    }
                    catch (Exception ex)
                    {
                        PelnetiaException pelnetiaEx = PelnetiaException.ProcessPstException(ex, SDResources.VOLCLONE_FAILED);
                        PelnetiaLogger.LogError("Failed to create volume clone");
                        throw pelnetiaEx;
                    }

                    PelnetiaLogger.LogTrace("Creation of volume clone-successful");
                    // The security style of the returned volume is the literal "unknown", since
                    // the clone call returns nothing that is read here.
                    response.Volume = new SDStorageVolume(request.CloneVolumeName, request.StorageSystem, request.JunctionPath, "unknown");
                    return response;
                }

            }
            catch (PelnetiaException pelnetiaEx)
            {
                response.Result = pelnetiaEx;
                response.Result.SDError = (int)SDError.SDGenericError;
            }
            catch (Exception ex)
            {
                PelnetiaException pelnetiaEx = new PelnetiaException(SDResources.VOLCLONE_FAILED, ex);
                response.Result = pelnetiaEx;
                response.Result.SDError = (int)SDError.SDGenericError;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Deletes a volume with Remove-NcVol. Invalid input, a missing connection and cmdlet
        /// failures all end as SDGenericError on the response.
        /// </summary>
        public SDGetRemoveVolumeResponse RemoveVolume(SDGetRemoveVolumeRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            SDGetRemoveVolumeResponse response = new SDGetRemoveVolumeResponse(); ;

            try
            {
                response.Result.SDError = (int)SDError.SDNoError;

                // Name and storage system are required; a missing one throws into the
                // PelnetiaException catch below.
                if (null == request || String.IsNullOrEmpty(request.Name) || String.IsNullOrEmpty(request.StorageSystem))
                {
                    PelnetiaException pelnetiaEx = new PelnetiaException(SDResources.VOLUMEDEL_INVALIDINP, SDResources.CIFSSERV_PLEASEVERI_232);
                    PelnetiaLogger.LogError("Invalid input specified for deletion of Volume. Please verify the input specified.");
                    throw pelnetiaEx;
                }

                //Get storage system id.
                PelnetiaLogger.LogTrace("Looking up StoragesystemId");
                SDStorageSystemId storageSystemId = StorageSystemManager.GetStorageSystemId(request.StorageSystem);
                if (null == storageSystemId || !storageSystemId.IsValid)
                {
                    response.Result.SDError = (int)SDError.SDGenericError;
                    response.Result.Message = string.Format(SDResources.CIFSSERV_ERRORTHECR_227, request.StorageSystem);
                    PelnetiaLogger.LogCriticalError(String.Format("Error: The credentials for Storagesystem {0} is not configured", request.StorageSystem));
                    return response;
                }

                PelnetiaLogger.LogTrace(string.Format("Storage system id: {0}", storageSystemId.Identity));

                // Get the connection object.
                PelnetiaLogger.LogTrace("Getting a connection from pool");
                PelnetiaObjectHandle<StorageConnection> connectionHandle = PoolFactory.GetStorageConnectionPool(request).GetResource(storageSystemId);
                using (connectionHandle)
                {
                    if (null == connectionHandle)
                    {
                        PelnetiaException nsfex = new PelnetiaException(String.Format(SDResources.CIFSSERV_FAILEDTOGE_219, request.StorageSystem));
                        PelnetiaLogger.LogError(String.Format("Failed to get storage system connection for storage system id : {0}", request.StorageSystem));
                        throw nsfex;
                    }

                    StorageConnection connection = connectionHandle.Instance;
                    //Prepare command
                    Command cmdVolumeDeletion = new Command("Remove-NcVol");
                    cmdVolumeDeletion.Parameters.Add("Controller", connection.StorageSystem);
                    cmdVolumeDeletion.Parameters.Add("Name", request.Name);
                    // Confirm is passed as false so that PowerShell does not ask for confirmation
                    // before the removal.
                    cmdVolumeDeletion.Parameters.Add("Confirm", false);

                    // The vserver context is passed only when non-empty.
                    if (!String.IsNullOrEmpty(request.VServerContext))
                    {
                        cmdVolumeDeletion.Parameters.Add("VserverContext", request.VServerContext);
                    }

                    //Execute the ps command
                    IEnumerable<VolumeAttributes> removeOutput = null;
                    try
                    {
                        // Information event 121 is written before the removal runs.
                        PelnetiaLogger.LogEvent(EventLogEntryType.Information, 20, 121, new string[] { request.Name });
                        PelnetiaLogger.LogTrace("invoking command");
                        removeOutput = connection.PSInvoker.RunCommand<VolumeAttributes>(cmdVolumeDeletion, null);
                        PelnetiaLogger.LogTrace("invoking command-done");
                        // Only a null output is treated as failure; an empty result passes.
                        if (removeOutput == null)
                        {
                            throw new PelnetiaException(String.Format(SDResources.VOLUMEDEL_INVALIDRES));
                        }
                    }
                    catch (Exception ex)
                    {
                        PelnetiaException pelnetiaEx = PelnetiaException.ProcessPstException(ex, SDResources.VOLUMEDEL_FAILEDTOREM);
                        PelnetiaLogger.LogError("Failed to remove volume.");
                        throw pelnetiaEx;
                    }

                    PelnetiaLogger.LogTrace("Removal of volume-successful");

                    // The returned volume carries only the name and storage system from the
                    // request.
                    response.Volume = new SDStorageVolume(request.Name, request.StorageSystem);
                    return response;
                }

            }
            catch (PelnetiaException pelnetiaEx)
            {
                response.Result = pelnetiaEx;
                response.Result.SDError = (int)SDError.SDGenericError;
            }
            catch (Exception ex)
            {
                PelnetiaException pelnetiaEx = new PelnetiaException(SDResources.VOLUMEDEL_FAILEDTOREM, ex);
                response.Result = pelnetiaEx;
                response.Result.SDError = (int)SDError.SDGenericError;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Sets volume state
        /// </summary>
        /// <param name="request">Request class containing the required details for setting the volume state</param>
        /// <returns>Response class with the volume object and state of the volume filled in</returns>
        public SetVolumeStateResponse SetVolumeState(SetVolumeStateRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            SetVolumeStateResponse response = new SetVolumeStateResponse();

            try
            {
                response.Result.SDError = (int)SDError.SDNoError;
                if (null == request || String.IsNullOrEmpty(request.Name) || String.IsNullOrEmpty(request.StorageSystem))
                {
                    PelnetiaException pelnetiaEx =
                        new PelnetiaException(SDResources.VOLUMESTATE_INVALIDINP, SDResources.CIFSSERV_PLEASEVERI_232);
                    PelnetiaLogger.LogError(
                        "Invalid input specified for Settings state of Volume. Please verify the input specified.");
                    throw pelnetiaEx;
                }
                // A state outside the three supported values throws with the invalid state
                // message, which the PelnetiaException catch reports as SDGenericError.
                if ((request.VolumeState != VolumeState.offline) && (request.VolumeState != VolumeState.online) &&
                    (request.VolumeState != VolumeState.restricted))
                {
                    PelnetiaException pelnetiaEx = new PelnetiaException(SDResources.VOLUMESTATE_INVALIDSTATE,
                                                          SDResources.CIFSSERV_PLEASEVERI_232);
                    PelnetiaLogger.LogError("Invalid volume state. Please verify the input specified.");
                    throw pelnetiaEx;
                }

                //Get storage system id.
                PelnetiaLogger.LogTrace("Looking up StoragesystemId");
                SDStorageSystemId storageSystemId = StorageSystemManager.GetStorageSystemId(request.StorageSystem);
                if (null == storageSystemId || !storageSystemId.IsValid)
                {
                    response.Result.SDError = (int)SDError.SDGenericError;
                    response.Result.Message = string.Format(SDResources.CIFSSERV_ERRORTHECR_227, request.StorageSystem);
                    PelnetiaLogger.LogCriticalError(String.Format("Error: The credentials for Storagesystem {0} is not configured", request.StorageSystem));
                    return response;
                }

                PelnetiaLogger.LogTrace(string.Format("Storage system id: {0}", storageSystemId.Identity));

                // Get the connection object.
                PelnetiaLogger.LogTrace("Getting a connection from pool");
                PelnetiaObjectHandle<StorageConnection> connectionHandle = PoolFactory.GetStorageConnectionPool(request).GetResource(storageSystemId);
                using (connectionHandle)
                {
                    if (null == connectionHandle)
                    {
                        PelnetiaException nsfex = new PelnetiaException(String.Format(SDResources.CIFSSERV_FAILEDTOGE_219, request.StorageSystem));
                        PelnetiaLogger.LogError(String.Format("Failed to get storage system connection for storage system id : {0}", request.StorageSystem));
                        throw nsfex;
                    }

                    StorageConnection connection = connectionHandle.Instance;

                    //Prepare command
                    Command cmdSetVolumeState = new Command("Set-NcVol");
                    cmdSetVolumeState.Parameters.Add("Controller", connection.StorageSystem);
                    cmdSetVolumeState.Parameters.Add("Name", request.Name);
                    // The state becomes one switch parameter; the three branches match the three
                    // states allowed by the check above, so exactly one switch is always added.
                    if (request.VolumeState == VolumeState.offline)
                    {
                        cmdSetVolumeState.Parameters.Add("Offline", true);
                    }
                    else if (request.VolumeState == VolumeState.online)
                    {
                        cmdSetVolumeState.Parameters.Add("Online", true);
                    }
                    else if(request.VolumeState == VolumeState.restricted)
                    {
                        cmdSetVolumeState.Parameters.Add("Restricted", true);
                    }

                    if (!String.IsNullOrEmpty(request.VServerContext))
                    {
                        cmdSetVolumeState.Parameters.Add("VserverContext", request.VServerContext);
                    }

                    //Execute the ps command
                    IEnumerable<VolumeAttributes> setVolumeStateOutput = null;
                    try
                    {
                        // Information event 162 records the volume name and the requested state.
                        PelnetiaLogger.LogEvent(EventLogEntryType.Information, 20, 162, new string[] { request.Name, request.VolumeState.ToString() });
                        PelnetiaLogger.LogTrace("invoking command");
                        setVolumeStateOutput = connection.PSInvoker.RunCommand<VolumeAttributes>(cmdSetVolumeState, null);
                        PelnetiaLogger.LogTrace("invoking command-done");
                        // The cmdlet must return exactly one result carrying a non-null state. A
                        // missing piece throws, and the catch below wraps it as a failed state
                        // change.
                        if (setVolumeStateOutput == null ||
                            setVolumeStateOutput.Count() != 1 ||
                            setVolumeStateOutput.ElementAt(0) == null ||
                            setVolumeStateOutput.First().VolumeStateAttributes == null ||
                            setVolumeStateOutput.First().VolumeStateAttributes.State == null)
                        {
                            throw new PelnetiaException(String.Format(SDResources.VOLUMESTATE_INVALIDRES,
                                                                 setVolumeStateOutput != null
                                                                     ? setVolumeStateOutput.Count().ToString()
                                                                     : "null"));
                        }
                        
                        // The reported state is compared in lower case, so "Online" and "online"
                        // both map to VolumeState.online. A reported string other than the three
                        // names leaves response.State unchanged, with no error.
                        string status = setVolumeStateOutput.First().VolumeStateAttributes.State.ToString();
                        if (status.ToLower() == "offline")
                        {
                                response.State = VolumeState.offline;
                        }
                        else if (status.ToLower() == "online")
                        {
                                response.State = VolumeState.online;
                        }
                        else if (status.ToLower() == "restricted")
                        {
                            response.State = VolumeState.restricted;
                        }
                    }
                    catch (Exception ex)
                    {
                        PelnetiaException pelnetiaEx = PelnetiaException.ProcessPstException(ex, SDResources.VOLUMESTATE_FAILEDTOSET);
                        PelnetiaLogger.LogError("Failed to set volume state");
                        throw pelnetiaEx;
                    }

                    PelnetiaLogger.LogTrace("Set volume state-successful");

                    response.Volume = new SDStorageVolume(request.Name, request.StorageSystem);
                    return response;
                }
            }
            catch (PelnetiaException pelnetiaEx)
            {
                response.Result = pelnetiaEx;
                response.Result.SDError = (int)SDError.SDGenericError;
            }
            catch (Exception ex)
            {
                PelnetiaException pelnetiaEx = new PelnetiaException(SDResources.VOLUMESTATE_FAILEDTOSET, ex);
                response.Result = pelnetiaEx;
                response.Result.SDError = (int)SDError.SDGenericError;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }



        /// <summary>
        /// Dismounts volume
        /// </summary>
        /// <param name="request">Request containing the detials for dismounting the volume</param>
        /// <returns>Response class with the volume object set in it</returns>        
        public DismountVolumeResponse DismountVolume(DismountVolumeRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            DismountVolumeResponse response = new DismountVolumeResponse(); ;

            try
            {
                response.Result.SDError = (int)SDError.SDNoError;

                if (null == request || string.IsNullOrEmpty(request.Name) || string.IsNullOrEmpty(request.StorageSystem))
                {
                    PelnetiaException pelnetiaEx = new PelnetiaException(SDResources.VOLUMEDISM_INVALIDINP, SDResources.CIFSSERV_PLEASEVERI_232);
                    // The exception object itself is logged here, not a separate message string.
                    PelnetiaLogger.LogError(pelnetiaEx);
                    throw pelnetiaEx;
                }

                //Get storage system id.
                PelnetiaLogger.LogTrace("Looking up StoragesystemId");
                SDStorageSystemId storageSystemId = StorageSystemManager.GetStorageSystemId(request.StorageSystem);
                if (null == storageSystemId || !storageSystemId.IsValid)
                {
                    response.Result.SDError = (int)SDError.SDGenericError;
                    response.Result.Message = string.Format(SDResources.CIFSSERV_ERRORTHECR_227, request.StorageSystem);
                    PelnetiaLogger.LogCriticalError(String.Format("Error: The credentials for Storagesystem {0} is not configured", request.StorageSystem));
                    return response;
                }

                PelnetiaLogger.LogTrace(string.Format("Storage system id: {0}", storageSystemId.Identity));

                // Get the connection object.
                PelnetiaLogger.LogTrace("Getting a connection from pool");
                PelnetiaObjectHandle<StorageConnection> connectionHandle = PoolFactory.GetStorageConnectionPool(request).GetResource(storageSystemId);
                using (connectionHandle)
                {
                    if (null == connectionHandle)
                    {
                        PelnetiaException nsfex = new PelnetiaException(String.Format(SDResources.CIFSSERV_FAILEDTOGE_219, request.StorageSystem));
                        PelnetiaLogger.LogError(String.Format("Failed to get storage system connection for storage system id : {0}", request.StorageSystem));
                        throw nsfex;
                    }

                    StorageConnection connection = connectionHandle.Instance;
                    //Prepare command
                    Command cmdVolumeDismount = new Command("Dismount-NcVol");
                    cmdVolumeDismount.Parameters.Add("Controller", connection.StorageSystem);
                    cmdVolumeDismount.Parameters.Add("Name", request.Name);
                    // Force is always passed, carrying whatever value the request holds.
                    cmdVolumeDismount.Parameters.Add("Force", request.Force);

                    if (!String.IsNullOrEmpty(request.VServerContext))
                    {
                        cmdVolumeDismount.Parameters.Add("VserverContext", request.VServerContext);
                    }

                    //Execute the ps command
                    IEnumerable<VolumeAttributes> dismountOutput = null;
                    try
                    {
                        // Information event 163 is written before the cmdlet runs.
                        PelnetiaLogger.LogEvent(EventLogEntryType.Information, 20, 163, new string[] { request.Name });
                        PelnetiaLogger.LogTrace("invoking command");
                        dismountOutput = connection.PSInvoker.RunCommand<VolumeAttributes>(cmdVolumeDismount, null);
                        PelnetiaLogger.LogTrace("invoking command-done");
                        // The dismount must return exactly one non-null result; any other output
                        // throws, and the catch below wraps it.
                        if (dismountOutput == null ||
                            dismountOutput.Count() != 1 ||
                            dismountOutput.ElementAt(0) == null)
                        {
                            throw new PelnetiaException(String.Format(SDResources.VOLUMEDISM_INVALIDRES, dismountOutput != null ? dismountOutput.Count().ToString() : "null"));
                        }
                    }
                    catch (Exception ex)
                    {
                        PelnetiaException pelnetiaEx = PelnetiaException.ProcessPstException(ex, SDResources.VOLUMEDISM_FAILED);
                        PelnetiaLogger.LogError("Failed to remove volume.");
                        throw pelnetiaEx;
                    }

                    PelnetiaLogger.LogTrace("Removal of volume-successful");

                    // The returned volume carries only the name and storage system from the
                    // request.
                    response.Volume = new SDStorageVolume(request.Name, request.StorageSystem);
                    return response;
                }
            }
            catch (PelnetiaException pelnetiaEx)
            {
                response.Result = pelnetiaEx;
                response.Result.SDError = (int)SDError.SDGenericError;
            }
            catch (Exception ex)
            {
                PelnetiaException pelnetiaEx = new PelnetiaException(SDResources.VOLUMEDISM_FAILED, ex);
                response.Result = pelnetiaEx;
                response.Result.SDError = (int)SDError.SDGenericError;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }

        /// <summary>
        /// Sets the export policy of one volume through Update-NcVol, finding the volume by name.
        /// This method has no catch, so connection and cmdlet failures reach the caller as
        /// PelnetiaException instead of being put in the response. The request is not checked for null.
        /// </summary>
        public UpdateExportPolicyResponse UpdateExportPolicy(UpdateExportPolicyRequest request)
        {
            
            try
            {
                PelnetiaLogger.LogBeginFunction();
                UpdateExportPolicyResponse response = new UpdateExportPolicyResponse();

                //Get storage system id.
                PelnetiaLogger.LogTrace("Looking up StoragesystemId");
                SDStorageSystemId storageSystemId = StorageSystemManager.GetStorageSystemId(request.StorageSystem);
                // An unknown storage system is the one failure returned on the response, as
                // SDGenericError, instead of being thrown.
                if (null == storageSystemId || !storageSystemId.IsValid)
                {
                    response.Result.SDError = (int)SDError.SDGenericError;
                    response.Result.Message = string.Format(SDResources.CIFSSERV_ERRORTHECR_227, request.StorageSystem);
                    PelnetiaLogger.LogCriticalError(String.Format("Error: The credentials for Storagesystem {0} is not configured", request.StorageSystem));
                    return response;
                }

                PelnetiaLogger.LogTrace(string.Format("Storage system id: {0}", storageSystemId.Identity));

                // Get the connection object.
                PelnetiaLogger.LogTrace("Getting a connection from pool");
                PelnetiaObjectHandle<StorageConnection> connectionHandle = PoolFactory.GetStorageConnectionPool(request).GetResource(storageSystemId);
                using (connectionHandle)
                {
                    if (null == connectionHandle)
                    {
                        PelnetiaException nsfex = new PelnetiaException(String.Format(SDResources.CIFSSERV_FAILEDTOGE_219, request.StorageSystem));
                        PelnetiaLogger.LogError(String.Format("Failed to get storage system connection for storage system id : {0}", request.StorageSystem));
                        throw nsfex;
                    }

                    StorageConnection connection = connectionHandle.Instance;

                    //Prepare the update volume command
                    VolumeAttributes query = new VolumeAttributes();
                    // The query selects the volume by name only, and the attributes carry only the
                    // export policy, so Update-NcVol changes nothing else on the volume.
                    query.Name = request.Volume;
                    VolumeAttributes attributes = new VolumeAttributes();
                    attributes.VolumeExportAttributes = new VolumeExportAttributes();
                    attributes.VolumeExportAttributes.Policy = request.ExportPolicy;
                    // The controller is set on both the export part and the outer attributes
                    // object.
                    attributes.VolumeExportAttributes.NcController = connection.StorageSystem;
                    attributes.NcController = connection.StorageSystem;
                    Command cmdUpdateVolume = new Command("Update-NcVol");
                    cmdUpdateVolume.Parameters.Add("Controller", connection.StorageSystem);
                    cmdUpdateVolume.Parameters.Add("Attributes", attributes);
                    cmdUpdateVolume.Parameters.Add("Query", query);

                    //Execute the ps command
                    IEnumerable<PSObject> updateOutput = null;
                    try
                    {
                        PelnetiaLogger.LogTrace("invoking update-ncvol command");
                        updateOutput = connection.PSInvoker.RunCommand(cmdUpdateVolume, null);
                        PelnetiaLogger.LogTrace("invoking update-ncvol command - done");
                        // Only a null output is treated as failure; it is wrapped by the catch
                        // below and rethrown to the caller.
                        if (updateOutput == null)
                        {
                            throw new PelnetiaException(String.Format(SDResources.VOLUMEMA_INVALIDRES_473));
                        }
                    }
                    catch (System.Exception ex)
                    {
                        PelnetiaException pelnetiaEx = PelnetiaException.ProcessPstException(ex, SDResources.VOLUMEMA_FAILEDTOUP_474);
                        PelnetiaLogger.LogError("Failed to update volume settings");
                        throw pelnetiaEx;
                    }

                    PelnetiaLogger.LogTrace("Update of export policy-successful");

                    // On success the response is returned with no fields set by this method.
                    return response;
                }

            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Lists qtrees with Get-NcQtree and maps each one to an SDQtree. There is no outer catch,
        /// so a missing connection or a failed query reaches the caller as PelnetiaException; only
        /// an unknown storage system is returned on the response.
        /// </summary>
        public GetQtreesResponse GetQtrees(GetQtreesRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                GetQtreesResponse response = new GetQtreesResponse();
                PelnetiaLogger.LogTrace("Looking up StoragesystemId");
                SDStorageSystemId storageSystemId = StorageSystemManager.GetStorageSystemId(request.StorageSystemId);
                if (null == storageSystemId || !storageSystemId.IsValid)
                {
                    response.Result.SDError = (int)SDError.SDGenericError;
                    response.Result.Message = string.Format(SDResources.CIFSSERV_ERRORTHECR_227, request.StorageSystemId);
                    PelnetiaLogger.LogCriticalError(String.Format("Error: The credentials for Storagesystem {0} is not configured", request.StorageSystemId));
                    return response;
                }
                PelnetiaLogger.LogTrace(string.Format("Storage system id: {0}", storageSystemId.Identity));

                PelnetiaLogger.LogTrace("Getting a connection from pool");
                PelnetiaObjectHandle<StorageConnection> connectionHandle = PoolFactory.GetStorageConnectionPool(request).GetResource(storageSystemId);
                using (connectionHandle)
                {
                    if (null == connectionHandle)
                    {
                        PelnetiaException nsfex = new PelnetiaException(String.Format(SDResources.CIFSSERV_FAILEDTOGE_219, request.StorageSystemId));
                        PelnetiaLogger.LogError(String.Format("Failed to get storage system connection for storage system id : {0}", request.StorageSystemId));
                        throw nsfex;
                    }
                    StorageConnection connection = connectionHandle.Instance;

                    //Prepare command
                    Command cmd = new Command("Get-NcQtree");
                    cmd.Parameters.Add("Controller", connection.StorageSystem);
                    // Volume filters the query only when the list holds at least one name;
                    // otherwise no Volume parameter is sent and the query covers the whole
                    // controller.
                    if (request.Volumes != null && request.Volumes.Count > 0)
                    {
                        cmd.Parameters.Add("Volume", request.Volumes);
                    }

                    IEnumerable<QtreeInfo> qtreesAttribs = null;
                    try
                    {
                        PelnetiaLogger.LogTrace("invoking Get-NcQtree command");
                        qtreesAttribs = connection.PSInvoker.RunCommand<QtreeInfo>(cmd, null);
                        PelnetiaLogger.LogTrace("invoking Get-NcQtree command - done");
                        // A null output is turned into an exception, which the catch below wraps
                        // and rethrows.
                        if (qtreesAttribs == null)
                        {
                            throw new PelnetiaException(String.Format(SDResources.QTREE_INVALIDRESPONSE));
                        }
                        var result = new List<SDQtree>();
                        // Entries whose Qtree value is null are skipped; the Select is an identity
                        // step, so only the Where filter has an effect.
                        var filteredQtrees = qtreesAttribs.Select(qtree => qtree).Where((qtree) => (qtree.Qtree != null));
                        foreach (QtreeInfo qtreeInfo in filteredQtrees)
                        {
                            var qtree = new SDQtree();
                            qtree.Name = qtreeInfo.Qtree.ToString();
                            // Id and Volume are converted with ToString directly, while
                            // SecurityStyle and Status fall back to an empty string when null.
                            qtree.Id = qtreeInfo.Id.ToString();
                            qtree.SecurityStyle = qtreeInfo.SecurityStyle != null ? qtreeInfo.SecurityStyle.ToString() : String.Empty;
                            qtree.Status = qtreeInfo.Status != null ? qtreeInfo.Status.ToString() : String.Empty;
                            qtree.Volume = qtreeInfo.Volume.ToString();
                            result.Add(qtree);
                        }
                        response.GetQtreesResult = result;
                    }
                    catch (System.Exception ex)
                    {
                        // The error code and message are set before the rethrow, which then leaves
                        // this method.
                        response.Result.SDError = (int)SDError.SDGenericError;
                        response.Result.Message = SDResources.QTREE_FAILEDTOQUERY;
                        PelnetiaException pelnetiaEx = PelnetiaException.ProcessPstException(ex, SDResources.QTREE_FAILEDTOQUERY);
                        PelnetiaLogger.LogError("Failed to query qtrees");
                        throw pelnetiaEx;
                    }

                    PelnetiaLogger.LogTrace("Fetch of qtrees successful");
                }
                // On success the response carries the mapped list, which is empty when no qtree
                // has a name.
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }   
    }
}
