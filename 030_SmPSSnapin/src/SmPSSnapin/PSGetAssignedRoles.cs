/*
 * Looks up the roles assigned to one user by name and writes each returned role to the pipeline as
 * its own object. ProcessRecord wraps GetAssignedRoles with logging and converts any exception
 * into a terminating error keyed by the localized OPERATION_FAILED text. GetAssignedRoles sends an
 * SmUser carrying only the name, plus the session Token, through the RBAC proxy. It fails on any
 * non-empty result message and otherwise streams the role list unchanged.
 */
using System;
using System.Management.Automation;
using SnapMgrCoreResource;
using SMCoreContracts;
using SnapManager.SMSProxy;
using SnapManager.PSModule;
using SnapMgrContracts;

namespace SmPSSnapin
{
    /// <summary>
    /// This cmdlet is used to get the Assigned Roles 
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "SmAssignedRoles", SupportsShouldProcess = true)]
    public class PSGetAssignedRoles : PSCmdLetBase
    {
        /// <summary>
        /// It's Name of the User.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
            HelpMessage = "Name of the User.")]
        public String UserName { get; set; }

        /// <summary>
        /// Gets the roles assigned to the user
        /// </summary>
        protected override void ProcessRecord()
        {
            // Exceptions from building the request or from the proxy call are logged at error
            // level before being rethrown as a single terminating error.
            try
            {
                string cmdName = MyInvocation.MyCommand.Name;

                WriteDebug(string.Format("Starting process", cmdName));

                LogUtility.WriteLog(string.Format("Starting process", cmdName));
                GetAssignedRoles();

                WriteDebug(string.Format("Process ended successfully", cmdName));
                LogUtility.WriteLog(string.Format("Process ended successfully", cmdName));
            }
            catch (Exception e)
            {
                LogUtility.WriteLog(eLogLevel.Error, "GetAssignedRoles failed reason = " + e.Message);

                this.ThrowTerminatingError(new ErrorRecord(new Exception(e.Message),
                        SnapMgrResourceAccessor.GetString
                        (MessageConstants.OPERATION_FAILED),
                        ErrorCategory.OperationStopped, this));
            }
        }

        /// <summary>
        /// Get the roles assigned to the user
        /// </summary>
        private void GetAssignedRoles()
        {
            LogUtility.WriteLog("GetAssignedRoles Enter");

            SmGetAssignedRolesRequest request = new SmGetAssignedRolesRequest();

            SmUser user = new SmUser();
            user.Name = this.UserName;
            request.User = user;
            // The Token from PSCmdLetBase goes in the operation context; the SmUser itself carries
            // only the name.
            request.UserOperationContext.User.Token = Token;

            SmGetAssignedRolesResponse response = ProxyFactory.RbacProxy.GetAssignedRoles(request);
            // Only the message decides failure here; the error code is not consulted, so a
            // response with an empty message is read as success.
            if (response != null && string.IsNullOrEmpty(response.Result._message) == false)
            {
                this.ThrowTerminatingError(new ErrorRecord(new Exception(response.Result._message),
                        SnapMgrResourceAccessor.GetString
                        (MessageConstants.OPERATION_FAILED),
                        ErrorCategory.OperationStopped, this));
            }

            // A null response, a null list or an empty list all end quietly with no output; a user
            // with three roles yields three separate pipeline objects.
            if (response != null && response.Roles != null && response.Roles.Count > 0)
            {
                foreach (SmRole role in response.Roles)
                {
                    WriteObject(role);
                }
            }

            LogUtility.WriteLog("GetAssignedRoles Exit");
        }
    }
}
