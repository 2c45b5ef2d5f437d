/*
 * Manages initiator groups on a storage controller by running Data ONTAP PowerShell cmdlets over a
 * pooled connection: Get-, New-, Rename- and Remove-NcIgroup, Add-NcIgroupInitiator, and Add- and
 * Remove-NcIgroupPortset. Each public method follows the same path. It validates the request,
 * resolves the storage system name to an id, and borrows a StorageConnection handle from the pool
 * chosen for the request. It then builds a Command with the controller as its first parameter,
 * runs it through the connection's PSInvoker, and turns the InitiatorGroupInfo output into
 * contract IGroup objects with IgroupManagementHelper. Each public method catches its own errors
 * and returns them in the response's Result, mostly with the INVALID_IGROUP code. CreateIgroup
 * reuses AddInitiatorToIgroup to add its initial initiators, and GetIgroup uses the private
 * GetLunMapping to turn a LUN path into igroup names before it queries.
 */
using System.Collections.Generic;
using System;
using System.Diagnostics;
using System.Linq;
using System.Management.Automation.Runspaces;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Common.PowerShell;
using SMCoreContracts;
using SnapDrive.Resources;

namespace SnapDrive.Pelnetia.Core.Storage
{
    /// <summary>
    /// Implements Igroup management using storage system as a service provided by an Storage system
    /// </summary>
    public class IgroupManagementServiceProvider : SMCoreContracts.IgroupManagement
    {

        /// <summary>
        /// Retrieves IGroup information of the storage system. If the request contains
        /// valid set of fields in request containing storagesystem and a LUN path, then it returns
        /// the IGROUP information to which those LUNs are mapped to.
        /// </summary>
        /// Used API - 'Get-NcIgroup'
        /// <param name="request">metadata about the request</param>
        /// <returns>IGROUP informationr</returns>
        public SMCoreContracts.GetIgroupResponse GetIgroup(SMCoreContracts.GetIgroupRequest request)
        {
            // The response is created as the first step inside the try, because every catch below
            // stores the error in response.Result. SDError 0 means success unless a later step
            // overwrites it.
            GetIgroupResponse response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                response = new SMCoreContracts.GetIgroupResponse();
                response.Result.SDError = 0;
                // Only StorageSystem is required here; Lun, Initiators and IgroupNames are
                // optional filters. The exception thrown below is caught by this method's own
                // PelnetiaException catch, so the caller gets INVALID_IGROUP in the response
                // rather than an exception.
                if (request == null || string.IsNullOrEmpty(request.StorageSystem))
                {
                    SMCoreContracts.PelnetiaException ex = new SMCoreContracts.PelnetiaException("Invalid input specified for retrieving IGroup", SDResources.CIFSSERV_PLEASEVERI_232);
                    PelnetiaLogger.LogError(ex);
                    throw ex;
                }

                // With a LUN path, the igroups that LUN is mapped to are looked up first and their
                // names are appended to request.IgroupNames, which changes the caller's request
                // object. For example, a LUN mapped to ig1 and ig2, with IgroupNames initially
                // empty, leaves IgroupNames as [ig1, ig2], and Get-NcIgroup is then filtered to
                // those two names.
                if (!String.IsNullOrEmpty(request.Lun))
                {
                    // Include a LUN match for igroup
                    PelnetiaLogger.LogTrace("Including a LUN match for igroup");
                    try
                    {
                        // Receives the InitiatorGroup value of each mapping entry for the LUN, in
                        // mapping order, with no removal of duplicates.
                        List<string> lunInitiators = new List<string>();
                        // GetLunMapping throws when the LUN has no mapping or the lookup fails. In
                        // that case the error reaches the PelnetiaException catch below and is reported
                        // as INVALID_IGROUP.
                        SMCoreContracts.GetLunMappingInfoResponse lunmappingInfoResponse = GetLunMapping(request, lunInitiators);
                        if (lunmappingInfoResponse.Result.SDError != (int)SDErrors.SDFS_ERR_OK)
                        {
                            response.Result.Message = string.Format(SDResources.CIFSSERV_ERRORTHECR_227, request.Lun);
                            PelnetiaLogger.LogCriticalError(response.Result.Message);
                            return response;
                        }
                        // If the mapping list was empty, nothing is added. If the request also had
                        // no names or initiators, the query below then runs with only the
                        // Controller parameter.
                        request.IgroupNames.AddRange(lunInitiators);
                    }
                    catch (Exception e)
                    {
                        response.Result.Message = e.Message;
                        throw e;
                    }
                }
                PelnetiaLogger.LogTrace("Looking up StoragesystemId");
                // Resolves the name to the id later passed to the pool's GetResource. An unknown
                // or invalid system is reported by returning at once with INVALID_IGROUP and a
                // formatted message, not by throwing, so the catches below are not involved.
                var storageSystemId = StorageSystemManager.GetStorageSystemId(request.StorageSystem);
                if (null == storageSystemId || !storageSystemId.IsValid)
                {
                    response.Result.SDError = (int)SDCIFSErrors.INVALID_IGROUP;
                    response.Result.Message = string.Format(SDResources.CIFSSERV_ERRORTHECR_227, request.StorageSystem);
                    PelnetiaLogger.LogCriticalError(response.Result.Message);
                    return response;
                }
                PelnetiaLogger.LogTrace(string.Format("Storage system id: {0}", storageSystemId.Identity));

                PelnetiaLogger.LogTrace("Getting a connection from pool");
                // The pool is chosen from the request and the handle is borrowed for the resolved
                // id. The using block disposes the handle on every exit from the block, including
                // the returns and throws inside it. A null handle is allowed by using and is
                // checked just below.
                using (PelnetiaObjectHandle<StorageConnection> pooledMachine =
                    PoolFactory.GetStorageConnectionPool(request).GetResource(storageSystemId))
                {
                    // GetResource can yield no handle. This is turned into an PelnetiaException so that
                    // the caller gets the INVALID_IGROUP code.
                    if (pooledMachine == null)
                    {
                        SMCoreContracts.PelnetiaException ex =
                            new SMCoreContracts.PelnetiaException(
                                string.Format(SDResources.CIFSSERV_FAILEDTOGE_219, request.StorageSystem));
                        PelnetiaLogger.LogError(ex);
                        throw ex;
                    }

                    // The controller value passed to the cmdlet and the PSInvoker that runs it
                    // both come from this one borrowed connection.
                    StorageConnection pooledMachineInstance = pooledMachine.Instance;
                    var command = new Command("Get-NcIgroup");
                    command.Parameters.Add("Controller", pooledMachineInstance.StorageSystem);

                    // The Initiator and Name filters are added only when their lists are
                    // non-empty. With neither, Get-NcIgroup receives only the Controller
                    // parameter.
                    if (request.Initiators != null && request.Initiators.Count > 0)
                    {
                        command.Parameters.Add("Initiator", request.Initiators.ToArray());
                    }

                    if (request.IgroupNames != null && request.IgroupNames.Count > 0)
                    {
                        command.Parameters.Add("Name", request.IgroupNames.ToArray());
                    }
                    IEnumerable<DataONTAP.C.Types.Igroup.InitiatorGroupInfo> result = null;
                    try
                    {
                        PelnetiaLogger.LogTrace("invoking command");
                        // RunCommand returns the cmdlet output typed as InitiatorGroupInfo. An
                        // empty result is only logged below, not treated as an error, so a query
                        // that matches nothing still reaches the conversion and returns with the
                        // success code.
                        result = pooledMachineInstance.PSInvoker.RunCommand<DataONTAP.C.Types.Igroup.InitiatorGroupInfo>(command);
                        PelnetiaLogger.LogTrace("invoking command-done");

                        //Check whether any result was returned by Get-Igroup cmdlet
                        if (result == null || result.Count() <= 0)
                        {
                            PelnetiaLogger.LogError("No Igroup information found for the specified input");
                        }
                    }
                    catch (Exception e)
                    {
                        // Any failure of the cmdlet call is converted by ProcessPstException with
                        // a context message and rethrown. It then ends in one of the outer catches
                        // with INVALID_IGROUP.
                        var ex =
                        PelnetiaException.ProcessPstException(e,
                                                         "Failed to get IGroup information.");
                        PelnetiaLogger.LogError(ex);
                        throw ex;
                    }

                    PelnetiaLogger.LogTrace("Retrieval of IGroup information-successful");
                    // All converted igroups are returned here. The other methods that return an
                    // igroup keep only the first converted entry.
                    response.Igroups = IgroupManagementHelper.GetIgroups(result);
                    return response;
                }
            }
            catch (SMCoreContracts.PelnetiaException e)
            {
                // Every PelnetiaException is reported with INVALID_IGROUP, whatever SDError it carried,
                // so callers cannot tell validation errors from controller errors by code.
                response.Result = e;
                // Result is the caught exception object itself, so the SDError assignment changes
                // that object, and its message is what the caller reads.
                response.Result.SDError = (int)SDCIFSErrors.INVALID_IGROUP;
            }
            catch (Exception e)
            {
                // Unexpected exceptions are wrapped so the caller still gets an PelnetiaException
                // result with the original as inner exception.
                var ex = new SMCoreContracts.PelnetiaException("Failed to get IGroup information", e);
                response.Result = ex;
                response.Result.SDError = (int)SDCIFSErrors.INVALID_IGROUP;
            }
            finally
            {
                // Runs on every exit, including the early returns inside the try, so each
                // LogBeginFunction entry gets one matching end entry.
                PelnetiaLogger.LogEndFunction();
            }
            // Reached only after one of the catches has stored the error; the successful paths
            // return from inside the try.
            return response;
        }

