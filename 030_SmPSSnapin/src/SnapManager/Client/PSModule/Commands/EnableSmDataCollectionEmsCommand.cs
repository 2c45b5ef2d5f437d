/*
 * Asks the server to turn on data collection EMS through EmsProxy and waits synchronously for the
 * SmResponse. A failed result is reported as a non-terminating error.
 */
namespace SnapManager.Client.PSModule.Commands
{
    using System;
    using System.Management.Automation;
    using SMCoreContracts;
    using SnapManager.PSModule;
    using SnapManager.SMSProxy;

    /// <summary>
    /// This command lets enable Data Collection EMS on SnapManager Server
    /// </summary>
    [Cmdlet(VerbsLifecycle.Enable, "SmDataCollectionEms")]
    public class EnableSmDataCollectionEmsCommand : PSCmdLetBase
    {
        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            WriteVerbose("Before calling EnableDataCollectionEms");
            // Blocks on the task with .Result; a faulted call throws an AggregateException out of
            // the cmdlet because nothing catches it here.
            SmResponse response = emsProxy.EnableDataCollectionEmsAsync().Result;
            WriteVerbose("After calling EnableDataCollectionEms");

            // Failure writes a non-terminating error and returns before the success message.
            if (response.Result.Failed())
            {
                WriteError(new ErrorRecord(new Exception(response.Result._message), "EnableDataCollectionEms Failed On Server",
                    ErrorCategory.InvalidResult, this));
                return;
            }

            WriteVerbose("EnableDataCollectionEms Success");
        }

        private readonly EmsProxy emsProxy = new EmsProxy();
    }
}
