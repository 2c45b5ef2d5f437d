/*
 * Lists the permissions the RBAC service reports for a named user and writes each role attribute
 * to the pipeline as its own object. ProcessRecord logs around GetUserAssignedPermission, which
 * sends an SmGetUserAssignedPermissionsRequest carrying the user name and the shared
 * PSCmdLetBase.Token. A non-empty result message or any exception becomes a terminating error with
 * the localized operation-failed text.
 */
namespace SmPSSnapin
{
    using System;
    using System.Management.Automation;
    using SnapManager.PSModule;
    using SnapMgrContracts;
    using SnapMgrHelper;
    using SMCoreContracts;

    #region "Get user assigned permissions"

    /// <summary>
    /// Class to get the permissions assigned to a user.
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "SmUserAssignedPermission", SupportsShouldProcess = true)]
    public class PSGetUserAssignedPermission : PSCmdLetBase
    {
        #region "Parameters"

        /// <summary>
        /// Gets or sets name of the user.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Name of the User.")]
        public new string Name { get; set; }
        #endregion

        #region "Overrides"

        /// <summary>
        /// Implements cmdlet presentation logic.
        /// </summary>
        protected override void ProcessRecord()
        {
            // The catch below also receives the exception raised by the ThrowTerminatingError
            // inside GetUserAssignedPermission. A failure reported by the service is therefore
            // logged here and raised again as a new terminating error with the same message.
            try
            {
                // Write command start to debug log
                string cmdletName = MyInvocation.MyCommand.Name;
                this.WriteDebug(string.Format("Starting process", cmdletName));
                SnapMgrContracts.LogUtility.WriteLog(string.Format("Starting process", cmdletName));
                GetUserAssignedPermission();
                this.WriteDebug(string.Format("Process ended successfully", cmdletName));
                SnapMgrContracts.LogUtility.WriteLog(string.Format("Process ended successfully", cmdletName));
            }
            catch (Exception e)
            {
                SnapMgrContracts.LogUtility.WriteLog(eLogLevel.Error, "GetUserAssignedPermission failed reason = " + e.Message);
                this.ThrowTerminatingError(new ErrorRecord(new Exception(e.Message), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
            }
        }

        #endregion

        #region "Inherits"

        /// <summary>
        /// Method to get the permissions assigned to a user
        /// </summary>
        private void GetUserAssignedPermission()
        {
            SnapMgrContracts.LogUtility.WriteLog("GetRoleAssignedPermission Enter");
            SMCoreContracts.SmGetUserAssignedPermissionsRequest request = new SMCoreContracts.SmGetUserAssignedPermissionsRequest();
            SMCoreContracts.SmUser user = new SMCoreContracts.SmUser();
            // The name is passed through untrimmed, unlike the tenant cmdlets, so any surrounding
            // spaces reach the service as typed.
            user.Name = Name;
            request.User = user;
            request.UserOperationContext.User.Token = PSCmdLetBase.Token;
            SMCoreContracts.SmGetUserAssignedPermissionsResponse response = SnapManager.SMSProxy.ProxyFactory.RbacProxy.GetUserAssignedPermissions(request);

            // Only the message text decides failure; an empty message with any error code falls
            // through to the output step.
            if (response != null && !string.IsNullOrEmpty(response.Result._message))
            {
                this.ThrowTerminatingError(new ErrorRecord(new Exception(response.Result._message), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
            }

            // Each attribute is written separately, so a user with three attributes yields three
            // pipeline objects. A null response, a null list or an empty list writes nothing and
            // raises no error.
            if (response != null && response.RoleAttributes != null && response.RoleAttributes.Count > 0)
            {
                foreach (SMCoreContracts.SmRoleAttribute roleAttribute in response.RoleAttributes)
                {
                    this.WriteObject(roleAttribute);
                }
            }

            SnapMgrContracts.LogUtility.WriteLog("GetUserAssignedPermission Exit");
        }
        #endregion

    #endregion
    }
}
