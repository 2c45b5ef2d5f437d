/*
 * Removes SnapMirror retention policy rules, chosen by their SnapMirror labels, from one
 * relationship given by its source and destination storage system and volume. ProcessRecord checks
 * the four names and the label list, then asks for confirmation through ShouldProcess. It then
 * builds a remove request holding one relationship and one rule per label, with only the label
 * set. The request goes to the in-process service provider in standalone mode, or otherwise to a
 * remote proxy built from Host and Port. The reply is checked first as a whole and then per result
 * entry, failures are written as non-terminating errors, and one status string is written at the
 * end. The field bOperationSuccess carries failure from any branch to the finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Core.Hypervisor;
using SnapDrive.Pelnetia.ServiceProviders;
using SnapDrive.Proxy;

namespace SnapDrive.Client.PSModule
{
    using SnapDrive.Proxy;
    using SnapDrive.Resources;
    /// <summary>
    /// Removes the SnapMirror policy rules with the specified labels from a SnapMirror relationship. 
    /// </summary>
    [System.Management.Automation.CmdletAttribute("Remove", "SdSnapMirrorPolicyRule", SupportsShouldProcess = true, SupportsTransactions = false, ConfirmImpact = System.Management.Automation.ConfirmImpact.High)]
    [OutputType("SMCoreContracts.RetentionPolicyRule")]
    public class RemoveSdSnapMirrorPolicyRule : SdCmdlet
    {
        /// <summary>
        /// Gets the name of the SnapMirror source storage system.
        /// </summary>
        /// 
        /// <remarks>
        /// This property represents the <b>-SourceStorageSystem</b> parameter in
        /// the PSH cmdlet, and is <i>required</i>. This specifies the name of 
        /// SnapMirror source storage system name.
        /// </remarks>
        [Parameter(Position = 0, Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true,
            HelpMessage = "The SnapMirror source storage system name")]
        [Alias("src_vsserver")]
        public string SourceStorageSystem { get; set; }

        /// <summary>
        /// Gets the name of the SnapMirror source volume.
        /// </summary>
        /// 
        /// <remarks>
        /// This property represents the <b>-SourceStorageSystemVolume</b> parameter in
        /// the PSH cmdlet, and is <i>required</i>. This specifies the name of 
        /// SnapMirror source volume name.
        /// </remarks>
        [Alias("srcvolume")]
        [Parameter(Position = 1, Mandatory = true, ValueFromPipelineByPropertyName = true,
            HelpMessage = "The SnapMirror source volume name")]
        public string SourceStorageSystemVolume { get; set; }

        /// <summary>
        /// Gets the name of the SnapMirror destination storage system.
        /// </summary>
        /// 
        /// <remarks>
        /// This property represents the <b>-DestinationStorageSystem</b> parameter in
        /// the PSH cmdlet, and is <i>required</i>. This specifies the name of 
        /// SnapMirror destination storage systemname.
        /// </remarks>
        [Parameter(Position = 2, Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true,
            HelpMessage = "The SnapMirror destination storage system name")]
        [Alias("dest_vsserver")]
        public string DestinationStorageSystem { get; set; }

        /// <summary>
        /// Gets the name of the SnapMirror destination volume.
        /// </summary>
        /// 
        /// <remarks>
        /// This property represents the <b>-DestinationStorageSystemVolume</b> parameter in
        /// the PSH cmdlet, and is <i>required</i>. This specifies the name of 
        /// SnapMirror destination volume name.
        /// </remarks>
        [Parameter(Position = 3, Mandatory = true, ValueFromPipelineByPropertyName = true,
            HelpMessage = "The SnapMirror destination volume name")]
        [Alias("destvolume")]
        public string DestinationStorageSystemVolume { get; set; }

        /// <summary>
        /// The SnapMirror-label type
        /// </summary>
        [Parameter(Position = 4, Mandatory = true, ValueFromPipelineByPropertyName = true,
        HelpMessage = "The SnapMirror-label")]
        [Alias("label")]
        public string[] SnapMirrorLabel { get; set; }


        /// <summary>
        /// For PSH flow
        /// </summary>
        /// <returns></returns>
        protected override void BeginProcessing()
        {
            // Exceptions from logging or base setup are caught and only noted in debug output, so
            // ProcessRecord still runs afterwards.
            try
            {
                PelnetiaLogger.LogBeginFunction();
                WriteDebug(string.Format("{0} begin processing", this.MyCmdletNameBracketed));
                base.BeginProcessing();
             }
            catch(Exception)
            {
                    WriteDebug("Catch an exception.");
                }
            finally 
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Just delegates to the base class; the remote proxy used by ProcessRecord is already
        /// disposed by its using block.
        /// </summary>
        protected override void EndProcessing()
        {
            base.EndProcessing();
        }

        /// <summary>
        /// For PSH flow
        /// </summary>
        /// <returns></returns>
        protected override void ProcessRecord()
        {
            // One request per pipeline record; each call repeats the checks and the confirmation
            // prompt for its own relationship.
            PelnetiaLogger.LogBeginFunction();
            try
            {
                // A null or empty name among the four ends the pipeline with an InvalidArgument
                // terminating error before the labels are examined or the user is asked to
                // confirm.
                if (String.IsNullOrEmpty(this.SourceStorageSystem) ||
                    String.IsNullOrEmpty(this.SourceStorageSystemVolume) || 
                    String.IsNullOrEmpty(this.DestinationStorageSystem) || 
                    String.IsNullOrEmpty(this.DestinationStorageSystemVolume))
                {
                    WriteWarning(SDResources.INVALID_INPUT_FOR_SNAPMIRROR_POLICYRULES_OP);

                    bOperationSuccess = false;
                    ThrowTerminatingError(new ErrorRecord(new Exception(SDResources.REMOVESD_INPUTISNUL_48),
                                        SDResources.REMOVE_SNAPMIRROR_POLICYRULE_FAILED,
                                        ErrorCategory.InvalidArgument, this));
                }

                // Verify the parameter SnapMirrorLabel
                if (this.SnapMirrorLabel == null || this.SnapMirrorLabel.Count() <= 0)
                {
                    // A null or zero-length label array is rejected the same way; single empty
                    // labels are caught only later, while the rule list is built.
                    WriteWarning(SDResources.SNAPMIRRORLABEL_EMPTY);

                    bOperationSuccess = false;
                    ThrowTerminatingError(new ErrorRecord(new Exception(SDResources.REMOVESD_INPUTISNUL_48),
                                        SDResources.REMOVE_SNAPMIRROR_POLICYRULE_FAILED,
                                        ErrorCategory.InvalidArgument, this));
                }

                #region User confirmation
                // The prompt names the relationship only, not the labels that will be removed.
                string confirmationMessage = string.Format(SDResources.REMOVE_SNAPMIRROR_POLICYRULE_ON,
                                                           this.SourceStorageSystem,
                                                           this.SourceStorageSystemVolume,
                                                           this.DestinationStorageSystem,
                                                           this.DestinationStorageSystemVolume
                                                           );
                confirmationMessage += System.Environment.NewLine;

                // This value is replaced by the out argument of ShouldProcess.
                ShouldProcessReason shouldProcessReason = new ShouldProcessReason();
				// Because ConfirmImpact is High, PowerShell prompts by default, and -WhatIf or a
				// No answer returns false here. The query adds a question from the resources to
				// the relationship text, and the caption is the cmdlet name.
				if (this.ShouldProcess(confirmationMessage,
                            confirmationMessage +
                            SDResources.REMOVESD_DOYOUWANTT_56,
				           this.MyCmdletName,
				           out shouldProcessReason) == false
				    ) 
				{
				    // User selected 'No'
				    WriteDebug(String.Format("Should process returned false for reason: {0}",
				                             shouldProcessReason));
				    // Declining ends this record with no request and no status string;
				    // bOperationSuccess stays true, so the finally block still reports success.
				    return;
				}
				WriteDebug(String.Format("Proceeding with {0} after confirmation",
				                         this.MyCmdletNameBracketed));
                #endregion

                #region Execute the API call
                // Source and destination each get their own StorageVolume, and the relationship is
                // sent as a one-element array.
                SMCoreContracts.SDRetentionPolicyRuleRemoveRequest rule_req = new SMCoreContracts.SDRetentionPolicyRuleRemoveRequest();
                SMCoreContracts.SnapMirrorRelationship relationship = new SMCoreContracts.SnapMirrorRelationship();
                relationship.SourceStorageLocation = new SMCoreContracts.StorageVolume();
                relationship.SourceStorageLocation.StorageSystemName = this.SourceStorageSystem;
                relationship.SourceStorageLocation.StorageVolumeName = this.SourceStorageSystemVolume;
                relationship.DestinationStorageLocation = new SMCoreContracts.StorageVolume();
                relationship.DestinationStorageLocation.StorageSystemName = this.DestinationStorageSystem;
                relationship.DestinationStorageLocation.StorageVolumeName = this.DestinationStorageSystemVolume;
                List<SMCoreContracts.SnapMirrorRelationship> relationshipList = new List<SMCoreContracts.SnapMirrorRelationship>();
                relationshipList.Add(relationship);
                rule_req.SnapMirrorRelationships = relationshipList.ToArray();

                // Each label becomes a RetentionPolicyRule with only SnapLabel set, in input
                // order; for labels daily and weekly the request carries two rules in that order.
                List<SMCoreContracts.RetentionPolicyRule> ruleList = new List<SMCoreContracts.RetentionPolicyRule>();
                foreach (string tag in this.SnapMirrorLabel)
                {
                    // An empty entry ends the whole record with a terminating error even after
                    // confirmation was given, and nothing is sent. For example, labels daily and
                    // an empty string fail on the second entry, and the rule built for daily is
                    // dropped.
                    if (string.IsNullOrEmpty(tag))
                    {
                        WriteWarning(SDResources.SNAPMIRRORLABEL_EMPTY);

                        bOperationSuccess = false;
                        ThrowTerminatingError(new ErrorRecord(new Exception(SDResources.REMOVESD_INPUTISNUL_48),
                                            SDResources.REMOVE_SNAPMIRROR_POLICYRULE_FAILED,
                                            ErrorCategory.InvalidArgument, this));
                    }
                    SMCoreContracts.RetentionPolicyRule rule = new SMCoreContracts.RetentionPolicyRule();
                    rule.SnapLabel = tag;
                    ruleList.Add(rule);
                }
                // Duplicate labels are not filtered, so each copy is sent as its own rule.
                rule_req.RetentionPolicyRules = ruleList.ToArray();

                SMCoreContracts.SDRetentionPolicyRuleRemoveResponse response = null;
                
                // Standalone mode uses the in-process SnapRemote service provider; otherwise a
                // remote proxy for Host and Port is created and disposed around the single call.
                if (IsStandaloneMode()) 
                {
                    WriteDebug("Standalone Mode. The SDW API will be invoked.");
                    WriteVerbose(SDResources.REMOVE_SNAPMIRROR_POLICYRULES);

                    response = ServiceProviderFactory.SnapRemoteServiceProvider.SDRetentionPolicyRuleRemove(rule_req);

                }
                else
                {
                    WriteDebug("Webservice Mode. The Webservice API will be invoked");
                    using (SDSnapRemote_v1_3Proxy snapPro1_3 = SdProxyFactory.GetSdSnapRemoteProxy(this.Host, Port))
                    {
                        WriteVerbose(SDResources.REMOVE_SNAPMIRROR_POLICYRULES);
                        response = snapPro1_3.SDRetentionPolicyRuleRemove(rule_req);
                    }
                }

                // check response
                bool bresult = true;
                OperationState state = new OperationState(OpState.Failed);
                // Success requires a response with a Message whose SDError is zero; anything else
                // is handled by the else branch as a failure.
                if (response != null && response.Message != null && response.Message.SDError == 0)
                {
                    // A null result array returns at once with no status string, leaving
                    // bOperationSuccess true. An empty, non-null array skips the loop and is
                    // reported as success.
                    if (response.RemoveRetentionPolicyRuleResults == null)
                    {
                        WriteDebug("No SnapMirror policy rules is removed.");
                        return;
                    }
                    
                    // Entries with a nonzero SDError in their Result are failures; entries that
                    // succeeded are not written to the pipeline at all.
                    foreach (SMCoreContracts.RemoveRetentionPolicyRuleResult ruleResult in response.RemoveRetentionPolicyRuleResults)
                    {
                        if (ruleResult != null && ruleResult.Result != null && ruleResult.Result.SDError != 0)
                        {
                            bresult = false;
                            if (!string.IsNullOrEmpty(ruleResult.Result.Message))
                            {
                                // Only the last failing entry with a non-empty message is kept in
                                // Details, since earlier ones are overwritten. Each failure is
                                // still written as its own error record, with the error code as
                                // the identifier.
                                state.Details = string.Format(SDResources.REMOVE_SNAPMIRROR_POLICYRULE_FAILED_DETAILS, ruleResult.Result.Message);
                            }
                            bOperationSuccess = false;
                            WriteError(new ErrorRecord(new Exception(ruleResult.Result.Message),
                                                       ruleResult.Result.SDError.ToString(),
                                                       ErrorCategory.InvalidResult,
                                                       this));
                        }
                    }
                }
                else
                {
                    // Reached for a null response, a null Message or a nonzero overall SDError; no
                    // per-rule results are examined.
                    bresult = false;
                    bOperationSuccess = false;
                    // Only a returned error code produces an error record; for a null response or
                    // Message the failure shows only in the status string.
                    if (response != null && response.Message != null && response.Message.SDError != 0)
                    {
                        WriteError(new ErrorRecord(new Exception(SDResources.REMOVE_SNAPMIRROR_POLICYRULE_FAILED), 
                                                   string.Format(SDResources.REMOVE_SNAPMIRROR_POLICYRULE_FAILED_DETAILS, response.Message.Message),
                                                   ErrorCategory.InvalidResult,
                                                   this));
                    }
                }

                // State was created as Failed and turns Successful only if bresult was never
                // cleared.
                if (bresult)
                {
                    state.State = OpState.Successful;
                    state.Details = SDResources.REMOVE_SNAPMIRROR_POLICYRULES_OK;
                }

                // On the success path this status string is the only pipeline output.
                WriteObject(state.ToString());

                base.ProcessRecord();
                #endregion
            }
            catch (Exception ex)
            {
                // Every exception in the try block is logged as critical and raised again as a
                // terminating error with category InvalidResult, keeping only the original message
                // text.
                bOperationSuccess = false;
                PelnetiaLogger.LogCriticalError(SDResources.REMOVE_SNAPMIRROR_POLICYRULE_FAILED_DETAILS, ex);
                ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), 
                                                     SDResources.REMOVE_SNAPMIRROR_POLICYRULE_FAILED,
                                                     ErrorCategory.InvalidResult, this));
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
                // Runs on every exit, including a declined confirmation and the null-result
                // return, and reports whatever the flag holds then.
                WriteVerboseOperationStatusMessage(bOperationSuccess);
            }
        }

        /// <summary>
        /// Set once per cmdlet instance and only ever changed to false, so a failed record makes
        /// later records on the same instance report failure too.
        /// </summary>
        bool bOperationSuccess = true;
    }
}