        /// <summary>
        /// Creates an IGROUP on storage system
        /// </summary>
        /// Used API - 'New-NcIgroup'
        ///            'Add-NcIgroupInitiator'
        /// <param name="request">metadata about the request</param>
        /// <returns>Additional caller response information</returns>
        public SMCoreContracts.CreateIgroupResponse CreateIgroup(SMCoreContracts.CreateIgroupRequest request)
        {
            CreateIgroupResponse response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                response = new SMCoreContracts.CreateIgroupResponse();
                response.Result.SDError = (int)SDErrors.SDFS_ERR_OK;
                // SDError starts at the OK code above. Name, Protocol and StorageSystem are
                // required. Portset and Type are not checked and are passed to New-NcIgroup as
                // given, even when null or empty.
                if ((request == null) || String.IsNullOrEmpty(request.Name) ||
                    String.IsNullOrEmpty(request.Protocol) || String.IsNullOrEmpty(request.StorageSystem))
                {
                    SMCoreContracts.PelnetiaException ex = new SMCoreContracts.PelnetiaException("Invalid input specified for creating IGroup", SDResources.CIFSSERV_PLEASEVERI_232);
                    PelnetiaLogger.LogError(ex);
                    throw ex;
                }

                PelnetiaLogger.LogTrace("Looking up StoragesystemId");
                // Same lookup as in GetIgroup. An unresolved system returns at once with
                // INVALID_IGROUP, before any cmdlet runs, so no igroup is created.
                var storageSystemId = StorageSystemManager.GetStorageSystemId(request.StorageSystem);
                if (null == storageSystemId || !storageSystemId.IsValid)
                {
                    response.Result.SDError = (int)SDCIFSErrors.INVALID_IGROUP;
                    response.Result.Message = string.Format(SDResources.CIFSSERV_ERRORTHECR_227, request.StorageSystem);
                    PelnetiaLogger.LogCriticalError(response.Result.Message);
                    return response;
                }
                PelnetiaLogger.LogTrace(string.Format("Storage system id: {0}", storageSystemId.Identity));

                PelnetiaLogger.LogTrace("Getting a connection from pool");
                using (PelnetiaObjectHandle<StorageConnection> pooledMachine =
                    PoolFactory.GetStorageConnectionPool(request).GetResource(storageSystemId))
                {
                    // A null handle becomes a PelnetiaException, which this method's catch reports
                    // as INVALID_IGROUP.
                    if (pooledMachine == null)
                    {
                        SMCoreContracts.PelnetiaException ex =
                            new SMCoreContracts.PelnetiaException(
                                string.Format(SDResources.CIFSSERV_FAILEDTOGE_219, request.StorageSystem));
                        PelnetiaLogger.LogError(ex);
                        throw ex;
                    }

                    StorageConnection pooledMachineInstance = pooledMachine.Instance;
                    // New-NcIgroup receives the controller, name, protocol, portset and type in
                    // one call. Initiators are not part of this command; they are added
                    // afterwards, one command each.
                    var command = new Command("New-NcIgroup");
                    command.Parameters.Add("Controller", pooledMachineInstance.StorageSystem);
                    command.Parameters.Add("Name", request.Name);
                    command.Parameters.Add("Protocol", request.Protocol);
                    command.Parameters.Add("PortSet", request.Portset);
                    command.Parameters.Add("Type", request.Type);
                    // The event is written before the cmdlet runs, so it is recorded even when the
                    // creation then fails.
                    PelnetiaLogger.LogEvent(EventLogEntryType.Information, (long)SDEventLogCategories.CIFS_PROTOCOL_MANAGEMENT, (long)SDCIFSEvents.NEW_IGROUP, request.StorageSystem, request.Name, request.Protocol, request.Portset, request.Type);
                    IEnumerable<DataONTAP.C.Types.Igroup.InitiatorGroupInfo> result = null;
                    try
                    {
                        PelnetiaLogger.LogTrace("invoking command");
                        result = pooledMachineInstance.PSInvoker.RunCommand<DataONTAP.C.Types.Igroup.InitiatorGroupInfo>(command);
                        PelnetiaLogger.LogTrace("invoking command-done");

                        //Check whether any result was returned by New-NcIgroup call
                        if (result == null || result.Count() <= 0)
                        {
                            // Empty output is treated as a failure. This throw happens inside the
                            // try, so it passes through the catch below and ProcessPstException
                            // like any cmdlet error.
                            throw new SMCoreContracts.PelnetiaException("Invalid response returned by New-NcIgroup ");
                        }
                    }
                    catch (System.Exception e)
                    {
                        // Every error from the New-NcIgroup step is converted with the creation
                        // context message and rethrown to the outer catches.
                        var ex =
                        SMCoreContracts.PelnetiaException.ProcessPstException(e,
                                                         "Failed to create Igroup");
                        PelnetiaLogger.LogError(ex);
                        throw ex;
                    }

                    PelnetiaLogger.LogTrace("Creation of IGroup-successful");
                    List<SMCoreContracts.IGroup> igroups = IgroupManagementHelper.GetIgroups(result);
                    if (igroups == null)
                    {
                        PelnetiaLogger.LogError("Invalid response returned by New-NcIgroup.Igroup information is null.");
                        // A null conversion result is thrown as an PelnetiaException, so the caller
                        // receives INVALID_IGROUP and no Igroup.
                        throw new SMCoreContracts.PelnetiaException("Invalid response returned by New-NcIgroup. Igroup information is null.");
                    }
                    // Only the first converted igroup is returned. A null list has already been
                    // thrown as an error above. An empty list makes First throw
                    // InvalidOperationException, which the general catch wraps as a
                    // PelnetiaException with INVALID_IGROUP.
                    response.Igroup = igroups.First<SMCoreContracts.IGroup>();

                    // Initiators are added only after the igroup exists, through this class's own
                    // AddInitiatorToIgroup. That call borrows a second pooled connection while
                    // this method's handle is still open. If adding fails, the igroup stays
                    // created and response.Igroup is already set.
                    if (request.Initiators != null && request.Initiators.Count() > 0)
                    {
                        try
                        {
                            PelnetiaLogger.LogTrace("invoking add initiator");
                            var addInitiatorRequest = new AddInitiatorToIgroupRequest(request.Name, request.Initiators, request.StorageSystem, false);
                            var addInitResponse = AddInitiatorToIgroup(addInitiatorRequest);
                            // AddInitiatorToIgroup catches its own errors and reports them in its
                            // response, so a failure shows here as a non-OK SDError. That code and
                            // message are copied into this response, for example
                            // SDAPI_INITIATORS_EXISTS_IN_IGROUP when some initiators were already
                            // present, while the created Igroup is still returned.
                            if (addInitResponse.Result.SDError != (int)SDErrors.SDFS_ERR_OK)
                            {
                                // The message from adding initiators is appended after the current
                                // Result message, with a space between them.
                                response.Result.Message = response.Result.Message + " " + addInitResponse.Result.Message;
                                response.Result.SDError = addInitResponse.Result.SDError;
                            }
                        }
                        catch (System.Exception e)
                        {
                            var ex =
                            PelnetiaException.ProcessPstException(e,
                                                             "Failed to add initiators to Igroup");
                            PelnetiaLogger.LogError(ex);
                            throw ex;
                        }
                        // Initiators is set from the request list whenever that list was
                        // non-empty, even when the add step reported an error. It reflects what
                        // was requested, not what Add-NcIgroupInitiator confirmed.
                        response.Igroup.Initiators = request.Initiators;
                    }
                    return response;
                }
            }
            catch (SMCoreContracts.PelnetiaException e)
            {
                // Any PelnetiaException ends here with INVALID_IGROUP, whether it came from
                // validation, a null handle, the cmdlet or the conversion. An igroup already
                // created on the controller is left in place.
                response.Result = e;
                response.Result.SDError = (int)SDCIFSErrors.INVALID_IGROUP;
            }
            catch (System.Exception e)
            {
                var ex = new SMCoreContracts.PelnetiaException("Failed to create Igroup", e);
                response.Result = ex;
                response.Result.SDError = (int)SDCIFSErrors.INVALID_IGROUP;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }


