/*
 * Runs the common storage resolution step and then regroups each discovered SQL target's files by
 * storage footprint. Each file is assigned to the footprint whose host resource name is the
 * longest case-insensitive prefix of the file's path. The file-list option stored in the workflow
 * context under GetFileListOption defaults to ALL. It decides which files are listed and is passed
 * back when the footprint is set. The discovery response and the footprint list are read from the
 * workflow context after the inner step runs, so that step must have stored them there.
 */
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SnapMgrCoreService.Workflows.Activities.Common;
using SnapMgrHelper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace SnapMgrCoreService.Workflows.Activities.SMSQL.Backup
{
    public class  SQLStorageResolutionActivity: SmActivity
    {
        /// <summary>
        /// store initialization
        /// </summary>
        public  SQLStorageResolutionActivity()
        {
            // Continue-on-error lets the workflow go on if storage discovery fails.
            this.ContinueOnError = true;
            this.Name = "Storage Discovery";
    }

        /// <summary>
        /// Execute
        /// </summary>
        /// <param name="workflowContext"></param>
        /// <param name="request"></param>
        /// <returns></returns>
        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            this.Result = new SMResult();

            try
            {
                var discoverResourcesOption = workflowContext.GetValueOrDefault<SmGetFileListOption>("GetFileListOption", SmGetFileListOption.ALL);

                StorageResolutionActivity activity = new StorageResolutionActivity();
                // The inner step's result becomes this activity's result, but a failure there does
                // not stop the regrouping below from being tried.
                this.Result = activity.Execute(workflowContext, request);
                var discoveryResponse = workflowContext.Get<SmDiscoverResourcesResponse>(WorkflowKeys.DiscoverResourcesKey);
               List<SmAppFileStorageGroup> appFileStorageGroups = workflowContext.Get<List<SmAppFileStorageGroup>>(WorkflowKeys.DiscoverResourcesStorageFootprintKey);

                // A missing footprint list stops the step, and the catch turns it into a failed
                // result.
                if (appFileStorageGroups == null)
                {
                    throw new ArgumentException("Unable to find storage footprint");
                }
                // Only the first discovered resource's operation results are regrouped. An empty
                // Resources list makes First throw, which the catch records as a failure.
                SetStorageFootprint(discoveryResponse.Resources.First().OperationResults, appFileStorageGroups, discoverResourcesOption);
            }
            catch (Exception ex)
            {
                Result = ex.ToResult("Execute");
            }
            finally
            {
                LogUtility.WriteLog("SQLStorageResolutionActivity Done");
            }

            return this.Result;
        }

        /// <summary>
        /// Cancel
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public override SMResult Cancel(SmRequest request)
        {
            throw new NotImplementedException();
        }


        /// <summary>
        /// Builds a new group list for each target and hands it to that target, so each target
        /// receives only the footprints that at least one of its files matched.
        /// </summary>
        private void SetStorageFootprint(List<SmObjectOperationResult> operationResults, List<SmAppFileStorageGroup> appFileStorageGroups, SmGetFileListOption option)
        {
            operationResults.ForEach(delegate(SmObjectOperationResult operationResult)
            {
                List<SmAppFile> applicationFiles = operationResult.Target.GetFileList(option);

                // A target with no files is logged and skipped, and its footprint is left unset.
                // The other targets are still processed.
                if (applicationFiles == null || !applicationFiles.Any())
                {
                    LogUtility.WriteLog("SetStorageFootprint - Invalid GetFileList response");
                    return;
                }
                List<SmAppFileStorageGroup> targetAppFileStorageGroups = new List<SmAppFileStorageGroup>();

                applicationFiles.ForEach(delegate(SmAppFile file)
                {
                    SmAppFileStorageGroup appFileStorageGroup = null;
                    int resourceNameLength = 0;

                    // Longest-prefix match. For the file c:\data\db.mdf, both C:\ (length 3) and
                    // C:\Data\ (length 8) match case-insensitively, and C:\Data\ wins because 8 >
                    // 3. With the strict greater-than, a tie keeps the first group seen.
                    appFileStorageGroups.ForEach(delegate(SmAppFileStorageGroup item)
                    {
                        if (string.Compare(item.StorageFootPrint.HostResource.ResourceName, 0, file.Path, 0, item.StorageFootPrint.HostResource.ResourceName.Length, true) == 0
                            && item.StorageFootPrint.HostResource.ResourceName.Length > resourceNameLength)
                        {
                            resourceNameLength = item.StorageFootPrint.HostResource.ResourceName.Length;
                            appFileStorageGroup = item;
                        }
                    });

                    // A file with no matching footprint is logged and left out. The return leaves
                    // only this file's delegate, so the remaining files are still grouped.
                    if (appFileStorageGroup == null)
                    {
                        LogUtility.WriteLog("SetStorageFootprint - Invalid AppFileStorageGroups response");
                        return;
                    }

                    // Groups are merged by exact, case-sensitive resource name, so each footprint
                    // appears once per target with all of its files.
                    SmAppFileStorageGroup resultAppFileStorageGroup = targetAppFileStorageGroups.Find(delegate(SmAppFileStorageGroup item)
                    {
                        return item.StorageFootPrint.HostResource.ResourceName.Equals(appFileStorageGroup.StorageFootPrint.HostResource.ResourceName);
                    });

                    if (resultAppFileStorageGroup != null)
                    {
                        resultAppFileStorageGroup.Files.Add(file);
                        return;
                    }

                    SmAppFileStorageGroup newAppFileStorageGroup = new SmAppFileStorageGroup();
                    newAppFileStorageGroup.StorageFootPrint = appFileStorageGroup.StorageFootPrint;
                    newAppFileStorageGroup.Files.Add(file);

                    targetAppFileStorageGroups.Add(newAppFileStorageGroup);

                });

                // The option is passed along with the groups so the target stores them for the
                // same file selection that produced them.
                operationResult.Target.SetStorageFootprint(targetAppFileStorageGroups,option);
            });

        }





    }
}
