/*
 * Assembles the Oracle-database backup workflow. Two callbacks are defined and handed to
 * MetadataObjectBuilderActivity: one gives each component an Id made of host and SID, and the
 * other attaches snapshot details. The snapshot details come from the context entries BackupName,
 * CORRELATED_NAS_DIR_STORAGE_DIR and CORRELATED_SNAPSHOT_PLUGIN_RESOURCES. The steps quiesce the
 * SMO then VSC layers around a shared snapshot and unquiesce them in reverse order. Initialization
 * ends by storing the plugin code and script settings in the context.
 */
using SMCoreContracts;
using SnapManager;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SnapMgrCoreService.Workflows.Common;
using SnapMgrCoreService.Workflows.Common.Backup;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SnapMgrCoreService.Workflows
{
    class SMOBackupWorkflow : SmJobWorkflow
    {
        public override void Initialize(SMCoreContracts.SmRequest request)
        {
            base.Initialize(request);
            Name = "SMO Backup";
            PopulateDiscoverObjectGuidToComponentObject populateDiscoverObjectGuidToComponentObject = new PopulateDiscoverObjectGuidToComponentObject(
                (backupComponents) =>
                {
                    backupComponents.ForEach((SmBackupComponentInfo backupComponent) =>
                    {
                        var dbBackupComponent = backupComponent.ComponentObject as SmOracleDb;
                        // Every component must be an SmOracleDb, or the null cast result throws
                        // here; for example, Host "db01" and dbSid "ORCL" give the Id "db01\ORCL".
                        dbBackupComponent.Id = dbBackupComponent.Host + "\\" + dbBackupComponent.dbSid;
                    });
                });

            SetStorageDetailsToBackupComponents setStorageDetailsToBackupComponents = new SetStorageDetailsToBackupComponents(
                (backup, workflowContext) =>
                {
                    // This name is used for every snapshot added below.
                    var snapshotName = workflowContext.Get<string>("BackupName");
                    backup.BackupComponents.ForEach(
                        (backupComponent) =>
                        {
                            var dbComponentObject = backupComponent.ComponentObject as SmOracleDb;
                            // Components of another type are logged and keep only the snapshots
                            // they already had.
                            if (dbComponentObject == null)
                            {
                                LogUtility.WriteLog("Invalid backup component type - " + backupComponent.ComponentObject.GetType().Name);
                                return;
                            }
                            // The map may be missing, because CorrelateNasDirToStorageSystemDir
                            // tolerates null, but the resource list must be present for ForEach
                            // below.
                            var correlatedNasDirToStorageSystemDirsMap = workflowContext.Get<Dictionary<SMCoreContracts.SDNASDir, SMCoreContracts.SDStorageSystemDirectory>>("CORRELATED_NAS_DIR_STORAGE_DIR");
                            var correlatedSnapshotPluginResources = workflowContext.Get< List<SMCoreContracts.SmObjectOperationResult>>("CORRELATED_SNAPSHOT_PLUGIN_RESOURCES");
                            // Only the file groups of the correlated resource matching this
                            // database component are attached to it.
                            correlatedSnapshotPluginResources.ForEach(appResource =>
                            {
                                var dbAppResource = appResource.Target as SmOracleDb;
                                // A resource matches when both host and SID are equal ignoring
                                // case, so "DB01"/"orcl" matches "db01"/"ORCL"; every target must
                                // be an SmOracleDb.
                                if (!string.Equals(dbAppResource.Host, dbComponentObject.Host, StringComparison.OrdinalIgnoreCase) || !string.Equals(dbAppResource.dbSid, dbComponentObject.dbSid, StringComparison.OrdinalIgnoreCase))
                                {
                                    return;
                                }
                                dbAppResource.AppFileStorageGroups.ForEach(appFileStorageGroup =>
                                {
                                    // Adds one snapshot per file storage group, carrying that
                                    // group's files and its footprint, with a NAS directory
                                    // swapped for its mapped storage directory.
                                    var snapshotInfo = new SmSnapshotInfo
                                    {
                                        AppFiles = appFileStorageGroup.Files,
                                        SnapshotLocator =
                                        {
                                            SnapshotName = snapshotName,
                                            StorageFootprint = CorrelateNasDirToStorageSystemDir(correlatedNasDirToStorageSystemDirsMap, appFileStorageGroup.StorageFootPrint)
                                        }
                                    };
                                    backupComponent.SmSnapshots.Add(snapshotInfo);
                                });
                            });
                            // After its snapshots are built, the component's own storage groups
                            // are emptied, so that detail remains only in SmSnapshots.
                            dbComponentObject.AppFileStorageGroups.Clear();
                        }
                    );
                });

            // Discovery for both plugins and storage resolution come before quiescing, and the
            // snapshot sits between quiesce and unquiesce. The metadata builder runs after
            // unquiescing, before registration.
            Activities.AddRange(new List<SnapMgrContracts.Workflow.ISmActivity>()
            {
                new SnapMgrCoreService.Workflows.Activities.RunPreScriptsActivity(),
                new DiscoverResourcesActivity(SmPluginCode.SMO),
                new SnapMgrCoreService.Workflows.Activities.HandleSMODiscoveryActivity(),
                new DiscoverResourcesActivity(SmPluginCode.VSC),
                new SMOStorageResolutionActivity(SmPluginCode.VSC,SmPluginCode.SMO),
                new QuiesceActivity(SmPluginCode.SMO),
                new QuiesceActivity(SmPluginCode.VSC),
                new Common.Backup.SnapshotActivity(),
                new UnquiesceActivity(SmPluginCode.VSC),
                new UnquiesceActivity(SmPluginCode.SMO),
                new MetadataObjectBuilderActivity(SmPluginCode.SMO, populateDiscoverObjectGuidToComponentObject,setStorageDetailsToBackupComponents,SmPluginCode.VSC),
                RegisterMetadataActivity.GetRegisterMetadataActivityForThePluginCode(SmPluginCode.SMO),
                new Activities.RunPostScriptsActivity()
            });

            // Runs after the steps are added, so the context entries are set before any step
            // executes.
            InitializeWorkflowContext(request);
        }
        
        private void InitializeWorkflowContext(SmRequest request)
        {
            // PluginCode comes from the first host plugin info and is not set when there is none.
            if (request != null && request.HostEx != null && request.HostEx.HostPluginInfos != null && request.HostEx.HostPluginInfos.Count() > 0)
            {
                WorkflowContext.Set("PluginCode", request.HostEx.HostPluginInfos[0].PluginCode);
            }
            var scriptsManager = ScriptsManager.GetScriptsManager();
            scriptsManager.InitializeWorkflowContext(WorkflowContext, request);
        }

        /// <summary>
        /// Only a footprint whose resource is a NAS directory found in the map gets the mapped
        /// storage directory. A null map, a missing key or another resource type returns the
        /// footprint unchanged; lookup uses SDNASDir equality.
        /// </summary>
        private SDStorageFootprint CorrelateNasDirToStorageSystemDir(Dictionary<SDNASDir, SDStorageSystemDirectory> storageToNasDirMapping, SDStorageFootprint originalFootPrint)
        {
            var correlatedFootPrint = originalFootPrint;
            if (correlatedFootPrint.StorageSystemResource is SDNASDir)
            {
                SDNASDir nasDir = correlatedFootPrint.StorageSystemResource as SDNASDir;
                SDStorageSystemDirectory storageDir = null;
                if (storageToNasDirMapping != null && storageToNasDirMapping.TryGetValue(nasDir, out storageDir))
                {
                    correlatedFootPrint.StorageSystemResource = storageDir;
                }
            }
            return correlatedFootPrint;
        }
    }
}
