/*
 * Asks a host plugin over REST to delete clones, sending the caller's request unchanged to the
 * DeleteClone API. The activity is flagged ContinueOnError. A plugin-reported error becomes its
 * result with the plugin's own code and message, while an exception becomes -1.
 * ApplicationCloneDelete fixes the plugin code to SMSQL in CanExecute before Execute uses it.
 */
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SnapMgrHelper;
using SMCoreContracts;
using System;
using System.Diagnostics;


namespace SnapMgrCoreService.Workflows.Activities
{
    public class CloneDeleteActivity : SmBaseActivity
    {
        public CloneDeleteActivity()
        {
            // Set in the constructor, so every instance of this activity and its subclasses
            // carries the flag before any run.
            this.ContinueOnError = true;
        }

        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            SMResult result = new SMResult();
            try
            {
                LogUtility.WriteLog("CloneDeleteActivity :: entry");

                string url = this.GetPluginEndPoint();
                string host = this.GetPluginHost();
                LogUtility.WriteLog("CloneDeleteActivity :: plugin url " + url);

                SmDeleteCloneRequest cloneRequest = request as SmDeleteCloneRequest;

                UpdateJobStatusHelper.RegisterHostPluginInteraction(request, this.SmActivityPluginCode, UpdateStatusMode.UpdateSync);

                SmDeleteCloneResponse response = RestAdapter.InvokeUrl<SmDeleteCloneRequest, SmDeleteCloneResponse>(cloneRequest, this.SmActivityPluginCode,
                    url, "DeleteClone", "http", host, false);

                LogUtility.WriteLog("After Invoke");

                // A null response or a null Result leaves the result as constructed, so only an
                // explicit non-zero plugin code is reported, and it is kept as is rather than
                // replaced by -1.
                if (response != null && response.Result != null && response.Result._errorCode != 0)
                {
                    result.Set(response.Result._errorCode, response.Result._message);
                }
            }
            catch (Exception ex)
            {
                LogUtility.WriteLog(eLogLevel.Error, "CloneDeleteActivity failed " + ex.Message);
                LogUtility.WriteLog("Trace: " + ex.StackTrace);

                result._errorCode = -1;
                result._message = ex.Message;
            }
            finally
            {
                LogUtility.WriteLog("CloneDeleteActivity :: exit");
            }
            return result;
        }

        public override SMResult Cancel(SmRequest request)
        {
            throw new NotImplementedException();
        }
    }

    [Activity]
    public class ApplicationCloneDelete : CloneDeleteActivity
    {
        public ApplicationCloneDelete()
        {
            this.Name = "Application Clone Delete";
        }
        public override bool CanExecute(SmWorkflowContext workflowContext, SmRequest request)
        {
            // Execute reads this code for registration and the REST call, so it must be set here
            // first.
            SmActivityPluginCode = SmPluginCode.SMSQL;
            return true;
        }
    }
}
