using System;
using System.Collections.Generic;
using System.Linq;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Infrastructure.Utils;
using SnapDrive.Pelnetia.Common.Logging;

namespace SnapDrive.Pelnetia.Core
{
    /// <summary>
    /// Helper class for discovering files
    /// </summary>
    public static class FileHostDiscoveryHelper
    {
        /// <summary>
        /// Validates the discover resources request
        /// </summary>
        /// <param name="request">request to be validated</param>
        public static void Validate(this SmDiscoverResourcesRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // Only the first ResourceInfo entry is checked, since that is the only one
                // discovery reads; it must exist and hold at least one resource.
                if (request == null || request.ResourceInfo == null || request.ResourceInfo.Count() <= 0
                    || request.ResourceInfo[0] == null || request.ResourceInfo[0].Resources == null
                    || request.ResourceInfo[0].Resources.Count() <= 0)
                {
                    var exception = new PelnetiaException("Invalid input specified for discovery");
                    throw exception;
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// convert a list of filesystem paths to a map with filesystem as the key
        /// </summary>
        /// <param name="files">collection of filesystem paths</param>
        /// <returns>a map of filesystems and the corresponding path list</returns>
        public static FilesToFileSystemMap ConvertToSDFileSystem(IEnumerable<SmAppFile> files)
        {
            // Always returns null, whatever files are passed.
            return null;
        }
    }
}
