/*
 * Sends each restore phase to a remote endpoint as an XML POST. Each method reads the base URL
 * stored as "EndPointURL" in the workflow context and appends the phase path. It then replaces the
 * request's primary backup with a Vsc_Backup built from the recovery request's primary backup. The
 * remote response is returned without any local check, so callers must inspect it.
 */
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SnapMgrHelper;

namespace SnapMgrCoreService.Workflows.Common.Restore
{
    public class VscRestoreStrategy : IRestoreStrategy
    {
        public SmPreRestoreResponse PreRestore(SmWorkflowContext workflowContext, SmRecoveryRequest recoveryRequest, SmPreRestoreRequest preRestoreRequest)
        {
            LogUtility.WriteLog("VscRestoreStrategy:PreRestore - Enter");
         
            // If the context holds no URL, string concatenation treats null as empty and the
            // request goes to the bare "/preRestore" path.
            string Endpoint = workflowContext.Get<string>("EndPointURL");
            string remoteURL =  Endpoint + "/preRestore";

            LogUtility.WriteLog("RemoteURL: " + remoteURL);

            SmBackup smBackup = recoveryRequest.BackupInfo.PrimaryBackup;
            // Only these five fields are carried over, so any other data on the source backup is
            // absent from the remote request.
            preRestoreRequest.BackupInfo.PrimaryBackup = new Vsc_Backup()
            {
                BackupId= smBackup.BackupId,
                BackupName = smBackup.BackupName,
                PolicyName = smBackup.PolicyName,
                BackupComponents = smBackup.BackupComponents,
                ProtectionGroupName = smBackup.ProtectionGroupName
            };

            // No validity check is made here, unlike the SQL strategy, and no job subtask is
            // posted.
            SmPreRestoreResponse response = preRestoreRequest.InvokeXML<SmPreRestoreRequest, SmPreRestoreResponse>("POST", remoteURL);
            return response;
        }

        public SmRestoreResponse Restore(SmWorkflowContext workflowContext, SmRecoveryRequest recoveryRequest, SmRestoreRequest restoreRequest)
        {
            LogUtility.WriteLog("VscRestoreStrategy:Restore - Enter");

            string Endpoint = workflowContext.Get<string>("EndPointURL");
            // Uses the same context key as PreRestore, so every phase targets the same endpoint.
            string remoteURL = Endpoint + "/restore";

            LogUtility.WriteLog("RemoteURL: " + remoteURL);

            SmBackup smBackup = recoveryRequest.BackupInfo.PrimaryBackup;

            // Builds the same five-field mapping as PreRestore.
            restoreRequest.BackupInfo.PrimaryBackup = new Vsc_Backup()
            {
                BackupId = smBackup.BackupId,
                BackupName = smBackup.BackupName,
                PolicyName = smBackup.PolicyName,
                BackupComponents = smBackup.BackupComponents,
                ProtectionGroupName = smBackup.ProtectionGroupName
            };
     
            SmRestoreResponse response = restoreRequest.InvokeXML<SmRestoreRequest, SmRestoreResponse>("POST", remoteURL);

            return response;
        }

        public SmPostRestoreResponse PostRestore(SmWorkflowContext workflowContext, SmRecoveryRequest recoveryRequest, SmPostRestoreRequest postRestoreRequest)
        {
            LogUtility.WriteLog("VscRestoreStrategy:PostRestore - Enter");
                        
            string Endpoint = workflowContext.Get<string>("EndPointURL");
            // The phase path here is "/postRestore", and it is joined to the stored URL without
            // adding or trimming a slash.
            string remoteURL = Endpoint + "/postRestore";

            LogUtility.WriteLog("RemoteURL: " + remoteURL);
             
            SmBackup smBackup = recoveryRequest.BackupInfo.PrimaryBackup;
            postRestoreRequest.BackupInfo.PrimaryBackup = new Vsc_Backup()
            {
                BackupId = smBackup.BackupId,
                BackupName = smBackup.BackupName,
                PolicyName = smBackup.PolicyName,
                BackupComponents = smBackup.BackupComponents,
                ProtectionGroupName = smBackup.ProtectionGroupName
            };

            // A failed remote post-restore is returned without clone cleanup or any other local
            // handling.
            SmPostRestoreResponse response = postRestoreRequest.InvokeXML<SmPostRestoreRequest, SmPostRestoreResponse>("POST", remoteURL);

            return response;
        }
    }
}
