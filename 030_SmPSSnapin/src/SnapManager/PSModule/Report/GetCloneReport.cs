using System;
using System.Management.Automation;
using SnapMgrCoreResource;
using SnapManager.PSModule;
using SnapManager.SMSProxy;
using SMCoreContracts;
using SnapMgrContracts;

namespace SnapManager.PSModule.Report
{
    /// <summary>
    /// Powershell command: Get-SmCloneReport
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "SmCloneReport",
        DefaultParameterSetName = "ByQuery")]
    public class GetCloneReport : PSCmdLetBase
    {
        #region Parameters

        /// <summary>
        /// Belongs to its own parameter set, so it cannot be combined with any query filter. It is
        /// also the only positional argument.
        /// </summary>
        [Parameter(Mandatory = true, Position = 0, ParameterSetName = "ByJobId",
            HelpMessage = "Clone job ID for which to get a report.")]
        public long? JobId { get; set; }

        /// <summary>
        /// The date filters and the other query fields exist only in the default ByQuery set.
        /// </summary>
        [Parameter(ParameterSetName = "ByQuery",
            HelpMessage = "Report on clones after this date time.")]
        public DateTime? FromDateTime { get; set; }

        [Parameter(ParameterSetName = "ByQuery",
            HelpMessage = "Report on clones before this date time.")]
        public DateTime? ToDateTime { get; set; }

        /// <summary>
        /// Can also be given as -DatasetName.
        /// </summary>
        [Alias("DatasetName")]
        [Parameter(ParameterSetName = "ByQuery",
            HelpMessage = "Get a clone report for all clones " + 
            "created with the given clone dataset.")]
        public string Dataset { get; set; }

        /// <summary>
        /// Can also be given as -ResourceName.
        /// </summary>
        [Parameter(ParameterSetName = "ByQuery",
            HelpMessage = "Get a clone report for all clones that contain the given resource.")]
        [Alias("ResourceName")]
        public string Resource { get; set; }

        [Parameter(ParameterSetName = "ByQuery",
            HelpMessage = "Get a clone report for all clones with the given status.")]
        public string Status { get; set; }

        [Parameter(ParameterSetName = "ByQuery",
             HelpMessage = "Get a clone report for all clones on the given clone host.")]
        public string HostName { get; set; }

        #endregion

        #region Protected methods
        /// <summary>
        /// Builds one SmCloneReportRequest from whichever parameter set was bound and sends it
        /// through ProxyFactory.ReportProxy. Failures are reported with WriteError, which is
        /// non-terminating, unlike the other cmdlets, which throw terminating errors.
        /// </summary>
        protected override void ProcessRecord()
        {
            SmCloneReportRequest request = new SmCloneReportRequest();

            // Both dates are copied even when null, so an unbounded side stays null in the
            // request.
            request.FromDateTime = this.FromDateTime;
            request.ToDateTime = this.ToDateTime;
            
            // Only set in the ByJobId set; in ByQuery the request keeps its default JobId.
            if (this.JobId != null)
            {
                request.JobId = this.JobId;
            }
            
            // Empty strings are skipped like nulls, so "" never becomes a filter.
            if (!string.IsNullOrEmpty(this.Dataset))
            {
                request.DatasetName = Dataset;
            }

            if (!string.IsNullOrEmpty(this.Resource))
            {
                request.ResourceName = this.Resource;
            }

            if (!string.IsNullOrEmpty(this.Status))
            {
                request.Status = this.Status;
            }

            if (!string.IsNullOrEmpty(this.HostName))
            {
                request.HostEx.HostName = this.HostName;
            }
            SmCloneReportResponse response = null;
            try
            {
                // The token is attached inside the try, so any exception here is also reported
                // through WriteError.
                request.UserOperationContext.User.Token = PSCmdLetBase.Token;

                response = ProxyFactory.ReportProxy.
                    CreateCloneReport(request);

                // The report is written only when CheckSmResult accepts the response.
                if (this.CheckSmResult(response))
                {
                    // Passing true enumerates the report, so each element is written to the
                    // pipeline separately rather than as one collection.
                    this.WriteObject(response.Report,
                        true);
                }
            }
            catch (Exception ex)
            {
                // The original exception is kept in the record, and the cmdlet keeps running
                // instead of stopping the pipeline.
                this.WriteError(new ErrorRecord(ex, SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED),
                                                ErrorCategory.InvalidOperation, this));
            }
        }
        #endregion
    }
}
