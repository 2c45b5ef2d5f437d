namespace SnapDrive.Pelnetia.Core
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using SMCoreContracts;
    using SnapDrive.Pelnetia.Common.Configuration;
    using SnapDrive.Pelnetia.Common.Infrastructure.Utils;
    using SnapDrive.Pelnetia.Common.Logging;
    using SnapDrive.Pelnetia.Core.Storage;
    using SnapDrive.Resources;

    /// <summary>
    /// Represents the service to use cifs shadow copy feature.
    /// </summary>
    public class CIFSShadowCopyManager : SDCIFSShadowCopyManagement
    {
        /// <summary>
        /// Event category of the shadow copy management events.
        /// </summary>
        private const long ShadowCopyEventCategory = 23;

        /// <summary>
        /// Event id of the add files to shadow copy operation.
        /// </summary>
        private const long AddFilesEventId = 129;

        /// <summary>
        /// Event id of the save shadow copy snapshot operation.
        /// </summary>
        private const long SaveSnapshotEventId = 130;

        /// <summary>
        /// Event id of the get shadow copy EMS message operation.
        /// </summary>
        private const long GetEmsMessageEventId = 131;

        /// <summary>
        /// Error code for an invalid argument.
        /// </summary>
        private const int InvalidArgumentError = 102;

        /// <summary>
        /// Marks the input files as part of cifs shadow copy.
        /// </summary>
        /// <param name="request">Contains cifs share path and cifs file paths.</param>
        /// <returns>
        /// Returns AddFilesToShadowCopyResponse.
        /// </returns>
        public AddFilesToShadowCopyResponse AddFilesToShadowCopy(AddFilesToShadowCopyRequest request)
        {
            AddFilesToShadowCopyResponse response = new AddFilesToShadowCopyResponse();

            try
            {
                PelnetiaLogger.LogBeginFunction();

                // Validate input request
                SDStorageResource singleResourceForGivenPath = null;
                // The assignment inside the condition runs only after request is known to be
                // non-null and valid; a path that resolves to no storage resource is treated as
                // invalid input.
                if (request == null || !request.IsValid() || (singleResourceForGivenPath = PathUtils.GetStorageResourceFromPath(
                    request.CifsSharePath, false)) == null)
                {
                    PelnetiaException pelnetiaException = new PelnetiaException(SDResources.CIFSSHAD_THEINPUTSP_237);
                    PelnetiaLogger.LogError(pelnetiaException);
                    throw pelnetiaException;
                }

                // The Information event is written only once the request has passed validation.
                PelnetiaLogger.LogEvent(EventLogEntryType.Information, ShadowCopyEventCategory, AddFilesEventId, request.CifsSharePath);

                // Get the cifs shadow path
                string parentCifsPath = request.CifsSharePath;
                // A single trailing backslash is removed so the prefix check and the relative path
                // both measure from the share root. For example, \\srv\share\ becomes \\srv\share.
                if (request.CifsSharePath.EndsWith("\\"))
                {
                    parentCifsPath = request.CifsSharePath.Substring(0, request.CifsSharePath.Length - 1);
                }

                // Validate the file paths
                List<string> filePathsFromRoot = new List<string>();
                string invalidFilePaths = string.Empty;

                foreach (var filePath in request.CifsFilePaths)
                {
                    // The prefix comparison uses the default culture sensitive, case sensitive
                    // StartsWith, so a path that differs from the share path only in letter case
                    // counts as invalid.
                    if (!filePath.StartsWith(parentCifsPath))
                    {
                        // Every invalid path is collected before anything is thrown, so one error
                        // message lists them all.
                        invalidFilePaths += string.Format(SDResources.CIFSSHAD_FILE0DOESN_355, filePath, parentCifsPath);
                        continue;
                    }

                    // save the file path relative to root
                    string filePathFromRoot = filePath.Substring(parentCifsPath.Length);

                    // convert the windows path separators to forward slashes for the management lif
                    filePathFromRoot = filePathFromRoot.Replace("\\", "/");
                    // For example, \\srv\share\dir\a.txt under \\srv\share becomes /dir/a.txt.
                    PelnetiaLogger.LogTrace("AddFilesToShadowCopy: FilePath : " + filePathFromRoot);
                    filePathsFromRoot.Add(filePathFromRoot);
                }

                if (!string.IsNullOrEmpty(invalidFilePaths))
                {
                    PelnetiaException pelnetiaException = new PelnetiaException(string.Format(SDResources.CIFSSHAD_INVALIDINP_356, invalidFilePaths));
                    PelnetiaLogger.LogError(pelnetiaException);
                    throw pelnetiaException;
                }

                // Get the storage system of the given path
                StorageSystemResourceGraphInfo singleGraphInfo = ResourceGraphHelper.GetStorageSystemIndexedGraph(new List<SDStorageResource> { singleResourceForGivenPath });

                // Only the first storage system key is used, because the graph is built from this
                // single resource.
                string storageSystemForGivenPath = singleGraphInfo.StorageSystemResourceGraph.Keys.ElementAt(0);

                PelnetiaLogger.LogTrace(string.Format("Storage System: {0}", storageSystemForGivenPath));

                // Passing the CifsSharePath in the request
                AddFilesToShadowCopyRequest singleStorageSystemrequest = new AddFilesToShadowCopyRequest(
                    request.CifsSharePath,
                    request.ShadowcopyClientId,
                    filePathsFromRoot,
                    storageSystemForGivenPath);

                // Invoke the cifs shadow copy service which actually touches the adaptor layer and non management interface
                response = StorageServiceProviderFactory.CIFSShadowCopyManagementServiceProvider.AddFilesToShadowCopy(singleStorageSystemrequest);
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("Failed to add files to shadow copy", ex);
                // Every failure, including the validation exceptions thrown above, ends up here
                // and is reported in the response message rather than thrown to the caller.
                response.Result.Message = string.Format(SDResources.CIFSSHAD_FAILEDTOAD_357, ex.Message);
                PelnetiaLogger.LogEvent(EventLogEntryType.Error, ShadowCopyEventCategory, AddFilesEventId, response.Result.Message);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Saves the shadow copy snapshot.
        /// </summary>
        /// <param name="request">Contains cifs share path, cifs share name and client id.</param>
        /// <returns>
        /// Returns SaveCifsShadowCopySnapshotResponse.
        /// </returns>
        public SaveCifsShadowCopySnapshotResponse SaveCifsShadowCopySnapshot(SaveCifsShadowCopySnapshotRequest request)
        {
            SaveCifsShadowCopySnapshotResponse response = new SaveCifsShadowCopySnapshotResponse();

            try
            {
                PelnetiaLogger.LogBeginFunction();

                SDStorageResource singleResource = null;

                // Ideally the share name should come from the management service
                // For some reason the management service does not populate the share name and hence it has to be derived from the share path in the DataLayer
                if (request == null || !request.IsValid() || (singleResource = PathUtils.GetStorageResourceFromPath(
                    request.CifsSharePath, false)) == null)
                {
                    PelnetiaException pelnetiaException = new PelnetiaException(SDResources.CIFSSHAD_THEINPUTSP_358);
                    PelnetiaLogger.LogError(pelnetiaException);
                    throw pelnetiaException;
                }

                // This event is logged with the resource name, whereas AddFilesToShadowCopy logs
                // the share path.
                PelnetiaLogger.LogEvent(EventLogEntryType.Information, ShadowCopyEventCategory, SaveSnapshotEventId, singleResource.ResourceName);

                // get the storage system object
                StorageSystemResourceGraphInfo singleGraphInfo = ResourceGraphHelper.GetStorageSystemIndexedGraph(new List<SDStorageResource> { singleResource });
                string storageSystemForGivenPath = singleGraphInfo.StorageSystemResourceGraph.Keys.ElementAt(0);
                // The caller's request object is modified and then forwarded, so after this call
                // the caller sees StorageSystem set.
                request.StorageSystem = storageSystemForGivenPath;

                PelnetiaLogger.LogTrace(string.Format("Storage System: {0}", storageSystemForGivenPath));

                // Invoke the cifs shadow copy service which actually touches the adaptor layer and non management interface
                response = StorageServiceProviderFactory.CIFSShadowCopyManagementServiceProvider.SaveCifsShadowCopySnapshot(request);
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("Failed to save shadow copy snapshot", ex);
                response.Result.Message = string.Format(SDResources.CIFSSHAD_FAILEDTOSA_359, ex.Message);
                PelnetiaLogger.LogEvent(EventLogEntryType.Error, ShadowCopyEventCategory, SaveSnapshotEventId, response.Result.Message);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Gets the EMS message for cifs shadow copy operation.
        /// </summary>
        /// <param name="request">Contains cifs share path and search pattern string.</param>
        /// <returns>
        /// Returns the EMS message.
        /// </returns>
        public GetCifsShadowCopyEmsMessageResponse GetCifsShadowCopyEmsMessage(GetCifsShadowCopyEmsMessageRequest request)
        {
            GetCifsShadowCopyEmsMessageResponse response = new GetCifsShadowCopyEmsMessageResponse();

            try
            {
                PelnetiaLogger.LogBeginFunction();

                SDStorageResource singleResource = null;

                // The storage resource is derived from the share path
                if (request == null || !request.IsValid() || (singleResource = PathUtils.GetStorageResourceFromPath(
                    request.CifsSharePath, false)) == null)
                {
                    // The error is logged before the throw, and the PelnetiaException handler below
                    // does not log it again.
                    PelnetiaLogger.LogError("The input specified for GetCifsShadowCopyEmsMessage operation is invalid");
                    PelnetiaException pelnetiaException = new PelnetiaException(SDResources.CIFSSHAD_INVALIDREQ_287);
                    throw pelnetiaException;
                }

                // get the storage system object
                StorageSystemResourceGraphInfo singleGraphInfo = ResourceGraphHelper.GetStorageSystemIndexedGraph(new List<SDStorageResource> { singleResource });
                string storageSystemForGivenPath = singleGraphInfo.StorageSystemResourceGraph.Keys.ElementAt(0);

                PelnetiaLogger.LogTrace(string.Format("GetCifsShadowCopyEmsMessage() - Storage System: {0}", storageSystemForGivenPath));

                GetCifsShadowCopyEmsMessageRequest singleStorageSystemrequest = new GetCifsShadowCopyEmsMessageRequest(
                    request.CifsSharePath,
                    request.SearchPattern,
                    storageSystemForGivenPath);

                // Invoke the cifs shadow copy service which actually touches the adaptor layer and non management interface
                response = StorageServiceProviderFactory.CIFSShadowCopyManagementServiceProvider.GetCifsShadowCopyEmsMessage(singleStorageSystemrequest);
            }
            catch (PelnetiaException ne)
            {
                // Any PelnetiaException from the provider is also caught here and reported as an
                // invalid argument error, error code 102.
                response.Result = (SDMessage)ne;
                response.Result.SDError = InvalidArgumentError;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("GetCifsShadowCopyEmsMessage() - Failed to get shadow copy EMS message", ex);
                // Unlike the other operations, the resource text and the exception message are
                // joined with a line break, not through a format string.
                response.Result.Message = SDResources.CIFSSHAD_EMSFAIL_286 + Environment.NewLine + ex.Message;
                PelnetiaLogger.LogEvent(EventLogEntryType.Error, ShadowCopyEventCategory, GetEmsMessageEventId, response.Result.Message);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }
    }
}
