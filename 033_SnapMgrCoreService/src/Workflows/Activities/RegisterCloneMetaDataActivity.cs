/*
 * Registers a finished clone with the server's clone database by POSTing a request to the
 * RegisterClone operation of CloneManagementService.svc. It reads the clone list stored under
 * "CloneResources" and the "StartTime" value from the shared workflow context. It picks the data
 * clone from that list and fills in host, protection group, job, timing, name and backup details
 * from the incoming create-clone request. A non-zero error code from the service, or any
 * exception, is reported as -1 with its message; otherwise the result is returned as constructed.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using SnapDrive.Pelnetia.Core.Storage;
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SnapMgrHelper;
namespace SnapMgrCoreService.Workflows.Activities
{
    public class RegisterCloneMetadataActivity : SmActivity
    {
        public RegisterCloneMetadataActivity()
        {
            this.Name = "Register Clone";
        }
        /// <summary>
        /// Register Clone to local DB
        /// </summary>
        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            SMResult result = new SMResult();
            try
            {
                SmCreateCloneRequest cloneRequest = request as SmCreateCloneRequest;
                SmRegisterCloneRequest registerCloneRequest = new SmRegisterCloneRequest();
                LogUtility.WriteLog("querying clone info");
                    // VirtualResourceClone also writes this key, replacing the list with the
                    // clones its hypervisor service returns.
                    List<SmClone> sdclones = workflowContext.Get<List<SmClone>>("CloneResources");
                    SmClone clone = new SmClone();
                    // Every entry that is not a log backup overwrites clone, so the last data
                    // clone in the list wins; with none, the empty SmClone created above is what
                    // gets registered.
                    foreach (var clouteItem in sdclones)
                    {
                        if (!clouteItem.IsLogBackup)
                        {
                            LogUtility.WriteLog("found data clone");
                            clone = clouteItem;
                        }
                    }
                    registerCloneRequest.HostEx.Host = ConfigurationManager.AppSettings["SMSServer"];
                    registerCloneRequest.clone = clone;
                    registerCloneRequest.clone.CloneComponents.Host = cloneRequest.HostEx.HostName;
                    // Stays 0 when the request has no protection group or its Id is null; an Id
                    // that Convert.ToInt64 cannot convert throws into the catch block.
                    long pgId = 0;
                    if (cloneRequest.ProtectionGroup != null && cloneRequest.ProtectionGroup.Id != null)
                    {
                        pgId = Convert.ToInt64(cloneRequest.ProtectionGroup.Id);
                    }
                    registerCloneRequest.ProtectionGroupID = pgId;
                    registerCloneRequest.JobID = cloneRequest.Job.Id;
                    registerCloneRequest.clone.Startime = workflowContext.Get<DateTime>("StartTime");
                    registerCloneRequest.clone.Endtime = DateTime.Now;
                    if (cloneRequest.ProtectionGroup != null && cloneRequest.ProtectionGroup.Name != null)
                    {
                        // The format separators around the literal "_clone_" give double
                        // underscores: a group named PG1 yields PG1__clone__ followed by the
                        // timestamp in month-day-year_hour.minute.second form.
                        registerCloneRequest.clone.CloneName = string.Format("{0}_{1}_{2:MM-dd-yyyy_HH.mm.ss}", cloneRequest.ProtectionGroup.Name, "_clone_", DateTime.Now);
                    }
                    else
                    {
                        // Without a group name, the first backup's primary backup name is the
                        // prefix instead, so Backups must hold at least one entry.
                        registerCloneRequest.clone.CloneName = string.Format("{0}_{1}_{2:MM-dd-yyyy_HH.mm.ss}", cloneRequest.Backups[0].PrimaryBackup.BackupName, "_clone_", DateTime.Now);
                    }
                    registerCloneRequest.UserOperationContext = request.UserOperationContext;
                    registerCloneRequest.BackupIDs = new List<long>();
                    // Only the first backup's ID is registered, even when the request lists
                    // several backups.
                    registerCloneRequest.BackupIDs.Add(Convert.ToInt64(cloneRequest.Backups[0].PrimaryBackup.BackupId));
                    SnapMgrContracts.LogUtility.WriteLog("registering clone  job id " + cloneRequest.Job.Id + " pg id " + pgId);

                    string url = string.Format("{0}", ConfigurationManager.AppSettings["SMSServerURL"]);
                    string registerCloneurl = RestAdapter.ConfigureURL(url, "CloneManagementService.svc", "RegisterClone", "localhost");
                    LogUtility.WriteLog("Invoking Service URL - " + registerCloneurl);
                    SmRegisterCloneResponse response = RestAdapter.Invoke<SmRegisterCloneRequest, SmRegisterCloneResponse>(registerCloneRequest, "POST", registerCloneurl, false, false);
                    // A null response leaves result unchanged, and a service error is mapped to -1
                    // rather than keeping the service's own code.
                    if (response != null)
                    {
                            if (response.Result._errorCode != 0)
                        {
                            result.Set(-1, response.Result._message);
                        }
                    }
                    LogUtility.WriteLog("Invoking Service successfully : " + registerCloneurl);
             }
            catch (Exception exc)
            {
                SnapMgrContracts.LogUtility.WriteLog(eLogLevel.Error, "Failed in RegisterCloneMetadataActivity " + exc.Message);
                SnapMgrContracts.LogUtility.WriteLog(eLogLevel.Error, "Trace: " + exc.StackTrace);
                result.Set(-1, exc.Message);
            }
            return result;
        }
    }
}
