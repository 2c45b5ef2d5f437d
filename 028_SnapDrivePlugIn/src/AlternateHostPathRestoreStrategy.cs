/*
 * Implements the restore steps for restoring to an alternate host path. The pre-restore and
 * post-restore steps do no work of their own: they return success along with the caller's restore
 * context. The restore step hands the whole request to
 * RestoreHelper.ProcessAlternateHostPathRestore. Each step brackets its body with begin and end
 * logging, and the end entry is written in a finally block so it appears even when the body
 * throws.
 */
using System.ServiceModel;
using System.Security.Cryptography;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Infrastructure.Utils;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Core.Hypervisor;
using SnapDrive.Pelnetia.Core.Host;

using SMCoreContracts;
using SnapDrive.Pelnetia.Core.Storage;
using SnapDrive.Pelnetia.ServiceProviders;
using SnapDrive.Pelnetia.Core;

namespace SnapDrivePlugIn
{
    public class AlternateHostPathRestoreStrategy : IRestoreStrategy
    {
        
        #region IRestoreStrategy Members

        /// <summary>
        /// Reports success after copying only RestoreContext from the request. A null request
        /// therefore throws a NullReferenceException instead of producing an error code.
        /// </summary>
        public SmPreRestoreResponse PreRestore(SmPreRestoreRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                SmPreRestoreResponse response = new SmPreRestoreResponse();
                response.Result = new SMResult();
                response.Result._errorCode = (int)NcErrorCodes.SUCCESS;
                response.RestoreContext = request.RestoreContext;

                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// No exception handling here: anything the helper throws passes to the caller once the
        /// end-of-function log entry is written.
        /// </summary>
        public SmRestoreResponse Restore(SmRestoreRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                return RestoreHelper.ProcessAlternateHostPathRestore(request);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        public SmPostRestoreResponse PostRestore(SmPostRestoreRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                SmPostRestoreResponse response = new SmPostRestoreResponse();
                response.Result = new SMResult();
                response.Result._errorCode = (int)NcErrorCodes.SUCCESS;
                response.RestoreContext = request.RestoreContext;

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
