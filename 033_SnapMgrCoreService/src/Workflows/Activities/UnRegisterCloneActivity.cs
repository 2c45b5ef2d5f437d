/*
 * Removes clones from the server's clone database by forwarding a delete-clone request to the
 * UnRegisterClone operation of CloneManagementService.svc. Execute copies the clones, context,
 * user context and life-cycle flag into a new request and targets it at the SMSServer host. It
 * passes any non-zero service error code and message into the result; exceptions report -1.
 */
using System;
using System.Linq;
using SMCoreContracts;
using SnapMgrContracts;
using System.Configuration;
using SnapMgrContracts.Workflow;
using SnapMgrHelper;

namespace SnapMgrCoreService.Workflows.Activities
{
    class UnRegisterCloneActivity : SmActivity
    {

        public UnRegisterCloneActivity()
        {
            this.Name = "UnRegister Clone";
            this.ContinueOnError = true;
        }
        /// <summary>
        /// Unregister Clones from DB
        /// </summary>
        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            SMResult result = new SMResult();
            try
            {
                LogUtility.WriteLog("UnRegisterCloneActivity Begin");
                SmDeleteCloneRequest cloneRequest = request as SmDeleteCloneRequest;
                SmDeleteCloneRequest sdrequest = new SmDeleteCloneRequest();
                sdrequest.clones = cloneRequest.clones;
                sdrequest.Context = cloneRequest.Context;
                // A fresh SmJob carries only the job ID, so other job details from the incoming
                // request, such as its tasks, are not sent.
                sdrequest.Job = new SmJob { Id = cloneRequest.Job.Id };
                sdrequest.UserOperationContext = cloneRequest.UserOperationContext;
                sdrequest.HostEx.Host = ConfigurationManager.AppSettings["SMSServer"];
                sdrequest.IsLifeCycle = cloneRequest.IsLifeCycle;
                LogUtility.WriteLog("Unregister request "+ sdrequest.ToString());
                string url = string.Format("{0}", ConfigurationManager.AppSettings["SMSServerURL"]);
                string cloneUrl = RestAdapter.ConfigureURL(url, "CloneManagementService.svc", "UnRegisterClone", "localhost");
                LogUtility.WriteLog("Invoking Service URL - " + cloneUrl);
                SmDeleteCloneResponse response = RestAdapter.Invoke<SmDeleteCloneRequest, SmDeleteCloneResponse>(sdrequest, "POST", cloneUrl, false, false);
                LogUtility.WriteLog("Invoking Service successfully : " + cloneUrl);
                // Unlike the register activity, the service's own error code is kept rather than
                // mapped to -1; a null response or result leaves the result as constructed.
                if (response != null && response.Result != null)
                {
                    if (response.Result._errorCode != 0)
                    {
                        result.Set(response.Result._errorCode, response.Result._message);
                    }
                }

            }
            catch (Exception exc)
            {
                LogUtility.WriteLog(eLogLevel.Error, "error in unregister clone " + exc.ToString());
                LogUtility.WriteLog(eLogLevel.Error, "Trace: " + exc.StackTrace);
                result.Set(-1, exc.Message);
            }
            finally
            {
                LogUtility.WriteLog("UnRegisterCloneActivity End");
            }
            return result;
        }
    }
}
