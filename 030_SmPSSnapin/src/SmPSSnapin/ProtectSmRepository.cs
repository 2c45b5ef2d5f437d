/*
 * Asks the server to set up protection of the SnapCenter repository on a host, with a schedule and
 * optional retention. ProcessRecord builds the request through FillRequestParameters, which checks
 * the authentication mode, normalizes the path and encrypts the instance password. It also copies
 * only the optional values the caller supplied. After that, ProcessRecord asks ShouldProcess for
 * the host, shows a progress record and calls RepositoryProxy. A failed result or any exception
 * becomes a terminating error.
 */
using SnapManager.PSModule;
using SnapManager.Rbac;
using SnapManager.SMSProxy;
using System;
using System.Management.Automation;

namespace SmPSSnapin
{
    /// <summary>
    /// This commandlet is used to configure SnapCenter repository for Protection using a given schedule and retention.
    /// </summary>
    [Cmdlet(VerbsSecurity.Protect, "SmRepository", SupportsShouldProcess = true)]
    public class ProtectSmRepository : PSCmdLetBase
    {
        /// <summary>
        /// One proxy instance per cmdlet object, used only for the ProtectSmRepository call.
        /// </summary>
        private readonly RepositoryProxy _proxy = new RepositoryProxy();

        [Parameter(Position = 0, Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "Name of the computer or host where SnapCenter DB exists.")]
        public string HostName { get; set; }

        [Parameter(Position = 1, Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "GaldaLor disk path.")]
        public string Path { get; set; }

        [Parameter(Position = 2, Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Authentication Mode")]
        public SMCoreContracts.SmAuthMode AuthMode { get; set; }

        [Parameter(Position = 3, Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "SnapCenter Database Instance UserName and Password")]
        [Credential]
        public PSCredential InstanceCredential { get; set; }

        /// <summary>
        /// FillRequestParameters casts this by numeric value to SmSchedulerType, so the two enums
        /// must keep matching underlying values.
        /// </summary>
        [Parameter(Position = 4, Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "ScheduleType")]
        public RepositoryMgmtSmSchedulerType ScheduleType { get; set; }

        [Parameter(Position = 5, Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "SchedulerType")]
        public SMCoreContracts.SmAuthMode? SchedulerType { get; set; }

        [Parameter(Position = 6, Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Date time for the scheduler")]
        public DateTime? StartTime { get; set; }

        [Parameter(Position = 7, Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "End Date time for the scheduler")]
        public DateTime? EndTime { get; set; }

        /// <summary>
        /// Becomes the request's RetentionCount when supplied; left unset otherwise.
        /// </summary>
        [Parameter(Position = 8, Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "retention by backup count.")]
        public int? DeleteBackupInExcess { get; set; }

        /// <summary>
        /// Processes the command handling.
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                var request = new SnapMgrContracts.SmProtectRepositoryRequest();

                WriteDebug("Start processing Protect-SmRepository");
                SnapMgrContracts.LogUtility.WriteLog("Start processing Protect-SmRepository");

                // The request is filled before ShouldProcess, so an invalid authentication mode
                // raises an error even under -WhatIf.
                FillRequestParameters(request);
                // -WhatIf or a declined prompt ends the cmdlet here without contacting the server.
                if (!ShouldProcess(HostName))
                {
                    return;
                }
                var progress = new ProgressRecord(1, "Protect Repository", "Configuring SnapCenter repository for protection ..Please wait!");
                WriteProgress(progress);
                var smResult = _proxy.ProtectSmRepository(request);

                WriteDebug("Process ended successfully Protect-SmRepository");
                SnapMgrContracts.LogUtility.WriteLog("Process ended successfully Protect-SmRepository");
                // A null result is taken as success; only a result that reports Failed() raises a
                // terminating error with its message.
                if (smResult != null && smResult.Failed())
                {
                    SnapMgrContracts.LogUtility.WriteLog(SnapMgrContracts.eLogLevel.Error, "Protect SmRepository failed reason = " + smResult._message);
                    ThrowTerminatingError(new ErrorRecord(new Exception(smResult._message), "Protect-SmRepository failed", ErrorCategory.InvalidResult, this));
                }
            }
            catch (Exception ex)
            {
                // Exceptions from FillRequestParameters and from the proxy both arrive here and
                // are reported with the same error id and the InvalidResult category.
                SnapMgrContracts.LogUtility.WriteLog(SnapMgrContracts.eLogLevel.Error, "Protect SmRepository failed reason = " + ex.Message);
                ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), "Protect-SmRepository failed", ErrorCategory.InvalidResult, this));
            }
        }

        private void FillRequestParameters(SnapMgrContracts.SmProtectRepositoryRequest request)
        {
            //Auth
            if (AuthMode == SMCoreContracts.SmAuthMode.None)
            {
                throw new Exception("Invalid authentication mode");
            }
            request.HostName = HostName;
            // Guarantees a trailing backslash: C:\Data becomes C:\Data\, while C:\Data\ is kept as
            // is.
            request.Path = Path.EndsWith("\\") ? Path : string.Format("{0}\\", Path);
            request.ScheduleType = (SMCoreContracts.SmSchedulerType)ScheduleType;

            request.SnapCenterDb = new SMCoreContracts.SmObject();
            // The secure password is turned into a plain string only to pass it, with the
            // lowercased user name, to SmEncryption.Encrypt. The result is sent as Passpharse, and
            // lowercasing means ADMIN and admin give the same input.
            string password = SmEncryption.SecureStringToString(InstanceCredential.Password);
            request.SnapCenterDb.Auth.UserName = InstanceCredential.UserName;
            request.SnapCenterDb.Auth.Passpharse = SmEncryption.Encrypt(InstanceCredential.UserName.ToLower(), password);
            request.SnapCenterDb.Auth.AuthMode = AuthMode;
            request.UserOperationContext.User.Token = Token;
            
            // Each optional value is copied only when supplied, so absent ones keep whatever
            // default the request type holds.
            if (SchedulerType.HasValue)
            {
                request.SchedulerType = SchedulerType;
            }

            if(StartTime.HasValue)
            {
                request.StartTime = StartTime;
            }

            if (EndTime.HasValue)
            {
                request.EndTime = EndTime;
            }

            if(DeleteBackupInExcess.HasValue)
            {
                request.RetentionCount = DeleteBackupInExcess;
            }
        }
    }
}
