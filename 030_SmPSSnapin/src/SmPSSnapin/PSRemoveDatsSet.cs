/*
 * Deletes one or more backup datasets after the user confirms. ProcessRecord passes every name to
 * DataSet.IsAlphaNumeric and then calls RemoveDataSet. RemoveDataSet asks for confirmation through
 * ShouldProcess, then sends one delete request that lists every dataset and carries the Force
 * switch. A declined confirmation or -WhatIf ends quietly. A server message or any exception
 * becomes a terminating error.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using System.Text.RegularExpressions;
using SMCoreContracts;
using SnapManager.PSModule;
using SnapManager.SMSProxy;
using SnapMgrContracts;

namespace SmPSSnapin
{
    [Cmdlet("Remove", "SmBackupDataset", SupportsShouldProcess = true, ConfirmImpact = ConfirmImpact.High, SupportsTransactions = false)]
    public class PSRemoveDatsSet: PSCmdLetBase
    {
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Name of the dataset")]
        public List<string> DataSetNames
        {
            get;
            set;
        }

        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Force Delete")]
        public SwitchParameter Force
        {
            get;
            set;
        }

        protected override void ProcessRecord()
        {
            try
            {
                // Every name is passed to the check before anything is confirmed or sent, so an
                // exception for any one name stops the whole batch.
                foreach(var dataset in DataSetNames)
                {
                    DataSet.IsAlphaNumeric(dataset);
                }
                RemoveDataSet();
            }
            catch (Exception e)
            {
                // Exceptions from the name checks and from RemoveDataSet are re-raised here with
                // the OPERATION_FAILED id; only their message text is kept.
                ThrowTerminatingError(
                    new ErrorRecord(
                        new Exception(e.Message),
                        SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.OPERATION_FAILED),
                        ErrorCategory.OpenError,
                        this
                        ));
            }
        }

        private Boolean IsAlphaNumeric(string strToCheck)
        {
            var nonAlphaNumericPattern = new Regex("[^A-Za-z0-9-_]");
            return !nonAlphaNumericPattern.IsMatch(strToCheck);
        }

        private void RemoveDataSet()
        {
            try
            {
                LogUtility.WriteLog("In RemoveDataSet");
                ShouldProcessReason reason;
                String commandName = this.MyInvocation.MyCommand.Name;
                String target = String.Format(SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.IDS_REMOVE_PROTECTION_GROUP_TITLE), this.DataSetNames);
                String message = SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.IDS_REMOVE_PROTECTION_GROUP_CONFIRM) + SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.IDS_CMDLET_DATASET_REMOVE);

                // With ConfirmImpact.High, PowerShell prompts by default. This returns false when
                // the user declines or when -WhatIf is given, and reason tells which of these
                // happened.
                if (!ShouldProcess(message, message, commandName, out reason))
                {
                    WriteDebug(String.Format("Should process returned false for reason: {0}", reason));
                    LogUtility.WriteLog(String.Format("Should process returned false for reason: {0}", reason));
                    // Nothing is sent and no error is raised; the outcome is visible only in debug
                    // output and the log.
                    return;
                }

                WriteDebug(String.Format("Proceeding with {0} after confirmation", commandName));
                LogUtility.WriteLog(String.Format("Proceeding with {0} after confirmation", commandName));

                SmDeleteProtectionGroupRequest request = new SmDeleteProtectionGroupRequest();
                request.Context["ClientPowerShell", Types._bool] = true.ToString();
                // All names go into a single request, so the datasets are deleted through one
                // proxy call rather than one call per name.
                foreach (var dataset in DataSetNames)
                {
                    SmProtectionGroup smPG = new SmProtectionGroup();
                    smPG.Name = dataset;
                    request.protectionGroups.Add(smPG);
                }
                // The switch converts to a bool, so false is sent when -Force is omitted.
                request.Force = this.Force;
                request.UserOperationContext.User.Token = PSCmdLetBase.Token;
                SmDeleteProtectionGroupResponse response = ProxyFactory.ProtectionProxyManager.DeleteProtectionGroup(request);
                // A non-empty result message counts as failure. The terminating error passes
                // through the catch below, which logs it and rethrows it to ProcessRecord.
                if (response != null && !String.IsNullOrEmpty(response.Result._message))
                {
                    ThrowTerminatingError(
                        new ErrorRecord(
                            new Exception(response.Result._message),
                            SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.OPERATION_FAILED),
                            ErrorCategory.OpenError,
                            this
                            ));
                }
                LogUtility.WriteLog("Exit RemoveDataSet");
            }
            catch (Exception e)
            {
                LogUtility.WriteLog("EnumHostPGMembers failed reason = " + e.Message);
                throw;
            }
        }
    }
}