        /// <summary>
        /// Additional initiators could be added to an existing IGROUP
        /// </summary>
        /// Used API - 'Add-NcIgroupInitiator'
        /// <param name="request">metadata about the request</param>
        /// <returns>Additional caller response information</returns>
        public SMCoreContracts.AddInitiatorToIgroupResponse AddInitiatorToIgroup(SMCoreContracts.AddInitiatorToIgroupRequest request)
        {
            AddInitiatorToIgroupResponse response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                response = new AddInitiatorToIgroupResponse();
                // Starts at the OK code. It stays OK only if every initiator is added without any
                // error being reported.
                response.Result.SDError = (int)SDErrors.SDFS_ERR_OK;
                // Request validation for adding initiators is delegated, so its failures surface
                // through the PelnetiaException catch as INVALID_IGROUP.
                IGroupHelper.ValidateRequest(request);

                PelnetiaLogger.LogTrace("Looking up StoragesystemId");
                var storageSystemId = StorageSystemManager.GetStorageSystemId(request.StorageSystem);
                if (null == storageSystemId || !storageSystemId.IsValid)
                {
                    response.Result.SDError = (int)SDCIFSErrors.INVALID_IGROUP;
                    response.Result.Message = string.Format(SDResources.CIFSSERV_ERRORTHECR_227, request.StorageSystem);
                    PelnetiaLogger.LogCriticalError(response.Result.Message);
                    return response;
                }
                PelnetiaLogger.LogTrace(string.Format("Storage system id: {0}", storageSystemId.Identity));

                PelnetiaLogger.LogTrace("Getting a connection from pool");
                // These two track initiators that the controller reports as already present, so
                // one duplicate does not stop the remaining initiators from being added. They are
                // declared outside the using block and read after the loop.
                bool igrpAlreadyHasInitiator = false;
                List<string> existingInitiators = new List<string>();
                    
                using (PelnetiaObjectHandle<StorageConnection> pooledMachine =
                PoolFactory.GetStorageConnectionPool(request).GetResource(storageSystemId))
                {
                    if (pooledMachine == null)
                    {
                        SMCoreContracts.PelnetiaException ex =
                            new SMCoreContracts.PelnetiaException(
                                string.Format(SDResources.CIFSSERV_FAILEDTOGE_219, request.StorageSystem));
                        PelnetiaLogger.LogError(ex);
                        throw ex;
                    }

                    IEnumerable < DataONTAP.C.Types.Igroup.InitiatorGroupInfo> result = null;
                    StorageConnection pooledMachineInstance = pooledMachine.Instance;
                    // One Add-NcIgroupInitiator call is made per initiator, in list order, on the
                    // same connection. If the list is empty and validation accepts it, no command
                    // runs and the response keeps the OK code.
                    foreach (string initiator in request.Initiators)
                    {
                        var command = new Command("Add-NcIgroupInitiator");
                        command.Parameters.Add("Controller", pooledMachineInstance.StorageSystem);
                        command.Parameters.Add("Name", request.Name);
                        command.Parameters.Add("Initiator", initiator);
                        try
                        {
                            // An event is logged for each initiator before its command runs, so it
                            // appears even when that add then fails.
                            PelnetiaLogger.LogEvent(EventLogEntryType.Information, (long)SDEventLogCategories.CIFS_PROTOCOL_MANAGEMENT, (long)SDCIFSEvents.INITIATOR_ADDED_TO_IGROUP, initiator, request.Name, request.StorageSystem);
                            PelnetiaLogger.LogTrace("invoking command");
                            result = pooledMachineInstance.PSInvoker.RunCommand<DataONTAP.C.Types.Igroup.InitiatorGroupInfo>(command);
                            PelnetiaLogger.LogTrace("invoking command-done");

                            //Check whether any result was returned by Add-NcIgroupInitiator call
                            if (result == null || result.Count() <= 0)
                            {
                                // Empty output counts as a failure. It goes through the catch
                                // below, where it is checked for the already-present text like any
                                // other error.
                                throw new SMCoreContracts.PelnetiaException("Invalid response returned by Add-NcIgroupInitiator");
                            }
                        }
                        catch (Exception e)
                        {
                            var ex =
                            PelnetiaException.ProcessPstException(e,
                                                             "Failed to add initiators to Igroup");
                            PelnetiaLogger.LogError(ex);
                            
                            // The converted error text is matched case-insensitively against
                            // "already contains". A match records the initiator as already
                            // present, sets SDAPI_INITIATORS_EXISTS_IN_IGROUP and moves on to the
                            // next initiator. Any other error is rethrown and ends the loop,
                            // leaving initiators added earlier in place on the igroup.
                            if (!string.IsNullOrEmpty(ex.Message) && ex.Message.ToLower().IndexOf("already contains".ToLower()) != -1)
                            {
                                igrpAlreadyHasInitiator = true;
                                PelnetiaLogger.LogTrace("Igroup already has the initiators");
                                response.Result.SDError = (int)SDAPIErrors.SDAPI_INITIATORS_EXISTS_IN_IGROUP;
                               
                                existingInitiators.Add(initiator);                          
                                continue;
                            }
                            else
                                throw ex;                                
                        }

                        PelnetiaLogger.LogTrace("Adding initiators to IGroup-successful");
                    }
                    // Example: initiators [A, B, C], where B is already in igroup g. A and C are
                    // added, SDError is SDAPI_INITIATORS_EXISTS_IN_IGROUP, and the message reads
                    // "Initiators B already exist in Igroup g". If C had failed for another reason
                    // instead, the outer catch would replace this Result with INVALID_IGROUP.
                    if (igrpAlreadyHasInitiator)
                    {
                        response.Result.Message = string.Format("Initiators {0} already exist in Igroup {1}", string.Join(", ", existingInitiators), request.Name);
                    }
                    return response;
                }
            }
            catch (SMCoreContracts.PelnetiaException e)
            {
                // Anything built before the failure is discarded, including the recorded
                // already-present initiators, because Result is replaced here as a whole.
                response.Result = e;
                response.Result.SDError = (int)SDCIFSErrors.INVALID_IGROUP;
            }
            catch (System.Exception e)
            {
                var ex = new SMCoreContracts.PelnetiaException("Failed to add initiators to IGroup", e);

                response.Result = ex;
                response.Result.SDError = (int)SDCIFSErrors.INVALID_IGROUP;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }
        /// <summary>
        /// IGroup could be bound to a portset
        /// </summary>
        /// Used API - 'Add-NcIgroupPortset'
        /// <param name="request">metadata about the request</param>
        /// <returns>Additional caller response information</returns>
        public SMCoreContracts.BindIgroupToPortSetResponse BindIgroupToPortset(SMCoreContracts.BindIgroupToPortSetRequest request)
        {
            BindIgroupToPortSetResponse response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // Unlike the methods above, SDError is not set here, so a successful bind leaves
                // Result as the response constructor made it.
                response = new BindIgroupToPortSetResponse();
                // Igroup, Portset and StorageSystem are all required. A missing one becomes
                // INVALID_IGROUP through this method's PelnetiaException catch.
                if ((request == null) || String.IsNullOrEmpty(request.Igroup) ||
                    String.IsNullOrEmpty(request.Portset) || String.IsNullOrEmpty(request.StorageSystem))
                {
                    SMCoreContracts.PelnetiaException ex = new SMCoreContracts.PelnetiaException("Invalid input specified for binding IGroup to Portset", SDResources.CIFSSERV_PLEASEVERI_232);
                    PelnetiaLogger.LogError(ex);
                    throw ex;
                }

                PelnetiaLogger.LogTrace("Looking up StoragesystemId");
                var storageSystemId = StorageSystemManager.GetStorageSystemId(request.StorageSystem);
                if (null == storageSystemId || !storageSystemId.IsValid)
                {
                    response.Result.SDError = (int)SDCIFSErrors.INVALID_IGROUP;
                    response.Result.Message = string.Format(SDResources.CIFSSERV_ERRORTHECR_227, request.StorageSystem);
                    PelnetiaLogger.LogCriticalError(response.Result.Message);
                    return response;
                }
                PelnetiaLogger.LogTrace(string.Format("Storage system id: {0}", storageSystemId.Identity));

                PelnetiaLogger.LogTrace("Getting a connection from pool");
                using (PelnetiaObjectHandle<StorageConnection> pooledMachine =
                PoolFactory.GetStorageConnectionPool(request).GetResource(storageSystemId))
                {
                    if (pooledMachine == null)
                    {
                        SMCoreContracts.PelnetiaException ex =
                            new SMCoreContracts.PelnetiaException(
                                string.Format(SDResources.CIFSSERV_FAILEDTOGE_219, request.StorageSystem));
                        PelnetiaLogger.LogError(ex);
                        throw ex;
                    }

                    StorageConnection pooledMachineInstance = pooledMachine.Instance;
                    // Add-NcIgroupPortset is called with the igroup name and the portset name. Its
                    // InitiatorGroupInfo output is converted below into the returned igroup.
                    var command = new Command("Add-NcIgroupPortset");
                    command.Parameters.Add("Controller", pooledMachineInstance.StorageSystem);
                    command.Parameters.Add("Name", request.Igroup);
                    command.Parameters.Add("PortSet", request.Portset);
                    IEnumerable<DataONTAP.C.Types.Igroup.InitiatorGroupInfo> result = null;
                    try
                    {
                        // The event is written inside the try but before the cmdlet runs, so it is
                        // logged even when the bind then fails.
                        PelnetiaLogger.LogEvent(EventLogEntryType.Information, (long)SDEventLogCategories.CIFS_PROTOCOL_MANAGEMENT, (long)SDCIFSEvents.IGROUP_BIND_FROM_PORTSET, request.Igroup, request.Portset, request.StorageSystem);
                        PelnetiaLogger.LogTrace("invoking command");
                        result = pooledMachineInstance.PSInvoker.RunCommand<DataONTAP.C.Types.Igroup.InitiatorGroupInfo>(command);
                        PelnetiaLogger.LogTrace("invoking command-done");

                        //Check whether any result was returned by Add-NcIgroupPortset call
                        if (result == null || result.Count() <= 0)
                        {
                            // Empty output is treated as a failure and passes through the catch
                            // below with the other cmdlet errors.
                            throw new SMCoreContracts.PelnetiaException("Invalid response returned by Add-NcIgroupPortset");
                        }
                    }
                    catch (Exception e)
                    {
                        var ex =
                        PelnetiaException.ProcessPstException(e,
                                                         "Failed to bind Igroup to portset");
                        PelnetiaLogger.LogError(ex);
                        // When the converted error text says the portset is already bound (matched
                        // case-insensitively), the method returns PORTSET_ALREADY_BINDED at once.
                        // This return leaves from inside the catch, so the outer catches do not
                        // turn it into INVALID_IGROUP. The response carries no Igroup in this
                        // case.
                        if (!string.IsNullOrEmpty(ex.Message) && ex.Message.ToLower().IndexOf("Port set is already bound to an igroup".ToLower()) != -1)
                        {
                            PelnetiaLogger.LogTrace("Portset is already bound to Igroup");
                            response.Result.SDError = (int)SDCIFSErrors.PORTSET_ALREADY_BINDED;
                            return response;
                        }
                        throw ex;
                    }

                    PelnetiaLogger.LogTrace("Binding of IGroup to portset-successful");
                    List<SMCoreContracts.IGroup> igroups = IgroupManagementHelper.GetIgroups(result);
                    if (igroups == null)
                    {
                        PelnetiaLogger.LogError("Invalid response returned by Add-NcIgroupPortset.Igroup information is null.");
                        throw new SMCoreContracts.PelnetiaException("Invalid response returned by Add-NcIgroupPorset. Igroup information is null.");
                    }
                    // Only the first converted igroup is returned. An empty list makes First
                    // throw, which the general catch reports as INVALID_IGROUP.
                    response.Igroup = igroups.First<SMCoreContracts.IGroup>();
                    return response;
                }
            }
            catch (SMCoreContracts.PelnetiaException e)
            {
                response.Result = e;
                // Every other PelnetiaException, including ones rethrown from the catch above, is
                // reported with INVALID_IGROUP.
                response.Result.SDError = (int)SDCIFSErrors.INVALID_IGROUP;
            }
            catch (System.Exception e)
            {
                var ex = new SMCoreContracts.PelnetiaException("Failed to bind Igroup to portset", e);

                response.Result = ex;
                response.Result.SDError = (int)SDCIFSErrors.INVALID_IGROUP;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }

