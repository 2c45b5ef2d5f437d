/*
 * Restores the SnapCenter repository from a named backup by sending a recovery request through
 * RepositoryProxy. ProcessRecord fills the request via FillRequestParameters, shows a progress
 * record and calls the proxy. A failed result or any exception, including check failures from the
 * fill step, is logged and raised as a terminating error. FillRequestParameters checks the
 * authentication mode, encrypts the instance password and requires a non-blank host name.
 */
namespace SnapManager.Client.PSModule
{
    #region Namespace

    using Rbac;
    using SMCoreContracts;
    using SMSProxy;
    using System;
    using System.Management.Automation;
    using Contracts = SnapMgrContracts;

    #endregion Namespace

    /// <summary>
    /// This commandlet used to restore the backup of SnapCenter repository.
    /// </summary>
    [Cmdlet(VerbsData.Restore, "SmRepositoryBackup", SupportsShouldProcess = true)]
    public class RestoreSmRepositoryBackup : SnapManager.PSModule.PSCmdLetBase
    {
        #region Variables

        /// <summary>
        /// Single proxy per cmdlet instance, used for the restore call.
        /// </summary>
        private readonly RepositoryProxy _proxy = new RepositoryProxy();

        #endregion Variables

        #region Parameters

        /// <summary>
        /// Gets or sets the backup metadata name from which resource need to be restored.
        /// </summary>
        [Parameter(Position = 0, Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "Backup Name from which resource to be restored")]
        public string BackupName { get; set; }

        /// <summary>
        /// Gets or sets the authentication mode.
        /// </summary>
        [Parameter(Position = 1, Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Authentication Mode")]
        public SmAuthMode AuthMode { get; set; }

        /// <summary>
        /// Gets or sets the service credentials.
        /// </summary>
        [Parameter(Position = 2, Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "SnapCenter Database Instance UserName and Password")]
        [Credential]
        public PSCredential InstanceCredential { get; set; }

        /// <summary>
        /// Gets or sets the server base Url.
        /// </summary>
        [Parameter(Position = 3, Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Server Base URL.")]
        public string SMSbaseUrl { get; set; }

        /// <summary>
        /// Gets or sets the name of the SnapCenter repository host.
        /// </summary>
        [Parameter(Position = 4, Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Name of the SnapCenter repository host.")]
        public string HostName { get; set; }

        #endregion Parameters

        #region Method

        /// <summary>
        /// Processes the command handling.
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                var request = new Contracts.SmRecoveryRepositoryRequest();

                WriteDebug("Start processing Restore-SmRepositoryBackup");
                Contracts.LogUtility.WriteLog("Start Restore-SmRepositoryBackup");

                // The request is completed before the progress record is shown, so a failed check
                // never shows progress or reaches the server.
                FillRequestParameters(request);
                var progress = new ProgressRecord(1, "Restore Repository Backup", "Restoring SnapCenter repository ..Please wait!");
                WriteProgress(progress);
                var smResult = _proxy.RestoreSmRepositoryBackup(request);

                WriteDebug("Process ended successfully Restore-SmRepositoryBackup");
                Contracts.LogUtility.WriteLog("Process ended successfully Restore-SmRepositoryBackup");
                // A null result counts as success; only Failed() leads to a terminating error
                // carrying the server message.
                if (smResult != null && smResult.Failed())
                {
                    Contracts.LogUtility.WriteLog(Contracts.eLogLevel.Error, "Restore SmRepositoryBackup failed reason = " + smResult._message);
                    ThrowTerminatingError(new ErrorRecord(new Exception(smResult._message), "Restore SmRepositoryBackup failed", ErrorCategory.InvalidResult, this));
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the parameter checks and from the proxy share this path and the
                // same error id.
                Contracts.LogUtility.WriteLog(Contracts.eLogLevel.Error, "Restore SmRepositoryBackup failed reason = " + ex.Message);
                ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), "Restore SmRepositoryBackup failed", ErrorCategory.InvalidResult, this));
            }
        }

        /// <summary>
        /// Fills credentials, optional server URL, backup name and host, in that order; the first
        /// failed check throws and stops the fill.
        /// </summary>
        private void FillRequestParameters(Contracts.SmRecoveryRepositoryRequest request)
        {
            //Auth
            if (AuthMode == SmAuthMode.None)
            {
                // Rejecting None happens before any credential is read.
                throw new Exception("Invalid authentication mode");
            }

            request.SnapCenterDb = new SmObject();
            // The password leaves its SecureString only to be encrypted along with the lowercased
            // user name, so the request carries the Passpharse value rather than the plain text. A
            // user name in different case gives the same input.
            string password = SmEncryption.SecureStringToString(InstanceCredential.Password);
            request.SnapCenterDb.Auth.UserName = InstanceCredential.UserName;
            request.SnapCenterDb.Auth.Passpharse = SmEncryption.Encrypt(InstanceCredential.UserName.ToLower(), password);
            request.SnapCenterDb.Auth.AuthMode = AuthMode;
            request.UserOperationContext.User.Token = Token;

            // A null, empty or whitespace URL leaves TargetServerUrl at the request default.
            if (!string.IsNullOrWhiteSpace(SMSbaseUrl))
            {
                request.TargetServerUrl = SMSbaseUrl;
            }

            request.BackupName = BackupName;

            // HostName is not a mandatory parameter, yet a null, empty or whitespace value throws
            // here, so every successful restore must supply it.
            if (string.IsNullOrWhiteSpace(HostName))
            {
                throw new Exception("Please provide valid value for HostName");
            }

            // Written into the HostEx object the request already holds, so this depends on the
            // request constructor creating it.
            request.HostEx.HostName = HostName;
        }

        #endregion Method
    }
}
