/*
 * Serves the provisioning contract by passing each supported disk operation to
 * DiskProvisioningManager, and drive-letter listing to GeneralUtilities, and returning the
 * response unchanged. Every method except GetAvailableDriveLetters first stores the request with
 * ThreadLocalStorage.SetSmRequestBase, so code on the same thread can read it during the call. The
 * connect, create, delete, disconnect, expand and resize-limit methods also track a job:
 * UpdateJobStatus with status None and a task code before the work, then Conclude with the
 * response message after it. The five operations that change storage also call EndJobLogging in
 * their finally blocks. No exception is caught, so failures reach the caller after logging is
 * closed.
 */
using System.ServiceModel;
using SMCoreContracts;
using SnapDrive.Pelnetia.Core;
using SnapDrive.HostUtilities;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Common.Infrastructure.JobCommon;

namespace SnapDrive.Pelnetia.ServiceProviders
{
    /// <summary>
    /// Reentrant mode runs one call at a time on an instance. It releases the instance while that
    /// call makes outgoing calls, so another request may run on it in between.
    /// </summary>
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Reentrant)]
    public class SDProvisioningServiceProvider : SDProvision_v1_1
    {
        #region Remote API Implementation

        /// <summary>
        /// Check if driver letter/Mount point can be expanded
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public SDProvisionCanExpandStorageResponse SDProvisionCanExpandStorage(SDProvisionCanExpandStorageRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // Stored before the manager call, so the request is available to anything on this
                // thread that reads it during the work.
                ThreadLocalStorage.SetSmRequestBase(request);

                // Only logging and the thread-local request surround this read-only check; no job
                // status is recorded.
                SDProvisionCanExpandStorageResponse response = DiskProvisioningManager.SDProvisionCanExpandStorage(request);

                // Done with the request/response handling.
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Connect an existing LUN/disk at given path
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public SDProvisionConnectStorageResponse SDProvisionConnectStorage(SDProvisionConnectStorageRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                ThreadLocalStorage.SetSmRequestBase(request);

                // Marks the job with status None under the ConnectStorage task code before any
                // work starts. Conclude below uses the same code, so the two must stay in step
                // when changing either.
                JobWrapper.UpdateJobStatus(SmJobStatus.None, SmTaskCode.ConnectStorage);

                SDProvisionConnectStorageResponse response = DiskProvisioningManager.SDProvisionConnectStorage(request);

                // Reached only when the manager returns. If the manager throws, the job is not
                // concluded here, but EndJobLogging in the finally block still runs.
                JobWrapper.Conclude(response.Message, SmTaskCode.ConnectStorage);

                // Done with the request/response handling.
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
                // Runs after LogEndFunction on success and on failure, closing the job-level
                // logging opened for this operation.
                PelnetiaLogger.EndJobLogging();
            }
        }

        /// <summary>
        /// Creates a new LUN/disk at given path
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public SDProvisionCreateStorageResponse SDProvisionCreateStorage(SDProvisionCreateStorageRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                ThreadLocalStorage.SetSmRequestBase(request);

                // Same job bracket as connect, under the CreateStorage task code; Conclude
                // receives the manager's message whether it reports success or failure.
                JobWrapper.UpdateJobStatus(SmJobStatus.None, SmTaskCode.CreateStorage);

                SDProvisionCreateStorageResponse response = DiskProvisioningManager.SDProvisionCreateStorage(request);

                JobWrapper.Conclude(response.Message, SmTaskCode.CreateStorage);

                // Done with the request/response handling.
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
                // Closes job logging even when creation throws before Conclude.
                PelnetiaLogger.EndJobLogging();
            }
        }
       
        /// <summary>
        /// Delete a LUN/disk at given path
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public SDProvisionDeleteStorageResponse SDProvisionDeleteStorage(SDProvisionDeleteStorageRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                ThreadLocalStorage.SetSmRequestBase(request);

                // The DeleteStorage code must match the one passed to Conclude two steps later.
                JobWrapper.UpdateJobStatus(SmJobStatus.None, SmTaskCode.DeleteStorage);

                SDProvisionDeleteStorageResponse response = DiskProvisioningManager.SDProvisionDeleteStorage(request);

                JobWrapper.Conclude(response.Message, SmTaskCode.DeleteStorage);

                // Done with the request/response handling.
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
                // Job logging is closed here whether or not the delete completed.
                PelnetiaLogger.EndJobLogging();
            }
        }

        /// <summary>
        /// Disconnects a LUN/disk at the given path
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public SDProvisionDisconnectStorageResponse SDProvisionDisconnectStorage(SDProvisionDisconnectStorageRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                ThreadLocalStorage.SetSmRequestBase(request);
                
                // Disconnect follows the same order: store the request, mark the job, do the work,
                // conclude, then close logging.
                JobWrapper.UpdateJobStatus(SmJobStatus.None, SmTaskCode.DisconnectStorage);

                SDProvisionDisconnectStorageResponse response = DiskProvisioningManager.SDProvisionDisconnectStorage(request);

                JobWrapper.Conclude(response.Message, SmTaskCode.DisconnectStorage);

                // Done with the request/response handling.
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
                PelnetiaLogger.EndJobLogging();
            }
        }

        /// <summary>
        /// Same job bracket as the other storage-changing methods, under the ExpandStorage task
        /// code.
        /// </summary>
        public SDProvisionExpandStorageResponse SDProvisionExpandStorage(SDProvisionExpandStorageRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                ThreadLocalStorage.SetSmRequestBase(request);
                
                JobWrapper.UpdateJobStatus(SmJobStatus.None, SmTaskCode.ExpandStorage);

                SDProvisionExpandStorageResponse response = DiskProvisioningManager.SDProvisionExpandStorage(request);

                // Skipped if the expansion throws; only the finally block runs then.
                JobWrapper.Conclude(response.Message, SmTaskCode.ExpandStorage);

                // Done with the request/response handling.
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
                PelnetiaLogger.EndJobLogging();
            }
        }
        
        /// <summary>
        /// Gets available drive letters on windows
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public GetAvailableDriveLetterResponse GetAvailableDriveLetters(GetAvailableDriveLetterRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // This method does not set the thread-local request and does not touch job status;
                // it only logs around the call.
                GetAvailableDriveLetterResponse response = GeneralUtilities.GetAvailableDriveLetters(request);

                // Done with the request/response handling.
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Returns the resize limit for given disk/CSV
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public SDProvisionGetResizeDiskLimitResponse SDProvisionGetResizeDiskLimit(SDProvisionGetResizeDiskLimitRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                ThreadLocalStorage.SetSmRequestBase(request);

                // The limit query is recorded under the ExpandStorage task code, the same code the
                // expand operation uses.
                JobWrapper.UpdateJobStatus(SmJobStatus.None, SmTaskCode.ExpandStorage);
                
                SDProvisionGetResizeDiskLimitResponse response =
                    DiskProvisioningManager.SDProvisionGetResizeDiskLimit(request);

                // Concludes the job with the limit response's message, as the storage-changing
                // methods do.
                JobWrapper.Conclude(response.Message, SmTaskCode.ExpandStorage);

                // Done with the request/response handling.
                return response;
            }
            finally
            {
                // Unlike the other job-tracked methods, this finally block does not call
                // EndJobLogging.
                PelnetiaLogger.LogEndFunction();
            }
        }

        #endregion Remote API Implementation

        #region Not served by this provider

        /// <summary>
        /// Every member in this region throws NotSupportedException at once, with no logging,
        /// thread-local request or job tracking.
        /// </summary>
        public CreateStorageVolumeResponse CreateStorageVolume(CreateStorageVolumeRequest request)
        {
            throw new System.NotSupportedException();
        }

        public DeleteStorageVolumeResponse DeleteStorageVolume(DeleteStorageVolumeRequest request)
        {
            throw new System.NotSupportedException();
        }

        public RenameStorageVolumeResponse RenameStorageVolume(RenameStorageVolumeRequest request)
        {
            throw new System.NotSupportedException();
        }

        public GetVolumeListResponse GetVolumeList(GetVolumeListRequest request)
        {
            throw new System.NotSupportedException();
        }

        public GetAggregateListResponse GetAggregateList(GetAggregateListRequest request)
        {
            throw new System.NotSupportedException();
        }

        public SDProvisionAddInitiatorResponse SDProvisionAddInitiator(SDProvisionAddInitiatorRequest request)
        {
            throw new System.NotSupportedException();
        }

        public SDProvisionCancelOperationResponse SDProvisionCancelOperation(SDProvisionCancelOperationRequest request)
        {
            throw new System.NotSupportedException();
        }

        public SDProvisionCanConnectStorageResponse SDProvisionCanConnectStorage(SDProvisionCanConnectStorageRequest request)
        {
            throw new System.NotSupportedException();
        }

        public SDProvisionCanCreateStorageResponse SDProvisionCanCreateStorage(SDProvisionCanCreateStorageRequest request)
        {
            throw new System.NotSupportedException();
        }

        public SDProvisionGetOperationResultsResponse SDProvisionGetOperationResults(SDProvisionGetOperationResultsRequest request)
        {
            throw new System.NotSupportedException();
        }

        public SDProvisionGetOperationStatusResponse SDProvisionGetOperationStatus(SDProvisionGetOperationStatusRequest request)
        {
            throw new System.NotSupportedException();
        }

        public SDProvisionRemoveInitiatorResponse SDProvisionRemoveInitiator(SDProvisionRemoveInitiatorRequest request)
        {
            throw new System.NotSupportedException();
        }

        public SDProvisionValidateConnectStorageResponse SDProvisionValidateConnectStorage(SDProvisionValidateConnectStorageRequest request)
        {
            throw new System.NotSupportedException();
        }

        #endregion
    }
}
