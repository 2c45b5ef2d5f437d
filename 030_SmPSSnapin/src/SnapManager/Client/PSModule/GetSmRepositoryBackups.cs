/*
 * Implements Get-SmRepositoryBackups, which lists repository backup names. GetRepositoryBackups
 * fills an optional target server URL and host name through FillRequestParameters. It then calls
 * its own RepositoryProxy rather than a ProxyFactory proxy, and prints a header followed by each
 * entry when the error code is 0. A failure reported through Result.Failed(), or any exception,
 * ends the cmdlet with a terminating error labelled with a fixed text.
 */
using System;

using System.Management.Automation;

using Contracts = SMCoreContracts;
namespace SnapManager.Client.PSModule
{
    using System;
    using System.Management.Automation;
    using SnapMgrCoreResource;
    using SnapManager.PSModule;
    using SnapMgrContracts;
    [Cmdlet(VerbsCommon.Get, "SmRepositoryBackups",SupportsShouldProcess = true, 
        SupportsTransactions = false)]
    public class GetSmRepositoryBackups : PSCmdLetBase
    {
        /// <summary>
        /// Created once per cmdlet instance and used only for this one call.
        /// </summary>
        private readonly SnapManager.SMSProxy.RepositoryProxy _proxy = new SnapManager.SMSProxy.RepositoryProxy();

        /// <summary>
        /// Hostname and SMSbaseUrl can be given positionally, as the first and second arguments.
        /// Both are optional.
        /// </summary>
        [Parameter(Position = 0, Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "HostName")]
        public string Hostname { get; set; }

        [Parameter(Position = 1, Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Server Base Url")]
        public string SMSbaseUrl { get; set; }

        protected override void ProcessRecord()
        {
            try
            {
                WriteDebug("Start processing Get-SmRepositoryBackup");
                SnapMgrContracts.LogUtility.WriteLog("Start Get-SmRepositoryBackup");
                GetRepositoryBackups();
                WriteDebug("End processing Get-SmRepositoryBackup");
                SnapMgrContracts.LogUtility.WriteLog("End Get-SmRepositoryBackup");
            }
            catch (Exception ex)
            {
                SnapMgrContracts.LogUtility.WriteLog(eLogLevel.Error, "Getting SmRepositoryBackup failed reason = " + ex.Message);
                ErrorRecord err = new ErrorRecord(new Exception(ex.Message), "Getting SmRepositoryBackup failed", ErrorCategory.InvalidResult, this);
                ThrowTerminatingError(err);
            }
        }
        private void GetRepositoryBackups()
        {
            var request = new SmRepositoryBackupRequest();
            FillRequestParameters(request);

            SmRepositoryBackupResponse response = _proxy.GetSmRepositoryBackups(request);

            // The header lines are written only on error code 0, and they come before any items,
            // so the output is a mix of strings and entries.
            if (response != null && response.Result._errorCode == 0)
            {
                WriteObject("\nBackup Name");
                WriteObject("-----------");

                foreach (var item in response.RepositoryBackupList)
                {
                    WriteObject(item);
                }
            }

            // This line is logged whether or not the call succeeded; the failure check comes after
            // it.
            SnapMgrContracts.LogUtility.WriteLog("Process ended successfully Get-SmRepositoryBackup");

            // Failure is decided by Result.Failed(), not by the error-code test above, so both
            // branches rely on the same Result object.
            if (response != null && response.Result.Failed())
            {
                SnapMgrContracts.LogUtility.WriteLog(eLogLevel.Error, "Get-SmRepositoryBackup failed reason = " +
                                                                      response.Result._message);
                ErrorRecord err = new ErrorRecord(new Exception(response.Result._message), "Getting SmRepositoryBackup failed",
                        ErrorCategory.InvalidResult, this);
                ThrowTerminatingError(err);
            }
        }
        /// <summary>
        /// Null, empty or whitespace-only values are ignored, leaving the request's own defaults
        /// for the target URL and host.
        /// </summary>
        private void FillRequestParameters(SmRepositoryBackupRequest request)
        {
            if (!string.IsNullOrWhiteSpace(SMSbaseUrl))
            {
                request.TargetServerUrl = SMSbaseUrl;
            }

            if (!string.IsNullOrWhiteSpace(Hostname))
            {
                request.HostEx.HostName = Hostname;
            }
        }
    }
}
