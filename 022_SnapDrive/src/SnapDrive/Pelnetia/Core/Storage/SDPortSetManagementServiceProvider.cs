/*
 * Runs port set operations on a storage system: adding a port, creating a set, destroying a set,
 * listing sets and removing a port. Each operation builds a PowerShell Command for an Nc cmdlet
 * and runs it over a pooled storage connection. Every public operation takes the same path:
 * validate the request, resolve the storage system name to an SDStorageSystemId, take a connection
 * handle from the pool for that id, run one cmdlet, check the PortsetInfo sequence it returns, and
 * convert it through PortSetManagementHelper into the response. Exceptions raised inside these
 * operations are caught and folded into response.Result with SDError 102. Listing can also count
 * LUN mappings per port set through UpdateLunMappings, which queries the LUN management provider
 * once and matches the mappings to each set's initiator groups.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Diagnostics;

using System.Linq;
using SnapDrive.Pelnetia.Common.Logging;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.PowerShell;
using SnapDrive.Pelnetia.Common.Infrastructure;
using DataONTAP.C.Types.Portset;
using SnapDrive.Pelnetia.Common.Configuration;
using SnapDrive.Resources;

namespace SnapDrive.Pelnetia.Core.Storage
{
    /// <summary>
    /// Implements SDPortSetManagement with no per-instance state. Each call works only from its
    /// request and the shared static pool, manager and helper classes.
    /// </summary>
    public class SDPortSetManagementServiceProvider : SDPortSetManagement
    {
        private static Func<LunMapping, LunMapping> lunMappingSelector;

        #region SDPortSetManagement Members
        /// <summary>
        /// Adds request.Port to the port set named request.PortSetName through Add-NcPortsetPort
        /// and returns the updated set's info. Port, StorageSystem and PortSetName must all be
        /// non-empty. A null request or any empty value reaches the outer PelnetiaException handler
        /// and comes back as SDError 102, with the CIFSSERV_PLEASEVERI_232 resource attached.
        /// </summary>
        public AddPortSetResponse AddPortSet(AddPortSetRequest request)
        {
            AddPortSetResponse response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                response = new AddPortSetResponse();
                // Success is set first, so a path that finishes without touching Result reports
                // success. Every failure path below overwrites it.
                response.Result.SDError = (int)MessageCodes.Success;
                // The null check on request comes first, so the property reads after it never run
                // on a null request.
                if (request == null || String.IsNullOrEmpty(request.Port) || String.IsNullOrEmpty(request.StorageSystem) || String.IsNullOrEmpty(request.PortSetName))
                {
                    PelnetiaException exception = new PelnetiaException("Invalid input specified for adding PortSet", SDResources.CIFSSERV_PLEASEVERI_232);
                    PelnetiaLogger.LogError(exception);
                    throw exception;
                }
                PelnetiaLogger.LogTrace("Looking up StoragesystemId");
                // An unknown or invalid storage system is reported without throwing. The response
                // returns early with SDError 102 and a formatted message, and the finally block
                // still logs the end of the function.
                SDStorageSystemId storageSystemId = StorageSystemManager.GetStorageSystemId(request.StorageSystem);
                if (storageSystemId == null || !storageSystemId.IsValid)
                {
                    response.Result.SDError = 102;
                    response.Result.Message = string.Format(SDResources.CIFSSERV_ERRORTHECR_227, request.StorageSystem);
                    PelnetiaLogger.LogCriticalError(response.Result.Message);
                    return response;
                }
                PelnetiaLogger.LogTrace(String.Format("Storage system id: {0}", storageSystemId.Identity));
                PelnetiaLogger.LogTrace("Getting a connection from pool");
                // The handle is disposed when the using block exits, by return or by exception. If
                // GetResource yields null, the using statement skips Dispose, and the explicit
                // check below turns that case into an error.
                using (PelnetiaObjectHandle<StorageConnection> handle = PoolFactory.GetStorageConnectionPool(request).GetResource(storageSystemId))
                {
                    if (handle == null)
                    {
                        PelnetiaException exception = new PelnetiaException(string.Format(SDResources.CIFSSERV_FAILEDTOGE_219, request.StorageSystem));
                        PelnetiaLogger.LogError(exception);
                        throw exception;
                    }

                    // The connection is used only inside the using block, so the cmdlet run
                    // happens before the handle is disposed.
                    StorageConnection connection = handle.Instance;
                    // Create a PowerShell command
                    Command cmdlet = new Command("Add-NcPortsetPort");
                    // Controller comes from the pooled connection's StorageSystem object, not from
                    // the request's name string.
                    cmdlet.Parameters.Add("Controller", connection.StorageSystem);
                    cmdlet.Parameters.Add("Name", request.PortSetName);
                    cmdlet.Parameters.Add("Port", request.Port);

                    IEnumerable<PortsetInfo> result = null;

                    try
                    {
                        // Writes an event with category 29 and id 144, using the port set, port
                        // and storage system as insertion strings. Create, Destroy and
                        // RemovePortSetPort use ids 145, 146 and 148, each with its own argument
                        // list.
                        PelnetiaLogger.LogEvent(EventLogEntryType.Information, 29L, 144L, new string[] { request.PortSetName, request.Port, request.StorageSystem });
                        //Invoke PowerShell Command
                        PelnetiaLogger.LogTrace("invoking command");
                        // Runs the cmdlet on the connection's invoker and reads its output as
                        // PortsetInfo objects. Any exception it raises lands in the catch below.
                        result = connection.PSInvoker.RunCommand<PortsetInfo>(cmdlet);
                        PelnetiaLogger.LogTrace("invoking command-done");
                        // Exactly one non-null PortsetInfo is required. Zero or several results
                        // count as failure, and the message reports the count, or the null
                        // resource text when the cmdlet returned null. For example, two results
                        // give a message ending in 2.
                        if (result == null || result.Count() != 1 || result.ElementAt(0) == null)
                        {
                            PelnetiaException exception = new PelnetiaException(string.Format("Invalid response returned by Add-NcPortsetPort : {0}", result != null ? result.Count().ToString() : SDResources.CIFSSERV_NULL_234));
                            throw exception;
                        }
                    }
                    catch (Exception e)
                    {
                        // Both cmdlet failures and the response check above end up here, converted
                        // into an PelnetiaException and then rethrown to the outer handler.
                        PelnetiaException exception = PelnetiaException.ProcessPstException(e, "Failed to Add Port to PortSet");
                        PelnetiaLogger.LogError(exception);
                        throw exception;
                    }
                    PelnetiaLogger.LogTrace("Addition of PortSet Succesful");
                    // Reached only after the check above, so ElementAt(0) is the single non-null
                    // result.
                    response.PortSetInfo = PortSetManagementHelper.GetPortSetInfo(result.ElementAt(0));
                    return response;
                }
            }
            catch (PelnetiaException exception)
            {
                // The exception itself becomes the response result. SDError is forced to 102
                // whatever code the exception carried, so callers see one failure code for
                // validation, connection and cmdlet errors alike.
                response.Result = exception;
                response.Result.SDError = 102;
            }
            catch (Exception exception)
            {
                // Any other exception type, such as one from the pool lookup or the helper
                // conversion, is wrapped. The response therefore still carries a
                // PelnetiaException, built with the original exception.
                PelnetiaException pelnetiaException = new PelnetiaException("Failed to Add PortSet", exception);

                response.Result = pelnetiaException;
                response.Result.SDError = 102;
            }
            finally
            {
                // Runs on every exit, including the early return for an invalid storage system,
                // and pairs with LogBeginFunction.
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }


        /// <summary>
        /// Creates a port set named request.PortSetName through New-NcPortset. Only PortSetName and
        /// StorageSystem are required, and the validation, connection and result handling match
        /// AddPortSet.
        /// </summary>
        public CreatePortSetResponse CreatePortSet(CreatePortSetRequest request)
        {
            CreatePortSetResponse response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                response = new CreatePortSetResponse();
                response.Result.SDError = (int)MessageCodes.Success;
                //validate input
                if (request == null || String.IsNullOrEmpty(request.PortSetName) || String.IsNullOrEmpty(request.StorageSystem))
                {
                    PelnetiaException exception = new PelnetiaException("Invalid input specified for Creating PortSet", SDResources.CIFSSERV_PLEASEVERI_232);
                    PelnetiaLogger.LogError(exception);
                    throw exception;
                }

                PelnetiaLogger.LogTrace("Looking up StoragesystemId");
                SDStorageSystemId storageSystemId = StorageSystemManager.GetStorageSystemId(request.StorageSystem);
                if (storageSystemId == null || !storageSystemId.IsValid)
                {
                    response.Result.SDError = 102;
                    response.Result.Message = string.Format(SDResources.CIFSSERV_ERRORTHECR_227, request.StorageSystem);
                    PelnetiaLogger.LogCriticalError(response.Result.Message);
                    return response;
                }
                PelnetiaLogger.LogTrace(String.Format("Storage system id: {0}", storageSystemId.Identity));
                PelnetiaLogger.LogTrace("Getting a connection from pool");
                // Takes a connection for the resolved id in the same way as AddPortSet. A null
                // handle is turned into a PelnetiaException rather than being used.
                using (PelnetiaObjectHandle<StorageConnection> handle = PoolFactory.GetStorageConnectionPool(request).GetResource(storageSystemId))
                {
                    if (handle == null)
                    {
                        PelnetiaException exception = new PelnetiaException(string.Format(SDResources.CIFSSERV_FAILEDTOGE_219, request.StorageSystem));
                        PelnetiaLogger.LogError(exception);
                        throw exception;
                    }

                    StorageConnection connection = handle.Instance;
                    // Create a PowerShell command
                    Command cmdlet = new Command("New-NcPortset");
                    cmdlet.Parameters.Add("Controller", connection.StorageSystem);
                    cmdlet.Parameters.Add("Name", request.PortSetName);
                    // Protocol is passed only when PortSetType is non-empty. A null or empty type
                    // leaves the parameter off the command.
                    if (!string.IsNullOrEmpty(request.PortSetType))
                    {
                        cmdlet.Parameters.Add("Protocol", request.PortSetType);
                    }

                    IEnumerable<PortsetInfo> result = null;

                    try
                    {
                        // PortSetType goes into the event insertion strings as it is, even when it
                        // is null or empty.
                        PelnetiaLogger.LogEvent(EventLogEntryType.Information, 29L, 145L, new string[] { request.PortSetName, request.PortSetType, request.StorageSystem });
                        //Invoke PowerShell Command
                        PelnetiaLogger.LogTrace("invoking command");
                        result = connection.PSInvoker.RunCommand<PortsetInfo>(cmdlet);
                        PelnetiaLogger.LogTrace("invoking command-done");
                        // Uses the same single-result rule as AddPortSet. When the count is not
                        // one, it goes into the message.
                        if (result == null || result.Count() != 1 || result.ElementAt(0) == null)
                        {
                            PelnetiaException exception = new PelnetiaException(string.Format("Invalid response returned by New-NcPortset : {0}", result != null ? result.Count().ToString() : SDResources.CIFSSERV_NULL_234));
                            throw exception;
                        }
                    }
                    catch (Exception e)
                    {
                        // The validation exception thrown just above is also caught here and
                        // passed through ProcessPstException before it is rethrown to the outer
                        // handler.
                        PelnetiaException exception = PelnetiaException.ProcessPstException(e, "Failed to create a new PortSet");
                        PelnetiaLogger.LogError(exception);
                        throw exception;
                    }
                    PelnetiaLogger.LogTrace("Creation of PortSet-successful");
                    // The new set's info comes from the one validated result, converted by the
                    // same helper as the other operations.
                    response.PortSetInfo = PortSetManagementHelper.GetPortSetInfo(result.ElementAt(0));
                    return response;
                }
            }
            catch (PelnetiaException exception)
            {
                // Folds the failure into the response with SDError 102, as AddPortSet does.
                response.Result = exception;
                response.Result.SDError = 102;
            }
            catch (Exception exception)
            {
                PelnetiaException pelnetiaException = new PelnetiaException("Failed to Create a new PortSet", exception);

                response.Result = pelnetiaException;
                response.Result.SDError = 102;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }


        /// <summary>
        /// Removes the port set named request.PortSetName with Remove-NcPortset. On success the
        /// response carries only the success code; no PortSetInfo is filled in.
        /// </summary>
        public DestroyPortSetResponse DestroyPortSet(DestroyPortSetRequest request)
        {
            DestroyPortSetResponse response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                response = new DestroyPortSetResponse();
                response.Result.SDError = (int)MessageCodes.Success;
                //validate input
                if (request == null || String.IsNullOrEmpty(request.PortSetName) || String.IsNullOrEmpty(request.StorageSystem))
                {
                    PelnetiaException exception = new PelnetiaException("Invalid input specified for Destroy PortSet", SDResources.CIFSSERV_PLEASEVERI_232);
                    PelnetiaLogger.LogError(exception);
                    throw exception;
                }

                PelnetiaLogger.LogTrace("Looking up StoragesystemId");
                SDStorageSystemId storageSystemId = StorageSystemManager.GetStorageSystemId(request.StorageSystem);
                if (storageSystemId == null || !storageSystemId.IsValid)
                {
                    response.Result.SDError = 102;
                    response.Result.Message = string.Format(SDResources.CIFSSERV_ERRORTHECR_227, request.StorageSystem);
                    PelnetiaLogger.LogCriticalError(response.Result.Message);
                    return response;
                }
                PelnetiaLogger.LogTrace(String.Format("Storage system id: {0}", storageSystemId.Identity));
                PelnetiaLogger.LogTrace("Getting a connection from pool");
                // Takes a connection for the resolved id; a null handle becomes an exception
                // before any cmdlet is built.
                using (PelnetiaObjectHandle<StorageConnection> handle = PoolFactory.GetStorageConnectionPool(request).GetResource(storageSystemId))
                {
                    if (handle == null)
                    {
                        PelnetiaException exception = new PelnetiaException(string.Format(SDResources.CIFSSERV_FAILEDTOGE_219, request.StorageSystem));
                        PelnetiaLogger.LogError(exception);
                        throw exception;
                    }

                    StorageConnection connection = handle.Instance;
                    // Create a PowerShell command
                    Command cmdlet = new Command("Remove-NcPortset");
                    cmdlet.Parameters.Add("Controller", connection.StorageSystem);
                    cmdlet.Parameters.Add("Name", request.PortSetName);
                    // Force is added only when ForceDestroy holds true. Both null and false leave
                    // it off, so no explicit false is ever sent.
                    if (request.ForceDestroy.HasValue)
                    {
                        if (request.ForceDestroy.HasValue && request.ForceDestroy.Value)
                        {
                            cmdlet.Parameters.Add("Force", request.ForceDestroy.Value);
                        }
                    }

                    IEnumerable<PortsetInfo> result = null;

                    try
                    {
                        // This event has no port argument, only the port set name and the storage
                        // system.
                        PelnetiaLogger.LogEvent(EventLogEntryType.Information, 29L, 146L, new string[] { request.PortSetName, request.StorageSystem });
                        //Invoke PowerShell Command
                        PelnetiaLogger.LogTrace("invoking command");
                        result = connection.PSInvoker.RunCommand<PortsetInfo>(cmdlet);
                        PelnetiaLogger.LogTrace("invoking command-done");
                        // Only a null result counts as failure here, so an empty sequence is
                        // success. Inside this branch result is null, so the message always uses
                        // the null resource text.
                        if (result == null)
                        {
                            PelnetiaException exception = new PelnetiaException(string.Format("Invalid response returned by Remove-NcPortset : {0}", result != null ? result.Count().ToString() : SDResources.CIFSSERV_NULL_234));
                            throw exception;
                        }
                    }
                    catch (Exception e)
                    {
                        PelnetiaException exception = PelnetiaException.ProcessPstException(e, "Failed to delete the specified port set");
                        PelnetiaLogger.LogError(exception);
                        throw exception;
                    }
                    PelnetiaLogger.LogTrace("Deletion of PortSet-successful");
                    // The result content is not read. Reaching this line means the cmdlet neither
                    // threw nor returned null.
                    return response;
                }
            }
            catch (PelnetiaException exception)
            {
                // Folds the failure into the response with SDError 102.
                response.Result = exception;
                response.Result.SDError = 102;
            }
            catch (Exception exception)
            {
                PelnetiaException pelnetiaException = new PelnetiaException("Failed to Delete PortSet", exception);

                response.Result = pelnetiaException;
                response.Result.SDError = 102;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }


        /// <summary>
        /// Lists the port sets on request.StorageSystem through Get-NcPortset, narrowed by name
        /// only when PortSetName is non-empty. It can also count LUN mappings for each returned
        /// set. Only StorageSystem is required, and listing writes no event log entry.
        /// </summary>
        public ListInfoPortSetResponse ListInfoPortSet(ListInfoPortSetRequest request)
        {
            ListInfoPortSetResponse response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                response = new ListInfoPortSetResponse();
                response.Result.SDError = (int)MessageCodes.Success;
                //validate input
                if (request == null || String.IsNullOrEmpty(request.StorageSystem))
                {
                    PelnetiaException exception = new PelnetiaException("Invalid input specified for retrieving port set information", SDResources.CIFSSERV_PLEASEVERI_232);
                    PelnetiaLogger.LogError(exception);
                    throw exception;
                }

                PelnetiaLogger.LogTrace("Looking up StoragesystemId");
                SDStorageSystemId storageSystemId = StorageSystemManager.GetStorageSystemId(request.StorageSystem);
                if (storageSystemId == null || !storageSystemId.IsValid)
                {
                    response.Result.SDError = 102;
                    response.Result.Message = string.Format(SDResources.CIFSSERV_ERRORTHECR_227, request.StorageSystem);
                    PelnetiaLogger.LogCriticalError(response.Result.Message);
                    return response;
                }
                PelnetiaLogger.LogTrace(String.Format("Storage system id: {0}", storageSystemId.Identity));
                PelnetiaLogger.LogTrace("Getting a connection from pool");
                // Takes a connection for the resolved id; a null handle turns into an exception
                // handled by the outer catch.
                using (PelnetiaObjectHandle<StorageConnection> handle = PoolFactory.GetStorageConnectionPool(request).GetResource(storageSystemId))
                {
                    if (handle == null)
                    {
                        PelnetiaException exception = new PelnetiaException(string.Format(SDResources.CIFSSERV_FAILEDTOGE_219, request.StorageSystem));
                        PelnetiaLogger.LogError(exception);
                        throw exception;
                    }

                    StorageConnection connection = handle.Instance;
                    // Create a PowerShell command
                    Command cmdlet = new Command("Get-NcPortset");
                    cmdlet.Parameters.Add("Controller", connection.StorageSystem);
                    // An empty or null PortSetName adds no Name parameter, so the command is not
                    // narrowed by name.
                    if (!string.IsNullOrEmpty(request.PortSetName))
                    {
                        cmdlet.Parameters.Add("Name", request.PortSetName);
                    }

                    IEnumerable<PortsetInfo> result = null;

                    try
                    {
                        //Invoke PowerShell Command
                        PelnetiaLogger.LogTrace("invoking command");
                        result = connection.PSInvoker.RunCommand<PortsetInfo>(cmdlet);
                        PelnetiaLogger.LogTrace("invoking command-done");
                        // Any non-null result, including an empty one, is accepted and passed
                        // whole to GetPortSetsInfo.
                        if (result == null)
                        {
                            PelnetiaException exception = new PelnetiaException(string.Format("Invalid response returned by Get-NcPortset : {0}", result != null ? result.Count().ToString() : SDResources.CIFSSERV_NULL_234));
                            throw exception;
                        }
                    }
                    catch (Exception e)
                    {
                        PelnetiaException exception = PelnetiaException.ProcessPstException(e, "Failed to List Info about PortSet");
                        PelnetiaLogger.LogError(exception);
                        throw exception;
                    }
                    PelnetiaLogger.LogTrace("List Info of PortSet-successful");
                    // PortSetInfo is set before the mapping step. If UpdateLunMappings throws, the
                    // outer handler replaces Result with an error while the list stays on the
                    // response.
                    response.PortSetInfo = PortSetManagementHelper.GetPortSetsInfo(result);

                    // Mappings are counted only when GetLunMappings is explicitly true. Null or
                    // false skip the extra query to the LUN management provider.
                    if (request.GetLunMappings.HasValue)
                    {
                        if (request.GetLunMappings.Value)
                        {
                            PelnetiaLogger.LogTrace("Updating Lun mappings");
                            // Updates the PortSet objects already placed on the response in place,
                            // using the request's storage system name.
                            UpdateLunMappings(response.PortSetInfo, request.StorageSystem);
                            PelnetiaLogger.LogTrace("Updating Lun mappings-Done");
                        }
                    }
                    return response;
                }
            }
            catch (PelnetiaException exception)
            {
                // Folds the failure into the response with SDError 102.
                response.Result = exception;
                response.Result.SDError = 102;
            }
            catch (Exception exception)
            {
                PelnetiaException pelnetiaException = new PelnetiaException("Failed to List Info about PortSet", exception);

                response.Result = pelnetiaException;
                response.Result.SDError = 102;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }


        /// <summary>
        /// Sets LunMappings on each port set to the number of LUN mapping entries on storageSystem
        /// whose initiator group belongs to that set. All mappings are fetched once through the LUN
        /// management provider and then filtered per port set. It catches nothing, so lookup or
        /// query exceptions reach the caller, and only the finally logging runs.
        /// </summary>
        public static void UpdateLunMappings(List<PortSet> portSets, string storageSystem)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // Null or empty input returns at once, with no provider call and no event.
                if (portSets == null || portSets.Count() <= 0)
                {
                    PelnetiaLogger.LogTrace("No portsets configured!");
                    return;
                }

                // The event names only the first port set, even when several are updated.
                PelnetiaLogger.LogEvent(EventLogEntryType.Information, 29L, 147L,
                                                            new string[] { portSets[0].PortSetName, storageSystem });

                var helper = StorageServiceProviderFactory.GetLunManagementManager(storageSystem);
                // The request is built from the storage system name only, so the response holds
                // every mapping on that system, not just those of these port sets.
                SMCoreContracts.GetLunMappingInfoResponse lunMappingGetResponse = helper.GetLunMappingInfo(new SMCoreContracts.GetLunMappingInfoRequest(storageSystem));

                // If the lookup reports an error or yields no mappings, the method logs and
                // returns without touching any port set, so their LunMappings keep the values they
                // already had.
                if (lunMappingGetResponse.Result.SDError != (int)MessageCodes.Success
                    || lunMappingGetResponse.LunMappingInfo == null || lunMappingGetResponse.LunMappingInfo.Count() <= 0)
                {
                    PelnetiaLogger.LogError("Failed to determine LUN Mapping information");
                    return;
                }
                foreach (PortSet portSet in portSets)
                {
                    // A port set with no initiator groups is set to zero directly, without running
                    // the query.
                    if (portSet.InitiatorGroupInfo == null || portSet.InitiatorGroupInfo.Count() <= 0)
                    {
                        portSet.LunMappings = 0;
                        PelnetiaLogger.LogTrace(String.Format("No Igroups associated with portset: {0}", portSet));
                        continue;
                    }

                    // Matching is case-insensitive: the mapping's group name is lowered and
                    // compared with InvariantCultureIgnoreCase against the set's groups. For
                    // example, groups {"ig_a","IG_B"} and mappings on "IG_A", "ig_b" and "ig_c"
                    // give a count of 2. The query is deferred and runs at Count() below.
                    IEnumerable<LunMapping> query = from mapping in lunMappingGetResponse.LunMappingInfo
                                                    where portSet.InitiatorGroupInfo.Contains(mapping.InitiatorGroup.ToLower(),
                                                    StringComparer.InvariantCultureIgnoreCase)
                                                    select mapping;

                    if (query == null)
                    {
                        PelnetiaLogger.LogTrace(String.Format("No lunmappings in Igroups associated with portset: {0}", portSet));

                        portSet.LunMappings = 0;
                        continue;
                    }
                    // Counts mapping entries, not distinct LUNs. One LUN mapped through two of the
                    // set's groups appears as two entries and adds 2.
                    portSet.LunMappings = query.Count();
                    PelnetiaLogger.LogTrace(String.Format("lunmappings - portset: {0}", portSet.LunMappings));
                }
            }
            finally
            {
                // Logs the end on early returns and on exceptions alike.
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Removes request.Port from the named port set through Remove-NcPortsetPort and returns
        /// the set's info after the removal. StorageSystem, PortSetName and Port are all required,
        /// and validation, connection and error handling mirror AddPortSet.
        /// </summary>
        public RemovePortFromPortSetResponse RemovePortSetPort(RemovePortFromPortSetRequest request)
        {
            RemovePortFromPortSetResponse response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                response = new RemovePortFromPortSetResponse();
                response.Result.SDError = (int)MessageCodes.Success;
                if (request == null || String.IsNullOrEmpty(request.StorageSystem) || String.IsNullOrEmpty(request.PortSetName)
                                                                    || String.IsNullOrEmpty(request.Port))
                {
                    PelnetiaException exception = new PelnetiaException("Invalid input specified for removal of port From port set", SDResources.CIFSSERV_PLEASEVERI_232);
                    PelnetiaLogger.LogError(exception);
                    throw exception;
                }

                PelnetiaLogger.LogTrace("Looking up StoragesystemId");
                SDStorageSystemId storageSystemId = StorageSystemManager.GetStorageSystemId(request.StorageSystem);
                if (storageSystemId == null || !storageSystemId.IsValid)
                {
                    response.Result.SDError = 102;
                    response.Result.Message = string.Format(SDResources.CIFSSERV_ERRORTHECR_227, request.StorageSystem);
                    PelnetiaLogger.LogCriticalError(response.Result.Message);
                    return response;
                }
                PelnetiaLogger.LogTrace(String.Format("Storage system id: {0}", storageSystemId.Identity));
                PelnetiaLogger.LogTrace("Getting a connection from pool");
                // Takes a connection for the resolved id; a null handle becomes an exception
                // before the cmdlet is built.
                using (PelnetiaObjectHandle<StorageConnection> handle = PoolFactory.GetStorageConnectionPool(request).GetResource(storageSystemId))
                {
                    if (handle == null)
                    {
                        PelnetiaException exception = new PelnetiaException(string.Format(SDResources.CIFSSERV_FAILEDTOGE_219, request.StorageSystem));
                        PelnetiaLogger.LogError(exception);
                        throw exception;
                    }

                    StorageConnection connection = handle.Instance;
                    // Create a PowerShell command
                    Command cmdlet = new Command("Remove-NcPortsetPort");
                    cmdlet.Parameters.Add("Controller", connection.StorageSystem);
                    cmdlet.Parameters.Add("Name", request.PortSetName);
                    cmdlet.Parameters.Add("Port", request.Port);

                    IEnumerable<PortsetInfo> result = null;

                    try
                    {
                        // Event id 148 carries the port set, port and storage system, in the same
                        // order as AddPortSet's event.
                        PelnetiaLogger.LogEvent(EventLogEntryType.Information, 29L, 148L, new string[] { request.PortSetName, request.Port, request.StorageSystem });
                        //Invoke PowerShell Command
                        PelnetiaLogger.LogTrace("invoking command");
                        result = connection.PSInvoker.RunCommand<PortsetInfo>(cmdlet);
                        PelnetiaLogger.LogTrace("invoking command-done");
                        // As in Add and Create, exactly one non-null PortsetInfo must come back,
                        // and any other shape fails the call.
                        if (result == null || result.Count() != 1 || result.ElementAt(0) == null)
                        {
                            PelnetiaException exception = new PelnetiaException(string.Format("Invalid response returned by Remove-NcPortsetPort : {0}", result != null ? result.Count().ToString() : SDResources.CIFSSERV_NULL_234));
                            throw exception;
                        }
                    }
                    catch (Exception e)
                    {
                        PelnetiaException exception = PelnetiaException.ProcessPstException(e, "Failed to Remove Port from PortSet");
                        PelnetiaLogger.LogError(exception);
                        throw exception;
                    }
                    PelnetiaLogger.LogTrace("Removal of Port from PortSet-successful");
                    // The returned info describes the set as the cmdlet reported it after the port
                    // was removed.
                    response.PortSetInfo = PortSetManagementHelper.GetPortSetInfo(result.ElementAt(0));
                    return response;
                }
            }
            catch (PelnetiaException exception)
            {
                // Folds the failure into the response with SDError 102, replacing any code the
                // exception carried.
                response.Result = exception;
                response.Result.SDError = 102;
            }
            catch (Exception exception)
            {
                PelnetiaException pelnetiaException = new PelnetiaException("Failed to Remove Port from PortSet", exception);

                response.Result = pelnetiaException;
                response.Result.SDError = 102;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }
        #endregion
    }
}
