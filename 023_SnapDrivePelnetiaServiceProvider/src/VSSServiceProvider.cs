/*
 * Exposes the IVSSSupport contract so that a VSS backup's snapshot call reaches BackupManager,
 * while every other operation of the contract fails at once with NotSupportedException. The one
 * served call is wrapped in begin and end function logging. Its finally block writes the end entry
 * even when BackupManager throws, so the begin and end entries in the log stay paired.
 */
using System;
using System.ServiceModel;
using SMCoreContracts;
using SnapDrive.Pelnetia.Core;
using SnapDrive.Pelnetia.Common.Logging;

namespace SnapDrive.Pelnetia.ServiceProviders
{
    /// <summary>
    /// VSS support of the SnapDrive service (duplex: progress and readiness go back to the caller
    /// through IVSSBackupEventsConsumer while a snapshot call runs, so calls must be reentrant).
    /// Only the snapshot creation of a VSS backup is served here.
    /// </summary>
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Reentrant)]
    public class VSSServiceProvider : IVSSSupport
    {
        /// <summary>
        /// Passes the request through unchanged and returns BackupManager's response as it is. Any
        /// exception from BackupManager is not caught here: it goes on to the WCF caller after the
        /// end entry is logged.
        /// </summary>
        public SDCreateSnapshot1Response SDCreateSnapshot1(SDCreateSnapshot1Request request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                return BackupManager.SDCreateSnapshot1(request);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        #region Not served by this provider

        /// <summary>
        /// Each method in this region throws before any logging, so these calls leave no trace in
        /// the log. WCF turns the unhandled exception into a fault that the client receives.
        /// </summary>
        public SDCreateSnapshotResponse SDCreateSnapshot(SDCreateSnapshotRequest request)
        {
            throw new NotSupportedException();
        }

        public SDGetTargetLunInfoResponse SDGetTargetLunInfo(SDGetTargetLunInfoRequest request)
        {
            throw new NotSupportedException();
        }

        public SDCreateTargetLunResponse SDCreateTargetLun(SDCreateTargetLunRequest request)
        {
            throw new NotSupportedException();
        }

        public SDDeleteTargetLunResponse SDDeleteTargetLun(SDDeleteTargetLunRequest request)
        {
            throw new NotSupportedException();
        }

        public SDDeleteSnapShotResponse SDDeleteSnapShot(SDDeleteSnapShotRequest request)
        {
            throw new NotSupportedException();
        }

        public SDEnumVirtualDisksResponse SDEnumVirtualDisks(SDEnumVirtualDisksRequest request)
        {
            throw new NotSupportedException();
        }

        public SDSetDatasetAttribResponse SDSetDatasetAttrib(SDSetDatasetAttribRequest request)
        {
            throw new NotSupportedException();
        }

        public SDIsUnlockedCloneSupportedResponse SDIsUnlockedCloneSupported(SDIsUnlockedCloneSupportedRequest request)
        {
            throw new NotSupportedException();
        }

        public SDGetVSSLunInfoResponse SDGetVSSLunInfo(SDGetVSSLunInfoRequest request)
        {
            throw new NotSupportedException();
        }

        public SDSetVssContextResponse SDSetVssContext(SDSetVssContextRequest request)
        {
            throw new NotSupportedException();
        }

        public SDResetVssContextResponse SDResetVssContext(SDResetVssContextRequest request)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
