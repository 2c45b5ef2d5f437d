/*
 * Sends a modify request for the tenant with the given name and description through the RBAC proxy
 * and writes the tenant returned by the service. ProcessRecord logs around ModifyTenant, which
 * builds an SmModifyTenantRequest from the trimmed Name and Description plus the shared
 * PSCmdLetBase.Token. A non-empty result message or any exception ends the command with a
 * terminating error under the localized operation-failed text.
 */
namespace SmPSSnapin
{
    using System;
    using System.Management.Automation;
    using SnapManager.PSModule;

    /// <summary>
    /// Class to modify tenant
    /// </summary>
    public class PSModifyTenant : PSCmdLetBase
    {
        #region "Parameters"

        /// <summary>
        /// Gets or sets name of tenant to be modified.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Name of the Tenant.")]
        public new string Name { get; set; }

        /// <summary>
        /// Gets or sets description of the tenant.
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Description of the Tenant.")]
        public string Description { get; set; }

        #endregion

        #region "Overrides"

        /// <summary>
        /// Implements cmdlet presentation logic.
        /// </summary>
        protected override void ProcessRecord()
        {
            // Exceptions from ModifyTenant, including the terminating error it raises itself, are
            // logged below without an error level. They are then raised again as a new terminating
            // error that keeps only the message.
            try
            {
                // Write command start to debug log
                string cmdletName = MyInvocation.MyCommand.Name;
                this.WriteDebug(string.Format("Starting process", cmdletName));
                SnapMgrContracts.LogUtility.WriteLog(string.Format("Starting process", cmdletName));
                ModifyTenant();
                this.WriteDebug(string.Format("Process ended successfully", cmdletName));
                SnapMgrContracts.LogUtility.WriteLog(string.Format("Process ended successfully", cmdletName));
            }
            catch (Exception e)
            {
                SnapMgrContracts.LogUtility.WriteLog("Add Role failed reason = " + e.Message);
                this.ThrowTerminatingError(new ErrorRecord(new Exception(e.Message), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
            }
        }

        #endregion
        #region "Inherits"

        /// <summary>
        /// Method to modify a tenant
        /// </summary>
        private void ModifyTenant()
        {
            SnapMgrContracts.LogUtility.WriteLog("ModifyTenant Enter");

            SMCoreContracts.SmModifyTenantRequest request = new SMCoreContracts.SmModifyTenantRequest();
            SMCoreContracts.SmTenant tenant = new SMCoreContracts.SmTenant();
            tenant.Name = Name != null ? Name.Trim(): string.Empty;
            // An omitted Description is sent as an empty string, not null, so the request always
            // carries a description value; " new text " is sent as "new text".
            tenant.Description = Description != null ? Description.Trim() : string.Empty;
            
            request.UserOperationContext.User.Token = PSCmdLetBase.Token;
            request.Tenant = tenant;

            SMCoreContracts.SmModifyTenantResponse response = SnapManager.SMSProxy.ProxyFactory.RbacProxy.ModifyTenant(request);

            // Failure is judged by the message text alone. A null response skips this check and
            // the output step, leaving the command silent.
            if  (response != null && !string.IsNullOrEmpty(response.Result._message))
            {
                this.ThrowTerminatingError(new ErrorRecord(new Exception(response.Result._message),SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.OPERATION_FAILED),ErrorCategory.OpenError,this));
            }

            // The tenant written is the service's copy from the response, not the local object
            // built above.
            if (response != null && response.Tenant != null)
            {
                this.WriteObject(response.Tenant);
            }

            SnapMgrContracts.LogUtility.WriteLog("ModifyTenant Exit");
        }
        #endregion
    }
}
