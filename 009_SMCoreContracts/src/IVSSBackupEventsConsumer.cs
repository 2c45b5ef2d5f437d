/*
 * Callback contract of IVSSSupport: the service calls these two operations on the connected
 * client, passing a snapshot name and a machine name, and each returns a long.
 */
using System;
using System.ServiceModel;

namespace SMCoreContracts
{
    [ServiceContract]
    public interface IVSSBackupEventsConsumer
    {
        [OperationContract]
        long OnVLDSnapOpProgress(String strSnapName, String szMachineName, EProgType eProgress);

        [OperationContract]
        long OnVLDSnapReady(SnapshotDriveInput pDriveInfo, String strSnapName, String szMachineName);
    }
}
