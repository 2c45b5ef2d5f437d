/*
 * Converts an UpdateSnapMirrorResponse into a result message plus a relationship status view of
 * the mirror.
 */
using SMCoreContracts;

namespace SnapDrive.Pelnetia.Core
{
    public class UpdateMirrorTaskResult
    {
        /// <summary>
        /// Starts with an empty SDMessage, whereas a null response passed to the other constructor
        /// leaves both Result and Mirror null.
        /// </summary>
        public UpdateMirrorTaskResult()
        {
            Result = new SMCoreContracts.SDMessage();
        }

        public UpdateMirrorTaskResult(SMCoreContracts.UpdateSnapMirrorResponse response)
        {
            if (response != null)
            {
                this.Result = response.Result;
            }

            // Mirror is built only when the response carries SnapMirrorInfo. Source and
            // destination Vserver and volume become storage locations, the newest snapshot becomes
            // the base snapshot, and state and status are translated through ReplicationHelper.
            if(response != null && response.SnapMirrorInfo != null)
            { 
                this.Mirror = new SnapMirrorRelationshipStatus();
                Mirror.SnapMirrorRelationship = new SnapMirrorRelationship();
                Mirror.SnapMirrorRelationship.SourceStorageLocation = new StorageVolume();
                Mirror.SnapMirrorRelationship.SourceStorageLocation.StorageSystemName = response.SnapMirrorInfo.SourceVserver;
                Mirror.SnapMirrorRelationship.SourceStorageLocation.StorageVolumeName = response.SnapMirrorInfo.SourceVolume;
                
                Mirror.SnapMirrorRelationship.DestinationStorageLocation = new StorageVolume();
                Mirror.SnapMirrorRelationship.DestinationStorageLocation.StorageSystemName = response.SnapMirrorInfo.DestinationVserver;
                Mirror.SnapMirrorRelationship.DestinationStorageLocation.StorageVolumeName = response.SnapMirrorInfo.DestinationVolume;
                
                Mirror.BaseSnapshotName = response.SnapMirrorInfo.NewestSnapshot;
                
                Mirror.SnapMirrorState = ReplicationHelper.GetSnapMirrorState(response.SnapMirrorInfo.MirrorState);
                Mirror.SnapMirrorStatus = ReplicationHelper.GetSnapMirrorStatus(response.SnapMirrorInfo.RelationshipStatus);
            }
        }

        #region "Properties"

        public SMCoreContracts.SDMessage Result
        {
            get; set;
        }

        public SMCoreContracts.SnapMirrorRelationshipStatus Mirror
        {
            get; set;
        }
        #endregion
    }
}
