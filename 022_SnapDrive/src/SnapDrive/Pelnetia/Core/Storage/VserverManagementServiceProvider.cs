/*
 * Serves vserver and export requests for storage systems. Each method resolves the request's
 * storage system to an SDStorageSystemId, then either delegates to VserverManagementHelper or
 * builds an Nc PowerShell command and runs it on a pooled connection. Responses start with
 * Result.SDError at 0, and most methods return CRED_ERROR with a formatted message when the id is
 * missing or invalid. GetVserverInfo and GetVserverExportRule turn every exception into a
 * NASAPI_DL_EXCEPTION Result, while the export rule and policy methods rethrow command failures as
 * PelnetiaException. GetVserverExportRuleTaskInput carries arguments into the per-system tasks.
 */
using DataONTAP.C.Types.Exports;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Common.PowerShell;
using SnapDrive.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation.Runspaces;
using System.Threading.Tasks;
namespace SnapDrive.Pelnetia.Core.Storage
{
	/// <summary>
	/// Implements SDVserverManagement and declares no fields, so calls share nothing through this
	/// instance.
	/// </summary>
	public class VserverManagementServiceProvider : SDVserverManagement
	{
        /// <summary>
        /// Get information about vserver
        /// </summary>
        /// <param name="request">Contains information needed to get a vserver rule</param>
        public GetVserverInfoResponse GetVserverInfo(GetVserverInfoRequest request)
        {
            // Initialize the response
            var response = new GetVserverInfoResponse { Result = { SDError = 0 } };

            try
            {
                // Logged inside the try so that the finally's LogEndFunction pairs with it on
                // every exit, including the early return and both catches.
                PelnetiaLogger.LogBeginFunction();

                // Check input
                if (request == null || string.IsNullOrEmpty(request.StorageSystem))
                {
                    // Thrown so the PelnetiaException catch below turns it into a NASAPI_DL_EXCEPTION
                    // result carrying this message.
                    throw new PelnetiaException(SDResources.VSERVERM_ERRORINVAL_476);
                }

                PelnetiaLogger.LogTrace("Looking up StoragesystemId");
                // Maps the storage system name to its configured id; a null or invalid result is
                // how missing credentials show up here.
                var storageSystemId = StorageSystemManager.GetStorageSystemId(request.StorageSystem);
                // Missing credentials are reported as CRED_ERROR and returned directly rather than
                // thrown, so neither catch runs, though the finally still logs the end.
                if (null == storageSystemId || !storageSystemId.IsValid)
                {
                    response.Result.SDError = (int)SDErrorCodes.SDCommonRetCode.CRED_ERROR;
                    response.Result.Message = string.Format(SDResources.CIFSSERV_ERRORTHECR_227, request.StorageSystem);
                    PelnetiaLogger.LogCriticalError(string.Format("The credentials for Storagesystem {0} is not configured", request.StorageSystem));
                    return response;
                }

                // A null or empty thread-local user name selects Service mode; any non-empty name
                // selects Application mode.
                SnapDriveMode pelnetiaNodeMode = string.IsNullOrEmpty(ThreadLocalStorage.UserName) ? SnapDriveMode.Service : SnapDriveMode.Application;
                // The helper's response replaces the initialized one entirely, so its Result, not
                // the SDError 0 set above, is what the caller receives.
                response = VserverManagementHelper.GetVserverInfo(storageSystemId, pelnetiaNodeMode);
                return response;
            }
            catch (PelnetiaException pelnetiaEx)
            {
                // The exception object itself becomes the Result, and its SDError is then
                // overwritten with NASAPI_DL_EXCEPTION.
                response.Result = pelnetiaEx;
                response.Result.SDError = (int)SDErrorCodes.SDCommonRetCode.NASAPI_DL_EXCEPTION;
                return response;
            }
            catch (Exception ex)
            {
                // Any other failure is wrapped under the generic VSERVERM_FAILEDTOEN_477 message
                // and then stored the same way.
                var pelnetiaEx = new PelnetiaException(SDResources.VSERVERM_FAILEDTOEN_477, ex);
                response.Result = pelnetiaEx;
                response.Result.SDError = (int)SDErrorCodes.SDCommonRetCode.NASAPI_DL_EXCEPTION;
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Get vserver export rule
        /// </summary>
        /// <param name="request">Contains information needed to get a vserver rule</param>
        public GetVserverExportRuleResponse GetVserverExportRule(GetVserverExportRuleRequest request)
        {
            // Initialize the response
            var response = new GetVserverExportRuleResponse { Result = { SDError = 0 } };

            try
            {
                // Placed inside the try so that the finally's end log always pairs with it.
                PelnetiaLogger.LogBeginFunction();

                // Check input
                if (request == null)
                {
                    throw new PelnetiaException(SDResources.VSERVERM_ERRORINVAL_476);
                }

                // One task is built per storage system so that several systems are queried
                // concurrently. The tasks are created unstarted, so all of them exist before any
                // starts.
                var tasks = new List<Task<GetVserverExportRuleResponse>>();
                // A null StorageSystems throws here and ends in NASAPI_DL_EXCEPTION. An empty list
                // yields no tasks, so WaitAll returns at once and GenerateResponse gets an empty
                // list.
                foreach (string storageSystem in request.StorageSystems)
                {
                    // Unlike the other methods, this id is not checked for null or validity; it
                    // goes into the task input exactly as returned.
                    var storageSystemId = StorageSystemManager.GetStorageSystemId(storageSystem);
                    var input = new GetVserverExportRuleTaskInput(storageSystemId, request);
                    // Uses the Task(Func<object, T>, object) constructor, so the helper receives
                    // this input as its state argument when the task runs.
                    var task = new Task<GetVserverExportRuleResponse>(VserverManagementHelper.GetVserverExportRule, input);
                    if (task != null)
                    {
                        tasks.Add(task);
                    }
                }

                // Starts every task. Parallel.ForEach gives no start order, and the started tasks
                // run on the thread pool.
                Parallel.ForEach(tasks, delegate(Task<GetVserverExportRuleResponse> task)
                {
                    task.Start();
                });

                // Blocks until every task finishes. If any task faults, WaitAll throws an
                // AggregateException, which the catch below turns into NASAPI_DL_EXCEPTION,
                // discarding the results of systems that succeeded.
                Task.WaitAll(tasks.ToArray());
                // Merges the finished tasks' results into the single response; it relies on
                // WaitAll above so that every task has completed.
                VserverManagementHelper.GenerateResponse(tasks, response);
                return response;
            }
            catch (Exception ex)
            {
                var pelnetiaEx = new PelnetiaException(SDResources.VSERVERM_FAILEDTOEN_477, ex);
                response.Result = pelnetiaEx;
                response.Result.SDError = (int)SDErrorCodes.SDCommonRetCode.NASAPI_DL_EXCEPTION;
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Creates new export rule for the storage system
        /// </summary>
        public NewExportRuleResponse NewExportRule(NewExportRuleRequest request)
        {
            // This method has no catch, so command failures leave as the PelnetiaException thrown below
            // instead of being set on the Result.
            var response = new NewExportRuleResponse { Result = { SDError = 0 } };

            try
            {
                PelnetiaLogger.LogTrace("Looking up StoragesystemId");
                // A null request throws here, and with no catch in this method the exception
                // reaches the caller after the finally logs.
                var storageSystemId = StorageSystemManager.GetStorageSystemId(request.StorageSystem);
                // Same credential check as GetVserverInfo: CRED_ERROR is returned in the response,
                // not thrown.
                if (null == storageSystemId || !storageSystemId.IsValid)
                {
                    response.Result.SDError = (int)SDErrorCodes.SDCommonRetCode.CRED_ERROR;
                    response.Result.Message = string.Format(SDResources.CIFSSERV_ERRORTHECR_227, request.StorageSystem);
                    PelnetiaLogger.LogCriticalError(string.Format("The credentials for Storagesystem {0} is not configured", request.StorageSystem));
                    return response;
                }
                PelnetiaLogger.LogTrace(String.Format("Storage system id: {0}", storageSystemId.Identity));

                PelnetiaLogger.LogTrace("Getting a connection from pool");
                // The pooled resource is disposed when the using block exits, whether by a return
                // or by the rethrow below.
                using (var storageConnection = PoolFactory.GetStorageConnectionPool(request).GetResource(storageSystemId))
                {
                    var connection = storageConnection.Instance;
                    PelnetiaLogger.LogTrace("Creating connection parameters");
                    // Controller, Policy and ClientMatch are always passed. Each optional setting
                    // below is added only when the request supplies it, so omitted ones are left
                    // off the command.
                    var cmd = new Command("New-NcExportRule");
                    cmd.Parameters.Add("Controller", storageConnection.Instance.StorageSystem);
                    cmd.Parameters.Add("Policy", request.ExportRule.PolicyName);
                    cmd.Parameters.Add("ClientMatch", request.ExportRule.ClientMatch);
                    // Security flavor lists are sent only when non-null and non-empty, each
                    // projected to an array of its SecurityFlavor values; for example, two entries
                    // become a two-element array.
                    if (request.ExportRule.ReadOnlySecurityFlavor != null && request.ExportRule.ReadOnlySecurityFlavor.Count>0)
                        cmd.Parameters.Add("ReadOnlySecurityFlavor", request.ExportRule.ReadOnlySecurityFlavor.Select(readOnlySecurityObject => readOnlySecurityObject.SecurityFlavor).ToArray());
                    if (request.ExportRule.ReadWriteSecurityFlavor != null && request.ExportRule.ReadWriteSecurityFlavor.Count>0)
                        cmd.Parameters.Add("ReadWriteSecurityFlavor", request.ExportRule.ReadWriteSecurityFlavor.Select(readWriteSecurityObject => readWriteSecurityObject.SecurityFlavor).ToArray());
                    // Protocol is checked only for null, so an empty value is still passed.
                    if (request.ExportRule.Protocol != null)
                        cmd.Parameters.Add("Protocol", request.ExportRule.Protocol);
                    if (request.ExportRule.SuperUserSecurity != null && request.ExportRule.SuperUserSecurity.Count>0)
                        cmd.Parameters.Add("SuperUserSecurityFlavor", request.ExportRule.SuperUserSecurity.Select(securityObject => securityObject.SecurityFlavor).ToArray());
                    // String options are skipped when they are null or empty.
                    if (!string.IsNullOrEmpty(request.ExportRule.AnonymousUserId))
                        cmd.Parameters.Add("Anon", request.ExportRule.AnonymousUserId);
                    if (!string.IsNullOrEmpty(request.ExportRule.ExportChownMode))
                        cmd.Parameters.Add("ChownMode", request.ExportRule.ExportChownMode);
                    if (!string.IsNullOrEmpty(request.ExportRule.ExportNtfsUnixSecurityOps))
                        cmd.Parameters.Add("NtfsUnixSecurityOps", request.ExportRule.ExportNtfsUnixSecurityOps);
                    // Nullable flags are passed only when set, so false is sent explicitly while
                    // null leaves the parameter off.
                    if (request.ExportRule.IsAllowDevIsEnabled.HasValue)
                        cmd.Parameters.Add("EnableDev", request.ExportRule.IsAllowDevIsEnabled.Value);
                    if (request.ExportRule.IsAllowSetUidEnabled.HasValue)
                        cmd.Parameters.Add("EnableSetUid", request.ExportRule.IsAllowSetUidEnabled.Value);
                    
                    try
                    {
                        PelnetiaLogger.LogTrace("invoking command");
                        // Runs the cmdlet on the pooled connection and reads its output objects as
                        // ExportRuleInfo.
                        IEnumerable<ExportRuleInfo> exportRuleInfos = connection.PSInvoker.RunCommand<ExportRuleInfo>(cmd);
                        PelnetiaLogger.LogTrace("invoking command-done");
                        if (exportRuleInfos != null && exportRuleInfos.Count() > 0)
                        {
                            // Only the first returned rule is converted and stored; the break
                            // stops after it even if the cmdlet returns several.
                            foreach (ExportRuleInfo di in exportRuleInfos)
                            {
                                ExportRule rule = VserverManagementHelper.ConvertToExportRule(di);
                                response.ExportRule = rule;
                                break;
                            }
                        }
                        else
                        {
                            // Empty output is not treated as an error: the response returns with
                            // SDError 0 and ExportRule left unset.
                            PelnetiaLogger.LogTrace("New-NcExportRule returned no vserver information");
                            return response;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Converts the PowerShell error into an PelnetiaException with the standard
                        // failure message; rethrown out of the using block.
                        var pelnetiaEx = SMCoreContracts.PelnetiaException.ProcessPstException(ex, SDResources.VSERVERM_FAILEDTOEN_477);
                        PelnetiaLogger.LogError("Failed to enumerate Vserver information.");
                        throw pelnetiaEx;
                    }
                }
                // Reached only after the first rule has been stored.
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Get export policy for the storage system
        /// </summary>
        public GetExportPolicyResponse GetExportPolicy(GetExportPolicyRequest request)
        {
            var response = new GetExportPolicyResponse { Result = { SDError = 0 } };
            try
            {
                PelnetiaLogger.LogBeginFunction();

                PelnetiaLogger.LogTrace("Looking up StoragesystemId");
                // As in NewExportRule, a null request throws out of this method uncaught.
                var storageSystemId = StorageSystemManager.GetStorageSystemId(request.StorageSystem);
                if (null == storageSystemId || !storageSystemId.IsValid)
                {
                    response.Result.SDError = (int)SDErrorCodes.SDCommonRetCode.CRED_ERROR;
                    response.Result.Message = string.Format(SDResources.CIFSSERV_ERRORTHECR_227, request.StorageSystem);
                    PelnetiaLogger.LogCriticalError(string.Format("The credentials for Storagesystem {0} is not configured", request.StorageSystem));
                    return response;
                }
                PelnetiaLogger.LogTrace(String.Format("Storage system id: {0}", storageSystemId.Identity));

                PelnetiaLogger.LogTrace("Getting a connection from pool");
                // Disposed on leaving the using block, including when the catch below rethrows.
                using (var storageConnection = PoolFactory.GetStorageConnectionPool(request).GetResource(storageSystemId))
                {
                    var connection = storageConnection.Instance;
                    PelnetiaLogger.LogTrace("Creating connection parameters");
                    // Controller is always passed, and Name, Id and Attributes only when non-null,
                    // so a request with none of them sends no filter.
                    var cmd = new Command("Get-NcExportPolicy");
                    cmd.Parameters.Add("Controller", storageConnection.Instance.StorageSystem);
                    if (request.Name != null)
                        cmd.Parameters.Add("Name", request.Name);
                    if (request.Id != null)
                        cmd.Parameters.Add("Id", request.Id);
                    if (request.ExportRule != null)
                        cmd.Parameters.Add("Attributes", request.ExportRule);
                    try
                    {
                        PelnetiaLogger.LogTrace("invoking command");
                        IEnumerable<ExportPolicyInfo> exportPolicyInfo = connection.PSInvoker.RunCommand<ExportPolicyInfo>(cmd);
                        PelnetiaLogger.LogTrace("invoking command-done");
                        if (exportPolicyInfo != null && exportPolicyInfo.Count() > 0)
                        {
                            // Only the first matching policy is converted, so when several
                            // policies match, for example with no filter, the rest are dropped.
                            response.ExportPolicy = VserverManagementHelper.ConvertToExportPolicy(exportPolicyInfo.FirstOrDefault());
                        }
                        else
                        {
                            // An empty result returns SDError 0 with ExportPolicy unset.
                            PelnetiaLogger.LogTrace("Get-NcExportPolicy returned no vserver information");
                            return response;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Cmdlet failures are converted through ProcessPstException with the
                        // generic message and rethrown past the using block and the finally.
                        var pelnetiaEx = SMCoreContracts.PelnetiaException.ProcessPstException(ex, SDResources.VSERVERM_FAILEDTOEN_477);
                        PelnetiaLogger.LogError("Failed to enumerate Vserver information.");
                        throw pelnetiaEx;
                    }
                }
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Create new export policy for the storage system
        /// </summary>
        public NewExportPolicyResponse NewExportPolicy(NewExportPolicyRequest request)
        {
            var response = new NewExportPolicyResponse { Result = { SDError = 0 } };
            try
            {
                PelnetiaLogger.LogBeginFunction();

                PelnetiaLogger.LogTrace("Looking up StoragesystemId");
                var storageSystemId = StorageSystemManager.GetStorageSystemId(request.StorageSystem);
                if (null == storageSystemId || !storageSystemId.IsValid)
                {
                    response.Result.SDError = (int)SDErrorCodes.SDCommonRetCode.CRED_ERROR;
                    response.Result.Message = string.Format(SDResources.CIFSSERV_ERRORTHECR_227, request.StorageSystem);
                    PelnetiaLogger.LogCriticalError(string.Format("The credentials for Storagesystem {0} is not configured", request.StorageSystem));
                    return response;
                }
                PelnetiaLogger.LogTrace(String.Format("Storage system id: {0}", storageSystemId.Identity));

                using (var storageConnection = PoolFactory.GetStorageConnectionPool(request).GetResource(storageSystemId))
                {
                    var connection = storageConnection.Instance;
                    PelnetiaLogger.LogTrace("Creating connection parameters");
                    // Only Controller and Name are passed, and Name is added even when it is null
                    // or empty.
                    var cmd = new Command("New-NcExportPolicy");
                    cmd.Parameters.Add("Controller", storageConnection.Instance.StorageSystem);
                    cmd.Parameters.Add("Name", request.Name);
 
                    try
                    {
                        PelnetiaLogger.LogTrace("invoking command");
                        IEnumerable<ExportPolicyInfo> exportPolicyInfo = connection.PSInvoker.RunCommand<ExportPolicyInfo>(cmd);
                        PelnetiaLogger.LogTrace("invoking command-done");
                        if (exportPolicyInfo != null && exportPolicyInfo.Count() > 0)
                        {
                            // The first returned policy is converted and stored.
                            response.ExportPolicy = VserverManagementHelper.ConvertToExportPolicy(exportPolicyInfo.FirstOrDefault());
                            
                        }
                        else
                        {
                            // Empty output still returns SDError 0, with ExportPolicy unset.
                            PelnetiaLogger.LogTrace("New-NcExportPolicy returned no vserver information");
                            return response;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Same conversion and rethrow as in GetExportPolicy.
                        var pelnetiaEx = SMCoreContracts.PelnetiaException.ProcessPstException(ex, SDResources.VSERVERM_FAILEDTOEN_477);
                        PelnetiaLogger.LogError("Failed to enumerate Vserver information.");
                        throw pelnetiaEx;
                    }
                }
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Remove export policy fromt the storage system
        /// </summary>
        public RemoveExportPolicyResponse RemoveExportPolicy(RemoveExportPolicyRequest request)
        {
            var response = new RemoveExportPolicyResponse { Result = { SDError = 0 } };
            try
            {
                PelnetiaLogger.LogBeginFunction();

                PelnetiaLogger.LogTrace("Looking up StoragesystemId");
                var storageSystemId = StorageSystemManager.GetStorageSystemId(request.StorageSystem);
                if (null == storageSystemId || !storageSystemId.IsValid)
                {
                    response.Result.SDError = (int)SDErrorCodes.SDCommonRetCode.CRED_ERROR;
                    response.Result.Message = string.Format(SDResources.CIFSSERV_ERRORTHECR_227, request.StorageSystem);
                    PelnetiaLogger.LogCriticalError(string.Format("The credentials for Storagesystem {0} is not configured", request.StorageSystem));
                    return response;
                }
                PelnetiaLogger.LogTrace(String.Format("Storage system id: {0}", storageSystemId.Identity));

                PelnetiaLogger.LogTrace("Getting a connection from pool");
                using (var storageConnection = PoolFactory.GetStorageConnectionPool(request).GetResource(storageSystemId))
                {
                    var connection = storageConnection.Instance;
                    PelnetiaLogger.LogTrace("Creating connection parameters");
                    var cmd = new Command("Remove-NcExportPolicy");
                    cmd.Parameters.Add("Controller", storageConnection.Instance.StorageSystem);
                    cmd.Parameters.Add("Name", request.Name);
                    // Confirm set to false makes the removal run without asking for confirmation.
                    cmd.Parameters.Add("Confirm", false);
                    try
                    {
                        PelnetiaLogger.LogTrace("invoking command");
                        // The removal's output, if any, is read as ExportPolicyInfo, and the first
                        // item is stored below.
                        IEnumerable<ExportPolicyInfo> exportPolicyInfo = connection.PSInvoker.RunCommand<ExportPolicyInfo>(cmd);
                        PelnetiaLogger.LogTrace("invoking command-done");
                        if (exportPolicyInfo != null && exportPolicyInfo.Count() > 0)
                        {
                            response.ExportPolicy = VserverManagementHelper.ConvertToExportPolicy(exportPolicyInfo.FirstOrDefault());
                        }
                        else
                        {
                            // No output still counts as success: SDError stays 0 and ExportPolicy
                            // stays unset.
                            PelnetiaLogger.LogTrace("Remove-NcExportPolicy returned no vserver information");
                            return response;
                        }
                    }
                    
                    catch (Exception ex)
                    {
                        // Same conversion and rethrow as the other export methods.
                        var pelnetiaEx = SMCoreContracts.PelnetiaException.ProcessPstException(ex, SDResources.VSERVERM_FAILEDTOEN_477);
                        PelnetiaLogger.LogError("Failed to enumerate Vserver information.");
                        throw pelnetiaEx;
                    }
                }

                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
    }

    /// <summary>
    /// This input class only exists so that we can pass values to the remote method through the Task constructor
    /// </summary>
    public class GetVserverExportRuleTaskInput
    {
        /// <summary>
        /// Holds the id exactly as GetStorageSystemId returned it; GetVserverExportRule passes it
        /// on without a null or validity check.
        /// </summary>
        public SDStorageSystemId StorageSystemId { get; set; }
        /// <summary>
        /// The same request instance is shared by every task built in one GetVserverExportRule
        /// call.
        /// </summary>
        public GetVserverExportRuleRequest Request { get; set; }

        public GetVserverExportRuleTaskInput(SDStorageSystemId storageSystemId, GetVserverExportRuleRequest request)
        {
            this.StorageSystemId = storageSystemId;
            this.Request = request;
        }
    }
}
