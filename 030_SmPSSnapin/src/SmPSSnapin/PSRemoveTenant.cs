/*
 * Implements the Remove-SmTenant cmdlet, which deletes a tenant by name through the RBAC proxy
 * once PowerShell confirmation allows it. ProcessRecord checks ShouldProcess first and calls
 * RemoveTenant only when it agrees. RemoveTenant builds a delete request that carries just the
 * tenant name and the shared PSCmdLetBase token. A non-empty result message from the service, or
 * any exception raised along the way, ends the pipeline with a terminating error under the
 * OPERATION_FAILED resource string.
 */
using System;
using System.Linq;
using System.Security.Principal;
using System.Management.Automation;
using SnapManager.SMSProxy;
using SnapMgrCoreResource;
using SMCoreContracts;
using SnapMgrHelper;

namespace SmPSSnapin
{
    /// <summary>
    /// This class will remove an existing tenant.
    /// </summary>
    [Cmdlet(VerbsCommon.Remove, "SmTenant", SupportsShouldProcess = true, ConfirmImpact = ConfirmImpact.High)]
    public class PSRemoveTenant : SnapManager.PSModule.PSCmdLetBase
    {
        #region Parameters

        /// <summary>
        /// Bound by property name from piped objects, so each incoming object with a Name property
        /// gives one removal. It is the only value copied into the delete request.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Name of the Tenant.")]
        public string Name { get; set; }
        #endregion

        /// <summary>
        /// Process and execute the remove tenant command.
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                string commandName = MyInvocation.MyCommand.Name;
                WriteDebug(string.Format("Starting process", commandName));
                SnapMgrContracts.LogUtility.WriteLog(string.Format("Starting process", commandName));

                ShouldProcessReason shouldProcessReason;

                // The same resource text is used as both the description and the warning passed to
                // ShouldProcess. Because ConfirmImpact is High, PowerShell prompts under the
                // default confirm preference unless -Confirm:$false is given.
                string deleteString = SnapMgrResourceAccessor.GetString("IDS_CMDLET_TENANT_REMOVE");

                //Confirm
                if (!ShouldProcess(deleteString, deleteString ?? string.Empty, commandName, out shouldProcessReason))
                {
                    // shouldProcessReason is WhatIf when -WhatIf caused the refusal, otherwise
                    // None. In either case nothing is deleted.
                    WriteDebug(string.Format("Should process returned false for reason: {0}", shouldProcessReason));
                    SnapMgrContracts.LogUtility.WriteLog(string.Format("Should process returned false for reason: {0}", shouldProcessReason));
                    return;
                }


                RemoveTenant();

                WriteDebug(string.Format("Process ended successfully", commandName));
                SnapMgrContracts.LogUtility.WriteLog(string.Format("Process ended successfully", commandName));
            }
            catch (Exception ex)
            {
                SnapMgrContracts.LogUtility.WriteLog(SnapMgrContracts.eLogLevel.Error, "Add Role failed reason = " + ex.Message);
                // Only the message of the original exception is kept. Its type and stack trace are
                // not carried into the ErrorRecord.
                ThrowTerminatingError(new ErrorRecord(new System.Exception(ex.Message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.NotSpecified, this));
                return;
            }
        }

        /// <summary>
        /// Function to remove a tenant object from SMCore
        /// </summary>
        private void RemoveTenant()
        {
            SnapMgrContracts.LogUtility.WriteLog("RemoveTenant Enter");
            SmDeleteTenantRequest request = new SmDeleteTenantRequest();
            SmTenant tenant = new SmTenant();
            tenant.Name = this.Name;
            request.Tenant = tenant;
            request.UserOperationContext.User.Token = SnapManager.PSModule.PSCmdLetBase.Token;
            SmDeleteTenantResponse response = ProxyFactory.RbacProxy.DeleteTenant(request);
            // A null response counts as success. Only a non-empty Result._message counts as
            // failure.
            if (response != null && !String.IsNullOrEmpty(response.Result._message))
            {
                ThrowTerminatingError(new ErrorRecord(new System.Exception(response.Result._message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.NotSpecified, this));
            }
            SnapMgrContracts.LogUtility.WriteLog("RemoveTenant Exit");
        }
    }
}
