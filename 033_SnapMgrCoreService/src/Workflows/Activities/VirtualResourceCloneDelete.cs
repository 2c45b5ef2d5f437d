/*
 * Deletes clones of virtual resources through the hypervisor service. CanExecute marks the
 * activity for the VSC plugin. It returns true as soon as any clone component mapping has a
 * virtual resource, and false when none does or the walk throws. Execute sends the incoming
 * request to the DeleteClone operation of HypervisorService.svc with RequestID set and job tasks
 * cleared, and copies a non-zero error code and message into the result; exceptions report -1.
 */
using System;
using SnapMgrContracts.Workflow;
using SMCoreContracts;
using SnapMgrContracts;
using System.Configuration;
using SnapMgrHelper;

namespace SnapMgrCoreService.Workflows.Activities
{
    /**
     * Virtual resource clone delete
     **/
    public class VirtualResourceCloneDelete : SmActivity
    {
        public VirtualResourceCloneDelete()
        {
            this.Name = "Virtual Resources Clone Delete";
            ContinueOnError = true;
        }
        /// <summary>
        /// find and delete virtual resources
        /// </summary>
        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            SMResult result = new SMResult();

            try
            {
                LogUtility.WriteLog("Enter::VirtualResourceCloneDelete");

                SmDeleteCloneRequest vcloneRequest = request as SmDeleteCloneRequest;
                // A null Job gives RequestID 0, and the task reset below is skipped.
                vcloneRequest.RequestID = (request.Job == null) ? 0 : request.Job.Id;
                if (vcloneRequest.Job != null)
                    vcloneRequest.Job.Tasks = null;
                string url = string.Format("{0}", ConfigurationManager.AppSettings["SMSServerURL"]);
                string cloneUrl = RestAdapter.ConfigureURL(url, "HypervisorService.svc", "DeleteClone", "localhost");
                LogUtility.WriteLog("Invoking Service URL - " + cloneUrl);
                // RequestID and the task reset are applied to the incoming request object itself
                // rather than to a copy, and that same object is what gets posted.
                SmDeleteCloneResponse response = RestAdapter.Invoke<SmDeleteCloneRequest, SmDeleteCloneResponse>(vcloneRequest, "POST", cloneUrl, false, false);
                LogUtility.WriteLog("Invoking Service successfully : " + cloneUrl);
                // A null response or result leaves the result as constructed; the service's error
                // code is passed through unchanged.
                if (response != null && response.Result != null && response.Result._errorCode != 0)
                {
                    result.Set(response.Result._errorCode,response.Result._message);
                }
            }
            catch (Exception exc)
            {
                LogUtility.WriteLog(eLogLevel.Error, "Exception::VirtualResourceCloneDelete" + exc.Message);
                LogUtility.WriteLog(eLogLevel.Error, "Trace: " + exc.StackTrace);
                result.Set(-1, exc.Message);
            }
            finally
            {
                LogUtility.WriteLog("Exit::VirtualResourceCloneDelete");
            }
            return result;
        }

        /// <summary>
        /// find if request is virtual resoruce delete request
        /// </summary>
        public override bool CanExecute(SmWorkflowContext workflowContext, SmRequest request)
        {
            SmActivityPluginCode = SmPluginCode.VSC;
            try
            {
                SmDeleteCloneRequest cloneRequest = request as SmDeleteCloneRequest;
                // Returns on the first mapping with a virtual resource, so a request where only
                // the second clone has one still yields true. A null clone list throws and ends as
                // false.
                foreach (var item in cloneRequest.clones)
                {
                    foreach (var cloneComponents in item.CloneComponents.CloneComponentMapping)
                    {
                        if (cloneComponents.clonestorageFootPrint.VirtualResource != null)
                        {
                            LogUtility.WriteLog("Virtual resource is "+cloneComponents.clonestorageFootPrint.VirtualResource.Name);
                            return true;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                LogUtility.WriteLog(eLogLevel.Error, "Failed in CanExecute for VirtualResourceCloneDelete" + exc.Message);
            }
            return false;
        }

    }
}
