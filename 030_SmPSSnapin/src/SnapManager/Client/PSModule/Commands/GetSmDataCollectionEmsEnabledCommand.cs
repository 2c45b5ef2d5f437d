/*
 * Reads whether data collection EMS is enabled on the server and writes the flag as an object with
 * a single Enabled property. A failed result becomes a non-terminating error, and nothing is
 * written.
 */
namespace SnapManager.Client.PSModule.Commands
{
    using System;
    using System.Management.Automation;
    using SMCoreContracts;
    using SMCoreContracts.Ems;
    using SnapManager.PSModule;
    using SnapManager.SMSProxy;

    /// <summary>
    /// This command lets get Data Collection status on SnapManager Server.
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "SmDataCollectionEmsStatus")]
    public class GetSmDataCollectionEmsEnabledCommand : PSCmdLetBase
    {
        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            WriteVerbose("Before calling GetDataCollectionEmsEnabled");
            // Waits synchronously on the async proxy call; exceptions surface wrapped in an
            // AggregateException.
            SmGetDataCollectionEmsStatusResponse response = emsProxy.GetDataCollectionEmsStatusAsync().Result;
            WriteVerbose("After calling GetDataCollectionEmsEnabled");

            if (response.Result.Failed())
            {
                WriteError(new ErrorRecord(new Exception(response.Result._message), "GetDataCollectionEmsEnabled Failed On Server",
                    ErrorCategory.InvalidResult, this));
                return;
            }

            // Wrapping Enabled in an anonymous object gives the output a named Enabled property
            // instead of a bare boolean.
            WriteObject(new { response.Enabled });
        }

        private readonly EmsProxy emsProxy = new EmsProxy();
    }
}
