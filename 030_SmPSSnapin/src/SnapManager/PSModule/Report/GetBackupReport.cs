namespace SnapManager.PSModule.Report
{
    using System;
    using System.Management.Automation;
    using SMSProxy;
    using SnapMgrCoreResource;
    using SnapMgrHelper;

    /// <summary>
    /// Get a summary of the current backups. Either query by dates or get
    /// a report on a given backup.
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "SmBackupReport", DefaultParameterSetName = "ByQuery")]
    public class GetBackupReport : PSCmdLetBase
    {
        #region Parameters

        /// <summary>
        /// Gets or sets BackupId ID for which to get report.
        /// </summary>
        [Parameter(
            Mandatory = true,
            ParameterSetName = "ByBackupId",
            Position = 0,
            ValueFromPipelineByPropertyName = true,
            HelpMessage = "Backup ID for which to get a report.")]
        public long? BackupId { get; set; }

        /// <summary>
        /// Gets or sets JobId ID for which to get backup report.
        /// </summary>
        [Parameter(
            Mandatory = true,
            ParameterSetName = "ByJobId",
            Position = 0,
            ValueFromPipelineByPropertyName = true,
            HelpMessage = "Job ID for which to get report on associated backups.")]
        public long? JobId { get; set; }

        /// <summary>
        /// Gets or sets Report on backups starting on or after a given time.
        /// </summary>
        [Parameter(
            Mandatory = false,
            ParameterSetName = "ByQuery",
            HelpMessage = "Report on backups after this date time.")]
        public DateTime? FromDateTime { get; set; }

        /// <summary>
        /// Gets or sets Report on backups starting on or before a given time.
        /// </summary>
        [Parameter(
            Mandatory = false,
            ParameterSetName = "ByQuery",
            HelpMessage = "Report on backups before this date time.")]
        public DateTime? ToDateTime { get; set; }

        /// <summary>
        /// Gets or sets Name of a backup on which to report.
        /// </summary>
        [Parameter(
            Mandatory = false,
            ParameterSetName = "ByQuery",
            ValueFromPipelineByPropertyName = true,
            HelpMessage = "Get a backup report for the named backup.")]
        [Alias("BackupName")]
        public string Backup { get; set; }

        /// <summary>
        /// Gets or sets Backup status on which to report.
        /// Only return backups that equal the given status.
        /// </summary>
        [Parameter(
            Mandatory = false,
            ParameterSetName = "ByQuery",
            ValueFromPipelineByPropertyName = true,
            HelpMessage = "Get a backup report for backups with the given status.")]
        public string Status { get; set; }

        /// <summary>
        /// Gets or sets Policy on which to report.
        /// Return backups that used the given policy.
        /// </summary>
        [Parameter(
            Mandatory = false,
            ParameterSetName = "ByQuery",
            ValueFromPipelineByPropertyName = true,
            HelpMessage = "Get a backup report for the given policy.")]
        [Alias("PolicyName")]
        public string Policy { get; set; }

        /// <summary>
        /// Gets or sets ObjectSet on which to report.
        /// Restrict to objects in the given dataset.
        /// </summary>
        [Parameter(
            Mandatory = false,
            ParameterSetName = "ByQuery",
            ValueFromPipelineByPropertyName = true,
            HelpMessage = "Get a backup report for all objects in the given dataset.")]
        [Alias("DatasetName")]
        public string Dataset { get; set; }

        /// <summary>
        /// Gets or sets Resource name on which to report.
        /// Restrict back ups to the given resource name.
        /// </summary>
        [Alias("ResourceName")]
        [Parameter(
            Mandatory = false,
            ParameterSetName = "ByQuery",
            ValueFromPipelineByPropertyName = true,
            HelpMessage = "Get a backup report for the named object.")]
        public new string Resource { get; set; }

        /// <summary>
        /// Gets or sets Host name on which to report.
        /// Restricts results to the given host.
        /// </summary>
        [Parameter(
            Mandatory = false,
            ParameterSetName = "ByQuery",
            ValueFromPipelineByPropertyName = true,
            HelpMessage = "Get a backup report for the host.")]
        public new string HostName { get; set; }

        #endregion

        #region Overrides

        /// <summary>
        /// Implements cmdlet presentation logic.
        /// </summary>
        protected override void ProcessRecord()
        {
            // Dates always go into the request, null included, so an unbounded query is sent as
            // null ends.
            var request = new SMCoreContracts.SmCreateBackupReportRequest
            {
                FromDateTime = this.FromDateTime,
                ToDateTime = this.ToDateTime
            };

            // Parameter sets mean at most one of BackupId, JobId or the query filters is bound for
            // each call.
            if (BackupId != null)
            {
                request.BackupId = BackupId;
            }

            if (JobId != null)
            {
                request.JobId = JobId;
            }

            // An empty string is treated like an unset filter and leaves the request field as it
            // is.
            if (!string.IsNullOrEmpty(Backup))
            {
                request.BackupName = Backup;
            }

            if (!string.IsNullOrEmpty(Status))
            {
                request.Status = Status;
            }

            if (!string.IsNullOrEmpty(Policy))
            {
                request.PolicyName = Policy;
            }

            if (!string.IsNullOrEmpty(Dataset))
            {
                request.DatasetName = Dataset;
            }

            if (!string.IsNullOrEmpty(Resource))
            {
                request.ResourceName = Resource;
            }

            // The host object is created when missing, so the host name assignment below cannot
            // hit a null.
            if (request.HostEx == null)
            {
                request.HostEx = new SMCoreContracts.SmHost();
            }

            // The host name is always set, null included, when no host was given.
            request.HostEx.HostName = this.HostName;

            try
            {
                // The token is set inside the try, so a failure to reach the proxy becomes a
                // non-terminating error and the pipeline goes on.
                request.UserOperationContext.User.Token = PSCmdLetBase.Token;
                SMCoreContracts.SmCreateBackupReportResponse response =
                    ProxyFactory.ReportProxy.CreateBackupReport(request);
                // Reports are written only when CheckSmResult accepts the response.
                if (CheckSmResult(response))
                {
                    // Enumerating the collection writes each report entry as its own pipeline
                    // object.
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
