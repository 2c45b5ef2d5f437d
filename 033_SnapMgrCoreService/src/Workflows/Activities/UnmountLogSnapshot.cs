using System.Collections.Generic;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SMCoreContracts;
using SnapMgrHelper;
using System;




namespace SnapMgrCoreService.Workflows.Activities
{
    /// <summary>
    /// Removes the clones made for a run: only the log-backup clones after success, and every clone
    /// when JOB_FAILED is in the context. Deletes run in order: application, file system, virtual
    /// resource, storage, then file system post. A failing step throws and skips the rest, but
    /// PostCloneActivity still runs in finally.
    /// </summary>
    class UnmountLogSnapshot:SmActivity
    {
        public UnmountLogSnapshot()
        {
            Name = "Unmount Clone";
        }
        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            SMResult result = new SMResult();
            SmDeleteCloneRequest _deleteCloneRequest = new SmDeleteCloneRequest();

            try
            {
                List<SmClone> _clonesToBeDeleted = new List<SmClone>();
                //This is to identify which clones to be deleted
                //For n to 1, there would be two clones, one log clone and one data store backup clone
                //Since first 5 steps are common to both, it is combined as one clone
                //If the policy is n to 1 log only, we need to delete only the log clone, hence the check.
                List<SmClone> _clonesCreatedInSMSQL = workflowContext.Get<List<SmClone>>("CloneResources");

                //In a failure scenario, all the clones needs to be removed.
                if (workflowContext.Contains("JOB_FAILED"))
                {
                    LogUtility.WriteLog("Workflow has failed to will be deleting all clones");                    
                    // This is the same list object held under CloneResources, not a copy.
                    _clonesToBeDeleted = _clonesCreatedInSMSQL;
                }
                else
                {
                    foreach (SmClone clone in _clonesCreatedInSMSQL)
                    {
                        //we should not delete the application clone here.
                        //The application clone will be removed by the onlinelogs agent not by SMS
                        if (clone.IsLogBackup == true)
                        {
                            _clonesToBeDeleted.Add(clone);
                        }
                    }
                }
              
                _deleteCloneRequest.clones = new List<SmClone>();
                _deleteCloneRequest.UserOperationContext = request.UserOperationContext;
                _deleteCloneRequest.Context = request.Context;
                _deleteCloneRequest.PluginCode = request.PluginCode;
                _deleteCloneRequest.TargetServerUrl = request.TargetServerUrl;
                _deleteCloneRequest.HostEx = request.HostEx;
                _deleteCloneRequest.clones = _clonesToBeDeleted;
                _deleteCloneRequest.Job = request.Job;                                    
                workflowContext.Get<SmJobTask>(SmJobWorkflow.Task);
                
                // Remove the application, filesystem, virtual resource and storage clone clones one by one

 

                // SMSQL application clones
                SmActivity smSqlAppCloneDelete = new ApplicationCloneDelete();
                // The application clone is deleted only on a failed job, because a normal run
                // keeps it. It also needs the SmSql flag in the context.
                if (workflowContext.Contains("JOB_FAILED") && workflowContext.Contains(SmPluginCode.SMSQL.ToString()) && smSqlAppCloneDelete.CanExecute(workflowContext, _deleteCloneRequest))
                {
                    result = CloneHelper.ExecuteActivity(workflowContext, smSqlAppCloneDelete, _deleteCloneRequest);
                    if (result._errorCode != 0)
                    {
                        LogUtility.WriteLog("Failed to perform application cleanup error is " + result._message);
                        throw new Exception("Failed to perform application cleanup error is " + result._message);
                    }
                }
                // SMSQL File system clones
                SmActivity smSqlFsCloneDelete = new FileSystemCloneDelete();

                // File system clones are removed only when the SDW key is in the context.
                if (workflowContext.Contains(SmPluginCode.SDW.ToString()) && smSqlFsCloneDelete.CanExecute(workflowContext, _deleteCloneRequest))
                {
                    result = CloneHelper.ExecuteActivity(workflowContext, smSqlFsCloneDelete, _deleteCloneRequest);
                    if (result._errorCode != 0)
                    {
                        LogUtility.WriteLog("Failed to perform File system cleanup error is " + result._message);
                        throw new Exception("Failed to perform File system cleanup error is " + result._message);
                    }
                }



                //For other plugins, we need not worry about virtual resources as that is supposed to be deleted when the last plugin is invoked.

                // SMSQL virtual resources clones
                SmActivity resourceCloneDeleteActivity = new VirtualResourceCloneDelete();
                // VirtualClone sets the SmVirtual key only after the service returns a clone.
                // Without that step, virtual resource cleanup is skipped here.
                if (workflowContext.Contains(SmPluginCode.VSC.ToString()) && resourceCloneDeleteActivity.CanExecute(workflowContext, _deleteCloneRequest))
                {
                    result = CloneHelper.ExecuteActivity(workflowContext, resourceCloneDeleteActivity, _deleteCloneRequest);
                    if (result._errorCode != 0)
                    {
                        LogUtility.WriteLog("Failed to perform virtual resources cleanup error is " + result._message);
                        throw new Exception("Failed to perform virtual resources cleanup error is " + result._message);
                    }
                }



                //For each plugin storage clone also gets created, in order to allow the cloning to happen on a sub-lun level
                // SMSQL storage clones
                SmActivity storageCloneDel = new StorageCloneDeleteActivity();

                // Storage cleanup is gated only on CloneResources being in the context, not on a
                // plugin flag.
                if (workflowContext.Contains("CloneResources") && storageCloneDel.CanExecute(workflowContext, _deleteCloneRequest))
                {
                    result = CloneHelper.ExecuteActivity(workflowContext, storageCloneDel, _deleteCloneRequest);
                    if (result._errorCode != 0)
                    {
                        LogUtility.WriteLog("Failed to perform storage cleanup error is" + result._message);                       
                        {
                            throw new Exception("Failed to perform storage cleanup error is" + result._message);
                        }
                    }
                }

                // filesystem post clones

                SmActivity fsPostCloneActivity = new FileSystemPostCloneDelete();
                // This runs whenever the steps above did not throw. Its result becomes the
                // method's result.
                result = CloneHelper.ExecuteActivity(workflowContext, fsPostCloneActivity, _deleteCloneRequest);                                                                
            }
            catch (System.Exception e)
            {
                LogUtility.WriteLog(eLogLevel.Error, "Failed in removing clone " + e.Message + " Please perform manual cleanup ");                
                // Log text asks for manual cleanup because the deletes done so far are not rolled
                // back.
                result = SmExceptionHandler.ToResult(e, "Execute");
            }
            finally
            {
                PostCloneActivity postCloneActivity = new PostCloneActivity();
                // Post-clone runs even after a failure, unless the context already holds a key
                // equal to this activity's full type name. Its result is ignored, so it cannot
                // change what is returned.
                if (!workflowContext.Contains(postCloneActivity.GetType().ToString()))
                {
                    CloneHelper.ExecuteActivity(workflowContext, postCloneActivity, _deleteCloneRequest);
                }                
            }
            return result;
        }

        /// <summary>
        /// True only when at least one clone in CloneResources is a log backup. An empty list gives
        /// false.
        /// </summary>
        public override bool CanExecute(SmWorkflowContext workflow, SmRequest request)
        {
            List<SmClone> clones = workflow.Get<List<SmClone>>("CloneResources");
            foreach (SmClone clone in clones)
            {
                if (clone.IsLogBackup == true)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