        /// <summary>
        /// Unbind IGroup from Portset
        /// </summary>
        /// Used API - 'Remove-NcIgroupPortset'
        /// <param name="request">metadata about the request</param>
        /// <returns>Additional caller response information</returns>
        public SMCoreContracts.UnBindIgroupFromPortSetResponse UnBindIgroupFromPortset(SMCoreContracts.UnBindIgroupFromPortSetRequest request)
        {
            UnBindIgroupFromPortSetResponse response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                response = new UnBindIgroupFromPortSetResponse();
                // Only Igroup and StorageSystem are required. Remove-NcIgroupPortset receives just
                // the igroup name, so no portset value is read from the request.
                if ((request == null) || String.IsNullOrEmpty(request.Igroup) || String.IsNullOrEmpty(request.StorageSystem))
                {
                    SMCoreContracts.PelnetiaException ex = new SMCoreContracts.PelnetiaException("Invalid input specified for unbinding IGroup from Portset", SDResources.CIFSSERV_PLEASEVERI_232);
                    PelnetiaLogger.LogError(ex);
                    throw ex;
                }

                PelnetiaLogger.LogTrace("Looking up StoragesystemId");
                var storageSystemId = StorageSystemManager.GetStorageSystemId(request.StorageSystem);
                if (null == storageSystemId || !storageSystemId.IsValid)
                {
                    response.Result.SDError = (int)SDCIFSErrors.INVALID_IGROUP;
                    response.Result.Message = string.Format(SDResources.CIFSSERV_ERRORTHECR_227, request.StorageSystem);
                    PelnetiaLogger.LogCriticalError(response.Result.Message);
                    return response;
                }
                PelnetiaLogger.LogTrace(string.Format("Storage system id: {0}", storageSystemId.Identity));

                PelnetiaLogger.LogTrace("Getting a connection from pool");
                using (PelnetiaObjectHandle<StorageConnection> pooledMachine =
                PoolFactory.GetStorageConnectionPool(request).GetResource(storageSystemId))
                {
                    if (pooledMachine == null)
                    {
                        SMCoreContracts.PelnetiaException ex =
                            new SMCoreContracts.PelnetiaException(
                                string.Format(SDResources.CIFSSERV_FAILEDTOGE_219, request.StorageSystem));
                        PelnetiaLogger.LogError(ex);
                        throw ex;
                    }

                    StorageConnection pooledMachineInstance = pooledMachine.Instance;
                    var command = new Command("Remove-NcIgroupPortset");
                    command.Parameters.Add("Controller", pooledMachineInstance.StorageSystem);
                    command.Parameters.Add("Name", request.Igroup);
                    // Logged before the try, so the event is written even if the unbind then
                    // fails.
                    PelnetiaLogger.LogEvent(EventLogEntryType.Information, (long)SDEventLogCategories.CIFS_PROTOCOL_MANAGEMENT, (long)SDCIFSEvents.IGROUP_UNBIND_FROM_PORTSET, request.Igroup, request.StorageSystem);
                    IEnumerable<DataONTAP.C.Types.Igroup.InitiatorGroupInfo> result = null;
                    try
                    {
                        PelnetiaLogger.LogTrace("invoking command");
                        result = pooledMachineInstance.PSInvoker.RunCommand<DataONTAP.C.Types.Igroup.InitiatorGroupInfo>(command);
                        PelnetiaLogger.LogTrace("invoking command-done");

                        //Check whether any result was returned by Remove-NcIgroupPortset call
                        if (result == null || result.Count() <= 0)
                        {
                            // As for the bind, empty output counts as a failure and goes through
                            // ProcessPstException in the catch below.
                            throw new SMCoreContracts.PelnetiaException("Invalid response returned by Remove-NcIgroupPortset");
                        }
                    }
                    catch (Exception e)
                    {
                        var ex =
                        PelnetiaException.ProcessPstException(e,
                                                         "Failed to unbind Igroup from portset");
                        PelnetiaLogger.LogError(ex);
                        throw ex;
                    }

                    PelnetiaLogger.LogTrace("Unbinding of IGroup from portset-successful");
                    List<SMCoreContracts.IGroup> igroups = IgroupManagementHelper.GetIgroups(result);
                    if (igroups == null)
                    {
                        PelnetiaLogger.LogError("Invalid response returned by Remove-NcIgroupPortset.Igroup information is null.");
                        throw new SMCoreContracts.PelnetiaException("Invalid response returned by Remove-NcIgroupPorset. Igroup information is null.");
                    }
                    // The returned igroup is the first converted entry of the
                    // Remove-NcIgroupPortset output.
                    response.Igroup = igroups.First<SMCoreContracts.IGroup>();
                    return response;
                }
            }
            catch (SMCoreContracts.PelnetiaException e)
            {
                response.Result = e;
                response.Result.SDError = (int)SDCIFSErrors.INVALID_IGROUP;
            }
            catch (System.Exception e)
            {
                var ex = new SMCoreContracts.PelnetiaException("Failed to unbind Igroup from portset", e);

                response.Result = ex;
                response.Result.SDError = (int)SDCIFSErrors.INVALID_IGROUP;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }
        /// <summary>
        /// Rename the IGROUP that already exists in the storage system
        /// </summary>
        /// Used API - 'Rename-NcIgroup'
        /// <param name="request">metadata about the request</param>
        /// <returns>Additional caller response information</returns>
        public SMCoreContracts.RenameIgroupResponse RenameIgroup(SMCoreContracts.RenameIgroupRequest request)
        {
            SMCoreContracts.RenameIgroupResponse response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                response = new SMCoreContracts.RenameIgroupResponse();
                // The current name, the new name and the storage system are all required. A
                // missing one becomes INVALID_IGROUP through the catch.
                if ((request == null) || string.IsNullOrEmpty(request.IgroupName) ||
                    string.IsNullOrEmpty(request.StorageSystem) || string.IsNullOrEmpty(request.NewIgroupName))
                {
                    SMCoreContracts.PelnetiaException ex = new SMCoreContracts.PelnetiaException("Invalid input specified for rename IGroup", SDResources.CIFSSERV_PLEASEVERI_232);
                    PelnetiaLogger.LogError(ex);
                    throw ex;
                }

                PelnetiaLogger.LogTrace("Looking up StoragesystemId");
                var storageSystemId = StorageSystemManager.GetStorageSystemId(request.StorageSystem);
                if (null == storageSystemId || !storageSystemId.IsValid)
                {
                    response.Result.SDError = (int)SDCIFSErrors.INVALID_IGROUP;
                    response.Result.Message = string.Format(SDResources.CIFSSERV_ERRORTHECR_227, request.StorageSystem);
                    PelnetiaLogger.LogCriticalError(response.Result.Message);
                    return response;
                }
                PelnetiaLogger.LogTrace(string.Format("Storage system id: {0}", storageSystemId.Identity));

                PelnetiaLogger.LogTrace("Getting a connection from pool");
                using (PelnetiaObjectHandle<StorageConnection> pooledMachine =
                    PoolFactory.GetStorageConnectionPool(request).GetResource(storageSystemId))
                {
                    if (pooledMachine == null)
                    {
                        SMCoreContracts.PelnetiaException ex =
                            new SMCoreContracts.PelnetiaException(
                                string.Format(SDResources.CIFSSERV_FAILEDTOGE_219, request.StorageSystem));
                        PelnetiaLogger.LogError(ex);
                        throw ex;
                    }

                    StorageConnection pooledMachineInstance = pooledMachine.Instance;
                    var command = new Command("Rename-NcIgroup");
                    command.Parameters.Add("Controller", pooledMachineInstance.StorageSystem);
                    command.Parameters.Add("Name", request.IgroupName);
                    // The new name is passed as given. Any rejection of it by the controller comes
                    // back as a cmdlet error and ends as INVALID_IGROUP.
                    command.Parameters.Add("NewName", request.NewIgroupName);
                    IEnumerable<DataONTAP.C.Types.Igroup.InitiatorGroupInfo> result = null;
                    try
                    {
                        // The event is written inside the try but before the cmdlet runs, so it is
                        // logged even when the rename fails.
                        PelnetiaLogger.LogEvent(EventLogEntryType.Information, (long)SDEventLogCategories.CIFS_PROTOCOL_MANAGEMENT, (long)SDCIFSEvents.IGROUP_RENAMED, request.StorageSystem, request.IgroupName, request.NewIgroupName);
                        PelnetiaLogger.LogTrace("invoking command");
                        result = pooledMachineInstance.PSInvoker.RunCommand<DataONTAP.C.Types.Igroup.InitiatorGroupInfo>(command);
                        PelnetiaLogger.LogTrace("invoking command-done");

                        //Check whether any result was returned by Rename-NcIgroup call
                        if (result == null || result.Count() <= 0)
                        {
                            throw new SMCoreContracts.PelnetiaException("Invalid response returned by Rename-NcIgroup");
                        }
                    }
                    catch (Exception e)
                    {
                        var ex =
                        PelnetiaException.ProcessPstException(e,
                                                         "Failed to rename Igroup");
                        PelnetiaLogger.LogError(ex);
                        throw ex;
                    }

                    PelnetiaLogger.LogTrace("Rename of IGroup successful");
                    List<SMCoreContracts.IGroup> igroups = IgroupManagementHelper.GetIgroups(result);
                    if (igroups == null)
                    {
                        PelnetiaLogger.LogError("Invalid response returned by Rename-NcIgroup information is null.");
                        throw new SMCoreContracts.PelnetiaException("Invalid response returned by Rename-NcIgroup. Igroup information is null.");
                    }
                    // The response carries the igroup as the cmdlet returned it after the rename,
                    // taken as the first converted entry.
                    response.Igroup = igroups.First<SMCoreContracts.IGroup>();
                    return response;
                }
            }
            catch (SMCoreContracts.PelnetiaException e)
            {
                response.Result = e;
                response.Result.SDError = (int)SDCIFSErrors.INVALID_IGROUP;
            }
            catch (System.Exception e)
            {
                // Unexpected exceptions are logged as critical errors before being wrapped. Of the
                // methods here, only this one and RemoveIgroup do this.
                PelnetiaLogger.LogCriticalError(e);                
                var ex = new SMCoreContracts.PelnetiaException("Failed to rename Igroup", e);

                response.Result = ex;
                response.Result.SDError = (int)SDCIFSErrors.INVALID_IGROUP;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }

