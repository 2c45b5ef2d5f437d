/*
 * Defines a callback that receives a backup's component list so a workflow can adjust each
 * component object.
 */
using SnapMgrContracts.Workflow;
using System.Collections.Generic;
using SMCoreContracts;

namespace SnapMgrCoreService.Workflows.Common.Backup
{
    public delegate void PopulateDiscoverObjectGuidToComponentObject(List<SmBackupComponentInfo> backupComponents);
}
