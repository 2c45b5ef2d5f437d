/*
 * Sets a daily data collection EMS schedule on the server for a given RunAs name and day interval.
 * A failed result is reported as a non-terminating error.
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
    /// This command lets set the schedule for EMS Data Collection.
    /// </summary>
    [Cmdlet(VerbsCommon.Set, "SmDataCollectionEmsSchedule")]
    public class SetSmDataCollectionEmsScheduleCommand : PSCmdLetBase
    {
        #region Cmdlet Parameters

        [ValidateNotNullOrEmpty]
        [Parameter(Position = 0, Mandatory = true, HelpMessage = "RunAs name")]
        public string RunAs { get; set; }

        /// <summary>
        /// Accepts 1 through 32767, every positive short, so a zero or negative interval is
        /// rejected before ProcessRecord runs.
        /// </summary>
        [ValidateRange((short)1, (short)32767)]
        [Parameter(Position = 1, Mandatory = true, HelpMessage = "Number of days")]
        public short DaysInterval { get; set; }

        /// <summary>
        /// Optional; when omitted, the schedule is sent with a null StartTime.
        /// </summary>
        [Parameter(Position = 2, Mandatory = false, HelpMessage = "Start date and time of the scheduled task")]
        public DateTime? StartDateTime { get; set; }

        #endregion

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            // The nested initializers without new fill the Schedule and UserOperationContext.User
            // objects the request already holds, so they depend on the request constructor
            // creating them. Context, Job and HostEx are cleared to null.
            var request = new SmSetDataCollectionEmsScheduleRequest
            {
                RunAs = RunAs,
                Schedule =
                {
                    SchedulerType = SmSchedulerType.Daily,
                    StartTime = StartDateTime,
                    DaysInterval = DaysInterval,
                },
                UserOperationContext = { User = { Token = Token } },
                Context = null,
                Job = null,
                HostEx = null,
            };

            WriteVerbose("Before calling SetDataCollectionEmsScheduleAsync");
            // Blocks on the task; a faulted call throws an AggregateException out of the cmdlet.
            var response = emsProxy.SetDataCollectionEmsScheduleAsync(request).Result;
            WriteVerbose("After calling SetDataCollectionEmsScheduleAsync");

            if (response.Result.Failed())
            {
                WriteError(new ErrorRecord(new Exception(response.Result._message), "SetDataCollectionEmsScheduleAsync Failed On Server",
                    ErrorCategory.InvalidResult, this));
                return;
            }

            WriteVerbose("SetDataCollectionEmsScheduleAsync completed successfully");
        }

        private readonly EmsProxy emsProxy = new EmsProxy();
    }
}
