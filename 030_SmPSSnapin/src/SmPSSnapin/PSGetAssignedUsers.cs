/*
 * Looks up the users assigned to one role by name and writes each returned user to the pipeline as
 * a separate object. ProcessRecord wraps GetAssignedUsers with start and end logging and converts
 * any exception into a terminating error keyed by the localized OPERATION_FAILED text.
 * GetAssignedUsers sends an SmRole carrying only the name, together with the session Token,
 * through the RBAC proxy. It stops on a non-empty result message and otherwise streams the user
 * list as returned.
 */
using System;
using System.Management.Automation;
using SnapManager.PSModule;
using SnapMgrCoreResource;
using SnapMgrContracts;
using SMCoreContracts;
using SnapManager.SMSProxy;

namespace SmPSSnapin
{
    /// <summary>
    /// This cmdlet is used to get the Assigned Users 
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "SmAssignedUsers", SupportsShouldProcess = true)]
    public class PSGetAssignedUsers : PSCmdLetBase
    {
        /// <summary>
        /// It's Name of the Role.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
            HelpMessage = "Name of the Role.")]
        public String RoleName { get; set; }

        /// <summary>
        /// Gets the users assigned to the role
        /// </summary>
        protected override void ProcessRecord()
        {
            // Any exception here, whether from the request or the proxy, is logged and rethrown as
            // one terminating error; this log call uses the overload without an eLogLevel
            // argument.
            try
            {
                string cmdName = MyInvocation.MyCommand.Name;

                WriteDebug(string.Format("Starting process", cmdName));

                LogUtility.WriteLog(string.Format("Starting process", cmdName));
                GetAssignedUsers();

                WriteDebug(string.Format("Process ended successfully", cmdName));
                LogUtility.WriteLog(string.Format("Process ended successfully", cmdName));
            }
            catch (Exception e)
            {
                LogUtility.WriteLog("GetAssignedUsers failed reason = " + e.Message);

                this.ThrowTerminatingError(new ErrorRecord(new Exception(e.Message),
                        SnapMgrResourceAccessor.GetString
                        (MessageConstants.OPERATION_FAILED),
                        ErrorCategory.OperationStopped, this));
            }
        }

        /// <summary>
        /// Get the users assigned to the role
        /// </summary>
        private void GetAssignedUsers()
        {
            LogUtility.WriteLog("GetAssignedUsers Enter");

            SmGetAssignedUsersRequest request = new SmGetAssignedUsersRequest();

            SmRole role = new SmRole();
            role.Name = this.RoleName;
            request.Role = role;
            // The session Token from PSCmdLetBase rides in the operation context, separate from
            // the SmRole.
            request.UserOperationContext.User.Token = Token;

            SmGetAssignedUsersResponse response = ProxyFactory.RbacProxy.GetAssignedUsers(request);
            // Failure is judged by the message alone; the error code is not checked.
            if (response != null && string.IsNullOrEmpty(response.Result._message) == false)
            {
                this.ThrowTerminatingError(new ErrorRecord(new Exception(response.Result._message),
                        SnapMgrResourceAccessor.GetString
                        (MessageConstants.OPERATION_FAILED),
                        ErrorCategory.OperationStopped, this));
            }

            // Null or empty results produce no output and no error; otherwise each SmUser is
            // written individually, so a role held by two users emits two objects.
            if (response != null && response.Users != null && response.Users.Count > 0)
            {
                foreach (SmUser user in response.Users)
                {
                    WriteObject(user);
                }
            }

            LogUtility.WriteLog("GetAssignedUsers Exit");
        }
    }
}
