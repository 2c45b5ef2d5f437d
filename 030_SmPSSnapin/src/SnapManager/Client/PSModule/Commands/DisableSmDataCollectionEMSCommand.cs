/*
 * Asks the server to turn off data collection EMS through EmsProxy. It blocks on the asynchronous
 * call and reports a server-side failure as a non-terminating error.
 */
namespace SnapManager.Client.PSModule.Commands
{
    using System;
    using System.Management.Automation;
    using SMCoreContracts;
    using SnapManager.PSModule;
    using SnapManager.SMSProxy;

    /// <summary>
    /// This command lets disable Data Collection EMS on SnapManager Server
    /// </summary>
    [Cmdlet(VerbsLifecycle.Disable, "SmDataCollectionEms")]
    public class DisableSmDataCollectionEMSCommand : PSCmdLetBase
    {
        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            WriteVerbose("Before calling DisableDataCollectionEMS");
            // .Result blocks until the task completes; an exception in the call surfaces wrapped
            // in an AggregateException, since nothing here catches it.
            var response = emsProxy.DisableDataCollectionEmsAsync().Result;
            WriteVerbose("After calling DisableDataCollectionEMS");

            // WriteError reports the failure without terminating the pipeline; the return skips
            // the success message.
            if (response.Result.Failed())
            {
                WriteError(new ErrorRecord(new Exception(response.Result._message), "DisableDataCollectionEMS Failed On Server",
                    ErrorCategory.InvalidResult, this));
                return;
            }

            WriteVerbose("DisableDataCollectionEMS Success");
        }

        private readonly EmsProxy emsProxy = new EmsProxy();
    }
}
