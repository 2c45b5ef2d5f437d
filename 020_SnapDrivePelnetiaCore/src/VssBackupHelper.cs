/*
 * Holds the inputs of a VSS backup and relays snapshot progress and readiness events to a WCF
 * duplex client. VssBackupInfo bundles the drive input, the operation context whose callback
 * channel is used, the backup type and the LUN/clone pairs. Its parameterized constructor starts
 * LunClonePairs as an empty list, while the parameterless one leaves it null. Both VssBackupHelper
 * methods fetch the IVSSBackupEventsConsumer callback from the given context and forward the
 * event. They return the client's value as a long, or -1 when there is no callback or the call
 * throws.
 */
namespace SnapDrive.Pelnetia.Core
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using Microsoft.Win32;

    using SMCoreContracts;
    using SnapDrive.Pelnetia.Common.Logging;

    public class VssBackupInfo
    {
        public VssBackupInfo()
        {         }

        public VssBackupInfo(SnapshotDriveInput snapInput, OperationContext context, VssBackupType backupType)
        {
            SnapInput = snapInput;
            Context = context;
            BackupType = backupType;
            LunClonePairs = new List<LunClonePair>();

        }

        public SnapshotDriveInput SnapInput { get; set; }

        public OperationContext Context { get; set; }

        public VssBackupType BackupType { get; set; }

        public List<LunClonePair> LunClonePairs { get; set; }

    }

    public class VssBackupHelper
    {
        public static long OnVLDSnapOpProgress(OperationContext context, string strSnapName, string szMachineName, EProgType eProgress)
        {
            try
            {
                // The context must come from a duplex session. The callback channel is fetched
                // anew on each call rather than kept.
                var callback = context.GetCallbackChannel<IVSSBackupEventsConsumer>();

                if (callback == null)
                {
                    return (long)-1;
                }

                return (long)callback.OnVLDSnapOpProgress(strSnapName, szMachineName, eProgress);
            }
            catch (Exception ex)
            {
                // Any exception from fetching the channel or calling the client is logged and
                // turned into -1 instead of being passed on.
                PelnetiaLogger.LogError("Snap progress event notification failed", ex);
                return (long)-1;
            }
        }

        public static long OnVLDSnapReady(OperationContext context, SnapshotDriveInput pDriveInfo, string strSnapName, string szMachineName)
        {
            try
            {
                var callback = context.GetCallbackChannel<IVSSBackupEventsConsumer>();

                if (callback == null)
                {
                    return (long)-1;
                }

                // The client's return value is passed back unchanged apart from widening to long.
                return (long)callback.OnVLDSnapReady(pDriveInfo, strSnapName, szMachineName);
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("Snap ready event notification failed", ex);
                return (long)-1;
            }
        }
    };
}
