/*
 * Deletes a run-as account by its friendly name through RbacProxy.DeleteRunAsAccount and writes
 * nothing on success. A null or empty name is rejected before any service call. A failure message
 * from the service, or any exception, ends the command with a terminating error.
 */
using SMCoreContracts;
using SnapManager.PSModule;
using SnapManager.SMSProxy;
using SnapMgrContracts;
using SnapMgrCoreResource;
using System;
using System.Management.Automation;

namespace SnapManager.Client.PSModule
{
    [Cmdlet("Remove", "SmRunAs", SupportsShouldProcess = true)]
    public class PSRemoveSmRunAs : PSCmdLetBase
    {
        #region Parameters
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Friendly Name")]
        public string Name
        {
            get;
            set;
        }
        #endregion

        protected override void ProcessRecord()
        {
            try
            {
                // Rejects both null and empty names. The exception is caught below and reported as
                // a terminating error.
                if (string.IsNullOrEmpty(Name))
                    throw new Exception("Invalid name");

                SmDeleteRunAsAccountRequest request = new SmDeleteRunAsAccountRequest();
                request.UserOperationContext.User.Token = Token;
                request.Auth = new SmAuth();
                request.Auth.RunAsName = Name;

                SmDeleteRunAsAccountResponse response = ProxyFactory.RbacProxy.DeleteRunAsAccount(request);
                // A non-empty result message means the delete failed, even if the response also
                // carries other data.
                if (response != null && string.IsNullOrEmpty(response.Result._message) == false)
                {
                    ThrowTerminatingError(new ErrorRecord(new Exception(response.Result._message), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
                }
            }
            catch (Exception ex)
            {
                LogUtility.WriteLog("Add Policy failed reason = " + ex.Message);
                // Validation errors and service failures both end here with the same error ID.
                ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
            }
        }
    }
}
