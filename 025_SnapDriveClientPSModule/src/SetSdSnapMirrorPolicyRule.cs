/*
 * Adds one SnapMirror retention policy rule for a single source and destination volume pair, after
 * validating input and asking for confirmation. The input is checked first, then ShouldProcess
 * gates the change. Next, a request with one relationship and one rule is built and sent either to
 * the local provider or to the web-service proxy. The response is checked overall and per result,
 * and an OperationState is written to the pipeline as a string; it starts as failed and becomes
 * successful only when no check fails. A shared success flag, cleared on any failure, is reported
 * in the finally block.
 */
namespace SnapDrive.Client.PSModule
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Management.Automation;
    using SMCoreContracts;
    using SnapDrive.Pelnetia.Common.Logging;
    using SnapDrive.Pelnetia.ServiceProviders;
    using SnapDrive.Proxy;
    using SnapDrive.Resources;

    #endregion

    /// <summary>
    /// Set-SdSnapMirrorPolicyRule API implementation using SnapDrive.PSModule.dll PowerShell API.
    /// </summary>
    [Cmdlet(VerbsCommon.Set, "SdSnapMirrorPolicyRule", ConfirmImpact = ConfirmImpact.High, SupportsShouldProcess = true, SupportsTransactions = false)]
    [OutputType(typeof(RetentionPolicyRule))]
    public class SetSdSnapMirrorPolicyRule : SdCmdlet
    {
        /// <summary>
        /// The status of execution of code.
        /// </summary>
        private bool bOperationSuccess = true;

        #region Properties

        /// <summary>
        /// Gets or sets The SnapMirror source storage system name.
        /// </summary>
        [Parameter(
            Position = 0,
            Mandatory = true,
            HelpMessage = "The SnapMirror source storage system name",
            ValueFromPipeline = true,
            ValueFromPipelineByPropertyName = true)]
        [Alias("src_vsserver")]
        public string SourceStorageSystem { get; set; }

        /// <summary>
        /// Gets or sets The SnapMirror source volume name.
        /// </summary>
        [Parameter(
            Position = 1,
            Mandatory = true,
            HelpMessage = "The SnapMirror source volume name",
            ValueFromPipelineByPropertyName = true)]
        [Alias("srcvolume")]
        public string SourceStorageSystemVolume { get; set; }

        /// <summary>
        /// Gets or sets The SnapMirror destination storage system name.
        /// </summary>
        [Parameter(
            Position = 2,
            Mandatory = true,
            HelpMessage = "The SnapMirror destination storage system name",
            ValueFromPipeline = true,
            ValueFromPipelineByPropertyName = true)]
        [Alias("dest_vsserver")]
        public string DestinationStorageSystem { get; set; }
            
        /// <summary>
        /// Gets or sets The SnapMirror destination volume name.
        /// </summary>
        [Parameter(
            Position = 3,
            Mandatory = true,
            HelpMessage = "The SnapMirror destination volume name",
            ValueFromPipelineByPropertyName = true)]
        [Alias("destvolume")]
        public string DestinationStorageSystemVolume { get; set; }

        /// <summary>
        /// Gets or sets label of the snapshot to be taken.
        /// </summary>
        [Parameter(
            Position = 4,
            Mandatory = true,
            HelpMessage = "Specifies the Snapshot copy label",
            ValueFromPipelineByPropertyName = true)]
        [Alias("label")]
        public string SnapMirrorLabel { get; set; }

        /// <summary>
        /// Gets or sets number of snapshots to be retained.
        /// </summary>
        [Parameter(
            Position = 5,
            Mandatory = true,
            HelpMessage = "Specifies the Snapshot copy retention count",
            ValueFromPipelineByPropertyName = true)]
        [Alias("keep")]
        public Int32 Retention { get; set; }

        /// <summary>
        /// Gets or sets whether preserve the retention Snapshots or not.
        /// </summary>
        [Parameter(
            Position = 6,
            Mandatory = false,
            HelpMessage = "Specifies whether Snapshot copy preserve is enabled, which determines the behavior when the Snapshot copy retention count is reached on the SnapMirror Vault destination.",
            ValueFromPipelineByPropertyName = true)]
        public System.Management.Automation.SwitchParameter Preserve { get; set; }

        /// <summary>
        /// Gets or sets The value of WarnThreshold.
        /// </summary>
        [Parameter(
            Position = 7,
            Mandatory = false,
            HelpMessage = "Specifies the warning threshold count.",
            ValueFromPipelineByPropertyName = true)]
        [Alias("warn")]
        public Nullable<int> WarnThreshold { get; set; }


        #endregion

        #region Cmdlet Overrides

        /// <summary>
        /// Pre-processing record
        /// </summary>
        protected override void BeginProcessing()
        {
            try
            {
                // The begin and end logging calls are paired through the finally block. Any
                // exception here is swallowed with only a debug line, so BeginProcessing still
                // returns normally.
                PelnetiaLogger.LogBeginFunction();
                this.WriteDebug(string.Format("{0} begin processing", this.MyCmdletNameBracketed));
                
                base.BeginProcessing();
            }
            catch (Exception)
            {
                this.WriteDebug("Catch an exception.");
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// End processing
        /// </summary>
        protected override void EndProcessing()
        {
            base.EndProcessing();
        }

        /// <summary>
        /// Main actions of the cmdlet
        /// </summary>
        protected override void ProcessRecord()
        {
            // This begin log is matched by the end log in the finally block, which runs on every
            // exit, including the early returns below.
            PelnetiaLogger.LogBeginFunction();
            try
            {
                #region Added validation checks on user input

                // A null or empty value for any of the four system or volume names writes a
                // warning, marks failure and ends the record, so no request is sent.
                if (string.IsNullOrEmpty(this.SourceStorageSystem) || string.IsNullOrEmpty(this.SourceStorageSystemVolume)
                    || string.IsNullOrEmpty(this.DestinationStorageSystem) || string.IsNullOrEmpty(this.DestinationStorageSystemVolume))
                {
                    this.WriteWarning(SDResources.INVALID_INPUT_FOR_SNAPMIRROR_POLICYRULES_OP);
                    this.bOperationSuccess = false;
                    this.ThrowTerminatingError(new ErrorRecord(new Exception(SDResources.REMOVESD_INPUTISNUL_48),
                        SDResources.SET_SNAPMIRROR_POLICYRULE_FAILED, ErrorCategory.InvalidArgument, this));
                }

                // A warning threshold is accepted only together with Preserve; supplying
                // -WarnThreshold without -Preserve ends the record before any confirmation prompt.
                if (this.WarnThreshold.HasValue && !this.Preserve.IsPresent)
                {
                    this.WriteWarning(SDResources.WARNTHRESHOLD_PRESERVE_ERROR);
                    this.bOperationSuccess = false;
                    this.ThrowTerminatingError(new ErrorRecord(new Exception(SDResources.WARNTHRESHOLD_PRESERVE_ERROR),
                        SDResources.SET_SNAPMIRROR_POLICYRULE_FAILED, ErrorCategory.InvalidArgument, this));
                }

                #endregion

                #region Generate confirm message

                // The four names fill the resource format text in this order: source system,
                // source volume, destination system, destination volume.
                string message = string.Format(
                    SDResources.SET_SNAPMIRROR_POLICYRULE_ON,
                    new object[] { this.SourceStorageSystem,
                                   this.SourceStorageSystemVolume,
                                   this.DestinationStorageSystem,
                                   this.DestinationStorageSystemVolume });

                // add 'new line' between message "...(yes) or no(no)?"
                message += Environment.NewLine;

                ShouldProcessReason shouldProcessReason = ShouldProcessReason.None;
                // The second text adds the confirmation question after the message. With -WhatIf,
                // or when -Confirm is declined, ShouldProcess returns false and the record ends
                // here without sending a request. The finally block still runs and reports the
                // flag, which is still true at this point.
                if (!this.ShouldProcess(message, message + SDResources.REMOVESD_DOYOUWANTT_56, this.MyCmdletName, out shouldProcessReason))
                {
                    this.WriteDebug(string.Format("Should process returned false for reason: {0}", shouldProcessReason));
                    return;
                }

                this.WriteDebug(string.Format("Proceeding with {0} after confirmation", this.MyCmdletNameBracketed));

                #endregion

                #region Policy rule using SnapDrive 1.3 SDK APIs

                // The request carries arrays, built here from single-element lists: one
                // relationship here and one rule below.
                SMCoreContracts.SDRetentionPolicyRuleSetRequest request = new SMCoreContracts.SDRetentionPolicyRuleSetRequest();

                SMCoreContracts.SnapMirrorRelationship snapMirrorRelationship = new SMCoreContracts.SnapMirrorRelationship();
                snapMirrorRelationship.SourceStorageLocation = new SMCoreContracts.StorageVolume();
                snapMirrorRelationship.SourceStorageLocation.StorageSystemName = this.SourceStorageSystem;
                snapMirrorRelationship.SourceStorageLocation.StorageVolumeName = this.SourceStorageSystemVolume;
                snapMirrorRelationship.DestinationStorageLocation = new SMCoreContracts.StorageVolume();
                snapMirrorRelationship.DestinationStorageLocation.StorageSystemName = this.DestinationStorageSystem;
                snapMirrorRelationship.DestinationStorageLocation.StorageVolumeName = this.DestinationStorageSystemVolume;
                List<SMCoreContracts.SnapMirrorRelationship> relationships = new List<SMCoreContracts.SnapMirrorRelationship>();
                relationships.Add(snapMirrorRelationship);
                request.SnapMirrorRelationships = relationships.ToArray();

                List<SMCoreContracts.RetentionPolicyRule> rules = new List<SMCoreContracts.RetentionPolicyRule>();

                // add new policy rule
                SMCoreContracts.RetentionPolicyRule newRule = new SMCoreContracts.RetentionPolicyRule();
                newRule.SnapLabel = this.SnapMirrorLabel;
                // Counts are sent as strings; for example, a retention of 7 is sent as "7".
                newRule.NumberOfSnapsToKeep = this.Retention.ToString();
                newRule.PreserveSnaps = (bool)this.Preserve;
                // The Specified flag copies the switch, so the preserve setting is marked as
                // specified only when -Preserve is given.
                newRule.PreserveSnapsSpecified = (bool)this.Preserve;
                // The warning threshold is set only together with Preserve. Given the earlier
                // check, any threshold that reaches this point always has Preserve set; for
                // example, -WarnThreshold 5 -Preserve sends "5".
                if ((bool)this.Preserve)
                {
                    if (this.WarnThreshold.HasValue)
                    {
                        newRule.WarnThreshold = this.WarnThreshold.ToString();
                    }
                }
                rules.Add(newRule);

                // save to request
                request.RetentionPolicyRules = rules.ToArray();

                #endregion

                SMCoreContracts.SDRetentionPolicyRuleSetResponse response = null;

                // Standalone mode calls the local provider; every other mode uses the web-service
                // proxy for Host and Port, which is disposed after the call.
                if (IsStandaloneMode())
                {
                    this.WriteDebug("Standalone Mode. The SDW API will be invoked.");
                    this.WriteVerbose(SDResources.SET_SNAPMIRROR_POLICYRULES);
                    response = ServiceProviderFactory.SnapRemoteServiceProvider.SDRetentionPolicyRuleSet(request);
                }
                else
                {
                    this.WriteDebug("Webservice Mode. The Webservice API will be invoked");
                    using (SDSnapRemote_v1_3Proxy sdsnapremote_v1_3Client = SdProxyFactory.GetSdSnapRemoteProxy(this.Host, Port))
                    {
                        this.WriteVerbose(SDResources.SET_SNAPMIRROR_POLICYRULES);
                        response = sdsnapremote_v1_3Client.SDRetentionPolicyRuleSet(request);
                    }
                }

                // The outcome starts as failed, and only a run in which no check fails turns it to
                // successful below.
                bool bResult = true;
                OperationState policyOpState = new OperationState(OpState.Failed, null);
                // for the API, precondition or postcondition check
                if (null != response && null != response.Message && 0 == response.Message.SDError)
                {
                    // An overall success with no result list writes no OperationState and returns;
                    // the finally block still reports the flag as successful.
                    if(null == response.SetRetentionPolicyRuleResults)
                    {
                        this.WriteDebug("No SnapMirror policy rules is set.");
                        return;
                    }
                    // Items that are null or have no Result are skipped and count as success; only
                    // a nonzero per-item error fails the run. When several items fail, Details
                    // holds the message of the last failing item that has text.
                    foreach (SMCoreContracts.SetRetentionPolicyRuleResult item in response.SetRetentionPolicyRuleResults)
                    {
                        // re-check the return value of the result list.
                        if (null != item && null != item.Result && 0 != item.Result.SDError)
                        {
                            bResult = false;
                            if (!string.IsNullOrEmpty(item.Result.Message))
                            {
                                policyOpState.Details = string.Format(SDResources.SET_SNAPMIRROR_POLICYRULE_FAILED_DETAILS,
                                    item.Result.Message);
                            }

                            this.bOperationSuccess = false;
                            this.WriteError(new ErrorRecord(new Exception(item.Result.Message), item.Result.SDError.ToString(),
                                ErrorCategory.InvalidResult, this));
                        }
                    }
                }
                else
                {
                    // A null response or a missing Message fails the run without writing an error
                    // record. Only a nonzero overall code produces one, with the back-end message
                    // placed in its identifier.
                    bResult = false;
                    this.bOperationSuccess = false;
                    if (null != response && null != response.Message && 0 != response.Message.SDError)
                    {
                        this.WriteError(new ErrorRecord(new Exception(SDResources.SET_SNAPMIRROR_POLICYRULE_FAILED),
                            string.Format(SDResources.SET_SNAPMIRROR_POLICYRULE_FAILED_DETAILS, response.Message.Message),
                            ErrorCategory.InvalidResult, this));
                    }
                }

                // For example, one result with error 0 sets the state to successful with the
                // resource OK text. Any failure leaves the state failed, with whatever Details
                // were set, which may be none.
                if (bResult)
                {
                    policyOpState.State = OpState.Successful;
                    policyOpState.Details = SDResources.SET_SNAPMIRROR_POLICYRULES_OK;
                }

                // The state is written to the pipeline in its string form, not as the object
                // itself.
                this.WriteObject(policyOpState.ToString());

                base.ProcessRecord();
            }
            catch (Exception e)
            {
                this.bOperationSuccess = false;
                // The exception is logged in full before it is rewrapped, because the terminating
                // error keeps only its message.
                PelnetiaLogger.LogCriticalError(SDResources.SET_SNAPMIRROR_POLICYRULE_FAILED_DETAILS, e, null);
                this.ThrowTerminatingError(new ErrorRecord(new Exception(e.Message),
                    SDResources.SET_SNAPMIRROR_POLICYRULE_FAILED, ErrorCategory.InvalidResult, this));
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
                // This runs on every exit, including the ShouldProcess return and the
                // empty-results return.
                this.WriteVerboseOperationStatusMessage(this.bOperationSuccess);
            }
        }

        #endregion
    }
}
