/*
 * Builds the combined metadata for a create-backup job. It runs the metadata step for the primary
 * plugin and wraps the returned components in an SmBackupInfo stamped with the request's backup,
 * policy, protection group and job details. It then does the same for each co-backup plugin. The
 * context key "GET_METADATA" is shared: each per-plugin step writes its response there and is read
 * straight back. At the end that key is overwritten with the SmBackupInfo, so later readers must
 * expect that type.
 */
using System;
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SnapMgrHelper;

namespace SnapMgrCoreService.Workflows.Common.Backup
{
    public class MetadataObjectBuilderActivity : SmBaseActivity
    {
        /// <summary>
        /// Set only by the constructors. The parameterless one leaves the primary code at the enum
        /// default, no co-backup codes and no delegates.
        /// </summary>
        private readonly SmPluginCode primaryPluginCode;
        private readonly SmPluginCode[] cobackupPluginCodes;
        private readonly PopulateDiscoverObjectGuidToComponentObject discoverObjectToComponentObjectDelegate;
        private readonly SetStorageDetailsToBackupComponents setStorageDetailsToBackupComponentsDelegate;

        public MetadataObjectBuilderActivity()
        {
            Name = "Preparing Primary and co backups";
            // Runs after the snapshot: a failure is a warning, so the post scripts still run.
            ContinueOnError = true;
        }

        public MetadataObjectBuilderActivity(SmPluginCode primaryPluginCode, params SmPluginCode[] cobackupPluginCodes)
        {
            this.primaryPluginCode = primaryPluginCode;
            this.cobackupPluginCodes = cobackupPluginCodes;
            // Runs after the snapshot: a failure is a warning, so the post scripts still run.
            ContinueOnError = true;
        }

        /// <summary>
        /// Chains to the plugin-code constructor, so the codes and ContinueOnError are set in one
        /// place. Either delegate may be null and is then skipped.
        /// </summary>
        public MetadataObjectBuilderActivity(SmPluginCode primaryPluginCode, PopulateDiscoverObjectGuidToComponentObject discoverObjectToComponentObjectDelegate, SetStorageDetailsToBackupComponents setStorageDetailsToBackupComponentsDelegate, params SmPluginCode[] cobackupPluginCodes)
            : this(primaryPluginCode, cobackupPluginCodes)
        {
            this.discoverObjectToComponentObjectDelegate = discoverObjectToComponentObjectDelegate;
            this.setStorageDetailsToBackupComponentsDelegate = setStorageDetailsToBackupComponentsDelegate;
        }

        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            // A fresh result on each run, so a failure from an earlier run does not carry over.
            Result = new SMResult();

            try
            {
                LogUtility.WriteLog("MetadataObjectBuilderActivity Started");

                var smResponse = CallGetMetadataRestEndPointForTheGivenPluginCode(workflowContext, request, this.primaryPluginCode);

                // The request must be an SmCreateBackupRequest. Any other type throws here, after
                // the primary metadata has already been fetched, and the catch below fails the
                // step.
                SmCreateBackupRequest smCreateBackupRequest = (SmCreateBackupRequest)request;

                if (discoverObjectToComponentObjectDelegate != null)
                {
                    // Sees the primary response's components before they are assigned into
                    // backupInfo.
                    discoverObjectToComponentObjectDelegate(smResponse.Backup.BackupComponents);
                }

                // The nested initializer has no new, so it sets members on the PrimaryBackup
                // instance that SmBackupInfo already holds.
                SmBackupInfo backupInfo = new SmBackupInfo
                {
                    PrimaryBackup =
                    {
                        BackupComponents = smResponse.Backup.BackupComponents,
                        BackupName = smCreateBackupRequest.BackupName,
                        BackupTime = DateTime.Now,
                        PolicyName = smCreateBackupRequest.Policy.Name,
                        BackupType = smCreateBackupRequest.Policy.PolicyType.ToString(),
                        ProtectionGroupName = smCreateBackupRequest.ProtectionGroup.Name,
                        JobId = smCreateBackupRequest.Job.Id
                    }
                };

                if(setStorageDetailsToBackupComponentsDelegate != null)
                {
                    // Runs after the primary backup's name, policy and job fields are set, and
                    // gets the workflow context as well.
                    setStorageDetailsToBackupComponentsDelegate(backupInfo.PrimaryBackup, workflowContext);
                }

                if (cobackupPluginCodes != null)
                {
                    // Co-backups are fetched in array order. The first plugin that fails throws
                    // out of the loop, later plugins are skipped and the combined info is never
                    // stored.
                    cobackupPluginCodes.ForEach((cobackupPluginCode) =>
                    {
                        #region Logic to prepare cobackups list

                        var cobackupMetadataResponse = CallGetMetadataRestEndPointForTheGivenPluginCode(workflowContext, request, cobackupPluginCode);

                        var cobackup = cobackupMetadataResponse.Backup;
                        cobackup.BackupTime = DateTime.Now;
                        cobackup.JobId = smCreateBackupRequest.Job.Id;
                        cobackup.BackupName = smCreateBackupRequest.BackupName;
                        cobackup.PolicyName = smCreateBackupRequest.Policy.Name;
                        cobackup.ProtectionGroupName = smCreateBackupRequest.ProtectionGroup.Name;
                        // The co-backup's Type is the plugin code's enum name, which tells the
                        // co-backups in the list apart.
                        cobackup.Type = cobackupPluginCode.ToString();

                        backupInfo.CoBackups.Add(cobackup);
                        #endregion
                    });
                }
                    
                
                // Replaces the last per-plugin response under this key with the combined primary
                // and co-backup info.
                workflowContext.Set("GET_METADATA", backupInfo);

                LogUtility.WriteLog("GetMetadataActivity returned success");
            }
            catch (Exception ex)
            {
                // A failure fails the step; "GET_METADATA" may still hold the last plugin response
                // instead of the combined info.
                Result.Set(-1, ex.Message);
                LogUtility.WriteLog("" + " Post GetMetadataActivity failed to execute " + ex.Message);
            }

            return Result;
        }

        private SmGetMetadataResponse CallGetMetadataRestEndPointForTheGivenPluginCode(SmWorkflowContext workflowContext, SmRequest request, SmPluginCode smPluginCode)
        {
            // Each plugin code gets its own metadata activity from the factory; that activity
            // writes its response to "GET_METADATA".
            var getMetadataActivity = GetMetadataActivity.GetMetadataActivityForThePluginCode(smPluginCode);

            // A failed step leaves the key holding the previous plugin's response, so its failure
            // ends the build instead.
            var result = getMetadataActivity.Execute(workflowContext, request);
            if (result.Failed())
            {
                throw new Exception(result._message);
            }

            // Reads back what the step just wrote. This works only because calls run one at a time
            // and the result is taken before the next plugin overwrites the key.
            var siscompleteMetadata = workflowContext.Get<SmGetMetadataResponse>("GET_METADATA");

            return siscompleteMetadata;
        }
    }
}
