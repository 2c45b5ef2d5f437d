/*
 * Sends a create-tenant request through the RBAC proxy and writes the tenant the service returns
 * to the pipeline. ProcessRecord logs start and end around CreateTenant. CreateTenant builds an
 * SmCreateTenantRequest from the trimmed Name and Description and the optional Enabled flag,
 * attaches the shared PSCmdLetBase.Token and sends it. A non-empty result message from the
 * service, or any exception on the way, ends the command with a terminating error labeled with the
 * localized operation-failed text.
 */
namespace SmPSSnapin
{
    using System;
    using System.Management.Automation;
    using SnapManager.PSModule;
    using SnapMgrContracts;
    using SnapMgrHelper;

    /// <summary>
    /// Class to Create a Tenant
    /// </summary>
    public class PSAddTenant : PSCmdLetBase
    {
        #region "Parameters"

        /// <summary>
        /// Gets or sets tenant name.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Name of the tenant.")]
        public new string Name { get; set; }

        /// <summary>
        /// Gets or sets tenant description.
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Description of the tenant.")]
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets Enabled
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Enabled or not")]
        public bool? Enabled { get; set; }

        #endregion

        #region "Overrides"

        /// <summary>
        /// Implements cmdlet presentation logic.
        /// </summary>
        protected override void ProcessRecord()
        {
            // Any exception from CreateTenant lands in the catch below, including the one raised
            // by CreateTenant's own ThrowTerminatingError call. The catch logs it at error level
            // and raises a fresh terminating error that carries only the original message.
            try
            {
                // Write command start to debug log
                string cmdletName = MyInvocation.MyCommand.Name;
                this.WriteDebug(string.Format("Starting process", cmdletName));
                SnapMgrContracts.LogUtility.WriteLog(string.Format("Starting process", cmdletName));
                CreateTenant();
                this.WriteDebug(string.Format("Process ended successfully", cmdletName));
                SnapMgrContracts.LogUtility.WriteLog(string.Format("Process ended successfully", cmdletName));
            }
            catch (Exception e)
            {
                SnapMgrContracts.LogUtility.WriteLog(eLogLevel.Error, "Add tenant failed reason = " + e.Message);
                this.ThrowTerminatingError(new ErrorRecord(new Exception(e.Message), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
            }
        }

        #endregion
        #region "Inherits"

        /// <summary>
        /// Method to Create a tenant
        /// </summary>
        private void CreateTenant()
        {
            SnapMgrContracts.LogUtility.WriteLog("CreateTenant Enter");

            SMCoreContracts.SmCreateTenantRequest request = new SMCoreContracts.SmCreateTenantRequest();
            SMCoreContracts.SmTenant tenant = new SMCoreContracts.SmTenant();
            // Trimming means " Finance " is sent as "Finance"; a null Name becomes an empty string
            // instead of a null field, and Description is handled the same way.
            tenant.Name = Name != null ? Name.Trim(): string.Empty;
            tenant.Description = Description != null ? Description.Trim() : string.Empty;
            // Enabled is nullable, so the parameter has three states: when the caller omits it,
            // tenant.Enabled is left as SmTenant's constructor set it rather than forced to false.
            if (Enabled.HasValue)
            {
                tenant.Enabled = Enabled.Value;
            }

            request.Tenant = tenant;
            request.UserOperationContext.User.Token = PSCmdLetBase.Token;
            SMCoreContracts.SmCreateTenantResponse response = SnapManager.SMSProxy.ProxyFactory.RbacProxy.CreateTenant(request);

            // A non-empty _message counts as failure whatever the error code is. A null response
            // skips both this check and the output below, so the command then ends with no output
            // and no error.
            if  (response != null && !string.IsNullOrEmpty(response.Result._message))
            {
                this.ThrowTerminatingError(new ErrorRecord(new Exception(response.Result._message),SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.OPERATION_FAILED),ErrorCategory.OpenError,this));
            }

            if (response != null && response.Tenant != null)
            {
                this.WriteObject(response.Tenant);
            }

            SnapMgrContracts.LogUtility.WriteLog("CreateRole Exit");
        }
        #endregion
    }
}
