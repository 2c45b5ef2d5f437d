// Stand-in for the central management server that the Sm* commands call: the archived copies of the
// backups (New-SmClone, Add- and Set-SmCloneDataSet), answered from the backups that the hosts registered.
using System.Linq;
using SMCoreContracts;

namespace SmServer
{
    public partial class SmServer
    {
        #region ISMBackupService: archived copies of the backups

        /// <summary>
        /// Whether a backup's component holds the resource named: its object's id or name, or an SQL database's
        /// instance\name.
        /// </summary>
        private static bool Holds(SmBackupComponentInfo component, string name)
        {
            SmObject o = component.ComponentObject;
            return o != null && (Same(o.Id, name) || Same(o.Name, name) || (o is SmSqlDb && Same(((SmSqlDb)o).SQLInstance + "\\" + o.Name, name)));
        }

        public SmGetArchivedDetailsResponse GetArchivedDetails(SmGetArchivedDetailsRequest request)
        {
            // For each resource (New-SmClone names the backup instead) the snapshots of its backups that their host
            // recorded as mirrored or vaulted when it took them (ReplicationActivity): each by its volume, snapshot
            // and the copy's version UUID.
            return Call<SmGetArchivedDetailsResponse>(request, response =>
            {
                foreach (SmObject asked in request.AppObjects)
                {
                    var detail = new SmArchivedDetail();
                    detail.Secondaries.AddRange(
                        from b in backups
                        from c in b.BackupComponents
                        where Same(b.BackupName, asked.Name) || Holds(c, asked.Name)
                        from s in c.SmSnapshots
                        from i in s.SnapshotLocator.SnapshotInfos
                        where i.HasArchive || i.HasMirror
                        select new SnapshotLocator { SnapshotName = s.SnapshotLocator.SnapshotName, StorageSystemName = i.Storage, StorageVolumeName = i.Volume, VersionUuid = i.VersionUuid });
                    response.ArchivedDetails.Add(detail);
                }
                return null;
            });
        }

        #endregion
    }
}
