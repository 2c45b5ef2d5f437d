/*
 * Handles the storage connection configuration service operations (set, validate, get and remove
 * connection settings) plus a query for install configuration, mostly by delegating to
 * StorageConnectionManager. A set request is validated first unless it explicitly opts out, then
 * written either on this host only or, when ClusterHelper reports a cluster, on this host and on
 * every other node in parallel tasks whose results SDConfigurationServiceHelper merges. A set
 * request with a UserOperationContext is handled as one RBAC request; one without it is split into
 * one request per setting, each processed by SDSetStorageConnectionSingle. Set, get and remove
 * store the incoming request in ThreadLocalStorage before doing any work. Failures are mostly
 * returned as responses carrying E_FAIL and logged as events, rather than thrown to the caller.
 */
namespace SnapDrive.Pelnetia.ServiceProviders
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.ServiceModel;
    using System.Diagnostics;

    using SnapDrive.Pelnetia.Core;
    using SnapDrive.Pelnetia.Core.Storage;
    using SnapDrive.Pelnetia.Common.Logging;
    using SnapDrive.Pelnetia.Common.Infrastructure;

    using SMCoreContracts;

    using SnapDrive.Resources;

    /// <summary>
    /// Provide the implementation for the services contracts defined in ServiceContracts dll.
    /// </summary>
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Reentrant)]
    public class SDConfigurationServiceProvider: SDConfiguraiton
    {
        /// <summary>
        /// This web method set StorageConnectionSetting member in the host
        /// </summary>
        /// <param name="request">SDSetStorageConnectionRequest Object</param>
        /// <returns>SDSetStorageConnectionResponse</returns>
        public SDSetStorageConnectionResponse SDSetStorageConnection(SDSetStorageConnectionRequest request)
        {
            // Created before the try so the catch block always has an object to write the failure
            // into; if the failure happens after a later reassignment, the error is written into
            // that newer response instead.
            SDSetStorageConnectionResponse response = new SDSetStorageConnectionResponse();
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // A null request or null settings array throws here, and the catch below turns it
                // into an E_FAIL response rather than letting it reach the caller.
                if (request == null
                    || request.SettingsToSave == null)
                {
                    PelnetiaLogger.LogError("SDSetStorageConnection - invalid request.");
                    throw new SMCoreContracts.PelnetiaException(SnapDrive.Resources.SDResources.SDSETSTORAGECONNECTION_INVALIDREQUEST);
                }
                // Stored before any delegated call so that code further down the call chain can
                // reach the current request through thread-local storage.
                ThreadLocalStorage.SetSmRequestBase(request);

                // Two paths: with a user context the whole settings array is validated and saved
                // as one RBAC request, while without it each setting becomes its own request in
                // the else branch.
                if (request.UserOperationContext != null)
                {
                    if (request.UserOperationContext.User != null)
                    {
                        // Lists the domain, the user name and the names of all settings in the
                        // request, showing "<empty>" for a missing domain or name.
                        PelnetiaLogger.LogTrace(String.Format(
                            "UserOperationContext : Domain - {0}, UserName - {1}, SVM(s) - {2}",
                            String.IsNullOrEmpty(request.UserOperationContext.User.Domain) ? "<empty>" : request.UserOperationContext.User.Domain,
                            String.IsNullOrEmpty(request.UserOperationContext.User.Name) ? "<empty>" : request.UserOperationContext.User.Name,
                            String.Join(", ", request.settingsToSave.Select(setting => setting.Name))));
                    }
                    else
                    {
                        PelnetiaLogger.LogTrace("request.UserOperationContext.User is null");
                    }

                    // do a validation of the storage connection setting pass into the API
                    if (request.isValidateStorageConnection.HasValue && request.IsValidateStorageConnection == false)
                    {
                        // Validation is skipped only when the flag is present and explicitly
                        // false; a null flag still means validate.
                        PelnetiaLogger.LogTrace("SDSetStorageConnection skip validation.");
                    }
                    else
                    {
                        // The validation request carries the same settings and user context, so it
                        // runs through the Ex validation path rather than the plain one.
                        var validateRequest = new SDValidateStorageConnectionRequest();
                        validateRequest.SettingsToValidate = request.SettingsToSave;
                        validateRequest.UserOperationContext = request.UserOperationContext;

                        var validateResponse = this.SDValidateStorageConnectionEx(validateRequest);
                        // A missing response, a missing result or any error code other than
                        // SUCCESS stops the operation before anything is saved; the exception
                        // thrown below ends up as an E_FAIL response through the catch.
                        if (validateResponse == null ||
                            validateResponse.Result == null ||
                            validateResponse.Result.SDError != (int)SDErrorCode.SUCCESS)
                        {
                            // The validator's own message is appended only when a result exists to
                            // read it from.
                            string message = validateResponse != null && validateResponse.Result != null ?
                                string.Format("Validate storage connection failed. {0}", validateResponse.Result.Message) :
                                "Validate storage connection failed.";
                            PelnetiaLogger.LogTrace(message);
                            throw new SMCoreContracts.PelnetiaException(message);
                        }
                    }

                    // HostOnly true writes the RBAC connection on this machine alone; otherwise
                    // SetConnectionLocalOrCluster decides between a local write and a cluster-wide
                    // fan-out.
                    if (request.HostOnly == true)
                    {
                        PelnetiaLogger.LogTrace("SDSetStorageConnection - START set connection on local host.");
                        response = SnapDrive.Pelnetia.Core.StorageConnectionManager.SetRBACStorageConnection(request);
                        PelnetiaLogger.LogTrace("SDSetStorageConnection - FINISH set connection on local host.");
                    }
                    else
                    {
                        response = SetConnectionLocalOrCluster(request);
                    }
                }
                else
                {
                    PelnetiaLogger.LogTrace("request.UserOperationContext == null");

                    // One response is collected per setting so that all of them can be merged into
                    // a single reply at the end.
                    var results = new List<SDSetStorageConnectionResponse>();
                    // Makes sure the information event is written once per call, named after the
                    // first setting, rather than once per setting.
                    bool isFirst = true;
                    foreach (var setting in request.settingsToSave)
                    {
                        PelnetiaLogger.LogTrace("SDSetStorageConnection - build 1 connection per request.");
                        // Each single-setting request copies every flag from the original request;
                        // the user context copied here is null, because this branch is only
                        // entered when it is.
                        var req = new SDSetStorageConnectionRequest(setting);
                        req.HostOnly = request.HostOnly;
                        req.IsForwardRequest = request.IsForwardRequest;
                        req.IsValidateStorageConnection = request.IsValidateStorageConnection;
                        req.IsClusterSyncRequest = request.IsClusterSyncRequest;
                        req.UserOperationContext = request.UserOperationContext;

                        PelnetiaLogger.LogTrace("SDSetStorageConnection - start process single set connection request.");
                        // SDSetStorageConnectionSingle catches its own exceptions and returns an
                        // error response, so a failing setting is recorded in the results and the
                        // loop goes on with the rest.
                        var res = this.SDSetStorageConnectionSingle(req);
                        results.Add(res);
                        PelnetiaLogger.LogTrace("SDSetStorageConnection - finish process single set connection request.");
                        if (isFirst)
                        {
                            isFirst = false;
                            // Written after the first setting has been processed, whatever its
                            // outcome was.
                            PelnetiaLogger.LogEvent(EventLogEntryType.Information, 2L, 127L, setting.Name);
                        }
                    }
                    PelnetiaLogger.LogTrace("SDSetStorageConnection - generate responses");
                    // Combines the per-setting responses, for example three settings give three
                    // responses, into the single response returned to the caller.
                    response = SDConfigurationServiceHelper.GenerateResponse(results);
                }
            }
            catch (Exception ex)
            {
                // Replaces whatever result was there with the full exception text and E_FAIL, and
                // writes the same code and message to the event log.
                response.result = new SDMessage();
                response.result.Message = ex.ToString();
                response.result.SDError = (int)SDCommonErrorCode.E_FAIL;
                PelnetiaLogger.LogEvent(EventLogEntryType.Error, 2L, 3221488144L,
                    response.result.SDError.ToString(), response.result.Message);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            // Exceptions raised inside the try never reach the caller; they come back as a
            // response whose result holds E_FAIL.
            return response;
        }

        /// <summary>
        /// This web method validates StorageConnectionSetting 
        /// and provides detailed information status in the response.
        /// </summary>
        /// <param name="request">SDValidateStorageConnectionRequest Object</param>
        /// <returns>SDValidateStorageConnection Object</returns>
        public SDValidateStorageConnectionResponse SDValidateStorageConnectionEx(SDValidateStorageConnectionRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // This method has no catch, so any exception from the manager propagates;
                // SDSetStorageConnection relies on its own catch to handle that.
                var res = SnapDrive.Pelnetia.Core.StorageConnectionManager.ValidateStorageConnectionEx(request);

                return res;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// This web method validates StorageConnectionSetting 
        /// and provides detailed information status in the response.
        /// </summary>
        /// <param name="request">SDValidateStorageConnectionRequest Object</param>
        /// <returns>SDValidateStorageConnection Object</returns>
        public SDValidateStorageConnectionResponse SDValidateStorageConnection(SDValidateStorageConnectionRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // This plain variant is the one ValidateStorageConnectionSettings reaches for the
                // per-setting path of SDSetStorageConnection.
                var res = SnapDrive.Pelnetia.Core.StorageConnectionManager.ValidateStorageConnection(request);

                return res;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// This web method gets the StorageConnectionSetting in the host. 
        /// This method sends one or multiple connections in the response.
        /// </summary>
        /// <returns>SDGetStorageConnectionResponse</returns>
        public SDGetStorageConnectionResponse SDGetStorageConnection(SDGetStorageConnectionRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                ThreadLocalStorage.SetSmRequestBase(request);

                // Requests with a user context go to the Ex lookup; all others, including a null
                // request, go to the plain lookup.
                if (request != null && request.UserOperationContext != null)
                {
                    var response = SnapDrive.Pelnetia.Core.StorageConnectionManager.GetStorageConnectionEx(request);
                    return response;
                }
                else
                {
                    var response = SnapDrive.Pelnetia.Core.StorageConnectionManager.GetStorageConnection(request);
                    return response;
                }
            }
            catch (Exception ex)
            {
                // On failure, returns an E_FAIL response whose message combines the request text
                // (or "null") with the exception text, and logs it as an error event.
                SDGetStorageConnectionResponse response = new SDGetStorageConnectionResponse();
                response.result = new SDMessage();
                response.result.Message = string.Format(
                    SDResources.SDCONFIG_FAILEDTOPR_498,
                    (request != null ? request.ToString() : "null"),
                    ex.ToString());
                response.result.SDError = (int)SDCommonErrorCode.E_FAIL;

                PelnetiaLogger.LogEvent(EventLogEntryType.Error, 2L, 3221488143L,
                    response.result.SDError.ToString(), response.result.Message);
                            
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// This web method removes the StorageConnectionSettingsInHost from the service
        /// </summary>
        /// <returns>SDRemoveStorageConnectionResponse</returns>
        public SDRemoveStorageConnectionResponse SDRemoveStorageConnection(SDRemoveStorageConnectionRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // This information event is written on every call, before the request is looked
                // at.
                PelnetiaLogger.LogEvent(EventLogEntryType.Information, 2L, 128L);

                ThreadLocalStorage.SetSmRequestBase(request);

                if (request != null && request.UserOperationContext != null)
                {
                    // RBAC removals return straight from the manager, so this method does no
                    // cluster propagation for them.
                    return SnapDrive.Pelnetia.Core.StorageConnectionManager.RemoveRBACStorageConnection(request);
                }

                string machineName = string.Empty;
                List<String> nodeNames = null;
                // Removes the setting on this host first; this local response becomes the one that
                // the node results are merged into and that is returned.
                SDRemoveStorageConnectionResponse response = StorageConnectionManager.RemoveStorageConnection(request);
                // Host-only removals stop after the local step; the copies sent to other nodes
                // below are marked HostOnly true.
                if (request.HostOnly)
                {
                    return response;
                }
                var clusterHelper = new ClusterHelper();
                if (clusterHelper.IsClusterSystem(out machineName, out nodeNames) == true)
                {
                    // Changes the caller's request object itself, and every node task is given
                    // this same object.
                    request.HostOnly = true;
                    var tasks = new List<Task<SDRemoveStorageConnectionResponse>>();

                    foreach (var nodeName in nodeNames)
                    {
                        // Compares the names in lower case so that differences in letter case
                        // still match the local machine and skip it.
                        if (nodeName.ToLower() == Environment.MachineName.ToLower())
                        {
                            // skip local node, which is already processed.
                            continue;
                        }
                        var serviceTaskInput = new RemoveStorageConnectionServiceTaskInput(request, nodeName);
                        // Tasks are created unstarted so that they can all be started together
                        // below.
                        var task = new Task<SDRemoveStorageConnectionResponse>(
                            new Func<object, SDRemoveStorageConnectionResponse>(
                                SDConfigurationServiceHelper.RemoveConnectionSettingForClusterNodes), serviceTaskInput);

                        if (task != null)
                            tasks.Add(task);
                    }
                    // Every task is started and the call then blocks until all nodes have
                    // answered; if a task faults, Task.WaitAll throws an AggregateException, and
                    // this method has no catch for it.
                    Parallel.ForEach(tasks, (task) => task.Start());
                    Task.WaitAll(tasks.ToArray());

                    // The node outcomes are folded into the local result object, which is the one
                    // returned.
                    SDConfigurationServiceHelper.GenerateResponse(tasks, response.Result);
                }
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// This method performs validation for the incoming settings
        /// </summary>
        /// <param name="settings"> StorageConnectionSetting[]</param>
        /// <returns>SDMessage</returns>
        private SDMessage ValidateStorageConnectionSettings(SDConfigurationStorageConnectionSetting[] settings)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // Validation goes through a new provider instance and its public
                // SDValidateStorageConnection, which only wraps
                // StorageConnectionManager.ValidateStorageConnection.
                SDConfigurationServiceProvider IP = new SDConfigurationServiceProvider();
                SDValidateStorageConnectionRequest input = new SDValidateStorageConnectionRequest();
                input.SettingsToValidate = (SDConfigurationStorageConnectionSetting[])settings;
                SDValidateStorageConnectionResponse tempResponse = IP.SDValidateStorageConnection(input);
                // Only the result message is passed back; the caller treats a null message the
                // same as a failure.
                return tempResponse.Result;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// This function contains the main logic for processing single set-conneciton request.
        /// </summary>
        /// <param name="request">SDSetStorageConnectionRequest</param>
        /// <returns>SDSetStorageConnectionResponse</returns>
        private SDSetStorageConnectionResponse SDSetStorageConnectionSingle(SDSetStorageConnectionRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // 1. do a validation of the connection setting pass into the API
                // if the input setting is not valid, return immediately without any
                // operation
                // otherwise, build a new set connection request and send it to all 
                // cluster nodes
                if (request.isValidateStorageConnection.HasValue 
                    && request.IsValidateStorageConnection == false)
                {
                    PelnetiaLogger.LogTrace("SDSetStorageConnection skip validation.");
                }
                else
                {
                    PelnetiaLogger.LogTrace("SDSetStorageConnection - START Validation.");
                    // In the per-setting path this array holds a single setting, so validation
                    // covers exactly that one.
                    SDMessage tempValidateMessage = this.ValidateStorageConnectionSettings(request.settingsToSave);
                    PelnetiaLogger.LogTrace("SDSetStorageConnection - FINISH Validation.");
                    if (tempValidateMessage == null || tempValidateMessage.SDError != (int)SDErrorCode.SUCCESS)
                    {
                        // When validation fails, a forwarded request still gets one more attempt
                        // through SetStorageConnection with its extra arguments, provided the
                        // legacy product is installed; a SUCCESS there is returned as is,
                        // otherwise the validation failure below is returned.
                        if (request.SettingsToSave != null
                            && request.IsForwardRequest.HasValue
                            && request.IsForwardRequest.Value == true
                            && StorageConnectionLegacyHelper.IsSnapDriveLegacyInstalled())
                        {
                            var localAndLegacyResponse = StorageConnectionManager.SetStorageConnection(request, true, false);
                            if (localAndLegacyResponse != null && localAndLegacyResponse.Result != null && localAndLegacyResponse.Result.SDError == (int)SDErrorCode.SUCCESS)
                                return localAndLegacyResponse;
                        }

                        // The failure response carries the validation message as its result, which
                        // may be null when the validator returned none.
                        var response = new SDSetStorageConnectionResponse();
                        response.Result = tempValidateMessage;
                        if (request.SettingsToSave != null && request.SettingsToSave.Length > 0)
                        {
                            // Because in single request, there is only one setting, so use the first one.
                            var settingResult = new SDConfigurationSettingResult(tempValidateMessage, request.SettingsToSave[0]);
                            // Pairs the validation message with the one setting, so the caller can
                            // see which setting failed and why.
                            response.settingsSaved = new SDConfigurationSettingResult[1] { settingResult };
                        }
                        
                        return response;
                    }
                }

                SDSetStorageConnectionResponse tempResponse = null;
                // Reached only after validation has passed or been skipped; host-only requests
                // write locally and nothing is forwarded.
                if (request.HostOnly)
                {
                    PelnetiaLogger.LogTrace("SDSetStorageConnection - START set connection on local host.");
                    tempResponse = SnapDrive.Pelnetia.Core.StorageConnectionManager.SetStorageConnection(request);
                    PelnetiaLogger.LogTrace("SDSetStorageConnection - FINISH set connection on local host.");
                }
                else
                {
                    tempResponse = this.SetConnectionLocalOrCluster(request);
                }
                return tempResponse;
            }
            catch (Exception ex)
            {
                // On failure, returns an E_FAIL response whose message combines the request text
                // (or "null") with the exception text, and logs it as an error event.
                SDSetStorageConnectionResponse response = new SDSetStorageConnectionResponse();
                response.result = new SDMessage();
                response.result.Message = string.Format(
                    SDResources.SDCONFIG_FAILEDTOPR_486,
                    (request != null? request.ToString() : "null"),
                    ex.ToString());
                response.result.SDError = (int)SDCommonErrorCode.E_FAIL;

                PelnetiaLogger.LogEvent(EventLogEntryType.Error, 2L, 3221488144L,
                    response.result.SDError.ToString(), response.result.Message);

                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// private function to set connection base on the scope of the request. 
        /// Requirement:
        ///     All input of storage connection in current set-connection request has been validatedd.
        ///     Set to all cluster nodes or current local host 
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private SDSetStorageConnectionResponse SetConnectionLocalOrCluster(SDSetStorageConnectionRequest request)
        {
            // There is no catch here, so exceptions propagate; both callers,
            // SDSetStorageConnection and SDSetStorageConnectionSingle, catch them.
            SDSetStorageConnectionResponse response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();

                string machineName = string.Empty;
                List<String> nodeNames = null;
                int nodeCount = 0;
                var clusterHelper = new ClusterHelper();
                // On a cluster, the out parameter gives the node names, which include this
                // machine.
                if (clusterHelper.IsClusterSystem(out machineName, out nodeNames) == true)
                {
                    // The original forward flag is saved before the request is rewritten below, so
                    // that the local task still receives it.
                    bool? requestFromClient = request.IsForwardRequest;
                    nodeCount = nodeNames.Count();
                    // prepare request to send to cluster nodes
                    request.HostOnly = true;
                    // Node copies are marked host-only, not forwarded and not revalidated, because
                    // validation already happened; this changes the caller's request object too.
                    request.IsForwardRequest = false;
                    request.IsValidateStorageConnection = false;
                    var tasks = new List<Task<SDSetStorageConnectionResponse>>();

                    // Cluster sync requests skip the local write and update only the other nodes;
                    // otherwise the local task is added first to the list.
                    if (!(request.IsClusterSyncRequest.HasValue && request.IsClusterSyncRequest.Value))
                    {
                        // A separate request object keeps the original forward flag and user
                        // context for the local and legacy write, apart from the rewritten node
                        // request.
                        var setLocalRequest = new SDSetStorageConnectionRequest(request.SettingsToSave);
                        setLocalRequest.HostOnly = true;
                        setLocalRequest.IsForwardRequest = requestFromClient;
                        setLocalRequest.UserOperationContext = request.UserOperationContext;

                        if (setLocalRequest.UserOperationContext == null)
                        {
                            PelnetiaLogger.LogTrace("SetConnectionLocalOrCluster - request.UserOperationContext is not set");
                        }
                        else
                        {
                            PelnetiaLogger.LogTrace("SetConnectionLocalOrCluster - request.UserOperationContext is set");
                        }

                        var setLocalTask = new Task<SDSetStorageConnectionResponse>(
                            new Func<object, SDSetStorageConnectionResponse>(
                                SDConfigurationServiceHelper.SetConnectionSettingForLocalHostAndLegacy), setLocalRequest);

                        if (setLocalTask != null)
                            tasks.Add(setLocalTask);
                    }

                    // Adds one task per node other than this machine, all of them sharing the
                    // rewritten request.
                    foreach (var nodeName in nodeNames)
                    {
                        if (nodeName.ToLower() == Environment.MachineName.ToLower())
                        {
                            // skip local node, which is already processed.
                            continue;
                        }
                        var serviceTaskInput = new SetStorageConnectionServiceTaskInput(request, nodeName);
                        var task = new Task<SDSetStorageConnectionResponse>(
                            new Func<object, SDSetStorageConnectionResponse>(
                                SDConfigurationServiceHelper.SetConnectionSettingForClusterNodes), serviceTaskInput);

                        if (task != null)
                            tasks.Add(task);
                    }    
                    // Start all task in parallel
                    if (tasks.Count() <= 0)
                    {
                        // With no tasks, which happens for a sync request on a cluster with no
                        // other nodes, an empty response is used.
                        response = new SDSetStorageConnectionResponse();
                    }
                    else
                    {
                        PelnetiaLogger.LogTrace("SetConnectionLocalOrCluster - START parallel process.");
                        Parallel.ForEach(tasks, (task) => task.Start());
                        Task.WaitAll(tasks.ToArray());
                        PelnetiaLogger.LogTrace("SetConnectionLocalOrCluster - FINISH parallel process.");
                        // Get final response value.
                        response = tasks.First().Result;
                        if (response == null)
                        {
                            response = new SDSetStorageConnectionResponse();
                        }
                    }

                    // Generate cluster response to check whether the set-connection request is succeed
                    // on master and at least one node.
                    SDConfigurationServiceHelper.GenerateResponse(tasks, response.Result);
                }
                else
                {
                    PelnetiaLogger.LogTrace("SetConnectionLocalOrCluster - START Set connection for local host. Not cluster system.");
                    // Not a cluster: the write happens directly on this host, using the RBAC
                    // variant when a user context is present.
                    if (request.UserOperationContext == null)
                    {
                        response = SnapDrive.Pelnetia.Core.StorageConnectionManager.SetStorageConnection(request);
                    }
                    else
                    {
                        response = SnapDrive.Pelnetia.Core.StorageConnectionManager.SetRBACStorageConnection(request);
                    }
                    PelnetiaLogger.LogTrace("SetConnectionLocalOrCluster - DONE Set connection for local host. Not cluster system.");
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }

        #region Install Configuration
        /// <summary>
        /// This function returns all the installed values of SD like
        /// servername, service user details, and installed bits
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public SDGetInstallConfigurationResponse SDGetInstallConfiguration(SDGetInstallConfigurationRequest request)
        {
            try
            {
               
                PelnetiaLogger.LogBeginFunction();
                // Returns the installed values exactly as the helper builds them.
                return SDConfigurationServiceHelper.GetSnapDriveInstalledValues();
            }
            catch (Exception ex)
            {
                // On failure, only the exception message (without the stack trace) is returned
                // with E_FAIL, and it is logged through LogError rather than as an event.
                SDGetInstallConfigurationResponse response = new SDGetInstallConfigurationResponse();
                response.Result = new SDMessage();
                response.Result.Message = ex.Message;
                response.Result.SDError = (int)SDCommonErrorCode.E_FAIL;

                PelnetiaLogger.LogError(ex);

                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
        #endregion, Install Configuration
    }
}
