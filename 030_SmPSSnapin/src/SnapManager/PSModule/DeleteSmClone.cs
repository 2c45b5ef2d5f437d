/*
 * Deletes a clone by name with a single DeleteClone call, without first checking that the clone
 * exists. Failure is detected through a non-zero result error code. Every failure, whether from
 * the service or an exception, ends the command with a terminating error that has the fixed ID
 * "Clone delete failed".
 */
using System;
using System.Management.Automation;
using SnapManager.PSModule;
using SMCoreContracts;
using SnapMgrContracts;
using SnapManager.SMSProxy;
using SnapMgrCoreResource;

namespace SnapManager.PSModule
{
    /// <summary>
    /// This Cmdlet will enable Backup administrators to delete an existing clone\r
    /// </summary>
    [Cmdlet("Delete", "SmClone", SupportsShouldProcess = true, SupportsTransactions = false, ConfirmImpact = ConfirmImpact.Medium)]

    internal class DeleteSmClone : PSCmdLetBase
    {
        /// <summary>
        /// Set to false in the catch block when the delete fails.
        /// </summary>
        bool bOperationSuccess = true;
        /// <summary>
        /// Clone Name
        /// </summary>
        [Alias(new string[] { "clone" })]
        [Parameter(Position = 0, Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = false, HelpMessage = "Name clone to delete")]
        public string CloneName
        {
            get;
            set;
        }

        protected override void ProcessRecord()
        {
            try
            {
                base.ProcessRecord();

                SmDeleteCloneRequest cmdletRequest = new SmDeleteCloneRequest();
                SmClone tempClone = new SmClone();
                tempClone.CloneName = CloneName;
                cmdletRequest.clones.Add(tempClone);
                // The token is the session token held on PSCmdLetBase.
                cmdletRequest.UserOperationContext.User.Token = PSCmdLetBase.Token;
                // A failure that the service returns ends the command as an exception does.
                SmDeleteCloneResponse response = ProxyFactory.CloneManagementProxy.DeleteClone(cmdletRequest);
                if (response != null && response.Result._errorCode != 0)
                {
                    ThrowTerminatingError(new ErrorRecord(new Exception(response.Result._message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
                }
            }
            catch (Exception e)
            {
                bOperationSuccess = false;
                // The ThrowTerminatingError above is also caught here. Its message is kept, but
                // its error ID and category are replaced with "Clone delete failed" and
                // InvalidResult.
                ThrowTerminatingError(new ErrorRecord(new Exception(e.Message),"Clone delete failed" , ErrorCategory.InvalidResult, this));
            }
        }
    }
}
