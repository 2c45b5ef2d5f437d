/*
 * Sends a create-clone request to a host plugin over REST and stores the clones it returns in the
 * workflow context. Execute copies the incoming request's fields into a new request whose Clones
 * come from the context key CloneResources, registers the plugin interaction, invokes the plugin,
 * and on success writes the returned clones back under the same key along with a true flag keyed
 * by the plugin code. ApplicationClone picks the SMSQL plugin code in CanExecute, and Execute then
 * uses that code for every plugin-facing step.
 */
using System;
using System.Collections.Generic;

using SnapMgrHelper;
using SMCoreContracts;
using System.Diagnostics;
using SnapMgrContracts;
using SnapMgrHelper.Utils;
using SnapMgrContracts.Workflow;

namespace SnapMgrCoreService.Workflows.Activities
{
    public abstract class CloneActivity : SmBaseActivity
    {
        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            SMResult result = new SMResult();
            try
            {
                LogUtility.WriteLog("CloneActivity :: entry");

                // A request of another type leaves this null; the property reads below then throw,
                // and the catch turns that into a -1 result.
                SmCreateCloneRequest cloneRequest = request as SmCreateCloneRequest;

                string url = this.GetPluginEndPoint();
                string api = this.GetPluginAPI();
                string host = this.GetPluginHost();

                LogUtility.WriteLog("CloneActivity :: plugin url " + url);

                List<SmClone> cloneResources = (List<SmClone>)workflowContext.Get<List<SmClone>>("CloneResources");

                // The clone list sent to the plugin is whatever the workflow context holds under
                // CloneResources, not the caller's own Clones.
                SmCreateCloneRequest invokeRequest = new SmCreateCloneRequest
                {
                    Backups = cloneRequest.Backups,
                    Job = cloneRequest.Job,
                    Policy = cloneRequest.Policy,
                    ProtectionGroup = cloneRequest.ProtectionGroup,
                    CloneConfiguration = cloneRequest.CloneConfiguration,
                    IsLifeCycle = cloneRequest.IsLifeCycle,
                    AlternateHost = cloneRequest.AlternateHost,
                    Clones = cloneResources,
                    UserOperationContext = cloneRequest.UserOperationContext
                };
                UpdateJobStatusHelper.RegisterHostPluginInteraction(request, this.SmActivityPluginCode, UpdateStatusMode.UpdateSync);

                SmCreateCloneResponse response = RestAdapter.InvokeUrl<SmCreateCloneRequest, SmCreateCloneResponse>(invokeRequest,
                    this.SmActivityPluginCode, url, api, "http", host, false);

                LogUtility.WriteLog("After Invoke");

                if (response == null)
                {
                    string message = string.Format("CloneActivity failed, Plugin: {0}, API: {1}, Response: {2}", url, api, response);
                    result.Set(-1, message);
                    LogUtility.WriteLog(message);
                    return result;
                }

                // A plugin error is reported as -1 with the plugin's message; the plugin's own
                // error code is not kept.
                if (response != null && response.Result != null && response.Result._errorCode != 0)
                {
                    result.Set(-1, ("CloneActivity failed " + response.Result._message));
                    LogUtility.WriteLog("CloneActivity failed " + response.Result._message);
                    return result;
                }

                if (response != null)
                {
                    // Replacing CloneResources lets later activities read the plugin's clones; the
                    // second entry is set only on this success path, so it marks that this
                    // plugin's clone call succeeded.
                    workflowContext.Set("CloneResources", response.Clones);
                    workflowContext.Set(this.SmActivityPluginCode.ToString(), true);
                }
            }
            catch (Exception ex)
            {
                LogUtility.WriteLog(eLogLevel.Error, "CloneActivity failed " + ex.Message);
                LogUtility.WriteLog(eLogLevel.Error, "Trace: " + ex.StackTrace);

                result._errorCode = -1;
                result._message = ex.Message;
            }
            finally
            {
                // Runs on every path, including the early returns above.
                LogUtility.WriteLog("CloneActivity :: exit");
            }
            return result;
        }

        public override SMResult Cancel(SmRequest request)
        {
            throw new NotImplementedException();
        }
    }

    [Activity]
    public class ApplicationClone : CloneActivity
    {
        public ApplicationClone()
        {
            this.Name = "Application Clone";
        }

        /// <summary>
        /// Execute reads SmActivityPluginCode for registration, the REST call and the context flag,
        /// so CanExecute must run before Execute for those steps to target SMSQL.
        /// </summary>
        public override bool CanExecute(SmWorkflowContext workflow, SmRequest request)
        {
            SmActivityPluginCode = SmPluginCode.SMSQL;
            return true;
        }
    }


}
