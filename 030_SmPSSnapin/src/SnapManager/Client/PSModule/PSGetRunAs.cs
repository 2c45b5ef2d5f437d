/*
 * Lists RunAs accounts from the RBAC service, optionally narrowed by name, and writes them with
 * passphrases blanked. A service message ends the cmdlet with a terminating error. A null response
 * or a null account list returns quietly with no output.
 */
using System;
using System.Linq;
using System.Management.Automation;
using System.Text;

namespace SnapManager.Client.PSModule
{
    using SnapMgrContracts;
    using SMCoreContracts;
    using SnapMgrCoreResource;

    [Cmdlet(VerbsCommon.Get, "SmRunAs", SupportsShouldProcess = true)]
    public class PSGetRunAs : SnapManager.PSModule.PSCmdLetBase
    {
        [Parameter(Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "RunAs Name")]
        public string Name
        {
            get;
            set;
        }

        protected override void ProcessRecord()
        {
            try
            {
                SmGetRunAsAccountRequest request = new SmGetRunAsAccountRequest();
                // An omitted -Name leaves RunAsName null in the request.
                request.Auth.RunAsName = Name;
                request.UserOperationContext.User.Token = SnapManager.PSModule.PSCmdLetBase.Token;  

                SmGetRunAsAccountResponse response =
                      SnapManager.SMSProxy.ProxyFactory.RbacProxy.GetRunAsAccount(request);

                if (response != null && !string.IsNullOrEmpty(response.Result._message))
                {
                    this.ThrowTerminatingError(new ErrorRecord(new Exception(response.Result._message),
                        SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED),
                        ErrorCategory.OpenError, this));
                }

                if(response == null || response.Auths == null)
               {
                   return;
               }

                // Select is deferred, so each passphrase is set to empty only as the sequence is
                // enumerated. It modifies the SmAuth objects from the response in place rather
                // than copies of them.
                var auths = response.Auths.Select((SmAuth auth) =>
                            {
                                auth.Passpharse = string.Empty;
                                return auth;
                            });
                

                // The one-argument WriteObject does not enumerate, so the sequence is passed on as
                // a single pipeline object.
                WriteObject(auths);
            }
            catch (Exception ex)
            {
                LogUtility.WriteLog(eLogLevel.Error, "Add Policy failed reason = " + ex.Message);
                this.ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message),
                    SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED),
                    ErrorCategory.OpenError, this));
            }
        }

       
    }
}