        /// <summary>
        /// Remove the Igroup from the storage system
        /// </summary>
        /// Used API - 'Remove-NcIgroup'
        /// <param name="request">metadata about the request</param>
        /// <returns>Additional caller response information</returns>
        public SMCoreContracts.RemoveIgroupResponse RemoveIgroup(SMCoreContracts.RemoveIgroupRequest request)
        {
            SMCoreContracts.RemoveIgroupResponse response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                response = new SMCoreContracts.RemoveIgroupResponse();
                // IgroupName and StorageSystem are required. Nothing else from the request is sent
                // to Remove-NcIgroup.
                if ((request == null) || string.IsNullOrEmpty(request.IgroupName) ||
                    string.IsNullOrEmpty(request.StorageSystem))
                {
                    SMCoreContracts.PelnetiaException ex = new SMCoreContracts.PelnetiaException("Invalid input specified for remove IGroup", SDResources.CIFSSERV_PLEASEVERI_232);
                    PelnetiaLogger.LogError(ex);
                    throw ex;
                }

                PelnetiaLogger.LogTrace("Looking up StoragesystemId");
                var storageSystemId = StorageSystemManager.GetStorageSystemId(request.StorageSystem);
                if (null == storageSystemId || !storageSystemId.IsValid)
                {
                    response.Result.SDError = (int)SDCIFSErrors.INVALID_IGROUP;
                    response.Result.Message = string.Format(SDResources.CIFSSERV_ERRORTHECR_227, request.StorageSystem);
                    PelnetiaLogger.LogCriticalError(response.Result.Message);
                    return response;
                }
                PelnetiaLogger.LogTrace(string.Format("Storage system id: {0}", storageSystemId.Identity));

                PelnetiaLogger.LogTrace("Getting a connection from pool");
                using (PelnetiaObjectHandle<StorageConnection> pooledMachine =
                    PoolFactory.GetStorageConnectionPool(request).GetResource(storageSystemId))
                {
                    if (pooledMachine == null)
                    {
                        SMCoreContracts.PelnetiaException ex =
                            new SMCoreContracts.PelnetiaException(
                                string.Format(SDResources.CIFSSERV_FAILEDTOGE_219, request.StorageSystem));
                        PelnetiaLogger.LogError(ex);
                        throw ex;
                    }

                    StorageConnection pooledMachineInstance = pooledMachine.Instance;
                    var command = new Command("Remove-NcIgroup");
                    command.Parameters.Add("Controller", pooledMachineInstance.StorageSystem);
                    command.Parameters.Add("Name", request.IgroupName);
                    // Passes -Confirm:$false to the cmdlet, so no confirmation prompt is
                    // requested.
                    command.Parameters.Add("Confirm", false);
                    IEnumerable<DataONTAP.C.Types.Igroup.InitiatorGroupInfo> result = null;
                    try
                    {
                        PelnetiaLogger.LogEvent(EventLogEntryType.Information, (long)SDEventLogCategories.CIFS_PROTOCOL_MANAGEMENT, (long)SDCIFSEvents.IGROUP_REMOVED, request.IgroupName, request.StorageSystem);
                        PelnetiaLogger.LogTrace("invoking command");
                        result = pooledMachineInstance.PSInvoker.RunCommand<DataONTAP.C.Types.Igroup.InitiatorGroupInfo>(command);
                        PelnetiaLogger.LogTrace("invoking command-done");

                        //Check whether any result was returned by Remove-NcIgroup call
                        if (result == null || result.Count() < 0)
                        {
                            throw new SMCoreContracts.PelnetiaException("Invalid response returned by Remove-NcIgroup");
                        }
                    }
                    catch (Exception e)
                    {
                        var ex =
                        PelnetiaException.ProcessPstException(e,
                                                         "Failed to remove Igroup");
                        PelnetiaLogger.LogError(ex);
                        throw ex;
                    }

                    PelnetiaLogger.LogTrace("Remove of IGroup successful");                    
                    // No Igroup is set on success. The response carries only its Result as the
                    // constructor made it.
                    return response;
                }
            }
            catch (SMCoreContracts.PelnetiaException e)
            {
                response.Result = e;
                response.Result.SDError = (int)SDCIFSErrors.INVALID_IGROUP;
            }
            catch (System.Exception e)
            {
                // Logged as critical before wrapping, matching RenameIgroup.
                PelnetiaLogger.LogCriticalError(e);                
                var ex = new SMCoreContracts.PelnetiaException("Failed to remove Igroup", e);

                response.Result = ex;
                response.Result.SDError = (int)SDCIFSErrors.INVALID_IGROUP;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }

