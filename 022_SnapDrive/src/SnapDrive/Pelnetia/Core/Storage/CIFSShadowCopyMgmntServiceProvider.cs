/*
 * Runs three CIFS shadow copy operations on a storage controller through Data ONTAP PowerShell
 * cmdlets: adding files to a shadow copy set, saving a set's snapshot, and reading shadow copy EMS
 * messages. Each method follows the same sequence. It builds a response preset to MD_OK, checks
 * the request, resolves the storage system id through StorageSystemManager, takes a pooled
 * connection handle for that id, and runs the cmdlet through the controller's PSInvoker. An
 * unknown storage system returns MD_ERROR directly. Other failures are thrown inside the try and
 * recorded by the catch as a PelnetiaException in the response's Result, so the caller gets a
 * response back. No state is kept between calls.
 */
using System;
using System.Management.Automation.Runspaces;
using System.Linq;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Common.PowerShell;
using SnapDrive.Resources;

namespace SnapDrive.Pelnetia.Core.Storage
{
    /// <summary>
    /// CIFS Shadowcopy Management service
    /// </summary>
    public class CIFSShadowCopyMgmntServiceProvider : SDCIFSShadowCopyManagement
    {
        /// <summary>
        /// Add files to a shadow copy set.
        /// </summary>
        /// <param name="request">
        ///     The <see cref="AddFilesToShadowCopyRequest"/> request for adding shadow copy to set.
        /// </param>
        /// <returns>
        ///     The <see cref="AddFilesToShadowCopyResponse"/> response with the Id of the newly added shadow copy or MD_UNKNOWN in case something wrong happens.
        /// </returns>
        public AddFilesToShadowCopyResponse AddFilesToShadowCopy(AddFilesToShadowCopyRequest request)
        {
            // Declared outside the try so that the catch and the final return work on the same
            // object that the try fills in.
            AddFilesToShadowCopyResponse response = null;
            try
            {
                // Log the method call
                PelnetiaLogger.LogBeginFunction();

                response = new AddFilesToShadowCopyResponse();
                // Starts as success, and each failure path overwrites it, so a run that reaches
                // the end of the using block untouched reports MD_OK.
                response.Result.SDError = MESSAGE_DEF.MD_OK;
                // Check input parameters
                if (null == request || !request.IsValid() || string.IsNullOrEmpty(request.StorageSystem))
                {
                    // This exception is caught by the general catch below and wrapped, so an
                    // invalid request reaches the caller as the add-files failure message built
                    // around this one.
                    var exception = new PelnetiaException(SDResources.CIFSSHAD_THEINPUTSP_237);
                    PelnetiaLogger.LogError(exception);
                    throw exception;
                }
                // Get the storage system id
                PelnetiaLogger.LogTrace("Looking up StoragesystemId");
                var storageSystemId = StorageSystemManager.GetStorageSystemId(request.StorageSystem);
                // An unknown or invalid storage system is reported as MD_ERROR and returned
                // without throwing, so it never reaches the catch and keeps this specific message.
                if ((null == storageSystemId) || !storageSystemId.IsValid)
                {
                    response.Result.SDError = MESSAGE_DEF.MD_ERROR;
                    response.Result.Message =
                        string.Format(SDResources.CIFSSERV_ERRORTHECR_227, request.StorageSystem);
                    PelnetiaLogger.LogCriticalError(response.Result.Message);
                    return response;
                }
                PelnetiaLogger.LogTrace(string.Format("Storage system id: {0}", storageSystemId.Identity));

                // Get a connection from the pool
                PelnetiaLogger.LogTrace("Getting a connection from pool");
                // The pool is chosen from the request, and the handle is disposed when the block
                // exits by any path, including the throws inside it.
                using (var pelnetiaHandle = PoolFactory.GetStorageConnectionPool(request).GetResource(storageSystemId))
                {
                    if (null == pelnetiaHandle)
                    {
                        var exception = new PelnetiaException(string.Format(SDResources.CIFSSERV_ERRORFAILE_228, request.StorageSystem), SDResources.CIFSSHAD_RESOLUTION_238);
                        PelnetiaLogger.LogError(exception);
                        throw exception;
                    }
                    var controller = pelnetiaHandle.Instance;

                    // Now add shadow copy to share
                    var command = new Command("Add-NcCifsShadowCopyFile");
                    // The cmdlet targets the pooled controller's storage system rather than the
                    // request string; Id is the client-side shadow copy id, and the file paths go
                    // as a single array.
                    command.Parameters.Add("Controller", controller.StorageSystem);
                    command.Parameters.Add("Id", request.ShadowcopyClientId);
                    command.Parameters.Add("File", request.CifsFilePaths.ToArray());
                    PelnetiaLogger.LogTrace("invoking command");
                    var responseInfo = controller.PSInvoker.RunCommand<DataONTAP.C.Types.Cifs.CifsShadowCopyAddFilesResult>(command);
                    PelnetiaLogger.LogTrace("invoking command-done");

                    // Only the first result item is used; a null or empty result, or a null first
                    // item, counts as failure and ends in the catch.
                    if (null == responseInfo || responseInfo.Count() <= 0 || null == responseInfo.ElementAt(0))
                    {
                        var exception = new PelnetiaException(SDResources.CIFSSHAD_ERROROCCUR_239);
                        PelnetiaLogger.LogError(exception);
                        throw exception;
                    }
                    // The new id pairs the set id with the shadow copy id, both read from the
                    // first result item.
                    response.ShadowCopyId = new StorageControllerShadowCopyId(
                                                           responseInfo.ElementAt(0).FilerShadowCopySetId,
                                                           responseInfo.ElementAt(0).FilerShadowCopyId);
                }
            }
            catch (Exception ex)
            {
                // The wrapping exception below replaces the Result object, so the caller sees the
                // add-files failure message built from the original exception.
                response.Result.SDError = MESSAGE_DEF.MD_UNKNOWN;
                var exception = new PelnetiaException(SDResources.CIFSSHAD_FAILEDTOAD_240, ex);
                response.Result = exception;
                PelnetiaLogger.LogError(exception);
            }
            finally
            {
                // Log end of method
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }

        /// <summary>
        /// Save a cifs shadow copy snapshot.
        /// </summary>
        /// <param name="request">The <see cref="SaveCifsShadowCopySnapshotRequest"/> request for saving shadow copy.</param>
        /// <returns>The <see cref="SaveCifsShadowCopySnapshotResponse"/> response with the status of the operation.</returns>
        public SaveCifsShadowCopySnapshotResponse SaveCifsShadowCopySnapshot(SaveCifsShadowCopySnapshotRequest request)
        {
            SaveCifsShadowCopySnapshotResponse response = null;
            try
            {
                // Log the method call
                PelnetiaLogger.LogBeginFunction();

                // Preset to success like the add operation; the steps up to taking the connection
                // are the same.
                response = new SaveCifsShadowCopySnapshotResponse();
                response.Result.SDError = MESSAGE_DEF.MD_OK;
                // Check input parameters
                if (null == request || !request.IsValid() || string.IsNullOrEmpty(request.StorageSystem))
                {
                    var exception = new PelnetiaException(SDResources.CIFSSHAD_THEINPUTSP_241);
                    PelnetiaLogger.LogError(exception);
                    throw exception;
                }
                // Get the storage system id
                PelnetiaLogger.LogTrace("Looking up StoragesystemId");
                var storageSystemId = StorageSystemManager.GetStorageSystemId(request.StorageSystem);
                // As in the add operation, a bad storage system returns MD_ERROR here instead of
                // passing through the catch.
                if ((null == storageSystemId) || !storageSystemId.IsValid)
                {
                    response.Result.SDError = MESSAGE_DEF.MD_ERROR;
                    response.Result.Message =
                        string.Format(SDResources.CIFSSERV_ERRORTHECR_227, request.StorageSystem);
                    PelnetiaLogger.LogCriticalError(response.Result.Message);
                    return response;
                }
                PelnetiaLogger.LogTrace(string.Format("Storage system id: {0}", storageSystemId.Identity));

                // Get a connection from the pool
                PelnetiaLogger.LogTrace("Getting a connection from pool");
                using (var pelnetiaHandle = PoolFactory.GetStorageConnectionPool(request).GetResource(storageSystemId))
                {
                    if (null == pelnetiaHandle)
                    {
                        var exception = new PelnetiaException(string.Format(SDResources.CIFSSERV_ERRORFAILE_228, request.StorageSystem), SDResources.CIFSSHAD_RESOLUTION_238);
                        PelnetiaLogger.LogError(exception);
                        throw exception;
                    }
                    var controller = pelnetiaHandle.Instance;

                    // Now save the shadow copy snapshot
                    var command = new Command("Save-NcCifsShadowCopySnapshot");
                    command.Parameters.Add("Controller", controller.StorageSystem);
                    // Here Id is the shadow copy set id, not the client id used when adding files.
                    command.Parameters.Add("Id", request.ShadowcopySetId);
                    PelnetiaLogger.LogTrace("invoking command");
                    // The cmdlet's output is discarded; success only means it did not throw, which
                    // leaves the preset MD_OK in place.
                    controller.PSInvoker.RunCommand(command);
                    PelnetiaLogger.LogTrace("invoking command-done");
                }
            }
            catch (Exception ex)
            {
                response.Result.SDError = MESSAGE_DEF.MD_UNKNOWN;
                // Any failure, including the invalid-request and missing-connection throws above,
                // ends up wrapped in the save failure message.
                var exception = new PelnetiaException(SDResources.CIFSSHAD_ERRORFAILE_242, ex);
                response.Result = exception;
                PelnetiaLogger.LogError(exception);
            }
            finally
            {
                // Log end of method
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }

        /// <summary>
        /// Get messages cifs shadow copy event from EMS logs.
        /// </summary>
        /// <param name="request">The <see cref="GetCifsShadowCopyEmsMessageRequest"/> request for getting shadow copy event message.</param>
        /// <returns>The <see cref="GetCifsShadowCopyEmsMessageResponse"/> response with cifs shadow copy event message or MD_UNKNOWN in case something wrong happens.</returns>
        public GetCifsShadowCopyEmsMessageResponse GetCifsShadowCopyEmsMessage(GetCifsShadowCopyEmsMessageRequest request)
        {
            GetCifsShadowCopyEmsMessageResponse response = null;
            try
            {
                // Log the method call
                PelnetiaLogger.LogBeginFunction();

                response = new GetCifsShadowCopyEmsMessageResponse();
                response.Result.SDError = MESSAGE_DEF.MD_OK;
                // Check input parameters
                if (null == request || !request.IsValid() || string.IsNullOrEmpty(request.StorageSystem))
                {
                    var exception = new PelnetiaException(SDResources.CIFSSHAD_INVALIDREQ_287);
                    // The message text is logged, not the exception, and the PelnetiaException catch
                    // below does not log again, so the resource message is never written to the
                    // log.
                    PelnetiaLogger.LogError("The input specified for GetCifsShadowCopyEmsMessage operation is invalid.");
                    throw exception;
                }
                // Get the storage system id
                PelnetiaLogger.LogTrace("GetCifsShadowCopyEmsMessage() - Looking up StoragesystemId");
                var storageSystemId = StorageSystemManager.GetStorageSystemId(request.StorageSystem);
                // A bad storage system returns MD_ERROR without an exception, matching the other
                // two operations.
                if ((null == storageSystemId) || !storageSystemId.IsValid)
                {
                    response.Result.SDError = MESSAGE_DEF.MD_ERROR;
                    response.Result.Message =
                        string.Format(SDResources.CIFSSERV_ERRORTHECR_227, request.StorageSystem);
                    PelnetiaLogger.LogCriticalError(response.Result.Message);
                    return response;
                }
                PelnetiaLogger.LogTrace(string.Format("GetCifsShadowCopyEmsMessage() - Storage system id: {0}", storageSystemId.Identity));

                // Get a connection from the pool
                PelnetiaLogger.LogTrace("GetCifsShadowCopyEmsMessage() - Getting a connection from pool");
                using (
                    var pelnetiaHandle = PoolFactory.GetStorageConnectionPool(request).GetResource(storageSystemId))
                {
                    if (null == pelnetiaHandle)
                    {
                        var exception = new PelnetiaException(
                            string.Format(SDResources.CIFSSERV_ERRORFAILE_228, request.StorageSystem),
                            SDResources.CIFSSHAD_RESOLUTION_238);
                        PelnetiaLogger.LogError(exception);
                        throw exception;
                    }
                    var controller = pelnetiaHandle.Instance;

                    // Now get the shadow copy EMS messages
                    var command = new Command("Get-NcCifsShadowCopyEmsMessage");
                    command.Parameters.Add("Controller", controller.StorageSystem);
                    // SearchPattern is passed as the cmdlet's Event filter.
                    command.Parameters.Add("Event", request.SearchPattern);
                    PelnetiaLogger.LogTrace("invoking command");
                    var ret =
                        controller.PSInvoker.RunCommand<DataONTAP.C.Types.Ems.EmsMessageInfo>(command);
                    PelnetiaLogger.LogTrace("invoking command-done");

                    // Finding nothing is not an error: the response returns with MD_OK and no
                    // message entries. A null first item also ends here, even if later items
                    // exist.
                    if (null == ret || ret.Count() <= 0 || null == ret.ElementAt(0))
                    {
                        PelnetiaLogger.LogTrace("Get-NcCifsShadowCopyEmsMessage did not find any matches.");
                        return response;
                    }

                    // Each returned message becomes one ShadowCopyEmsInfo, added to the response
                    // in the order the cmdlet returned them.
                    foreach (var msg in ret)
                    {
                        var emsInfoObj = new ShadowCopyEmsInfo();

                        // The storage system comes from the pooled controller's id, not from
                        // request.StorageSystem.
                        emsInfoObj.StorageSystem = controller.StorageSystemId.Identity;
                        // Null text fields become empty strings; for example, a message with no
                        // Node yields Node as "" rather than null.
                        emsInfoObj.EmsSeverity = (null != msg.EmsSeverity) ? msg.EmsSeverity.ToString() : "";
                        emsInfoObj.Event = (null != msg.Event) ? msg.Event.ToString() : "";
                        // Converting with as to a nullable type gives null instead of throwing
                        // when the field holds no value of that type.
                        emsInfoObj.EventXmlLen = msg.EventXmlLen as long?;
                        emsInfoObj.KernelGen = msg.KernelGen as decimal?;
                        emsInfoObj.KernelSeqNum = msg.KernelSeqNum as decimal?;
                        emsInfoObj.MessageName = (null != msg.MessageName) ? msg.MessageName.ToString() : "";
                        emsInfoObj.Node = (null != msg.Node) ? msg.Node.ToString() : "";
                        emsInfoObj.NumSuppressedSinceLast = msg.NumSuppressedSinceLast as long?;
                        emsInfoObj.SeqNum = msg.SeqNum as long?;
                        emsInfoObj.Severity = (null != msg.Severity) ? msg.Severity.ToString() : "";
                        emsInfoObj.Source = (null != msg.Source) ? msg.Source.ToString() : "";
                        emsInfoObj.TimeDT = msg.TimeDT;

                        response.AddShadowCopyEmsMessageInfo(emsInfoObj);
                    }
                }
            }
            catch (PelnetiaException pelnetiaEx)
            {
                // Exceptions already of type PelnetiaException keep their own message and resolution
                // instead of being wrapped again.
                response.Result = pelnetiaEx;
                // SDError is set after the assignment so it lands on the exception now held as
                // Result; this catch does not log.
                response.Result.SDError = MESSAGE_DEF.MD_UNKNOWN;
            }
            catch (Exception ex)
            {
                var exception = new PelnetiaException(SDResources.CIFSSHAD_EMSFAIL_286, ex);
                response.Result = exception;
                // Set after replacing Result, so the code is stored on the new exception object.
                response.Result.SDError = MESSAGE_DEF.MD_UNKNOWN;
                PelnetiaLogger.LogError(exception);
            }
            finally
            {
                // Log end of method
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }
    }
}
