/*
 * Checks that a clone request names a storage volume and a source path, and builds the clone
 * result that goes into the response. GenerateCreateCloneResult copies the overall error code and
 * message from response.Result into the new clone result, so callers fill in Result first.
 */
using SnapDrive.Pelnetia.Common.Logging;

namespace SMCoreContracts
{
    public static class CreateCloneExtensions
    {
        /// <summary>
        /// Validates the clone functionality
        /// </summary>
        /// <param name="request">The request object</param>
        /// <returns>True on success and False on failure</returns>
        public static bool IsValid(this CreateCloneRequest request)
        {
            // The checks run in order and stop at the first failure, so each call logs at most one
            // critical error. DestinationPath and Snapshot are not checked.
            if (null == request)
            {
                PelnetiaLogger.LogCriticalError("The create clone request is null.");
                return false;
            }

            if (string.IsNullOrEmpty(request.StorageVolume))
            {
                PelnetiaLogger.LogCriticalError("The storage volume in the create clone request is null or empty.");
                return false;
            }

            if (string.IsNullOrEmpty(request.SourcePath))
            {
                PelnetiaLogger.LogCriticalError("The path in the create clone request is null or empty.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Generates the CreateCloneResult to be populated in the response
        /// </summary>
        /// <param name="response">The response object</param>
        /// <param name="request">The request object</param>
        public static void GenerateCreateCloneResult(this CreateCloneResponse response, CreateCloneRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                if (null != request)
                {
                    // When the request is null, CloneResult is left as it was. Otherwise a new
                    // result is built from the request's volume, paths and snapshot.
                    response.CloneResult = new CreateCloneResult(request.StorageVolume, request.SourcePath, request.DestinationPath, request.Snapshot);
                    // The error code and message come from response.Result. If this runs before
                    // Result is set, the clone result gets whatever Result holds at that moment.
                    response.CloneResult.SDError = response.Result.SDError;
                    response.CloneResult.Message = response.Result.Message;
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
    }
}
