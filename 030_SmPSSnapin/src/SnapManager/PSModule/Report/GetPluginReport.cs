namespace SnapManager.PSModule.Report
{
    using System;
    using System.Management.Automation;
    using SMSProxy;
    using SMCoreContracts;
    using SnapMgrContracts;
    using SnapMgrCoreResource;
    using SnapMgrHelper;

    /// <summary>
    /// Get a backup report for a plugin.
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "SmPluginReport")]
    public class GetPluginReport : PSCmdLetBase
    {
        #region Parameters

        /// <summary>
        /// Gets or sets plugin.
        /// Restrict results to the given plugin.
        /// </summary>
        [Parameter(
            Mandatory = true,
            Position = 0,
            ValueFromPipelineByPropertyName = true,
            HelpMessage = "The plugin to get a backup report.")]
        [ValidateSet("MSFT_SQL", "VSC")]
        public PluginCode Plugin { get; set; }

        /// <summary>
        /// Gets or sets HostName restricts results to the given host.
        /// </summary>
        [Parameter(
            Mandatory = false,
            Position = 1,
            ValueFromPipelineByPropertyName = true,
            HelpMessage = "Restrict results to the given host.")]
        public string HostName { get; set; }

        /// <summary>
        /// Gets or sets dataset restricts results to the given dataset.
        /// </summary>
        [Parameter(
            Mandatory = false,
            Position = 2,
            ValueFromPipelineByPropertyName = true,
            HelpMessage = "Restrict results to include objects int he given dataset.")]
        [Alias("DatasetName")]
        public string Dataset { get; set; }

        /// <summary>
        /// Gets or sets the number of days to look back in history.
        /// </summary>
        [Parameter(
            Mandatory = false,
            Position = 3,
            ValueFromPipelineByPropertyName = true,
            HelpMessage = "Number of days to analyze.")]
        public int? DayCount { get; set; }

        /// <summary>
        /// Gets or sets whether to return only counts instead of entire object lists.
        /// </summary>
        [Parameter(
            HelpMessage = "If specified, return only counts, not entire object lists.")]
        public new SwitchParameter Terse { get; set; }
        #endregion

        #region Overrides

        /// <summary>
        /// Implements cmdlet presentation logic.
        /// </summary>
        protected override void ProcessRecord()
        {
            // ValidateSet limits the plugin to the listed codes before this method runs.
            var request = new SMCoreContracts.SmPluginBackupReportRequest();
            if (!string.IsNullOrEmpty(HostName))
            {
                SMResult result = null;
                // The lookup checks the host and fills result; a non-zero error code ends the
                // command before anything is sent.
                var resolvedHost = RemoteHostMgmtHelper.GetHostName(HostName, ref result, true, SnapMgrContracts.ApplicationTypeConstants.DEFAULT_PORT_HTTP_SMCORE);
                // If the lookup leaves result null, this line throws outside the try below and the
                // error is not turned into a written error record.
                if (result._errorCode != 0)
                {
                    this.ThrowTerminatingError(new ErrorRecord(new Exception(result._message), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
                }

                // The name returned by the lookup is sent in place of the name as the user typed
                // it.
                request.Host = resolvedHost;
            }

            request.PluginType = Plugin.SmCode;

            if (!string.IsNullOrEmpty(Dataset))
            {
                request.Dataset = Dataset;
            }

            // Terse is sent only when the switch is present, so the server default applies
            // otherwise.
            if (Terse.IsPresent)
            {
                request.Terse = true;
            }

            if (this.DayCount != null)
            {
                request.DayCount = DayCount;
            }

            request.UserOperationContext.User.Token = PSCmdLetBase.Token;
            try
            {
                // Only the server call is inside the try; a failure in the host check above is
                // terminating.
                SmPluginBackupReportResponse response = ProxyFactory.ReportProxy.CreatePluginBackupReport(request);
                if (CheckSmResult(response))
                {
                    // The whole response is written as one object, not its report collection.
                    WriteObject(response);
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
