/*
 * Asks the hypervisor service on the local server to release the virtual resource clone lock for
 * the current job. Execute builds a release request from the incoming job and host, posts it to
 * the ReleaseCloneLock operation and logs the outcome. Only an exception turns the returned result
 * into a failure.
 */
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SnapMgrHelper;
using System.Collections.Generic;


namespace SnapMgrCoreService.Workflows.Activities
{
    /// <summary>
    /// Release the virtual resource clone lock
    /// </summary>
    class ReleaseCloneLock : SmActivity
    {
        public ReleaseCloneLock()
        {
            Name = "Releasing virtual resource clone lock";
        }
        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            SMResult result = new SMResult();
            try
            {
                LogUtility.WriteLog("Enter::ReleaseCloneLock");
                // The request carries the job and host but an empty clone list. RequestID falls
                // back to 0 when there is no job, and the job's task list is cleared before
                // sending.
                SmReleaseCloneLockRequest _GetStorageRequest = new SmReleaseCloneLockRequest();
                _GetStorageRequest.RequestID = request.Job == null ? 0 : request.Job.Id;
                _GetStorageRequest.Job = request.Job;
                _GetStorageRequest.HostEx = request.HostEx;
                _GetStorageRequest.clones = new List<SmClone>();                
                if (_GetStorageRequest.Job != null)
                    _GetStorageRequest.Job.Tasks = null;

                // string.Format turns a missing SMSServerURL setting into an empty string rather
                // than null, so ConfigureURL always receives a string.
                string baseProtocol = string.Format("{0}", System.Configuration.ConfigurationManager.AppSettings["SMSServerURL"]);
                string _getStorageURL = RestAdapter.ConfigureURL(baseProtocol, "HypervisorService.svc", "ReleaseCloneLock", "localhost");
                LogUtility.WriteLog("Invoking Service URL - " + _getStorageURL);
                SmReleaseCloneLockResponse response = RestAdapter.Invoke<SmReleaseCloneLockRequest, SmReleaseCloneLockResponse>(_GetStorageRequest, "POST", _getStorageURL,false,false);
                LogUtility.WriteLog("Invoking Service successfully : " + _getStorageURL);
                // A null response or result is ignored, and a nonzero error code is only logged.
                // In both cases the activity still returns its default result.
                if (response != null && response.Result != null)
                {
                    if (response.Result._errorCode != 0)
                    {
                        LogUtility.WriteLog("ReleaseCloneLock failed ");                        
                    }
                }
            }
            catch (System.Exception e)
            {
                LogUtility.WriteLog(eLogLevel.Error, "Exception::ReleaseCloneLock" + e.Message);
                LogUtility.WriteLog(eLogLevel.Error, "Trace: " + e.StackTrace + " Inner exception " + e.InnerException);
                // Any exception, including one thrown by Invoke, becomes error code -1 carrying
                // the exception message.
                result.Set(-1, e.Message);
            }
            finally
            {
                LogUtility.WriteLog("Exit::ReleaseCloneLock");
            }
            return result;
        }
    }
}
