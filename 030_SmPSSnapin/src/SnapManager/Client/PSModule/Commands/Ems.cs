/*
 * Three cmdlets read, send and set the data collection EMS target through SMSProxy.EmsProxy. Each
 * calls an async proxy method and waits on its Result, so the pipeline blocks until the server
 * replies. A failed server result becomes a non-terminating WriteError; on success Get writes an
 * object with the server's target, Set echoes the requested target, and Send writes only verbose
 * text.
 */
using SMCoreContracts;
using SnapManager.PSModule;
using System;
using System.Management.Automation;

namespace SnapManager.Client.PSModule.Commands
{
    [Cmdlet("Get", "SmDataCollectionEmsTarget")]
    public class GetSmDataCollectionTargetCommand : PSCmdLetBase
    {
        private readonly SMSProxy.EmsProxy emsProxy = new SMSProxy.EmsProxy();

        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            
            WriteVerbose("Before calling GetDataCollectionTarget");
            // Blocking on Result means a fault in the task surfaces as an AggregateException
            // rather than through the WriteError path below.
            var response = emsProxy.GetDataCollectionEmsTargetAsync().Result;
            WriteVerbose("After calling GetDataCollectionTarget");

            if (response.Result.Failed())
            {
                WriteError(new ErrorRecord(new Exception(response.Result._message), "GetDataCollectionTarget Failed On Server", ErrorCategory.InvalidResult, this));
            }
            else if (string.IsNullOrEmpty(response.Target))
            {
                // A null or empty target counts as unset: only a warning is written and nothing
                // goes to the pipeline.
                WriteWarning("DataCollectionTarget not set on server");
            }
            else
            {
                // Wrapped in an anonymous object so the output shows a Target property instead of
                // a bare string.
                WriteObject(new { Target = response.Target });
            }

        }
    }

    [Cmdlet("Send", "SmDataCollectionEms")]
    public class SendSmDataCollectionEmsCommand : PSCmdLetBase
    {
        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            // Waits synchronously for the send to finish; on success nothing is written to the
            // pipeline, only verbose text. The proxy is built here, once the base constructor has
            // applied the Protocol and Port variables: this command runs without a session, as
            // the first of its process.
            var response = new SMSProxy.EmsProxy().SendDataCollectionEMSAsync().Result;

            if (response.Result.Failed())
            {
                WriteError(new ErrorRecord(new Exception(response.Result._message), "Error sending data collection EMS messages", ErrorCategory.InvalidResult, this));
            }
            else
            {
                WriteVerbose("Send-SmDataCollectionEms completed successfully");
            }
        }
    }

    [Cmdlet("Set", "SmDataCollectionEmsTarget")]
    public class SetSmDataCollectionTargetComand : PSCmdLetBase
    {
        private readonly SMSProxy.EmsProxy emsProxy = new SMSProxy.EmsProxy();

        /// <summary>
        /// ValidateNotNullOrEmpty rejects a null or empty target during binding, before
        /// ProcessRecord runs.
        /// </summary>
        [Parameter(Mandatory = true, HelpMessage = "Set the target controller for data colletion EMS messages", Position = 0)]
        [ValidateNotNullOrEmpty()]
        public string Target { get; set; }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            var request = new SMCoreContracts.Ems.SmSetDataCollectionEmsTargetRequest
                              {
                                  Target = Target
                              };

            WriteVerbose("Before calling SetDataCollectionEmsTargetAsync");
            var response = emsProxy.SetDataCollectionEmsTargetAsync(request).Result;
            WriteVerbose("After calling SetDataCollectionEmsTargetAsync");

            if (response.Result.Failed())
            {
                WriteError(new ErrorRecord(new Exception(response.Result._message), "SetDataCollectionEmsTargetAsync Failed On Server", ErrorCategory.InvalidResult, this));
            }
            else
            {
                // Echoes the value that was sent, not one read back from the server.
                WriteObject(new { Target });
            }

        }
    }
}
