/*
 * Fetches the data collection EMS schedule and writes its StartTime and DaysInterval as one
 * object. A failed result becomes a non-terminating error instead.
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
    /// This command lets fetch the EMS Data Collection Schedule.
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "SmDataCollectionEmsSchedule")]
    public class GetSmDataCollectionEmsScheduleCommand : PSCmdLetBase
    {
        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            WriteVerbose("Before calling GetDataCollectionEmsScheduleAsync");
            // Blocks on the async call; a faulted task throws an AggregateException that is not
            // caught here.
            SmGetDataCollectionEmsScheduleResponse response = emsProxy.GetDataCollectionEmsScheduleAsync().Result;
            WriteVerbose("After calling GetDataCollectionEmsScheduleAsync");

            if (response.Result.Failed())
            {
                WriteError(new ErrorRecord(new Exception(response.Result._message), "GetDataCollectionEmsScheduleAsync Failed On Server",
                    ErrorCategory.InvalidResult, this));
                return;
            }

            // Reads Schedule from a successful response and outputs only these two fields, named
            // StartTime and DaysInterval.
            WriteObject(new { response.Schedule.StartTime, response.Schedule.DaysInterval });
        }

        private readonly EmsProxy emsProxy = new EmsProxy();
    }
}
