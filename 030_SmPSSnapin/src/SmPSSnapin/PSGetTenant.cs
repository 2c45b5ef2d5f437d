/*
 * Gets tenants from the RBAC service and writes each one to the pipeline. The optional Name is
 * placed on the request's tenant as a filter. ProcessRecord wraps GetTenant with debug and log
 * messages, and turns any failure into a terminating error.
 */
using SMCoreContracts;
using SnapManager.PSModule;
using SnapManager.SMSProxy;
using SnapMgrContracts;
using SnapMgrCoreResource;
using System;
using System.Management.Automation;

namespace SmPSSnapin
{
    /// <summary>
    /// This cmdlet will query all tenants.
    /// </summary>
    public class PSGetTenant : PSCmdLetBase
    {
        #region Parameters
        /// <summary>
        /// Null when omitted. It is copied unchanged into the request's tenant, so one query covers
        /// both the filtered and unfiltered cases.
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Name of the Tenant.")]
        public string Name
        {
            get;
            set;
        }

        #endregion

        /// <summary>
        /// Queries the tenants and writes them to the pipeline.
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                string Operation = MyInvocation.MyCommand.Name;
                WriteDebug(string.Format("Starting process", Operation));
                LogUtility.WriteLog(string.Format("Starting process", Operation));

                GetTenant();

                WriteDebug(string.Format("Process ended successfully", Operation));
                LogUtility.WriteLog(string.Format("Process ended successfully", Operation));
            }
            catch (Exception ex)
            {

                LogUtility.WriteLog(eLogLevel.Error,"Get Tenant failed reason = " + ex.Message);
                // ThrowTerminatingError inside GetTenant throws, so a service failure is also
                // caught here, logged at error level and raised again with the same message.
                ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
            }
        }

        #region Write Methods

        /// <summary>
        /// Builds one request that carries the session token and a tenant holding only Name, then
        /// calls RbacProxy.GetTenant. A non-empty result message ends the command whatever the
        /// tenants list holds. A null response or an empty list writes nothing.
        /// </summary>
        private void GetTenant()
        {
            LogUtility.WriteLog("GetTenant Enter");
            SmGetTenantRequest request = new SmGetTenantRequest();
            SmTenant tenant = new SmTenant();
            tenant.Name = this.Name;
            request.Tenant = tenant;
            request.UserOperationContext.User.Token = Token;
            SmGetTenantResponse response = ProxyFactory.RbacProxy.GetTenant(request);

            // Failure is judged by a non-empty Result._message, not by an error code.
            if (response != null && string.IsNullOrEmpty(response.Result._message) == false)
            {
                ThrowTerminatingError(new ErrorRecord(new Exception(response.Result._message), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
            }

            if (response != null && (response.Tenants != null) && (response.Tenants.Count > 0))
            {
                foreach (SmTenant tn in response.Tenants)
                {
                    // Each tenant is written on its own, so later commands in the pipeline receive
                    // single SmTenant objects rather than the list.
                    WriteObject(tn);
                }
            }

            LogUtility.WriteLog("GetTenant Exit");
        }
        #endregion
    }
}
