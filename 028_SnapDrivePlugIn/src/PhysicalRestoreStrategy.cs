/*
 * Physical-host variant of the restore strategy. The pre-restore and post-restore steps do nothing
 * except report success and pass RestoreContext through unchanged, and the restore step delegates
 * to RestoreHelper.ProcessRestore. Entry and exit logging brackets every step, with exit logged in
 * a finally block so it is written on both normal return and exception.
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
    public class PhysicalRestoreStrategy : IRestoreStrategy
    {

        #region IRestoreStrategy Members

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
        /// Differs from the alternate-host-path strategy only in this call. Any exception from the
        /// helper is not caught and reaches the caller.
        /// </summary>
        public SmRestoreResponse Restore(SmRestoreRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                return RestoreHelper.ProcessRestore(request);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Echoes request.RestoreContext so the context reaches whatever consumes the post-restore
        /// response unchanged.
        /// </summary>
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
