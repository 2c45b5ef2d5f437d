/*
 * Logs a user in to the SnapManager service with a PowerShell credential and a role name, then
 * writes the login response. ProcessRecord makes sure a base URL is available and calls
 * CreateSession. CreateSession turns the secure password into plain text, builds an SmLoginRequest
 * with an encrypted passphrase, the role and a host name, points RestClient at the base URL and
 * sends the request through RbacProxy. On success the user token from the response is stored in
 * token; any failure surfaces as a terminating error that ProcessRecord traces and rethrows.
 */
using SnapDrive.Proxy;
using SnapDrive.Resources;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Common.Configuration;
using SnapDrive.Pelnetia.Common.Infrastructure;
using System;
using System.Management.Automation;
using System.ServiceModel;
using SnapManager.Rbac;
using System.Security;

namespace SnapDrive.Client.PSModule
{
    /// <summary>
    /// Open a session for an account.
    /// Cmdlet: Open-SMSession.
    /// </summary>
    public class PSOpenSmSession : SdCmdlet
    {
        /// <summary>
        /// Login Credentials
        /// </summary>
        [Credential]
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Credential Information.")]
        public PSCredential Credential
        {
            set;
            get;
        }

        /// <summary>
        /// Role name with which the login is expected
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Role Name.")]
        public string RoleName
        {
            set;
            get;
        }

        protected override void ProcessRecord()
        {
            try
            {
                string commandName = MyInvocation.MyCommand.Name;
                WriteDebug(string.Format("Starting process {0}", commandName));


                PelnetiaLogger.LogTrace(string.Format("Starting process", commandName));

                WriteVerbose(string.Format("{0} {1}", (SDResources.CMDLET_SMS_VERBOSE_START_LOGIN), (commandName)));

                // When no web API configuration is loaded yet, SetSMSBaseUrl is called first,
                // before SMSbaseUrl is read for the call below.
                if (SdCmdlet.SMSWebAPIconfiguration == null)
                {
                    SetSMSBaseUrl();
                }

                SmLoginResponse response = null;

                response = CreateSession(Credential.UserName, Credential.Password, SMSbaseUrl, true);

                WriteDebug(string.Format("Process ended successfully", commandName));
                PelnetiaLogger.LogTrace(string.Format("Process ended successfully", commandName));
                WriteVerbose(string.Format("{0} {1}", commandName, (SDResources.CMDLET_SMS_VERBOSE_END_LOGIN)));

                // The second argument tells PowerShell to enumerate the response if it is a
                // collection rather than write it as one object.
                WriteObject(response, true);
            }
            catch (Exception ex)
            {
                // Every failure, including the terminating errors raised inside CreateSession,
                // ends here, is traced and is then raised again to the caller.
                PelnetiaLogger.LogTrace("Login failed reason = " + ex.Message);
                throw;
            }
        }

        /// <summary>
        /// RunProgress only controls whether a progress record is shown. BaseURL and RoleName are
        /// checked before any network call, and an empty value in either stops the cmdlet with a
        /// terminating error.
        /// </summary>
        internal SmLoginResponse CreateSession(string Cred_UserName, SecureString Cred_Password, string BaseURL, bool RunProgress)
        {
            /// Process the login and establish a session.
            string password = SmEncryption.SecureStringToString(Cred_Password);

            /// Create a request
            SmLoginRequest request = new SmLoginRequest();
            SmUser user = new SmUser();
            // The passphrase is built from both the user name and the plain password; of the two
            // user fields set here, only Name and Passphrase carry credential data.
            user.Passphrase = SmEncryption.Encrypt(Cred_UserName, password);
            user.Name = Cred_UserName;
            request.UserOperationContext.User = user;

            //set the root URI to use
            if (!string.IsNullOrEmpty(BaseURL))
            {
                RestClient.SetSMSBaseUrl(BaseURL);
            }
            else
            {
                this.ThrowTerminatingError(new ErrorRecord(new Exception(SDResources.CMDLET_SMS_INVALID_BASE_URL), @"Failed to login", ErrorCategory.InvalidOperation, this));
            }
            if (string.IsNullOrEmpty(RoleName))
            {
                this.ThrowTerminatingError(new ErrorRecord(new Exception(SDResources.CMDLET_SMS_INVALID_ROLE_NAME), @"Failed to login", ErrorCategory.InvalidOperation, this));
            }

            ProgressRecord record = null;
            if (RunProgress)
            {
                record = new ProgressRecord(1, "Open session", "Establishing session ..Please wait!");
                WriteProgress(record);
            }

            RbacProxy proxy = new RbacProxy();
            SmLoginResponse response = null;

            // An empty Host gives the local machine name, and so does "localhost" in any letter
            // case, since "LocalHost" upper-cases to "LOCALHOST". Any other value is sent as
            // typed.
            request.HostEx = new SmHost() { HostName = string.IsNullOrEmpty(Host) ? System.Environment.MachineName : (Host.ToUpper() == "LOCALHOST" ? System.Environment.MachineName : Host) };
            request.UserOperationContext.User.RoleName = RoleName;

            try
            {
                response = proxy.Login(request);

                // A non-empty result message counts as a failure. The terminating error raised
                // here is caught by the catch below, which replaces it with a "Failed to login"
                // record wrapping its text.
                if (null != response && !string.IsNullOrEmpty(response.Result._message))
                {
                    this.ThrowTerminatingError(new ErrorRecord(new Exception(response.Result._message), SDResources.OPERATION_FAILED, ErrorCategory.NotSpecified, this));
                }

                // The token is stored only after the message check passes, so it is set only when
                // no failure message came back.
                token = response.User.Token;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogTrace(string.Format(SDResources.CMDLET_SMS_FAILED_TO_LOGIN, ex.Message), ex);
                this.ThrowTerminatingError(new ErrorRecord(new Exception(string.Format(SDResources.CMDLET_SMS_FAILED_TO_LOGIN, ex.Message)), @"Failed to login", ErrorCategory.InvalidResult, this));
            }

            return response;
        }
    }
}
