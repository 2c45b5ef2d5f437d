/*
 * Turns SQL database objects into storage resources that the migration service can resolve, one
 * per distinct file path, whether the files come from migratable databases or from the components
 * of existing backups.
 */
namespace SnapMgrCoreService
{
    using SnapMgrContracts;
    using SMCoreContracts.Migration;
    using System.Collections.Generic;
    using SMCoreContracts;
    using System.Linq;

    /// <summary>
    /// This class is a helper class to anything that requires plugin specific knowledge.
    /// - It provides a translation layer for converting responses into SnapDrive requests
    /// - It provides the service name for REST calls
    /// - In future - this class may need to be more sophisticated to work with instances
    /// </summary>
    internal class SQLPluginHandler : IPluginHandler
    {
        public string GetMigrationService()
        {
            return "SqlMigrationService";
        }

        /// <summary>
        /// Objects that are not SmSqlDb are logged and skipped; an empty input gives an empty list,
        /// which GetMigratableResources reports as having no files.
        /// </summary>
        public List<SDStorageResource> ConvertSmObjectsToSdResources(List<SmObject> migratableResources)
        {
            var sdResourcesMap = new Dictionary<string, SDStorageResource>();

            foreach (SmObject smObj in migratableResources)
            {
                SmSqlDb smDb = smObj as SmSqlDb;
                if (smDb == null)
                {
                    LogUtility.WriteLog(eLogLevel.Info, "Unexpected resource returned.  Received: {0} and exepected SmSqlDb", smObj.GetType());
                    continue;
                }

                LogUtility.WriteLog(eLogLevel.Verbose, "Received SQL resource: " + smDb.Name);

                var files = smDb.GetFileList();

                foreach (var file in files)
                {
                    AddFile(file, sdResourcesMap);
                }
            }

            return sdResourcesMap.Values.ToList();
        }

        /// <summary>
        /// The first occurrence of a path wins, so a file shared by two databases yields one
        /// resource; every resource gets type SnapInfo, whatever the file holds.
        /// </summary>
        private void AddFile(SmAppFile file, Dictionary<string, SDStorageResource> sdResourcesMap)
        {
            LogUtility.WriteLog(eLogLevel.Verbose, "Checking file path: " + file.Path);

            if (!sdResourcesMap.ContainsKey(file.Path))
            {
                sdResourcesMap.Add(file.Path, new SDStorageResource
                {
                    ResourceName = file.Path,
                    ResourceType = ResourceType.SnapInfo
                });
            }
        }

        /// <summary>
        /// Walks every backup's components across all groups, including log backups, so their files
        /// are resolved too; the list order follows the dictionary's values.
        /// </summary>
        public List<SDStorageResource> GetAllResources(List<SmMigratableBackupGroup> backupGroups)
        {
            var sdResourcesMap = new Dictionary<string, SDStorageResource>();

            foreach (SmMigratableBackupGroup backupGroup in backupGroups)
            {
                foreach (var backup in backupGroup.SmBackup)
                {
                    foreach (var backupComponent in backup.BackupComponents)
                    {
                        var sqlDb = backupComponent.ComponentObject as SmSqlDb;

                        foreach (var file in sqlDb.GetFileList())
                        {
                            AddFile(file, sdResourcesMap);
                        }
                    }
                }
            }

            return sdResourcesMap.Values.ToList();
        }
    }
}
