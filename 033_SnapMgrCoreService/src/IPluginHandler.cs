/*
 * Describes a plugin's migration side: it names its migration service and turns migratable objects
 * or backup groups into storage resources.
 */
using System.Collections.Generic;
using SMCoreContracts;
using SMCoreContracts.Migration;

namespace SnapMgrCoreService
{
    interface IPluginHandler
    {
        string GetMigrationService();
        List<SMCoreContracts.SDStorageResource> ConvertSmObjectsToSdResources(List<SMCoreContracts.SmObject> migratableResources);
         List<SDStorageResource> GetAllResources(List<SmMigratableBackupGroup> backupGroups);
    }
}
