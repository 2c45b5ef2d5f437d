/*
 * Carries what one per-storage-system backup task needs: the storage system ID, the full request,
 * that system's part of the resource graph, and the VSS settings. BackupManager builds one per
 * storage system, sets CloneFromAFS after construction, and passes it as the task state.
 * GetCreateSnapshotRequest turns it into a snapshot request naming every volume in this graph,
 * with the request's snapshot name and this storage system ID.
 */
using System.Collections.Generic;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Logging;

namespace SnapDrive.Pelnetia.Core
{
    public class BackupTaskInputData
    {
        public string StorageSystemId { get; set; }
        public SDSnapshotCreateRequest Request { get; set; }
        public ResourceGraphInfo ResourceGraph { get; set; }

        public bool VssBackup { get; set; }
        public VssBackupInfo VssBackupInfo { get; set; }

        public bool CloneFromAFS { get; set; }

        public BackupTaskInputData()
        {
        }

        public BackupTaskInputData(string storageSystemId, SDSnapshotCreateRequest request,
                                   ResourceGraphInfo graph, bool vssBackup = false, VssBackupInfo vssBackupInfo = null)
        {
            this.StorageSystemId = storageSystemId;
            this.Request = request;
            this.ResourceGraph = graph;
            this.VssBackup = vssBackup;
            this.VssBackupInfo = vssBackupInfo;
            this.CloneFromAFS = false;
        }


        public CreateSnapshotRequest GetCreateSnapshotRequest()
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                List<string> volumeList = new List<string>(this.ResourceGraph.GetStorageVolumeList());
                CreateSnapshotRequest csr = new CreateSnapshotRequest(volumeList, this.Request.SnapshotCreateParams.SnapshotName, this.StorageSystemId);
                return csr;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
    }
}
