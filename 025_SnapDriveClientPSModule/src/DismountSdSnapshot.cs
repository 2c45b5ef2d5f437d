/*
 * Dismounts storage resources that were mounted from a snapshot, as a PowerShell cmdlet. For each
 * pipeline record it turns Path into storage resources with GetResources and asks for
 * confirmation, a second time when DeleteParentClones is set. It then builds one disconnect
 * request and sends it by one of three routes: the in-process service provider in standalone mode,
 * the web API proxy when SMSession is set, or a snapshot proxy for Host. A nonzero SDError in the
 * reply becomes a non-terminating error and any exception becomes a terminating one.
 * bOperationSuccess carries the outcome to the status message written in the finally block.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Management.Automation;
using SMCoreContracts;
using Resources = SnapDrive.Resources;
using System.Net.Http;

namespace SnapDrive.Client.PSModule
{
    /// <summary>
    /// ConfirmImpact High is at or above PowerShell's default $ConfirmPreference of High, so the
    /// ShouldProcess calls below normally prompt the user unless -Confirm:$false is given.
    /// </summary>
    [Cmdlet(VerbsData.Dismount, Nouns.SdSnapshot, SupportsShouldProcess = true, SupportsTransactions = false, ConfirmImpact = ConfirmImpact.High)]
    public class DismountSdSnapshot : SdCmdlet
    {
        /// <summary>
        /// Starts true and is only ever cleared, never reset. Because it is a field, a failure on
        /// one pipeline record leaves it false for every later record in the same invocation.
        /// </summary>
        private bool bOperationSuccess = true;

        /// <summary>
        /// Mandatory and accepted from the pipeline, so ProcessRecord runs once per piped object.
        /// Each run resolves the raw objects through GetResources.
        /// </summary>
        [Parameter(Position = 0,
            Mandatory = true,
            ValueFromPipeline = true,
            ValueFromPipelineByPropertyName = true,
            HelpMessage = "Comma separated list of shares to dismount from the snapshot. The following types are allowed string, 'SMCoreContracts.SDCIFSShare', 'SDStorageResource' of type 'SDSMBShare'")]
        [Alias("MountPoints", "ids")]
        public object[] Path
        {
            get;
            set;
        }

        /// <summary>
        /// When present, the request gets CascadeDelete = true, but only after a second
        /// confirmation in ProcessRecord.
        /// </summary>
        [Parameter(Position = 1,
            Mandatory = false,
            ValueFromPipeline = false,
            ValueFromPipelineByPropertyName = true,
            HelpMessage = "Cascade dismount and delete to offline parent volumes.")]
        [Alias("cascadedelete")]
        public SwitchParameter DeleteParentClones
        {
            get;
            set;
        }

        /// <summary>
        /// Passed straight through as the request's ForceDisconnect flag.
        /// </summary>
        [Parameter(Position = 2,
            Mandatory = false,
            ValueFromPipeline = false,
            ValueFromPipelineByPropertyName = true,
            HelpMessage = "Dismount the LUN from Snapshot even it contains other volume mount point(s).")]
        [Alias("ForceDisconnect", "IgnoreVMP")]
        public SwitchParameter IgnoreVolumeMountPoint
        {
            get;
            set;
        }

        protected override void BeginProcessing()
        {
            this.WriteDebug(String.Format("{0} begin processing", MyCmdletName));

            base.BeginProcessing();
        }

        protected override void ProcessRecord()
        {
            try
            {
                WriteDebug("dismount-sisnapshot processrecord");
                List<SDStorageResource> resources = GetResources(Path);

                SDSnapshotDisconnectRequest1 request = new SDSnapshotDisconnectRequest1();
                String resourcesToDisconnect = string.Empty;
                // Builds one formatted line per resource. The joined text serves as both the
                // ShouldProcess target and the body of the confirmation prompt.
                foreach (SDStorageResource resource in resources)
                {
                    resourcesToDisconnect = resourcesToDisconnect + String.Format(Resources.SDResources.DISMOUNT_RESOURCE, resource.ResourceName) + Environment.NewLine;
                }

                ShouldProcessReason shouldProcessReason;
                // Under -WhatIf, or when the user declines, this returns before any request is
                // built or sent.
                if (!ShouldProcess(resourcesToDisconnect, resourcesToDisconnect + Resources.SDResources.REMOVESD_DOYOUWANTT_56, this.MyCmdletName, out shouldProcessReason))
                {
                    WriteDebug(String.Format("Should process returned false for reason: {0}", shouldProcessReason));
                    return;
                }

                WriteDebug(String.Format("Proceeding with {0} after confirmation", MyCmdletNameBracketed));

                if (DeleteParentClones.IsPresent)
                {
                    // Declining this second prompt cancels the whole dismount, not just the
                    // cascade part, because it returns before the request is sent.
                    if (!ShouldProcess(resourcesToDisconnect, resourcesToDisconnect + Resources.SDResources.REMOVESD_DOYOUWANTTPARENTS, MyCmdletName, out shouldProcessReason))
                    {
                        WriteDebug(String.Format("Parricide should process returned false for reason: {0}", shouldProcessReason));
                        return;
                    }

                    WriteDebug(String.Format("Proceeding with ParricideDismount {0} after confirmation", MyCmdletNameBracketed));
                    request.CascadeDelete = true;
                }

                request.StorageResources = resources.ToArray();
                // The switch converts implicitly to its boolean value, so an absent switch sends
                // false.
                request.ForceDisconnect = IgnoreVolumeMountPoint;

                WriteVerbose(Resources.SDResources.SNAPCONNECT_CMDLET_DISMOUNTIN);

                SDSnapshotDisconnectResponse1 response = null;

                
                // Standalone mode is tested first, so SMSession is ignored whenever the cmdlet
                // runs standalone.
                if (IsStandaloneMode())
                {
                    WriteDebug("Standalone Mode. The SDW API will be invoked.");
                    response = SnapDrive.Pelnetia.ServiceProviders.ServiceProviderFactory.SnapshotServiceProvider.SDSnapshotDisconnect(request);
                }
               
                else if (!String.IsNullOrEmpty(SMSession))
                {
                    // The host name is set on the request only on this web API route.
                    SetHostName(request);
                    WriteDebug("SMS Web API mode. The Web API will be invoked.");
                    SMSWebAPIProxy<SDSnapshotDisconnectRequest1, SDSnapshotDisconnectResponse1> smsProxy = new SMSWebAPIProxy<SDSnapshotDisconnectRequest1,SDSnapshotDisconnectResponse1>(SMSession);
                    response = smsProxy.DisMountSnapshot(request);
                }
                else
                {
                    WriteDebug("Webservice Mode. The Webservice API will be invoked");
                    // The using block disposes the proxy wrapper as soon as the single call
                    // returns.
                    using (var proxy = SnapDrive.Proxy.SdProxyFactory.GetSnapshotProxy(Host))
                    {
                        response = proxy.Proxy.SDSnapshotDisconnect(request);
                    }
                }

                // SDError 0 means success. Any other code is written as a non-terminating error
                // with the code as its ID, so later pipeline records still run.
                if( response.Message.SDError != 0)
                {                   
                    bOperationSuccess = false;
                    WriteError(new ErrorRecord(new Exception(response.Message.Message), response.Message.SDError.ToString(), ErrorCategory.InvalidResult, this));
                }
                else
                {
                    WriteObject(response.Message.Message);
                    WriteObject(Resources.SDResources.SNAPDISCONNECT_CMDLET_SUCCESS);
                }
                base.ProcessRecord();
            }
            catch (Exception ex)
            {
                // Any exception, including one from GetResources, becomes a terminating error that
                // stops the pipeline. The new exception keeps only the original message, not its
                // stack or type.
                this.bOperationSuccess = false;
                ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), Resources.SDResources.SNAPDISCONNECT_CMDLET_ERROR, ErrorCategory.InvalidResult, this));
            }
            finally
            {
                // Also runs after an early return from a declined prompt. In that case
                // bOperationSuccess is still true, so the status reported is success.
                WriteVerboseOperationStatusMessage(bOperationSuccess);
            }
        }

        protected override void EndProcessing()
        {
            this.WriteDebug("dismount-sisnapshot end processing");

            base.EndProcessing();
        }
    }
}