        /// <summary>
        /// Get the Igroup of the Lun
        /// </summary>
        /// <param name="request">Get Igroup Request</param>
        /// <returns> The Igroup of the Lun</returns>        
        private SMCoreContracts.GetLunMappingInfoResponse GetLunMapping(SMCoreContracts.GetIgroupRequest request, List<string> lunInitiators)
        {
            // Called only by GetIgroup. It builds a mapping request for the single path in
            // request.Lun, asks the LUN manager for this storage system for that path's mappings,
            // and appends each mapping's InitiatorGroup to the caller's lunInitiators list. The
            // list is an output parameter owned by the caller.
            SMCoreContracts.GetLunMappingInfoResponse lunmappingInfoResponse = null;
            var getLunMappingRequest = new SMCoreContracts.GetLunMappingInfoRequest(request.StorageSystem);
            getLunMappingRequest.Path = new List<string>();
            getLunMappingRequest.Path.Add(request.Lun);
            // The LUN manager is obtained through StorageServiceProviderFactory for the named
            // system, separately from the pooled connection that GetIgroup borrows afterwards.
            lunmappingInfoResponse = SnapDrive.Pelnetia.Core.Storage.StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).GetLunMappingInfo(getLunMappingRequest);
            // A null mapping list or a non-OK SDError throws, so a response returned from here
            // always has a non-null LunMappingInfo and the OK code.
            if (lunmappingInfoResponse.LunMappingInfo == null || lunmappingInfoResponse.Result.SDError != (int)SDErrors.SDFS_ERR_OK)
            {
                SMCoreContracts.PelnetiaException ex =
                    new SMCoreContracts.PelnetiaException("Did not find Lun", SDResources.CIFSSERV_PLEASEVERI_232);
                PelnetiaLogger.LogError(ex);
                throw ex;               
            }
            // An empty mapping list adds nothing and is not an error. Example: two entries that
            // both name ig1 add ig1 twice, since duplicates are not removed.
            lunInitiators.AddRange(lunmappingInfoResponse.LunMappingInfo.Select(lmi => lmi.InitiatorGroup));
            return lunmappingInfoResponse;

        }
    }
}
