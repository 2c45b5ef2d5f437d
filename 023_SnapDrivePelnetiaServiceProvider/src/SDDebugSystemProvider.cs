/*
 * Exposes a debug service operation that runs CIFS best-practice checks through
 * BestPracticeManager, wrapping the call in begin and end function logging.
 */
using SnapDrive.Pelnetia.Core;
using SnapDrive.Pelnetia.Common.Logging;

using SMCoreContracts;

namespace SnapDrive.Pelnetia.ServiceProviders
{
    /// <summary>
    /// Provide the implementation for the services contracts defined in ServiceContracts dll. 
    /// </summary>
    public class SDDebugSystemProvider: SDDebugSystem
    {
        #region SDDebugSystem Members

        public SdBestPracticeResponse DebugBestPractice(SdBestPracticeRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // There is no catch, so any exception from the check reaches the caller.
                var response = BestPracticeManager.DebugCIFSBestPractices(request);
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        #endregion
    }
}
