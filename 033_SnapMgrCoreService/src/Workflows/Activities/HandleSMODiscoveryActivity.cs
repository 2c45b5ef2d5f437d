/*
 * Checks the Oracle discovery results held in the workflow context and turns the successfully
 * discovered databases into a follow-up discovery request for their application files. Execute
 * fails the step when the whole discovery failed or yielded no files. Otherwise it writes a
 * request built from the gathered files back under the same context key, so later readers of that
 * key get the request instead of the response. It then registers a synchronous host plugin
 * interaction, and any exception becomes a -1 result carrying its message.
 */
using System;
using System.Collections.Generic;
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SnapMgrHelper;
using SmJobsHelper;

namespace SnapMgrCoreService.Workflows.Activities
{
    class HandleSMODiscoveryActivity : SmActivity
    {
        public HandleSMODiscoveryActivity()
        {
            Name = "Verify Oracle Discovery";
        }

        /// <exclude />
        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            SMResult smResult = new SMResult();
            try
            {
                LogUtility.WriteLog("Begin::verify oracle discovery");

                SmCreateBackupRequest smCreateProtectedObjectRequest = request as SmCreateBackupRequest;

                // The key is the SMO plugin code plus the discovery suffix; the same key is
                // overwritten further down with the new request.
                SmDiscoverResourcesResponse discoverResourcesResponse = workflowContext.Get<SmDiscoverResourcesResponse>(SmPluginCode.SMO + "_DISCOVER_RESOURCES");

                List<SmObject> smOracleDbAppFileList = new List<SmObject>();

                //check for discovery overall failure
                if (discoverResourcesResponse.Result != null)
                {
                    // A non-zero overall error code ends the step at once with -1 and the
                    // discovery message; a null overall Result skips this check and goes on to the
                    // per-object results.
                    if (discoverResourcesResponse.Result._errorCode != 0)
                    {
                        LogUtility.WriteLog("Discovery failed for all objects " + discoverResourcesResponse.Result._message);
                        smResult.Set(-1, discoverResourcesResponse.Result._message);
                        return smResult;
                    }
                }

                foreach (var rResult in discoverResourcesResponse.Resources)
                {
                    // Failed objects are only logged and skipped, so a partial failure still
                    // succeeds: with one database holding three files and another failing, the
                    // list ends with those three files.
                    foreach (var opResult in rResult.OperationResults)
                    {
                        //check for discovery per object failure
                        if (opResult.Result._errorCode != 0)
                        {
                            LogUtility.WriteLog("Discovery failed for object " + opResult.Target.ToString() + "error" + opResult.Result._message);
                            continue;
                        }

                        SmOracleDb smOracleDb = opResult.Target as SmOracleDb;
                        smOracleDbAppFileList.AddRange(smOracleDb.arrayOfSmAppFile);
                    }
                }

                // Reached when every object failed or the successful ones had no files; the step
                // then fails with -1.
                if (smOracleDbAppFileList.Count == 0)
                {
                    LogUtility.WriteLog("Discovery failed for all objects, no files to discover");
                    smResult.Set(-1, discoverResourcesResponse.Result._message);
                    return smResult;
                }

                SmDiscoverResourceInfo smDiscoverResourceInfo = new SmDiscoverResourceInfo();
                smDiscoverResourceInfo.Resources = smOracleDbAppFileList;

                // The request uses the job Id as its request ID and copies the protection group
                // and policy from the incoming backup request.
                SmDiscoverResourcesRequest disoverResourceReq = new SmDiscoverResourcesRequest()
                {
                    ResourceInfo = new List<SmDiscoverResourceInfo> { smDiscoverResourceInfo },
                    Job = request.Job,
                    RequestID = request.Job.Id,
                    ProtectionGroup = smCreateProtectedObjectRequest.ProtectionGroup,
                    Policy = smCreateProtectedObjectRequest.Policy
                };

                var discoverResourcesKey = SmPluginCode.SMO + "_DISCOVER_RESOURCES";

                //Save the discovery request in the context
                workflowContext.Set(discoverResourcesKey, disoverResourceReq);
                UpdateJobStatusHelper.RegisterHostPluginInteraction(request, SmPluginCode.SMO, UpdateStatusMode.UpdateSync);

            }
            catch (Exception e)
            {
                LogUtility.WriteLog("Exception in Verify oracle discovery" + e.Message);
                smResult.Set(-1, e.Message);
            }
            finally
            {
                LogUtility.WriteLog("Completed Verify oracle discovery");
            }

            return smResult;
        }

        /// <exclude />
        public override SMResult Cancel(SmRequest request)
        {
            throw new NotImplementedException();
        }
    }
}
