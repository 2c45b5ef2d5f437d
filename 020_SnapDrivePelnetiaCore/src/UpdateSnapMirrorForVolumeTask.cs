/*
 * Pairs a storage volume with a snapshot name for a per-volume SnapMirror update. It only stores
 * the two values, and the parameterless constructor leaves both null.
 */
using System;
using SMCoreContracts;


namespace SnapDrive.Pelnetia.Core
{
    public class UpdateSnapMirrorForVolumeTask
    {
        public UpdateSnapMirrorForVolumeTask()
        {
        }

        public UpdateSnapMirrorForVolumeTask(SMCoreContracts.SDStorageVolume volume, string snapshot)
        {
            this.Snapshot = snapshot;
            this.Volume = volume;
        }

        #region "Properties"

        public SMCoreContracts.SDStorageVolume Volume
        {
            get; set;
        }

        public String Snapshot
        {
            get; set;
        } 

        #endregion
    }
}
