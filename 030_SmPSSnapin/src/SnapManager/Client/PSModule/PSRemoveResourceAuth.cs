/*
 * Removes the run-as authentication attached to one resource. It sends a single SmAuthInfo whose
 * AppObject.Id is ResourceName to RbacProxy.RemoveObjectAuthentication and writes the returned
 * AuthInfos. A non-empty result message, or any exception, ends the command with a terminating
 * error.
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
    [Cmdlet("Remove", "SmResourceRunAs", SupportsShouldProcess = true)]
    public class PSRemoveResourceAuth : PSCmdLetBase
    {
        #region Parameters
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Resource name")]
        public string ResourceName
        {
            get;
            set;
        }
        #endregion

        protected override void ProcessRecord()
        {
            try
            {

                SmAuthRequest request = new SmAuthRequest();
                request.UserOperationContext.User.Token = Token;
                SmAuthInfo authInfo = new SmAuthInfo();
                // The resource name is sent as the object Id. No lookup turns it into another
                // identifier first.
                authInfo.AppObject.Id = ResourceName;

                request.AuthInfos.Add(authInfo);
                

                SmAuthResponse response = ProxyFactory.RbacProxy.RemoveObjectAuthentication(request);
                // Failure is judged by a non-empty Result._message.
                if (response != null && string.IsNullOrEmpty(response.Result._message) == false)
                {
                    ThrowTerminatingError(new ErrorRecord(new Exception(response.Result._message), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
                }

                // A null response or a null AuthInfos list ends the record quietly, with no
                // output.
                if ((response == null) || (response.AuthInfos == null))
                    return;

                // Written without enumeration, so the whole AuthInfos collection reaches the
                // pipeline as one object.
                WriteObject(response.AuthInfos);
            }
            catch (Exception ex)
            {
                LogUtility.WriteLog("PSAddResourceAuth failed - " + ex.Message);
                ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
            }
        }
    }
}
