/*
 * Creates clones through the hypervisor service when the request involves VM raw device mappings.
 * CanExecute marks the activity for the VSC plugin and reports whether CloneHelper classifies the
 * request as RDM. Execute stamps the clones found under "CloneResources" with an optional host
 * BIOS ID from the context and POSTs them to the CreateClone operation of HypervisorService.svc.
 * When clones come back, it stores them under "CloneResources" and sets a true flag under the VSC
 * plugin code's name, where activities reading those keys later find them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SnapMgrContracts.Workflow;
using SMCoreContracts;
using SnapMgrContracts;
using System.Configuration;
using SnapMgrHelper;

namespace SnapMgrCoreService.Workflows.Activities
{
    public class VirtualResourceClone:SmActivity
    {
        public VirtualResourceClone()
        {
            this.Name = "Virtual Resources Clone";
        }
        /// <summary>
        /// Create virtual clone
        /// </summary>
        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            SMResult result = new SMResult();
            try
            {
                LogUtility.WriteLog("Enter::VirtualResourceClone");

                SmCreateCloneRequest vcreateCloneRequest = request as SmCreateCloneRequest;
                // A request without a job gets RequestID 0.
                vcreateCloneRequest.RequestID =(request.Job == null)?0:request.Job.Id;
                List<SmClone> sdclones = workflowContext.Get<List<SmClone>>("CloneResources");
                // Each clone receives a new SmHost holding only the BIOS ID, which replaces any
                // host object it already had.
                if (workflowContext.Contains("CLONE_HOST_BIOSID"))
                {
                    foreach (var clone in sdclones)
                    {
                        LogUtility.WriteLog("Updating bios id for host " + workflowContext.Get<string>("CLONE_HOST_BIOSID"));
                        clone.SmCloneHost = new SmHost();
                        clone.SmCloneHost.HostBIOSID = workflowContext.Get<string>("CLONE_HOST_BIOSID");
                    }
                }
                vcreateCloneRequest.Clones = sdclones;
                // Tasks are cleared on the request object the workflow passed in, not on a copy,
                // before it is sent.
                vcreateCloneRequest.Job.Tasks = null;
                string url = string.Format("{0}", ConfigurationManager.AppSettings["SMSServerURL"]);
                string cloneUrl = RestAdapter.ConfigureURL(url, "HypervisorService.svc", "CreateClone", "localhost");
                LogUtility.WriteLog("Invoking Service URL - " + cloneUrl);
                SmCreateCloneResponse response = RestAdapter.Invoke<SmCreateCloneRequest, SmCreateCloneResponse>(vcreateCloneRequest, "POST", cloneUrl, false, false);
                LogUtility.WriteLog("Invoking Service successfully : " + cloneUrl);
                // Only a non-empty clone list replaces the context entry; an empty or missing list
                // leaves the earlier one in place, and the error check below still runs.
                if (response != null && response.Clones != null && response.Clones.Count > 0)
                {
                        LogUtility.WriteLog("Setting clone information");
                        workflowContext.Set("CloneResources", response.Clones);
                        workflowContext.Set((SmPluginCode.VSC).ToString(), true);
                }
                if (response != null && response.Result != null && response.Result._errorCode != 0)
                {
                    result.Set(response.Result._errorCode, response.Result._message);
                }
            }
            catch (Exception exc)
            {
                LogUtility.WriteLog(eLogLevel.Error, "Exception::VirtualResourceClone" + exc.Message);
                LogUtility.WriteLog(eLogLevel.Error, "Trace: " + exc.StackTrace);
                result.Set(-1, exc.Message);
            }
            finally
            {
                LogUtility.WriteLog("Exit::VirtualResourceClone");
            }
            return result;
        }

        /// <summary>
        /// To decide the plugin to invoke
        /// </summary>
        public override bool CanExecute(SmWorkflowContext workflowContext, SmRequest request)
        {
            // The plugin code is set before the check, so it holds even when this method returns
            // false.
            SmActivityPluginCode = SmPluginCode.VSC;
            try
            {
                SmCreateCloneRequest cloneRequest = request as SmCreateCloneRequest;
                bool isVmRdm, IsVmdk;
                CloneHelper.IsVirtualEnvironment(cloneRequest, out isVmRdm, out IsVmdk);
                // Only the RDM flag decides; the VMDK result is discarded, and any exception makes
                // the method return false.
                return isVmRdm;
            }
            catch (Exception exc)
            {
                LogUtility.WriteLog(eLogLevel.Error, "Failed in CanExecute for VirtualResourceClone" + exc.Message);
            }
            return false;
        }
    }

}
