/*
 * Fetches a job summary report through the report proxy and writes each returned job to the
 * pipeline. Date and JobId are both optional filters, copied into the request only when given. The
 * shared PSCmdLetBase.Token is attached before the call, and an exception during the call is
 * reported as a non-terminating error.
 */
namespace SnapManager.PSModule.Report
{
    using System;
    using System.Management.Automation;
    using SMCoreContracts;
    using SMSProxy;
    using SnapMgrCoreResource;
    using SnapMgrHelper;

    /// <summary>
    /// Get a job summary report.
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "SmJobSummaryReport")]
    public class GetJobSummaryReport : PSCmdLetBase
    {
        /// <summary>
        /// Gets or sets Date on which to report.
        /// </summary>
        [Parameter(
            Mandatory = false,
            Position = 0,
            ValueFromPipeline = true,
            ValueFromPipelineByPropertyName = true,
            HelpMessage = "Date for which to get job summary report.")]
        public DateTime? Date { get; set; }

        /// <summary>
        /// Gets or sets the job id
        /// </summary>
        [Parameter(
            Mandatory = false,
            Position = 1,
            ValueFromPipeline = true,
            ValueFromPipelineByPropertyName = true,
            HelpMessage = "The job id to generate summary report")]
        public long? JobId { get; set; }

        #region Overrides

        /// <summary>
        /// Implements cmdlet presentation logic.
        /// </summary>
        protected override void ProcessRecord()
        {
            var request = new SMCoreContracts.SmCreateJobSummaryReportRequest();
            
            // Leaving both parameters out sends a request with neither Date nor JobId assigned.
            if (Date.HasValue)
            {
                request.Date = Date;
            }

            if (JobId.HasValue)
            {
                request.JobId = JobId;
            }

            try
            {
                request.UserOperationContext.User.Token = PSCmdLetBase.Token;
                var response = ProxyFactory.ReportProxy.CreateJobSummaryReport(request);
                if (CheckSmResult(response))
                {
                    // Passing true enumerates Jobs, so each job reaches the pipeline separately;
                    // nothing is written unless CheckSmResult accepts the response.
                    WriteObject(response.Jobs, true);
                }
            }
            catch (Exception soapEx)
            {
                // WriteError keeps the error non-terminating, so later pipeline input still gets
                // processed; the record has no target object.
                WriteError(
                    new ErrorRecord(
                        soapEx,
                        SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED),
                        ErrorCategory.InvalidResult,
                        null));
            }
        }

        #endregion
    }
}
