/*
 * Checks clone-split requests before VolumeSplitManager acts on them, returning false instead of
 * throwing when a request can't be used. Every failure goes through Log, which writes one trace
 * entry and one error entry with the same invalid-request text. Estimate and start requests always
 * need StorageResources. Stop and status requests may instead name jobs by JobId together with a
 * StorageSystem, and need StorageResources only when they don't. Each check is bracketed by
 * LogBeginFunction and LogEndFunction.
 */
namespace SnapDrive.Pelnetia.Core
{
    using SMCoreContracts;

    using SnapDrive.Pelnetia.Common.Logging;
    using SnapDrive.Resources;
    using System;
    using System.Linq;

    public class VolumeSplitHelper
    {
        /// <summary>
        /// Valid when the request and its StorageResources are both non-null; an empty
        /// StorageResources array still passes here.
        /// </summary>
        public static bool ValidateRequest(SDCloneSplitEstimateRequest request)
        {
            bool requestIsValid = true;

            try
            {
                PelnetiaLogger.LogBeginFunction();
                if (request == null || request.StorageResources == null)
                {
                    Log();
                    requestIsValid = false;
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return requestIsValid;
        }

        /// <summary>
        /// Shared failure logging for the overloads; the trace text mentions storage resources even
        /// when the request itself was null.
        /// </summary>
        private static void Log()
        {
            PelnetiaLogger.LogTrace("No storage resources specified for split clone.");
            PelnetiaLogger.LogError(string.Format("{0} {1}", SDResources.VOLUMESPLIT_REQUEST_INVALID, SDResources.VOLUMESPLIT_PLEASE_CHECK));
        }

        /// <summary>
        /// Example: JobId {"j1"} with StorageSystem "s1" is valid without StorageResources, while
        /// the same JobId with an empty StorageSystem is valid only if StorageResources is
        /// non-null.
        /// </summary>
        public static bool ValidateRequest(SDCloneSplitStopRequest request)
        {
            bool requestIsValid = true;

            try
            {
                PelnetiaLogger.LogBeginFunction();

                if (request == null)
                {
                    Log();
                    requestIsValid = false;
                }
                else if (request.JobId != null && request.JobId.Count() > 0 && !string.IsNullOrEmpty(request.StorageSystem))
                {
                    // This early return still passes through finally, so LogEndFunction runs.
                    return requestIsValid; // the rest of the checks are done for storage resources.
                }
                else if (request.StorageResources == null)
                {
                    Log();
                    requestIsValid = false;
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return requestIsValid;
        }

        /// <summary>
        /// Same rules as the stop overload: jobs plus a storage system are enough, otherwise
        /// StorageResources must be non-null.
        /// </summary>
        public static bool ValidateRequest(SDCloneSplitStatusRequest request)
        {
            bool requestIsValid = true;

            try
            {
                PelnetiaLogger.LogBeginFunction();
                if (request == null)
                {
                    Log();
                    requestIsValid = false;
                }
                else if (request.JobId != null && request.JobId.Count() > 0 && !string.IsNullOrEmpty(request.StorageSystem))
                {
                    return requestIsValid; // the rest of the checks are done for storage resources.
                }
                else if (request.StorageResources == null)
                {
                    Log();
                    requestIsValid = false;
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return requestIsValid;
        }

        /// <summary>
        /// Start has no JobId path; only a null request or null StorageResources fails.
        /// </summary>
        public static bool ValidateRequest(SDCloneSplitStartRequest request)
        {
            bool requestIsValid = true;

            try
            {
                PelnetiaLogger.LogBeginFunction();
                if (request == null || request.StorageResources == null)
                {
                    Log();
                    requestIsValid = false;
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return requestIsValid;
        }
    }
}
