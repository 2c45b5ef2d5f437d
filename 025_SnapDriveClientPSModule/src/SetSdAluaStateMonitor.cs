/*
 * Sends the ALUA state monitor's timer interval to one of three back ends and reports the outcome
 * as verbose text or as errors. A nonzero interval enables the periodic monitor and zero disables
 * it; the same choice selects both the planned-task messages and the result messages. Which
 * success message is shown depends on the interval in the response, not on the parameter.
 */
namespace SnapDrive.Client.PSModule
{
    using System;
    using System.Management.Automation;
    using SMCoreContracts;
    using SnapDrive.Pelnetia.ServiceProviders;
    using SnapDrive.Resources;

    /// <summary>
    /// Set the SnapDrive ALUA paths
    /// </summary>
    [Cmdlet(VerbsCommon.Set, "SdAluaStateMonitor", ConfirmImpact = ConfirmImpact.High, SupportsShouldProcess = true, SupportsTransactions = false)]
    [OutputType(typeof(SDAluaDisk))]
    public class SetSdAluaStateMonitor : SdCmdlet
    {
        /// <summary>
        /// Gets or sets the ALUA monitor interval for the thread.
        /// </summary>
        [Parameter(
            Mandatory = true,
            HelpMessage = "set the timer interval in minutes for the ALUA state monitor thread.",
            ValueFromPipelineByPropertyName = true)]
        [Alias("time")]
        public uint TimerInterval { get; set; }

        #region Cmdlet Overrides

        /// <summary>
        /// Pre-processing record
        /// </summary>
        protected override void BeginProcessing()
        {
            this.WriteDebug(string.Format("{0} begin processing", this.MyCmdletName));
            
            base.BeginProcessing();
        }

        /// <summary>
        /// Main actions of the cmdlet
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                SetSdAluaPathsResponse setSdAluaStateResponse = null;
                SetSdAluaPathsRequest setSdAluaStateRequest = new SetSdAluaPathsRequest();
                // The unsigned interval is passed through as given. Because the parameter is a
                // uint, negative input fails at parameter binding, which leaves 0 as the only
                // value that disables the monitor.
                setSdAluaStateRequest.TimerInterval = this.TimerInterval;


                this.WriteVerbose("The following tasks will be performed:");
                // For example, -TimerInterval 15 lists the two enable steps, while 0 lists only
                // the disable step.
                if (this.TimerInterval > 0)
                {
                    this.WriteVerbose("1. Enable ALUA state monitor thread that will run at a specified time interval.");
                    this.WriteVerbose("2. Thread will detect disks with no active/optimized path and fix them.");
                }
                else
                {
                    this.WriteVerbose("1. Disable the ALUA state monitor thread.");
                }
                this.WriteVerbose("Please wait ..");

                // In standalone mode the local provider is called. Without an SMS session, the
                // web-service proxy for Host and Port is used and disposed after the call.
                // Otherwise the host name is set on the request and the SMS Web API is called.
                if (IsStandaloneMode())
                {
                    this.WriteDebug("Standalone Mode. The SDW API will be invoked.");
                    setSdAluaStateResponse = ServiceProviderFactory.AluaManagementServiceProvider.SetSdAluaPaths(setSdAluaStateRequest);
                }
                else
                {
                    if (string.IsNullOrEmpty(this.SMSession))
                    {
                        this.WriteDebug("Webservice Mode. The Webservice API will be invoked");
                        using (var proxy = SnapDrive.Proxy.SdProxyFactory.GetSDAluaManagementProxy(this.Host, Port))
                        {
                            setSdAluaStateResponse = proxy.Proxy.SetSdAluaPaths(setSdAluaStateRequest);
                        }
                    }
                    else
                    {
                        this.SetHostName(setSdAluaStateRequest);
                        this.WriteDebug("SMS Web API mode. The Web API will be invoked.");
                        var proxy = new SMSWebAPIProxy<SetSdAluaPathsRequest, SetSdAluaPathsResponse>(this.SMSession);
                        setSdAluaStateResponse = proxy.SetSdAluaPaths(setSdAluaStateRequest);
                    }
                }

                // A response with no Result object is reported as an unknown error and marks the
                // run as failed.
                if (setSdAluaStateResponse.Result != null)
                {
                    if (setSdAluaStateResponse.Result.SDError == 0)
                    {
                        // The interval returned in the response, not the one that was sent,
                        // decides which success message is written.
                        if (setSdAluaStateResponse.TimerInterval > 0)
                        {
                            this.WriteVerbose("Enabled ALUA Monitor successfully");
                        }
                        else
                        {
                            this.WriteVerbose("Disabled ALUA Monitor successfully");
                        }
                    }
                    else
                    {
                        string failureString = SDResources.ALUA_MONITOR_FAILED;
                        // Any back-end message is appended directly after the resource text, with
                        // no separator added.
                        if (!string.IsNullOrEmpty(setSdAluaStateResponse.Result.Message))
                        {
                            failureString += setSdAluaStateResponse.Result.Message;
                        }
                        this.WriteError(new ErrorRecord(new Exception(failureString),
                            SDResources.ALUA_MONITOR_FAILED, ErrorCategory.InvalidResult, this));
                    }
                }
                else
                {
                    this.bOperationSuccess = false;
                    this.WriteError(new ErrorRecord(new Exception(SDResources.ALUA_MONITOR_FAILED),
                        "Unknown Error", ErrorCategory.InvalidResult, this));
                }
                
                base.ProcessRecord();
            }
            catch (Exception e)
            {
                // Any exception becomes a terminating error that keeps only the original message.
                this.bOperationSuccess = false;
                this.ThrowTerminatingError(new ErrorRecord(new Exception(e.Message),
                        SDResources.ALUA_MONITOR_FAILED, ErrorCategory.InvalidResult, this));
            }
            finally
            {
                // This reports the success flag after every record, whether or not an exception
                // occurred.
                this.WriteVerboseOperationStatusMessage(this.bOperationSuccess);
            }
        }

        /// <summary>
        /// Post processing.
        /// </summary>
        protected override void EndProcessing()
        {
            this.WriteDebug(string.Format("{0} end processing", this.MyCmdletName));

            base.EndProcessing();
        }

        #endregion

        /// <summary>
        /// The status of execution of code.
        /// </summary>
        private bool bOperationSuccess = true;
    }
}
