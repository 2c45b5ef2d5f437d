using System;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Logging;

namespace SnapDrive.Pelnetia.Core
{
    /// <summary>
    /// Request validation, error response building and resource graph lookup for snapshot
    /// discovery.
    /// </summary>
    public class SnapshotDiscoveryHelper
    {
        #region Request/Response validation/generation

        /// <summary>
        /// Validates the Backup Request. Checks for Mandatory parameters.
        /// </summary>
        /// <param name="request"> request to be validated</param>
        public static void ValidateRequest(SDDiscoverySnapshotListInfoRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                //validate
                if (request == null || request.StorageResource == null || !request.StorageResource.IsValidForBackup())
                {
                    SMCoreContracts.PelnetiaException error = new SMCoreContracts.PelnetiaException(SnapDrive.Resources.SDResources.SNAPSHOT_INVALIDSNA_444,
                                                                       SnapDrive.Resources.SDResources.SNAPSHOT_PLEASECHEC_445);
                    PelnetiaLogger.LogError(error);
                    throw error;
                }

                PelnetiaLogger.LogTrace(string.Format("Resource specified for snapshot enumeration: {0}", request.StorageResource.ToString()));
                // A snapshot name is optional; when it is absent the request covers the whole
                // resource.
                if (request.Snapshot != null && !string.IsNullOrEmpty(request.Snapshot.SnapshotName))
                {
                    PelnetiaLogger.LogTrace(string.Format("Snapshot specified for enumeration: {0}", request.Snapshot.SnapshotName));
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Generates an exception response given a specific exception.
        /// </summary>
        /// <param name="request">Original discovery request</param>
        /// <param name="ex">Exception</param>
        /// <returns>Exception response</returns>
        public static SDDiscoverySnapshotListInfoResponse GenerateErrorResponse(SDDiscoverySnapshotListInfoRequest request, Exception ex)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                SDDiscoverySnapshotListInfoResponse response = new SDDiscoverySnapshotListInfoResponse();

                // If the exception is properly formed, we need to workaround the datacontract serializer in order
                // to serialize the Message property which has the same name as the one in the base Exception class.
                PelnetiaException sf = ex as PelnetiaException;
                // A PelnetiaException is returned as the message itself, so its own error code and
                // text reach the caller.
                if (sf != null)
                {
                    response.Message = sf;
                }
                else
                {
                    // Any other exception becomes a generic error; only its description is shown
                    // under the fixed heading.
                    response.Message = new SDMessage();
                    response.Message.SDError = SMCoreContracts.SDWellKnownErrorCode.ERROR_GENERIC;

                    // Do not display the exception type, since it has no meaning for the user.
                    response.Message.Message = string.Format("{0}{1}{2}", SnapDrive.Resources.SDResources.SNAPSHOT_SNAPSHOTEN_446,
                        Environment.NewLine, SMCoreContracts.PelnetiaException.GetErrorDescription(ex, false));
                }
                // The check-logs hint is appended in both cases, including to the text of a
                // PelnetiaException passed in.
                response.Message.Message += (Environment.NewLine + SnapDrive.Resources.SDResources.CHECK_LOGS);

                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Generates an exception response given a specific exception.
        /// </summary>
        /// <param name="request">Original discovery request</param>
        /// <param name="ex">Exception</param>
        /// <returns>Exception response</returns>
        public static SDDiscoverSnapshotsResponse GenerateDiscoverSnapshotsErrorResponse(SDDiscoverSnapshotsRequest request, Exception ex)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                SDDiscoverSnapshotsResponse response = new SDDiscoverSnapshotsResponse();

                // If the exception is properly formed, we need to workaround the datacontract serializer in order
                // to serialize the Message property which has the same name as the one in the base Exception class.
                PelnetiaException sf = ex as PelnetiaException;
                if (sf != null)
                {
                    response.Message = sf;
                }
                else
                {
                    response.Message = new SDMessage();
                    response.Message.SDError = SMCoreContracts.SDWellKnownErrorCode.ERROR_GENERIC;

                    // Do not display the exception type, since it has no meaning for the user.
                    response.Message.Message = string.Format("{0}{1}{2}", SnapDrive.Resources.SDResources.SNAPSHOT_SNAPSHOTEN_446,
                        Environment.NewLine, SMCoreContracts.PelnetiaException.GetErrorDescription(ex, false));
                }
                response.Message.Message += (Environment.NewLine + SnapDrive.Resources.SDResources.CHECK_LOGS);

                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        #endregion

        #region ResourceGraph specific

        /// <summary>
        /// Gets a resource graph for all resources grouped per Storage System.
        /// </summary>
        /// <param name="arrSDStorageResource">A collection of SD Storage Resources</param>
        /// <param name="checkCloneDepth">verify clone depth usage if set to CLONES_ALLOWED:
        ///                              returns error if more than CLONES_ALLOWED volumes are encountered</param>
        /// <returns>resource graph for all resources grouped per Storage System</returns>
        public static StorageSystemResourceGraphInfo GetStorageSystemIndexedGraph(SDStorageResource[] arrSDStorageResource, bool checkCloneDepth = false)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                ResourceGraphInfo resourceGraphInfo = ResourceGraphHelper.GetResourceGraphInfo(arrSDStorageResource, checkCloneDepth);

                // Check if there were error or at least one resource was not discovered.
                string unc = string.Empty;
                ResourceLayOutState layOutState = resourceGraphInfo.GetResourceLayOutState(out unc);
                // An error, a partial layout or any undiscovered UNC stops the work with an exception.
                if (layOutState == ResourceLayOutState.error || layOutState == ResourceLayOutState.partial || !string.IsNullOrEmpty(unc))
                {
                    PelnetiaException exc = new PelnetiaException(SnapDrive.Resources.SDResources.SNAPCONNECT_FAILED  + Environment.NewLine +
                                                        unc, SnapDrive.Resources.SDResources.BACKUPMA_PLEASEMAKE_349);
                    PelnetiaLogger.LogError(exc.Message);
                    throw exc;
                }

                // Groups the discovered resources by storage system.
                StorageSystemResourceGraphInfo storageSystemResourceGraph = ResourceGraphHelper.GetResourceGraphInfoPerStorageSystem(resourceGraphInfo);

                return storageSystemResourceGraph;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        #endregion
    }
}
