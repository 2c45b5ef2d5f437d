/*
 * Runs SnapMirror operations against a storage system and reports each outcome in a response
 * object instead of throwing: reading relationships, updating one, reading volume status, reading,
 * setting and removing policy rules, restoring a volume and reading operation history. Each method
 * creates its response preset to Success, checks the request, then resolves the storage system id.
 * An unknown id returns StorageSystemNotFoundError at once. Otherwise it leases a pooled
 * connection and, except for the volume-status call, builds a PowerShell Command that starts with
 * a Controller parameter and runs it through the connection's PSInvoker. SnapMirrorHelper turns
 * the returned objects into contract types. Failures inside the call are rewrapped by
 * PelnetiaException.ProcessPstException and rethrown, and the outer handlers turn any exception
 * into a Failure result.
 */
namespace SnapDrive.Pelnetia.Core.Storage
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using GaldaLor.Ontapi;
    using GaldaLor.Ontapi.Filer.C.Snapmirror820;
    using SMCoreContracts;
    using SnapDrive.Pelnetia.Common.Infrastructure;
    using SnapDrive.Pelnetia.Common.Logging;
    using System.Management.Automation.Runspaces;
    using System.Management.Automation;

    /// <summary>
    /// Provides APIs to manage snapmirror.
    /// </summary>
    public class SnapMirrorManager : SDSnapMirrorManagement
    {
        /// <summary>
        /// API to get the information about a snapmirror relationship.
        /// </summary>
        /// <param name="request">Request instance</param>
        /// <returns>Response instance</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public GetSnapMirrorInfoResponse GetSnapMirrorInfo(GetSnapMirrorInfoRequest request)
        {
            // The response exists before the try so every handler and early return fills the same
            // object. Because Success is preset, any path that returns without touching Result
            // reports success, including the empty-relationship return further down.
            GetSnapMirrorInfoResponse response = new GetSnapMirrorInfoResponse();
            response.Result.SDError = (int)SDFault.FaultCode.Success;

            try
            {
                PelnetiaLogger.LogBeginFunction();
                // A null request short-circuits before StorageSystem is read. The exception thrown
                // here goes straight to the PelnetiaException handler below.
                if ((null == request) || string.IsNullOrEmpty(request.StorageSystem))
                {
                    throw new PelnetiaException(Resources.SDResources.SNAPMIRR_ERRORINVAL_462);
                }

                PelnetiaLogger.LogTrace("Looking up StoragesystemId");
                // A null id and an id that is not valid are handled the same way. This path
                // returns directly instead of throwing. In this method, StorageSystemNotFoundError
                // is the only outcome other than Success and Failure, so callers can tell a
                // storage system with no credentials apart from a failed call.
                SDStorageSystemId ssid = Core.Storage.StorageSystemManager.GetStorageSystemId(request.StorageSystem);
                if ((null == ssid) || (!ssid.IsValid))
                {
                    response.Result.SDError = (int)SDFault.FaultCode.StorageSystemNotFoundError;
                    response.Result.Message = string.Format(Resources.SDResources.CIFSSERV_ERRORTHECR_227, request.StorageSystem);
                    PelnetiaLogger.LogCriticalError(string.Format("Error: The credentials for Storagesystem {0} is not configured", request.StorageSystem));
                    return response;
                }

                PelnetiaLogger.LogTrace(string.Format("Storage system id: {0}", ssid.Identity));

                PelnetiaLogger.LogTrace("Getting a connection from pool");
                // The pool is picked from the request and the connection is leased by storage
                // system id. The using block disposes the pooled object on every exit from the
                // block, including the return and the rethrow inside it.
                using (var pooledObject = PoolFactory.GetStorageConnectionPool(request).GetResource(ssid))
                {
                    StorageConnection sc = pooledObject.Instance;
                    PelnetiaLogger.LogTrace("Creating connection parameters");
                    IEnumerable<DataONTAP.C.Types.Snapmirror.SnapmirrorInfo> result = null;
                    try
                    {
                        // The command is tried at most five times, with no pause between tries.
                        // The loop stops at the first non-empty result. For example, empty, empty,
                        // then three relationships gives three calls and keeps the three. An
                        // exception in any try leaves the loop at once for the catch below and is
                        // not retried.
                        for (int i = 0; i < 5; ++i)
                        {
                            PelnetiaLogger.LogTrace("invoking command - Get-NcSnapMirror");
                            Command snapmirrorCommand = new Command("Get-NcSnapMirror");
                            snapmirrorCommand.Parameters.Add("Controller", sc.StorageSystem);
                            result = sc.PSInvoker.RunCommand<DataONTAP.C.Types.Snapmirror.SnapmirrorInfo>(snapmirrorCommand);
                            if (null != result && result.Count() > 0)
                            {
                                break;
                            }
                            else
                            {
                                PelnetiaLogger.LogTrace("Retrying");
                            }
                        }

                        PelnetiaLogger.LogTrace("invoking command-done");

                        // After five empty tries, or when the first element is null, the method
                        // returns with Success and SnapMirrorInfo never set. Callers must read a
                        // missing SnapMirrorInfo as "no relationships", not as an error.
                        if ((null == result) || (result.Count() <= 0) || (null == result.ElementAt(0)))
                        {
                            PelnetiaLogger.LogTrace(string.Format("get-ncsnapmirror returned no snapmirror relationships with destication on {0}", ssid.Identity));
                            return response;
                        }
                    }
                    catch (Exception ex)
                    {
                        // The wrapped exception is rethrown into the outer PelnetiaException handler.
                        // That handler replaces SDError with the generic Failure code, so the
                        // cmdlet's own code is not passed back in SDError.
                        PelnetiaException pelnetiaEx = PelnetiaException.ProcessPstException(ex, Resources.SDResources.SNAPMIRR_FAILEDTOEN_464);
                        PelnetiaLogger.LogError("Failed to enumerate SnapMirror relationships.");
                        throw pelnetiaEx;
                    }

                    // Conversion sits outside the inner try, so it is not passed through
                    // ProcessPstException. A PelnetiaException from the helper reaches the first
                    // outer handler, and any other exception reaches the general one.
                    response.SnapMirrorInfo = SnapMirrorHelper.GetSnapMirrorInfo(result);
                }

                return response;
            }
            catch (PelnetiaException ex)
            {
                // Every PelnetiaException, whether from input checks or the storage call, ends up as
                // FaultCode.Failure. Only the message tells them apart.
                response.Result = (SDMessage)ex;
                response.Result.SDError = (int)SDFault.FaultCode.Failure;
                return response;
            }
            catch (Exception ex)
            {
                // The inner catch already converts every error from the cmdlet, so this handler
                // only sees exceptions from the id lookup, the pool or the conversion. It wraps
                // them with the enumerate-failure resource message and sets Failure.
                PelnetiaException pelnetiaEx = new PelnetiaException(Resources.SDResources.SNAPMIRR_FAILEDTOEN_464, ex);
                response.Result = (SDMessage)pelnetiaEx;
                response.Result.SDError = (int)SDFault.FaultCode.Failure;
                return response;
            }
            finally
            {
                // Runs on every exit, including the early returns, so every LogBeginFunction
                // reached inside the try gets a matching end entry.
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// API to update an existing SnapMirror relationship.
        /// </summary>
        /// <param name="request">Request instance</param>
        /// <returns>Response instance</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public UpdateSnapMirrorResponse UpdateSnapMirror(UpdateSnapMirrorRequest request)
        {
            // Same preset as the other methods. A response that is returned unchanged here means
            // the update ran and yielded exactly one relationship.
            UpdateSnapMirrorResponse response = new UpdateSnapMirrorResponse();
            response.Result.SDError = (int)SDFault.FaultCode.Success;

            try
            {
                PelnetiaLogger.LogBeginFunction();
                if ((null == request) || string.IsNullOrEmpty(request.StorageSystem))
                {
                    throw new PelnetiaException(Resources.SDResources.SNAPMIRR_ERRORINVAL_462);
                }

                PelnetiaLogger.LogTrace("Looking up StoragesystemId");
                SDStorageSystemId ssid = Core.Storage.StorageSystemManager.GetStorageSystemId(request.StorageSystem);
                if ((null == ssid) || (!ssid.IsValid))
                {
                    response.Result.SDError = (int)SDFault.FaultCode.StorageSystemNotFoundError;
                    response.Result.Message = string.Format(Resources.SDResources.CIFSSERV_ERRORTHECR_227, request.StorageSystem);
                    PelnetiaLogger.LogCriticalError(string.Format("Error: The credentials for Storagesystem {0} is not configured", request.StorageSystem));
                    return response;
                }

                PelnetiaLogger.LogTrace(string.Format("Storage system id: {0}", ssid.Identity));

                PelnetiaLogger.LogTrace("Getting a connection from pool");
                using (var pooledObject = PoolFactory.GetStorageConnectionPool(request).GetResource(ssid))
                {
                    StorageConnection sc = pooledObject.Instance;
                    PelnetiaLogger.LogTrace("Creating connection parameters");

                    // The update is sent as a PowerShell command on the leased connection. The
                    // controller object comes from the connection, not from the request.
                    var updateCommand = new Command("Invoke-NcSnapMirrorUpdate");
                    updateCommand.Parameters.Add("Controller", sc.StorageSystem);

                    // There are two ways to address the relationship. A non-empty Destination
                    // selects the path form, which sends Destination and, when given, Source, and
                    // ignores all six split fields. Otherwise each non-empty cluster, vserver and
                    // volume field is added on its own. For example, an empty Destination with
                    // DestinationVserver "vs1" and DestinationVolume "vol1" sends only those two
                    // besides Controller.
                    if (!(string.IsNullOrEmpty(request.Destination)))
                    {
                        if (!string.IsNullOrEmpty(request.Destination))
                        {
                            updateCommand.Parameters.Add("Destination", request.Destination);
                        }

                        if (!string.IsNullOrEmpty(request.Source))
                        {
                            updateCommand.Parameters.Add("Source", request.Source);
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(request.DestinationCluster))
                        {
                            updateCommand.Parameters.Add("DestinationCluster", request.DestinationCluster);
                        }

                        if (!string.IsNullOrEmpty(request.DestinationVolume))
                        {
                            updateCommand.Parameters.Add("DestinationVolume", request.DestinationVolume);
                        }

                        if (!string.IsNullOrEmpty(request.DestinationVserver))
                        {
                            updateCommand.Parameters.Add("DestinationVserver", request.DestinationVserver);
                        }

                        if (!string.IsNullOrEmpty(request.SourceCluster))
                        {
                            updateCommand.Parameters.Add("SourceCluster", request.SourceCluster);
                        }

                        if (!string.IsNullOrEmpty(request.SourceVolume))
                        {
                            updateCommand.Parameters.Add("SourceVolume", request.SourceVolume);
                        }

                        if (!string.IsNullOrEmpty(request.SourceVserver))
                        {
                            updateCommand.Parameters.Add("SourceVserver", request.SourceVserver);
                        }
                    }

                    // MaxTransferRate is added only when the nullable is set. Boxing a set
                    // nullable gives the underlying value, so the cmdlet receives a plain number.
                    // SourceSnapshot below applies in both addressing modes.
                    if (request.MaxTransferRate.HasValue)
                    {
                        updateCommand.Parameters.Add("MaxTransferRate", request.MaxTransferRate);
                    }

                    if (!string.IsNullOrEmpty(request.SourceSnapshot))
                    {
                        updateCommand.Parameters.Add("SourceSnapshot", request.SourceSnapshot);
                    }

                    // Passthru is set so the cmdlet emits the updated relationship object, which
                    // the count check and the conversion below depend on.
                    updateCommand.Parameters.Add("Passthru", true);

                    IEnumerable<DataONTAP.C.Types.Snapmirror.SnapmirrorInfo> results = null;
                    try
                    {
                        PelnetiaLogger.LogTrace("invoking command");
                        results = sc.PSInvoker.RunCommand<DataONTAP.C.Types.Snapmirror.SnapmirrorInfo>(updateCommand);
                        PelnetiaLogger.LogTrace("invoking command-done");

                        // Exactly one non-null object is required. Zero or several results throw
                        // with the count in the message, for example "2", or "null" when nothing
                        // was returned. The throw happens inside the inner try, so it is rewrapped
                        // by ProcessPstException like a cmdlet error.
                        if ((null == results) || (results.Count() != 1) || (null == results.ElementAt(0)))
                        {
                            throw new PelnetiaException(string.Format(Resources.SDResources.SNAPMIRR_INVALIDRES_465, results != null ? results.Count().ToString() : "null"));
                        }
                    }
                    catch (Exception ex)
                    {
                        PelnetiaException pelnetiaEx = PelnetiaException.ProcessPstException(ex, Resources.SDResources.SNAPMIRR_FAILEDTOUP_466);
                        PelnetiaLogger.LogError("Failed to update SnapMirror relationship.");
                        throw pelnetiaEx;
                    }

                    // ElementAt(0) is reached only after the check above proved a single non-null
                    // element.
                    response.SnapMirrorInfo = SnapMirrorHelper.Convert(results.ElementAt(0));
                }

                return response;
            }
            catch (PelnetiaException ex)
            {
                response.Result = (SDMessage)ex;
                response.Result.SDError = (int)SDFault.FaultCode.Failure;
                return response;
            }
            catch (Exception ex)
            {
                PelnetiaException pelnetiaEx = new PelnetiaException(Resources.SDResources.SNAPMIRR_FAILEDTOUP_466, ex);
                response.Result = (SDMessage)pelnetiaEx;
                response.Result.SDError = (int)SDFault.FaultCode.Failure;
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// API to get the volume snapmirror status.
        /// </summary>
        /// <param name="request">Request instance</param>
        /// <returns>Response instance</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public VolumeSnapmirrorStatusResponse GetVolumeSnapmirrorStatus(VolumeSnapmirrorStatusRequest request)
        {
            VolumeSnapmirrorStatusResponse response = new VolumeSnapmirrorStatusResponse();
            response.Result.SDError = (int)SDFault.FaultCode.Success;

            try
            {
                PelnetiaLogger.LogBeginFunction();
                if ((null == request) || string.IsNullOrEmpty(request.StorageSystem))
                {
                    throw new PelnetiaException(Resources.SDResources.SNAPMIRR_ERRORINVAL_462);
                }

                PelnetiaLogger.LogTrace("Looking up StoragesystemId");
                SDStorageSystemId ssid = Core.Storage.StorageSystemManager.GetStorageSystemId(request.StorageSystem);
                if ((null == ssid) || (!ssid.IsValid))
                {
                    response.Result.SDError = (int)SDFault.FaultCode.StorageSystemNotFoundError;
                    response.Result.Message = string.Format(Resources.SDResources.CIFSSERV_ERRORTHECR_227, request.StorageSystem);
                    PelnetiaLogger.LogCriticalError(string.Format("Error: The credentials for Storagesystem {0} is not configured", request.StorageSystem));
                    return response;
                }

                PelnetiaLogger.LogTrace(string.Format("Storage system id: {0}", ssid.Identity));

                PelnetiaLogger.LogTrace("Getting a connection from pool");
                using (var pooledObject = PoolFactory.GetStorageConnectionPool(request).GetResource(ssid))
                {
                    // This call uses an ONTAPI request object instead of a PowerShell command.
                    // Volume is not checked above, so whatever the request holds is sent,
                    // including null or empty.
                    var volumeStatus = new SnapmirrorGetVolumeStatus();
                    volumeStatus.Volume = request.Volume;
                    StorageConnection sc = pooledObject.Instance;
                    PelnetiaLogger.LogTrace("Creating connection parameters");
                    SnapmirrorGetVolumeStatusResult getVolumeSMStatusResult = volumeStatus.Invoke(sc.StorageSystem);
                    // The result is checked under its API name before conversion, so the helper
                    // below only runs if the check returns normally. Any exception from the check
                    // goes to the outer handlers.
                    SnapMirrorHelper.CheckApiResult("snapmirror-get-volume-status", getVolumeSMStatusResult);
                    // The helper receives the request as well as the raw result when it builds the
                    // status.
                    response.VolumeSnapMirrorStatus = SnapMirrorHelper.GetVolumeSnapmirrorStatus(getVolumeSMStatusResult, request);
                }

                return response;
            }
            catch (PelnetiaException ex)
            {
                response.Result = (SDMessage)ex;
                response.Result.SDError = (int)SDFault.FaultCode.Failure;
                return response;
            }
            catch (Exception ex)
            {
                // Errors from the ONTAPI call and from the result check both arrive here or in the
                // PelnetiaException handler. The caller always gets a response object back.
                PelnetiaException pelnetiaEx = new PelnetiaException(Resources.SDResources.SNAPMIRR_FAILEDTOGE_467, ex);
                response.Result = (SDMessage)pelnetiaEx;
                response.Result.SDError = (int)SDFault.FaultCode.Failure;
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// API to get the policy details.
        /// </summary>
        /// <param name="request">Request instance</param>
        /// <returns>Response instance</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public GetRetentionPolicyResponse GetSnapMirrorPolicy(GetRetentionPolicyRequest request)
        {
            // Unlike the first three methods, the handlers here set Result and fall through. The
            // single return after the finally hands back the response on every path except the
            // not-found return.
            GetRetentionPolicyResponse response = new GetRetentionPolicyResponse();
            response.Result.SDError = (int)SDFault.FaultCode.Success;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // The error is logged before the throw, and the throw is handled by the
                // PelnetiaException handler, which copies this message into Result.
                if (null == request || string.IsNullOrEmpty(request.StorageSystem))
                {
                    PelnetiaLogger.LogError("Error: Invalid input specified for GetSnapMirrorPolicy ");
                    throw new PelnetiaException(Resources.SDResources.INVALID_INPUT_GET_SNAPMIRRORPOLICY);
                }
                PelnetiaLogger.LogTrace("Looking up StoragesystemId");
                SDStorageSystemId ssid = Core.Storage.StorageSystemManager.GetStorageSystemId(request.StorageSystem);
                if (null == ssid || !ssid.IsValid)
                {
                    response.Result.SDError = (int)SDFault.FaultCode.StorageSystemNotFoundError;
                    response.Result.Message = string.Format(Resources.SDResources.CIFSSERV_ERRORTHECR_227, request.StorageSystem);
                    PelnetiaLogger.LogCriticalError(string.Format("Error: The credentials for Storagesystem {0} is not configured", request.StorageSystem));
                    return response;
                }
                PelnetiaLogger.LogTrace(string.Format("Storage system id: {0}", ssid.Identity));
                PelnetiaLogger.LogTrace("Getting a connection from pool");
                using (var pooledObject = PoolFactory.GetStorageConnectionPool(request).GetResource(ssid))
                {
                    StorageConnection sc = pooledObject.Instance;
                    PelnetiaLogger.LogTrace("Creating connection parameters");

                    var policyCommand = new Command("Get-NcSnapmirrorPolicy");
                    policyCommand.Parameters.Add("Controller", sc.StorageSystem);
                    // The Name filter is sent only for a non-empty list. An empty or null list
                    // asks for every policy. For the log, Aggregate joins the names with commas,
                    // so ["a","b"] becomes "a,b". Aggregate is safe here because the list is known
                    // to be non-empty.
                    if (request.PolicyNames != null && request.PolicyNames.Count() > 0)
                    {
                        policyCommand.Parameters.Add("Name", request.PolicyNames.ToArray());
                        PelnetiaLogger.LogTrace(string.Format("-Name {0}", request.PolicyNames.Aggregate((name, nameappend) => name + "," + nameappend)));
                    }

                    IEnumerable<DataONTAP.C.Types.SnapmirrorPolicy.SnapmirrorPolicyInfo> results = null;
                    try
                    {
                        PelnetiaLogger.LogTrace("invoking command");
                        results = sc.PSInvoker.RunCommand<DataONTAP.C.Types.SnapmirrorPolicy.SnapmirrorPolicyInfo>(policyCommand);
                        PelnetiaLogger.LogTrace("invoking command-done");
                        // Unlike GetSnapMirrorInfo, no policies counts as an error. A filter that
                        // matches nothing therefore ends as Failure, with the message built below.
                        if (null == results || results.Count() <= 0)
                        {
                            PelnetiaLogger.LogError("Invalid response returned by Get-NcSnapmirrorPolicy");
                            throw new PelnetiaException(Resources.SDResources.INVALID_RESPONSE_GET_SNAPMIRRORPOLICY);
                        }
                    }
                    catch (Exception psEx)
                    {
                        // This catch receives both cmdlet failures and the empty-result exception
                        // thrown just above. Both are rebuilt through ProcessPstException with the
                        // policy-failure resource message. The log line names the requested
                        // policies only when a filter was given.
                        PelnetiaException pelnetiaEx = PelnetiaException.ProcessPstException(psEx, Resources.SDResources.FAILED_GET_SNAPMIRRORPOLICY);
                        if (request.PolicyNames != null && request.PolicyNames.Count() > 0)
                        {
                            PelnetiaLogger.LogError(string.Format("Failed to get SnapMirror policy {0}.",
                                request.PolicyNames.Aggregate((name, nameappend) => name + "," + nameappend)));
                        }
                        else
                        {
                            PelnetiaLogger.LogError("Failed to get SnapMirror policy.");
                        }
                        throw pelnetiaEx;
                    }
                    // The returned policy objects are flattened into retention rules. Conversion
                    // is outside the inner try, so its errors go straight to the outer handlers.
                    response.PolicyRules = SnapMirrorHelper.GenerateRetentionPolicyRules(results);
                }
            }
            catch (PelnetiaException nex)
            {
                // There is no return here. Control passes through the finally to the shared return
                // at the end.
                response.Result = (SDMessage)nex;
                response.Result.SDError = (int)SDFault.FaultCode.Failure;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("Failed to get SnapMirror policy.");
                PelnetiaException pelnetiaEx = new PelnetiaException(Resources.SDResources.FAILED_GET_SNAPMIRRORPOLICY, ex);
                response.Result = (SDMessage)pelnetiaEx;
                response.Result.SDError = (int)SDFault.FaultCode.Failure;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }

        /// <summary>
        /// API to add/set the SnapMirror policy rules.
        /// </summary>
        /// <param name="request">Request instance</param>
        /// <returns>Response instance</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public SetRetentionPolicyRuleResponse SetSnapMirrorPolicyRule(SetRetentionPolicyRuleRequest request)
        {
            SetRetentionPolicyRuleResponse response = new SetRetentionPolicyRuleResponse();
            response.Result.SDError = (int)SDFault.FaultCode.Success;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // PolicyRuleOps must be non-null but may be empty. An empty list sends no commands
                // and returns Success with no rules added.
                if (null == request || string.IsNullOrEmpty(request.StorageSystem) || null == request.PolicyRuleOps)
                {
                    PelnetiaLogger.LogError("Invalid input specified for SetSnapMirrorPolicyRule");
                    throw new PelnetiaException(Resources.SDResources.INVALID_INPUT_SET_SNAPMIRRORPOLICYRULE);
                }

                PelnetiaLogger.LogTrace("Looking up StoragesystemId");

                SDStorageSystemId ssid = Core.Storage.StorageSystemManager.GetStorageSystemId(request.StorageSystem);
                if (null == ssid || !ssid.IsValid)
                {
                    response.Result.SDError = (int)SDFault.FaultCode.StorageSystemNotFoundError;
                    response.Result.Message = string.Format(Resources.SDResources.CIFSSERV_ERRORTHECR_227, request.StorageSystem);
                    PelnetiaLogger.LogCriticalError(string.Format("Error: The credentials for Storagesystem {0} is not configured", request.StorageSystem));
                    return response;
                }

                PelnetiaLogger.LogTrace(string.Format("Storage system id: {0}", ssid.Identity));
                PelnetiaLogger.LogTrace("Getting a connection from pool");

                using (var pooledObject = PoolFactory.GetStorageConnectionPool(request).GetResource(ssid))
                {
                    StorageConnection sc = pooledObject.Instance;
                    PelnetiaLogger.LogTrace("Creating connection parameters");

                    // Each operation runs its own command, in list order, on the one leased
                    // connection. If one fails, the exception leaves the loop. Operations already
                    // sent are not undone, and the rules they returned stay in the response next
                    // to the failure result.
                    foreach (var policyRuleOp in request.PolicyRuleOps)
                    {
                        // debugTrace only builds a readable copy of the command for the trace log.
                        // Nothing is executed from it.
                        string debugTrace = string.Empty;
                        Command policyRuleCommand;
                        // Add is chosen only when AddRule is set and true. A null or false AddRule
                        // sends Set-NcSnapmirrorPolicyRule.
                        if (policyRuleOp.AddRule.HasValue && policyRuleOp.AddRule.Value && policyRuleOp.AddRule.HasValue)
                        {
                            policyRuleCommand = new Command("Add-NcSnapmirrorPolicyRule");
                            debugTrace = "Add-NcSnapmirrorPolicyRule ";
                        }
                        else
                        {
                            policyRuleCommand = new Command("Set-NcSnapmirrorPolicyRule");
                            debugTrace = "Set-NcSnapmirrorPolicyRule ";
                        }

                        policyRuleCommand.Parameters.Add("Controller", sc.StorageSystem);
                        // PolicyRule of each operation is dereferenced without a null check. Each
                        // of its fields below is sent only when present.
                        if (!string.IsNullOrEmpty(policyRuleOp.PolicyRule.SnapMirrorPolicy))
                        {
                            policyRuleCommand.Parameters.Add("Name", policyRuleOp.PolicyRule.SnapMirrorPolicy);
                            debugTrace += string.Format("-Name {0} ", policyRuleOp.PolicyRule.SnapMirrorPolicy);
                        }

                        if (!string.IsNullOrEmpty(policyRuleOp.PolicyRule.SnapLabel))
                        {
                            policyRuleCommand.Parameters.Add("SnapmirrorLabel", policyRuleOp.PolicyRule.SnapLabel);
                            debugTrace += string.Format("-SnapmirrorLabel {0} ", policyRuleOp.PolicyRule.SnapLabel);
                        }

                        if (!string.IsNullOrEmpty(policyRuleOp.PolicyRule.NumberOfSnapsToKeep))
                        {
                            // The count is held as text and converted with Convert.ToInt64, so "5"
                            // becomes 5. Text that is not a number throws FormatException, and a
                            // value that is too large throws OverflowException. Both are raised
                            // outside the inner try and end in the general handler with the
                            // set-rule failure message.
                            policyRuleCommand.Parameters.Add("RetentionCount", Convert.ToInt64(policyRuleOp.PolicyRule.NumberOfSnapsToKeep));
                            debugTrace += string.Format("-RetentionCount {0} ", policyRuleOp.PolicyRule.NumberOfSnapsToKeep);
                        }

                        // Preserve is a switch parameter, added only for a true value. False and
                        // null both leave the switch off.
                        if (policyRuleOp.PolicyRule.PreserveSnaps.HasValue)
                        {
                            if (policyRuleOp.PolicyRule.PreserveSnaps.Value)
                            {
                                policyRuleCommand.Parameters.Add("Preserve");
                                debugTrace += "-Preserve ";
                            }
                        }

                        if (!string.IsNullOrEmpty(policyRuleOp.PolicyRule.WarnThreshold))
                        {
                            // WarnThreshold is converted the same way as the retention count, with
                            // the same exceptions on bad text.
                            policyRuleCommand.Parameters.Add("WarnThreshold", Convert.ToInt64(policyRuleOp.PolicyRule.WarnThreshold));
                            debugTrace += string.Format("-WarnThreshold {0} ", policyRuleOp.PolicyRule.WarnThreshold);
                        }

                        PelnetiaLogger.LogTrace(debugTrace);

                        IEnumerable<DataONTAP.C.Types.SnapmirrorPolicy.SnapmirrorPolicyInfo> results = null;
                        try
                        {
                            PelnetiaLogger.LogTrace("invoking command");
                            results = sc.PSInvoker.RunCommand<DataONTAP.C.Types.SnapmirrorPolicy.SnapmirrorPolicyInfo>(policyRuleCommand);
                            PelnetiaLogger.LogTrace("invoking command-done");
                            // Only a null result is rejected. An empty sequence is accepted and
                            // adds no rules for this operation.
                            if (null == results)
                            {
                                PelnetiaLogger.LogError("Invalid response returned by Add/Set-NcSnapmirrorPolicyRule");
                                throw new PelnetiaException(Resources.SDResources.INVALID_RESPONSE_SET_SNAPMIRRORPOLICYRULE);
                            }
                        }
                        catch (Exception psEx)
                        {
                            PelnetiaLogger.LogError("Failed to add/set SnapMirror Policy Rule.");
                            PelnetiaException pelnetiaEx = PelnetiaException.ProcessPstException(psEx, Resources.SDResources.FAILED_SET_SNAPMIRRORPOLICYRULE);
                            throw pelnetiaEx;
                        }
                        // Rules returned by each operation are appended in operation order, so the
                        // response can hold entries from several commands.
                        response.PolicyRules.AddRange(SnapMirrorHelper.GenerateRetentionPolicyRules(results));
                    }
                }
            }
            catch (PelnetiaException nex)
            {
                response.Result = (SDMessage)nex;
                response.Result.SDError = (int)SDFault.FaultCode.Failure;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("Failed to add/set SnapMirror Policy Rule.");
                PelnetiaException pelnetiaEx = new PelnetiaException(Resources.SDResources.FAILED_SET_SNAPMIRRORPOLICYRULE, ex);
                response.Result = (SDMessage)pelnetiaEx;
                response.Result.SDError = (int)SDFault.FaultCode.Failure;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }

        /// <summary>
        /// API to remove the given rules from the SnapMirror policy.
        /// </summary>
        /// <param name="request">Request instance</param>
        /// <returns>Response instance</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public RemoveRetentionPolicyRuleResponse RemoveSnapMirrorPolicyRule(RemoveRetentionPolicyRuleRequest request)
        {
            RemoveRetentionPolicyRuleResponse response = new RemoveRetentionPolicyRuleResponse();
            response.Result.SDError = (int)SDFault.FaultCode.Success;
            // The list is created up front, so the not-found return, the failure paths and an
            // empty rule list all return a non-null PolicyRules.
            response.PolicyRules = new List<RetentionPolicyRule>();
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // PolicyRules is not checked. A null list fails at the foreach with
                // NullReferenceException, which the general handler turns into Failure with the
                // remove-rule message.
                if (null == request || string.IsNullOrEmpty(request.StorageSystem))
                {
                    PelnetiaLogger.LogError("Error: Invalid input specified for RemoveSnapMirrorPolicyRule");
                    throw new PelnetiaException(Resources.SDResources.INVALID_INPUT_REMOVE_SNAPMIRRORPOLICYRULE);
                }

                PelnetiaLogger.LogTrace("Looking up StoragesystemId");

                SDStorageSystemId ssid = Core.Storage.StorageSystemManager.GetStorageSystemId(request.StorageSystem);
                if (null == ssid || !ssid.IsValid)
                {
                    response.Result.SDError = (int)SDFault.FaultCode.StorageSystemNotFoundError;
                    response.Result.Message = string.Format(Resources.SDResources.CIFSSERV_ERRORTHECR_227, request.StorageSystem);
                    PelnetiaLogger.LogCriticalError(string.Format("Error: The credentials for Storagesystem {0} is not configured", request.StorageSystem));
                    return response;
                }

                PelnetiaLogger.LogTrace(string.Format("Storage system id: {0}", ssid.Identity));
                PelnetiaLogger.LogTrace("Getting a connection from pool");

                using (var pooledObject = PoolFactory.GetStorageConnectionPool(request).GetResource(ssid))
                {
                    StorageConnection sc = pooledObject.Instance;
                    PelnetiaLogger.LogTrace("Creating connection parameters");

                    // Each rule sends its own remove command. Name and SnapmirrorLabel are added
                    // only when non-empty, and a failure stops the loop after the earlier removals
                    // were already sent.
                    foreach (var policyRule in request.PolicyRules)
                    {
                        var policyRuleCommand = new Command("Remove-NcSnapmirrorPolicyRule");
                        string debugTrace = "Remove-NcSnapmirrorPolicyRule ";
                        policyRuleCommand.Parameters.Add("Controller", sc.StorageSystem);
                        if (!string.IsNullOrEmpty(policyRule.SnapMirrorPolicy))
                        {
                            policyRuleCommand.Parameters.Add("Name", policyRule.SnapMirrorPolicy);
                            debugTrace += string.Format("-Name {0} ", policyRule.SnapMirrorPolicy);
                        }

                        if (!string.IsNullOrEmpty(policyRule.SnapLabel))
                        {
                            policyRuleCommand.Parameters.Add("SnapmirrorLabel", policyRule.SnapLabel);
                            debugTrace += string.Format("-SnapmirrorLabel {0} ", policyRule.SnapLabel);
                        }

                        PelnetiaLogger.LogTrace(debugTrace);

                        IEnumerable<DataONTAP.C.Types.SnapmirrorPolicy.SnapmirrorPolicyInfo> results = null;
                        try
                        {
                            PelnetiaLogger.LogTrace("invoking command");
                            results = sc.PSInvoker.RunCommand<DataONTAP.C.Types.SnapmirrorPolicy.SnapmirrorPolicyInfo>(policyRuleCommand);
                            PelnetiaLogger.LogTrace("invoking command-done");
                            if (null == results)
                            {
                                PelnetiaLogger.LogError("Invalid response returned by Remove-SnapMirrorPolicyRule");
                                throw new PelnetiaException(Resources.SDResources.INVALID_RESPONSE_REMOVE_SNAPMIRRORPOLICYRULE);
                            }
                        }
                        catch (Exception psEx)
                        {
                            PelnetiaLogger.LogError("Failed to remove SnapMirror Policy Rule.");
                            PelnetiaException pelnetiaEx = PelnetiaException.ProcessPstException(psEx, Resources.SDResources.FAILED_REMOVE_SNAPMIRRORPOLICYRULE);
                            throw pelnetiaEx;
                        }
                        // As in SetSnapMirrorPolicyRule, only a null result is rejected, and
                        // returned rules are appended per command.
                        response.PolicyRules.AddRange(SnapMirrorHelper.GenerateRetentionPolicyRules(results));
                    }
                }
            }
            catch (PelnetiaException nex)
            {
                response.Result = (SDMessage)nex;
                response.Result.SDError = (int)SDFault.FaultCode.Failure;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("Failed to remove SnapMirror Policy Rule.");
                PelnetiaException pelnetiaEx = new PelnetiaException(Resources.SDResources.FAILED_REMOVE_SNAPMIRRORPOLICYRULE, ex);
                response.Result = (SDMessage)pelnetiaEx;
                response.Result.SDError = (int)SDFault.FaultCode.Failure;
                // This handler returns directly while the PelnetiaException handler falls through.
                // Both hand back the same response object.
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }

        /// <summary>
        /// Restores a volume from SnapMirror destination
        /// </summary>
        /// <param name="request">Request instance</param>
        /// <returns>Response instance</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public SnapMirrorRestoreResponse SnapMirrorRestore(SnapMirrorRestoreRequest request)
        {
            SnapMirrorRestoreResponse response = new SnapMirrorRestoreResponse();
            response.Result.SDError = (int)SDFault.FaultCode.Success;

            try
            {
                PelnetiaLogger.LogBeginFunction();
                // All six of these fields must be non-empty. The cluster names and every tuning
                // option below are optional and sent only when given.
                if ((null == request)
                    || string.IsNullOrEmpty(request.StorageSystem)
                    || string.IsNullOrEmpty(request.DestinationVserver)
                    || string.IsNullOrEmpty(request.DestinationVolume)
                    || string.IsNullOrEmpty(request.SourceVserver)
                    || string.IsNullOrEmpty(request.SourceVolume)
                    || string.IsNullOrEmpty(request.SourceSnapshot))
                {
                    throw new PelnetiaException(Resources.SDResources.SNAPMIRR_INVALID_INPUT);
                }

                PelnetiaLogger.LogTrace("Looking up StoragesystemId");
                SDStorageSystemId ssid = Core.Storage.StorageSystemManager.GetStorageSystemId(request.StorageSystem);
                if ((null == ssid) || (!ssid.IsValid))
                {
                    response.Result.SDError = (int)SDFault.FaultCode.StorageSystemNotFoundError;
                    response.Result.Message = string.Format(Resources.SDResources.CIFSSERV_ERRORTHECR_227, request.StorageSystem);
                    PelnetiaLogger.LogCriticalError(string.Format("Error: The credentials for Storagesystem {0} is not configured", request.StorageSystem));
                    return response;
                }

                PelnetiaLogger.LogTrace(string.Format("Storage system id: {0}", ssid.Identity));

                PelnetiaLogger.LogTrace("Getting a connection from pool");
                using (var pooledObject = PoolFactory.GetStorageConnectionPool(request).GetResource(ssid))
                {
                    StorageConnection sc = pooledObject.Instance;
                    PelnetiaLogger.LogTrace("Creating connection parameters");

                    // The output is read as plain PSObjects because its shape depends on Passthru.
                    // With Passthru it carries relationship info, and without it a job start
                    // result. Each is converted further down.
                    IEnumerable<PSObject> restoreResult = null;

                    try
                    {
                        PelnetiaLogger.LogTrace("invoking command");
                        var restoreCmd = new Command("Invoke-NcSnapmirrorRestore");
                        restoreCmd.Parameters.Add("Controller", sc.StorageSystem);

                        if (!string.IsNullOrEmpty(request.DestinationCluster))
                        {
                            PelnetiaLogger.LogTrace(string.Format("DestinationCluster: {0}", request.DestinationCluster));
                            restoreCmd.Parameters.Add("DestinationCluster", request.DestinationCluster);
                        }

                        PelnetiaLogger.LogTrace(string.Format("DestinationVserver: {0}", request.DestinationVserver));
                        restoreCmd.Parameters.Add("DestinationVserver", request.DestinationVserver);

                        PelnetiaLogger.LogTrace(string.Format("DestinationVolume: {0}", request.DestinationVolume));
                        restoreCmd.Parameters.Add("DestinationVolume", request.DestinationVolume);

                        if (!string.IsNullOrEmpty(request.SourceCluster))
                        {
                            PelnetiaLogger.LogTrace(string.Format("SourceCluster: {0}", request.SourceCluster));
                            restoreCmd.Parameters.Add("SourceCluster", request.SourceCluster);
                        }

                        PelnetiaLogger.LogTrace(string.Format("SourceVserver: {0}", request.SourceVserver));
                        restoreCmd.Parameters.Add("SourceVserver", request.SourceVserver);

                        PelnetiaLogger.LogTrace(string.Format("SourceVolume: {0}", request.SourceVolume));
                        restoreCmd.Parameters.Add("SourceVolume", request.SourceVolume);

                        PelnetiaLogger.LogTrace(string.Format("SourceSnapshot: {0}", request.SourceSnapshot));
                        restoreCmd.Parameters.Add("SourceSnapshot", request.SourceSnapshot);

                        if (!string.IsNullOrEmpty(request.MaxTransferRate))
                        {
                            PelnetiaLogger.LogTrace(string.Format("MaxTransferRate: {0}", request.MaxTransferRate));
                            restoreCmd.Parameters.Add("MaxTransferRate", request.MaxTransferRate);
                        }

                        if (!string.IsNullOrEmpty(request.TransferPriority))
                        {
                            PelnetiaLogger.LogTrace(string.Format("TransferPriority: {0}", request.TransferPriority));
                            restoreCmd.Parameters.Add("TransferPriority", request.TransferPriority);
                        }

                        // Tries is sent whenever it has a value, including zero. For example,
                        // Tries 3 adds "-Tries 3".
                        if (request.Tries.HasValue && request.Tries.HasValue)
                        {
                            PelnetiaLogger.LogTrace(string.Format("Tries: {0}", request.Tries.Value));
                            restoreCmd.Parameters.Add("Tries", request.Tries.Value);
                        }

                        if (request.UnlimitedTries.HasValue && request.UnlimitedTries.Value)
                        {
                            PelnetiaLogger.LogTrace(string.Format("UnlimitedTries: {0}", request.UnlimitedTries.Value));
                            // UnlimitedTries is a switch. A true value turns it on.
                            restoreCmd.Parameters.Add("UnlimitedTries");
                        }

                        // This and the other flags below are switches. Each is added only for a
                        // true value, so false and null both omit it.
                        if (request.DisableStorageEfficiency.HasValue && request.DisableStorageEfficiency.Value)
                        {
                            PelnetiaLogger.LogTrace(string.Format("DisableStorageEfficiency: {0}", request.DisableStorageEfficiency.Value));
                            restoreCmd.Parameters.Add("DisableStorageEfficiency");
                        }

                        if (request.CleanUpFailure.HasValue && request.CleanUpFailure.Value)
                        {
                            PelnetiaLogger.LogTrace(string.Format("CleanUpFailure: {0}", request.CleanUpFailure.Value));
                            restoreCmd.Parameters.Add("CleanUpFailure");
                        }

                        if (request.Passthru.HasValue && request.Passthru.Value)
                        {
                            PelnetiaLogger.LogTrace(string.Format("Passthru: {0}", request.Passthru.Value));
                            restoreCmd.Parameters.Add("Passthru");
                        }

                        // The file list goes to the cmdlet as an array, and is joined with commas
                        // only for the trace.
                        if (request.RestoreFileList != null && request.RestoreFileList.Count() > 0)
                        {
                            PelnetiaLogger.LogTrace(string.Format("RestoreFileList: {0}", request.RestoreFileList.Aggregate((fileName, nextFile) => fileName + "," + nextFile)));
                            restoreCmd.Parameters.Add("RestoreFileList", request.RestoreFileList.ToArray());
                        }

                        if (request.CreateCheckSnapshot.HasValue && request.CreateCheckSnapshot.Value)
                        {
                            PelnetiaLogger.LogTrace(string.Format("CreateCheckSnapshot: {0}", request.CreateCheckSnapshot.Value));
                            restoreCmd.Parameters.Add("CreateCheckSnapshot");
                        }

                        restoreResult = sc.PSInvoker.RunCommand(restoreCmd);
                        PelnetiaLogger.LogTrace("invoking command-done");


                        // Empty output returns Success with neither SnapMirrorInfo nor JobResult
                        // set. This return is inside the inner try and the using block, so the
                        // connection is still disposed.
                        if ((null == restoreResult) || (restoreResult.Count() <= 0))
                        {
                            PelnetiaLogger.LogTrace("Invoke-NcSnapmirrorRestore returned no snapmirror relationships");
                            return response;
                        }
                    }
                    catch (Exception ex)
                    {
                        // The original exception text is put into both the resource message and
                        // the log line, and the result is rethrown to the PelnetiaException
                        // handler.
                        PelnetiaException pelnetiaEx = PelnetiaException.ProcessPstException(ex, string.Format(Resources.SDResources.SNAPMIR_RST_FAILED, ex.Message));
                        PelnetiaLogger.LogError(string.Format("Failed to restore from SnapMirror destination. Error: {0}", ex.Message));
                        throw pelnetiaEx;
                    }

                    // The branch must match the switch sent above, because the helper that is used
                    // expects one output shape. Only the first converted item is kept.
                    if (request.Passthru.HasValue && request.Passthru.Value)
                    {
                        // Passthru returns SnapMirrorInfo
                        response.SnapMirrorInfo = SnapMirrorHelper.GetSnapMirrorInfo(restoreResult).First();
                    }
                    else
                    {
                        response.JobResult = SnapMirrorHelper.GetJobStartResult(restoreResult).First();
                        // The job counts as failed when it has a non-zero ErrorCode, or when its
                        // Status contains "failed" in any letter case. In that case SDError takes
                        // the job's own code, so ErrorCode 5 gives SDError 5, not Failure, and
                        // Message takes the job's error text.
                        if ((response.JobResult.ErrorCode.HasValue && response.JobResult.ErrorCode.Value != 0)
                            || (!string.IsNullOrEmpty(response.JobResult.Status) && response.JobResult.Status.CaseInsensitiveContains("failed")))
                        {
                            PelnetiaLogger.LogError(string.Format("Snapmirror restore failed. Details: {0} - {1}", response.JobResult.ErrorCode, response.JobResult.ErrorMessage));
                            response.Result.SDError = (int)response.JobResult.ErrorCode.Value;
                            response.Result.Message = response.JobResult.ErrorMessage;

                        }
                        else if (response.JobResult.Status.CaseInsensitiveContains("in_progress"))
                        {
                            PelnetiaLogger.LogTrace(string.Format("OperationId: {0}, JobId: {1}",
                                response.JobResult.OperationId,
                                response.JobResult.JobId));
                            SnapMirrorHelper.WaitForSnapMirrorRestoreComplete(request, response.JobResult.OperationId, response);
                            PelnetiaLogger.LogTrace(string.Format("Snapmirror restore status: {0}", response.JobResult.Status));
                        }
                        else if (!string.IsNullOrEmpty(response.JobResult.Status))
                        {
                            PelnetiaLogger.LogTrace(string.Format("Snapmirror restore status: {0}", response.JobResult.Status));
                            response.Result.SDError = response.JobResult.ErrorCode.HasValue ? (int)response.JobResult.ErrorCode.Value : response.Result.SDError;
                            response.Result.Message = response.JobResult.Status;
                        }
                    }

                    // Returning inside the using block still disposes the pooled connection before
                    // the caller sees the response.
                    return response;
                }
            }
            catch (PelnetiaException nex)
            {
                response.Result = (SDMessage)nex;
                response.Result.SDError = (int)SDFault.FaultCode.Failure;
                return response;
            }
            catch (Exception ex)
            {
                PelnetiaException pelnetiaEx = new PelnetiaException(string.Format(Resources.SDResources.SNAPMIR_RST_FAILED, ex.Message), ex);
                response.Result = (SDMessage)pelnetiaEx;
                response.Result.SDError = (int)SDFault.FaultCode.Failure;
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Gets previously created snapmirror operation history.
        /// </summary>
        /// <param name="request">History retrieval request.</param>
        /// <returns>Response with snapmirror history.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public SnapMirrorHistoryResponse SnapMirrorHistory(SnapMirrorHistoryRequest request)
        {
            SnapMirrorHistoryResponse response = new SnapMirrorHistoryResponse();
            response.Result.SDError = (int)SDFault.FaultCode.Success;

            try
            {
                PelnetiaLogger.LogBeginFunction();
                // At least one operation id is required. A null array and an empty array are both
                // rejected before any lookup.
                if ((null == request)
                    || string.IsNullOrEmpty(request.StorageSystem)
                    || null == request.OperationIds
                    || request.OperationIds.Length <= 0)
                {
                    throw new PelnetiaException(Resources.SDResources.SNAPMIRR_INVALID_INPUT);
                }

                PelnetiaLogger.LogTrace("Looking up StoragesystemId");
                SDStorageSystemId ssid = Core.Storage.StorageSystemManager.GetStorageSystemId(request.StorageSystem);
                if ((null == ssid) || (!ssid.IsValid))
                {
                    response.Result.SDError = (int)SDFault.FaultCode.StorageSystemNotFoundError;
                    response.Result.Message = string.Format(Resources.SDResources.CIFSSERV_ERRORTHECR_227, request.StorageSystem);
                    PelnetiaLogger.LogCriticalError(string.Format("Error: The credentials for Storagesystem {0} is not configured", request.StorageSystem));
                    return response;
                }

                PelnetiaLogger.LogTrace(string.Format("Storage system id: {0}", ssid.Identity));

                PelnetiaLogger.LogTrace("Getting a connection from pool");
                using (var pooledObject = PoolFactory.GetStorageConnectionPool(request).GetResource(ssid))
                {
                    StorageConnection sc = pooledObject.Instance;
                    PelnetiaLogger.LogTrace("Creating connection parameters");

                    IEnumerable<DataONTAP.C.Types.Snapmirror.SnapmirrorHistoryInfo> result = null;

                    try
                    {
                        PelnetiaLogger.LogTrace("invoking command - Get-NcSnapmirrorHistory");
                        var historyCmd = new Command("Get-NcSnapmirrorHistory");
                        historyCmd.Parameters.Add("Controller", sc.StorageSystem);
                        // The whole id array is sent as a single parameter value, so one command
                        // fetches the history for every id. Destination and Source filters are
                        // added the same way when they are non-empty.
                        historyCmd.Parameters.Add("OperationId", request.OperationIds);
                        PelnetiaLogger.LogTrace(string.Format("OperationIds: {0}", string.Join(",", request.OperationIds)));


                        if (request.Destinations != null && request.Destinations.Length > 0)
                        {
                            historyCmd.Parameters.Add("Destination", request.Destinations);
                            PelnetiaLogger.LogTrace(string.Format("Destinations: {0}", string.Join(",", request.Destinations)));
                        }

                        if (request.Sources != null && request.Sources.Length > 0)
                        {
                            historyCmd.Parameters.Add("Source", request.Sources);
                            PelnetiaLogger.LogTrace(string.Format("Sources: {0}", string.Join(",", request.Sources)));
                        }

                        result = sc.PSInvoker.RunCommand<DataONTAP.C.Types.Snapmirror.SnapmirrorHistoryInfo>(historyCmd);

                        PelnetiaLogger.LogTrace("invoking command-done");
                        // No history is reported with its own code,
                        // SnapmirrorHistoryNotFoundError, instead of Failure. Callers can then
                        // tell "nothing recorded" apart from a failed call.
                        if (null == result || result.Count() <= 0)
                        {
                            PelnetiaLogger.LogTrace("Get-NcSnapmirrorHistory returned no snapmirror history");
                            response.Result.SDError = (int)SDFault.FaultCode.SnapmirrorHistoryNotFoundError;
                            return response;
                        }

                        // Unlike GetSnapMirrorInfo, the conversion is inside the inner try, so its
                        // errors are also rewrapped by ProcessPstException before they reach the
                        // outer handlers.
                        response.SnapMirrorHistoryInfoList = SnapMirrorHelper.GenerateSnapMirrorHistoryInfoList(result);
                    }
                    catch (Exception ex)
                    {
                        PelnetiaException pelnetiaEx = PelnetiaException.ProcessPstException(ex, string.Format(Resources.SDResources.SNAPMIR_RST_FAILED, ex.Message));
                        PelnetiaLogger.LogError(string.Format("Failed to get SnapMirror history for operation id '{0}'. Error: {1}", string.Join(",", request.OperationIds), ex.Message));
                        throw pelnetiaEx;
                    }
                }

                return response;
            }
            catch (PelnetiaException nex)
            {
                response.Result = (SDMessage)nex;
                response.Result.SDError = (int)SDFault.FaultCode.Failure;
                return response;
            }
            catch (Exception ex)
            {
                // This handler sees exceptions from outside the inner try, such as the id lookup
                // or the pool. The original message is embedded in the wrapped text, and SDError
                // is set to Failure.
                PelnetiaException pelnetiaEx = new PelnetiaException(string.Format(Resources.SDResources.SNAPMIR_RST_FAILED, ex.Message), ex);
                response.Result = (SDMessage)pelnetiaEx;
                response.Result.SDError = (int)SDFault.FaultCode.Failure;
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
    }
}
