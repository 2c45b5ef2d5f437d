namespace SnapManager.PSModule.Report
{
    using System;
    using System.Management.Automation;
    using SMSProxy;
    using SnapMgrCoreResource;
    using SnapMgrHelper;

    /// <summary>
    /// Get a report on restores. Either query by dates and resource or get
    /// a report on the restores of a given job.
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "SmRestoreReport")]
    public class GetRestoreReport : PSCmdLetBase
    {
        #region "Parameters"

        /// <summary>
        /// Gets or sets JobId ID for which to get restore report.
        /// </summary>
        [Parameter(
            Mandatory = true,
            ParameterSetName = "ByJobId",
            Position = 0,
            ValueFromPipelineByPropertyName = true,
            HelpMessage = "Job ID for which to get report on associated restores.")]
        public long? JobId { get; set; }

        /// <summary>
        /// Gets or sets Report on restores starting on or after a given time.
        /// </summary>
        [Parameter(
            Mandatory = false,
            ParameterSetName = "ByQuery",
            HelpMessage = "Report on restores after this date time.")]
        public DateTime? FromDateTime { get; set; }

        /// <summary>
        /// Gets or sets Report on restores starting on or before a given time.
        /// </summary>
        [Parameter(
            Mandatory = false,
            ParameterSetName = "ByQuery",
            HelpMessage = "Report on restores before this date time.")]
        public DateTime? ToDateTime { get; set; }
        
        /// <summary>
        /// Gets or sets Resource name on which to report.
        /// Restrict restores to the given resource name.
        /// </summary>
        [Alias("ResourceName")]
        [Parameter(
            Mandatory = false,
            ParameterSetName = "ByQuery",
            ValueFromPipelineByPropertyName = true,
            HelpMessage = "Get a restore report for the named object.")]
        public new string Resource { get; set; }
        #endregion
        #region "Overrides"

        /// <summary>
        /// Implements cmdlet presentation logic.
        /// </summary>
        protected override void ProcessRecord()
        {
            // JobId belongs to its own parameter set, so with ByJobId the query fields below stay
            // null.
            var request = new SMCoreContracts.SmRecoveryReportRequest();

            if (JobId != null)
            {
                request.JobId = JobId;
            }

            // Dates and resource are copied unconditionally, so null means the filter is not used.
            request.FromDateTime = this.FromDateTime;
            request.ToDateTime = this.ToDateTime;
            request.ResourceName = this.Resource;
            request.UserOperationContext.User.Token = PSCmdLetBase.Token;
            try
            {
                // Server or transport failures become non-terminating errors written through
                // WriteError.
                SMCoreContracts.SmRecoveryReportResponse response = ProxyFactory.ReportProxy.CreateRecoveryReport(request);
                if (CheckSmResult(response))
                {
                    // The report collection is written one entry per pipeline object.
                    WriteObject(response.Report, true);
                }
            }
            catch (Exception soapEx)
            {
                WriteError(
                    new ErrorRecord(
                        soapEx,
                        SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED),
                        ErrorCategory.InvalidOperation,
                        this));
            }
        }
        #endregion
    }
}
