/*
 * SQL backup step that makes sure resources are discovered and their storage resolved. If the
 * workflow context has no DISCOVER_RESOURCES entry, it runs DiscoverResourcesActivity with an
 * SMSQL request built from the backup request. It then chooses a file-list option, runs SQL
 * storage resolution, and validates the discovered resources. For single-iteration log backups it
 * runs storage resolution a second time with the log-directory option. The first failing step's
 * result is returned, and later steps are skipped.
 */
using SMCoreContracts;
using SnapMgrContracts.Workflow;
using SnapMgrCoreService.Workflows.Common;
using System;
using System.Linq;
using SnapMgrHelper;
using SnapMgrContracts;

namespace SnapMgrCoreService.Workflows.Activities.SMSQL.Backup
{
    public class DiscoverSqlResourcesActivity : SmActivity
    {
        public DiscoverSqlResourcesActivity()
        {
            Name = "Discovering Resources";
            // Marked to continue on error, so a failure here is reported through Result.
            ContinueOnError = true;
        }

        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            LogUtility.WriteLog("DiscoverSqlResourcesActivity Begin");
            Result = new SMResult();
            try
            {
                // DiscoverResourcesActivity stores its response under this key, so discovery done
                // earlier in the same workflow is reused instead of repeated.
                if (!workflowContext.Contains("DISCOVER_RESOURCES"))
                {
                    var discoverResourcesRequest = GenerateDiscoverResourcesRequest(request);
                    var discoverResourcesActivity = new DiscoverResourcesActivity();
                    var discoverResourceResult = discoverResourcesActivity.Execute(workflowContext, discoverResourcesRequest);
                    if (discoverResourceResult.Failed())
                    {
                        Result = discoverResourceResult;
                        return Result;
                    }
                }
                //check for multiple backup operation
                if (workflowContext.Contains("MultiIterationBackup") && workflowContext.Get<bool>("IsLogBackup"))
                {
                    workflowContext.Set("GetFileListOption", SmGetFileListOption.SMSQL_LOG_DIRECTORY);
                }
                else
                {
                    workflowContext.Set("GetFileListOption", SmGetFileListOption.ALL);
                }

                SQLStorageResolutionActivity storageResolutionActivity = new SQLStorageResolutionActivity();
                var storageResolutionResult = storageResolutionActivity.Execute(workflowContext, request);
                if (storageResolutionResult.Failed())
                {
                    Result = storageResolutionResult;
                    return Result;
                }

                //Validate Resources in SQL scenario. This is special requirement - only loop the discovered resources.
                var validateResourcesActivity = new ValidateDiscoveredResourcesActivity();
                // For single-iteration log backups, validation runs between the two resolution
                // passes, so it sees storage resolved with the ALL option.
                var validateResult = validateResourcesActivity.Execute(workflowContext, request);
                if (validateResult.Failed())
                {
                    Result = validateResult;
                    return Result;
                }
                // Reuses the same resolution activity instance with the option switched to the log
                // directory.
                if (!workflowContext.Contains("MultiIterationBackup") && workflowContext.Get<bool>("IsLogBackup"))
                {
                    workflowContext.Set("GetFileListOption", SmGetFileListOption.SMSQL_LOG_DIRECTORY);                    
                    storageResolutionResult = storageResolutionActivity.Execute(workflowContext, request);                   
                    if (storageResolutionResult.Failed())
                    {
                        Result = storageResolutionResult;
                        return Result;
                    }                   
                }
            }
            catch (Exception ex)
            {
                Result = SmExceptionHandler.ToResult(ex, "Execute");
            }
            finally
            {
                LogUtility.WriteLog("DiscoverSqlResourcesActivity Done");

            }
            // On success this is the empty SMResult created at the start.
            return Result;
        }

        /// <summary>
        /// Builds an SMSQL discovery request that copies Job, HostEx and UserOperationContext and
        /// sets the IsDiscoveryForBackup context flag to "True". The request must be an
        /// SmCreateBackupRequest whose protection group has at least one host-resource map;
        /// otherwise the cast or First() throws, and the caller's catch turns that into a result.
        /// </summary>
        private SmDiscoverResourcesRequest GenerateDiscoverResourcesRequest(SmRequest request)
        {
            var resourceInfo = new SmDiscoverResourceInfo { PluginCode = SmPluginCode.SMSQL };
            var discoverReuqest = new SmDiscoverResourcesRequest()
            {
                Job = request.Job,
                HostEx = request.HostEx,
                UserOperationContext = request.UserOperationContext
            };
            discoverReuqest.ResourceInfo.Add(resourceInfo);
            discoverReuqest.Context["IsDiscoveryForBackup", SnapMgrContracts.Types._bool] = true.ToString();

            var createBackupRequest = (SmCreateBackupRequest)request;
            var smHostResourceMap = createBackupRequest.ProtectionGroup.HostResourceMaping.First();
            // Only the first host map's app objects are added. Adding them after the info is in
            // the list works because the list holds the same object.
            resourceInfo.Resources.AddRange(smHostResourceMap.AppObjects);

            return discoverReuqest;
        }
    }
}
