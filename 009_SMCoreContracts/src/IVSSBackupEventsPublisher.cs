/*
 * These delegates match IVSSBackupEventsConsumer's two operations, so the consumer's methods can
 * be subscribed directly to the SnapProgress and SnapReady events.
 */
using System;

namespace SMCoreContracts
{
    public delegate long OnVLDSnapOpProgress(String strSnapName, String szMachineName, EProgType eProgress);
    public delegate long OnVLDSnapReady(SnapshotDriveInput pDriveInfo, String strSnapName, String szMachineName);

    public interface IVSSBackupEventsPublisher
    {
        event OnVLDSnapOpProgress SnapProgress;
        event OnVLDSnapReady SnapReady;
    }
}
