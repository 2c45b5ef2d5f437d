/*
 * Runs a SQL database restore in three phases, each built around the file-system restore strategy
 * that RestoreFactory returns. PreRestore calls the SQL plugin's PreRestore first, then the
 * file-system PreRestore. It stores the file-system response in the workflow context, keyed by the
 * SmPreRestoreResponse type name. Restore and PostRestore read that stored response back and reuse
 * its RestoreContext, so PreRestore must succeed in the same context first. PostRestore also calls
 * the SQL plugin after the file-system step, and its finally block destroys clones unless the
 * context holds "VscPostRestoreFailed".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SnapMgrHelper;
using SnapDrive.Pelnetia.ServiceProviders;
using System.Net.Http;
using SnapManager.Rbac;
using SnapManagerJobs;

namespace SnapMgrCoreService.Workflows.Common.Restore
{
    public class SqlRestoreStrategy : IRestoreStrategy
    {
        public SmPreRestoreResponse PreRestore(SmWorkflowContext workflowContext, SmRecoveryRequest recoveryRequest, SmPreRestoreRequest preRestoreRequest)
        {
            SmPreRestoreResponse fsPreRestoreResponse = null;
            LogUtility.WriteLog("SqlRestoreStrategy:PreRestore - Enter");
            SmJobTask task = workflowContext.Get<SmJobTask>(SmJobWorkflow.Task);
            // Posts a "Preparing Database" subtask under the job's task before any plugin call, so
            // the step shows as running even if it fails at once.
            SmUpdateJobStatusHelper.CreateSubTask(task, "Preparing Database", SmJobStatus.Running, SmTaskCode.PreRestore, SmPluginCode.SMSQL).Post();

            // Call SQL specific preRestore
            // -----------------------------------------------
            var preSqlRestoreResponse = preRestoreRequest.InvokeUrl<SmPreRestoreRequest, SmPreRestoreResponse>(SmPluginCode.SMSQL, "SqlRecoveryService", "PreRestore");
            // A failed SQL plugin response is returned as it is, so the file-system phase never
            // runs and nothing is stored in the context for the later phases.
            if (!RestoreHelper.IsValidResponse(preSqlRestoreResponse))
            {
                return preSqlRestoreResponse;
            }
            // -----------------------------------------------

            // -----------------------------------------------
            // Initialize Restore Scope
            RestoreHelper.InitializeRestoreScope(recoveryRequest, preRestoreRequest);

            // Both levels are checked because the recovery request may carry no context. AddRange
            // appends to the existing data, so entries already on the pre-restore request are kept
            // and duplicates are not removed.
            if ((recoveryRequest.Context != null) && (recoveryRequest.Context.Context != null))
            {
                //copy data from recovery request to pre restore request
                preRestoreRequest.RestoreContext.Properties.Data.AddRange(recoveryRequest.Context.Context.Data);
            }

            // -----------------------------------------------
            // Call Filesystem preRestore
            IRestoreStrategy fsRestoreStrategy = RestoreFactory.GetFileSystemStrategy(recoveryRequest);

            // The file-system step receives the request after scope initialization and the data
            // copy above.
            fsPreRestoreResponse = fsRestoreStrategy.PreRestore(workflowContext, recoveryRequest, preRestoreRequest);
            if (!RestoreHelper.IsValidResponse(fsPreRestoreResponse))
            {
                return fsPreRestoreResponse;
            }
            // -----------------------------------------------

            // -----------------------------------------------	
            workflowContext.Set(typeof(SmPreRestoreResponse).Name, fsPreRestoreResponse);

            LogUtility.WriteLog("SqlRestoreStrategy:PreRestore - Exit");


            return fsPreRestoreResponse;
        }

        public SmRestoreResponse Restore(SmWorkflowContext workflowContext, SmRecoveryRequest recoveryRequest, SmRestoreRequest restoreRequest)
        { 
            LogUtility.WriteLog("SqlRestoreStrategy:Restore - Enter");
            SmJobTask task = workflowContext.Get<SmJobTask>(SmJobWorkflow.Task);
            SmUpdateJobStatusHelper.CreateSubTask(task, "Restoring Database", SmJobStatus.Running, SmTaskCode.Restore, SmPluginCode.SMSQL).Post();
            // Reads the response that PreRestore stored under the same type-name key.
            var fsPreRestoreResponse = workflowContext.Get<SmPreRestoreResponse>(typeof(SmPreRestoreResponse).Name);

            // This is null when PreRestore failed or never ran in this context, and the restore is
            // then skipped with a null result.
            if (fsPreRestoreResponse == null)
            {
                return null;
            }

            restoreRequest.RestoreContext = fsPreRestoreResponse.RestoreContext;
            // Configuration is set after the context is assigned, so the recovery request's
            // configuration wins over any value that came from pre-restore.
            restoreRequest.RestoreContext.Configuration = recoveryRequest.Configuration;

            IRestoreStrategy fsRestoreStrategy = RestoreFactory.GetFileSystemStrategy(recoveryRequest);
            // No SQL plugin call happens in this phase, and the file-system result is returned
            // unchanged.
            SmRestoreResponse response = fsRestoreStrategy.Restore(workflowContext, recoveryRequest, restoreRequest);
            LogUtility.WriteLog("SqlRestoreStrategy:Restore - Exit");


            return response;
        }

        public SmPostRestoreResponse PostRestore(SmWorkflowContext workflowContext, SmRecoveryRequest recoveryRequest, SmPostRestoreRequest postRestoreRequest)
        {
            LogUtility.WriteLog("SqlRestoreStrategy:PostRestore - Enter");
            SmPostRestoreResponse response = null;

            // Gathers the validation results of both calls below, and the finally block attaches
            // it to whatever response the method builds.
            SMResult convertToClone_result = new SMResult();
            try
            {
                SmJobTask task = workflowContext.Get<SmJobTask>(SmJobWorkflow.Task);
                SmUpdateJobStatusHelper.CreateSubTask(task, "Finalizing Database", SmJobStatus.Running, SmTaskCode.PostRestore, SmPluginCode.SMSQL).Post();
                var fsPreRestoreResponse = workflowContext.Get<SmPreRestoreResponse>(typeof(SmPreRestoreResponse).Name);
                if (fsPreRestoreResponse == null)
                {
                    // The method returns null here, but the finally block still runs and may
                    // destroy clones. The response it builds is not what the caller receives.
                    return null;
                }

                postRestoreRequest.RestoreContext = fsPreRestoreResponse.RestoreContext;
                postRestoreRequest.RestoreContext.Configuration = recoveryRequest.Configuration;
                IRestoreStrategy fsRestoreStrategy = RestoreFactory.GetFileSystemStrategy(recoveryRequest);
                response = fsRestoreStrategy.PostRestore(workflowContext, recoveryRequest, postRestoreRequest);
                // The return value is ignored, so a failed file-system post-restore does not stop
                // the SQL plugin call below.
                RestoreHelper.IsValidResponse(response, convertToClone_result);

                // Runs before the SQL plugin's PostRestore, which is invoked with this same
                // request object.
                RestoreHelper.UpdateFileSystemRestoreFailure(postRestoreRequest,workflowContext);

                // Replaces the file-system response, so that response's outcome survives only in
                // convertToClone_result.
                response = postRestoreRequest.InvokeUrl<SmPostRestoreRequest, SmPostRestoreResponse>(SmPluginCode.SMSQL, "SqlRecoveryService", "PostRestore");
                RestoreHelper.IsValidResponse(response, convertToClone_result);
            }
            finally
            {                    
                // Response is null when an exception came before any call returned, or when the
                // SQL call returned null. A new object lets Result be set.
                if (response == null)
                { 
                    response = new SmPostRestoreResponse();
                }
                // Overwrites any Result the plugin set with the combined result gathered above.
                response.Result = convertToClone_result;

                if(!(workflowContext.Contains("VscPostRestoreFailed")))
                {
                    // A failed clone cleanup is added to the result's message instead of being
                    // thrown.
                    SMResult result = RestoreHelper.DestroyClones(workflowContext);
                    if (result.Failed())
                    {
                       response.Result.Update(result._message);
                    }
                }

            }
            LogUtility.WriteLog("SqlRestoreStrategy:PostRestore - Exit");


            return response;
        }
       

    }
}
