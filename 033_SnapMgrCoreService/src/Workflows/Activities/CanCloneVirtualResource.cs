/*
 * Asks the hypervisor service's CanClone endpoint whether the virtual resources behind a clone may
 * be cloned. It keeps polling until the answer is yes, the service returns an error, or the retry
 * budget runs out. CanExecute decides whether the check applies at all, and Execute runs the
 * polling loop. The outcome is reported only through the returned SMResult: a yes leaves it as
 * constructed, and every stop for failure sets -1 with a message.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using SnapMgrHelper;

using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using System.Threading;

namespace SnapMgrCoreService.Workflows.Activities
{
    /// <summary>
    /// CloneStorageAndVirtualResource calls CanExecute first and runs Execute only when it returns
    /// true. It then releases a clone lock in its finally block.
    /// </summary>
    class CanCloneVirtualResource : SmActivity
    {
        public CanCloneVirtualResource()
        {
            Name = "Verify if Datastore can be cloned";
        }

        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            SMResult result = new SMResult();
            try
            {
                LogUtility.WriteLog("Enter::CanCloneVirtualResource");

                // If the request is not an SmCreateCloneRequest, the cast yields null and the next
                // line throws; the catch turns that into a -1 result.
                SmCreateCloneRequest cloneRequest = request as SmCreateCloneRequest;

                // A request without a job gets request ID 0, and the task reset below is skipped.
                cloneRequest.RequestID = (cloneRequest.Job == null) ? 0 : cloneRequest.Job.Id;
                SmClone clone = workflowContext.Get<SmClone>("CLONE");

                // The Clones list the caller supplied is replaced with a one-item list holding the
                // clone stored under "CLONE" in the workflow context, and that list is what the
                // service receives.
                cloneRequest.Clones = new List<SmClone>();
                cloneRequest.Clones.Add(clone);

                //notice that we reset the task list here
                if (cloneRequest.Job != null)
                    cloneRequest.Job.Tasks = null;
                //hardcoding 100 retries, 40 seconds apart, for VSC to prepare
                long maxTries = 100;
                // The counter counts sleeps. In the worst case it reaches 100 after 100 sleeps, so
                // the service is called 101 times and the activity waits about 100 × 40 s = 4000
                // s, roughly 67 minutes, before giving up.
                long counter = 0;
                string serverURL = string.Format("{0}",
                        ConfigurationManager.AppSettings["SMSServerURL"]);

                // Every branch that does not stop the loop sleeps and steps the counter before
                // re-invoking the service.
                while(true)
                {                
                    
                    string hostUrl = RestAdapter.ConfigureURL(serverURL,"HypervisorService.svc", "CanClone", "localhost");
                    LogUtility.WriteLog("Invoking Service URL - " + hostUrl);

                    SmCanCloneResponse response = RestAdapter.Invoke<SmCreateCloneRequest, SmCanCloneResponse>(cloneRequest,
                       "POST", hostUrl, false);
                    LogUtility.WriteLog("Invoking Service successfully : " + hostUrl);

                    // A missing response or a missing Result means the service is not ready yet:
                    // it is retried until the counter hits the limit, then fails with a
                    // not-responding message. When the response exists but Result is null, the
                    // block below does nothing, so this is the only wait in that case.
                    if (response == null || response.Result == null)
                    {
                        if (counter >= maxTries)
                        {
                            LogUtility.WriteLog("VSC not responding ...break with failure");
                            result.Set(-1, "Can not perform clone, server is not responding");
                            break;
                        }
                        counter++;
                        LogUtility.WriteLog("Sleeping ...");
                        Thread.Sleep(40000);
                        LogUtility.WriteLog("Awake ...");
                    }

                    if (response != null )
                    {
                        if (response.Result != null)
                        {
                            // A nonzero error code from the service stops the loop at once,
                            // without retrying.
                            if (response.Result._errorCode != 0)
                            {
                                LogUtility.WriteLog("some error verifying with VSC return response");
                                result.Set(-1, "Can not perform clone, server is not responding");
                                break;
                            }

                            // On success the break leaves result untouched, so the caller sees the
                            // SMResult as it was constructed.
                            if (response.CanClone == true)
                            {
                                LogUtility.WriteLog("Can continue with clone ");
                                break;
                            }

                            // A false CanClone with no error is retried on the same 40-second
                            // schedule. Once the limit is hit, it fails with a server-busy message
                            // rather than the not-responding one.
                            if (counter >= maxTries)
                            {
                                LogUtility.WriteLog("VSC not responding ...break with failure");
                                //we do not know if our response was false or we failed during clone setup. Putting out safety here
                                response.CanClone = false;
                                result.Set(-1, "Can not perform datastore clone, server is busy");
                                break;
                            }
                            counter++;
                            LogUtility.WriteLog("Sleeping ...");
                            Thread.Sleep(40000);
                            LogUtility.WriteLog("Awake ...");
                        }
                       
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception, such as one from a null request or from the service call, ends
                // the loop and is reported as -1 with the exception's message.
                LogUtility.WriteLog(eLogLevel.Error, "Exception::CanCloneVirtualResource" + e.Message);
                LogUtility.WriteLog(eLogLevel.Error, "Trace: " + e.StackTrace + " Inner exception " + e.InnerException);
                result.Set(-1, e.Message);
            }
            finally
            {
                LogUtility.WriteLog("Exit::CanCloneVirtualResource");
            }
            return result; 
        }

        public override SMResult Cancel(SmRequest request)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns true only when the first clone in the request has a mapping whose source
        /// footprint carries a virtual resource. A null request, null or empty Clones, or any
        /// exception while walking the mappings yields false.
        /// </summary>
        public override bool CanExecute(SmWorkflowContext workflow, SmRequest request)
        {
            // This is set before any checks, so the plugin code is SMS even when the method
            // returns false.
            SmActivityPluginCode =  SmPluginCode.SMS;
            try
            {
                SmCreateCloneRequest cloneRequest = request as SmCreateCloneRequest;

                //unexpected if we fail here
                if (cloneRequest == null)
                {
                    LogUtility.WriteLog("invalid request returning false");
                    return false;
                }
                if (cloneRequest.Clones == null || cloneRequest.Clones.Count == 0)
                {
                    LogUtility.WriteLog("invalid clone details in request returning false");
                    return false;
                }

                SmClone clone = cloneRequest.Clones[0];
                LogUtility.WriteLog("Querying clone");

                foreach (SmCloneComponentMapping sm in clone.CloneComponents.CloneComponentMapping)
                {
                    if (sm.sourcestorageFootPrint.VirtualResource != null)
                    {
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                LogUtility.WriteLog(eLogLevel.Error, "Failed in CanExecute for VirtualResourceClone" + e.Message);
            }
            return false;
        }
    }
}
