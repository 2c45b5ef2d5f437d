/*
 * Fetches the RunAs authentication bound to resources on a host through the RBAC service and
 * writes it with passphrases blanked. The request always names the host and adds one auth entry
 * only when a resource name is given. Each returned entry then yields two pipeline objects: the
 * application object, followed by its auth record.
 */
using System;
using System.Text;

namespace SnapManager.Client.PSModule
{
  using SMCoreContracts;
    using System.Management.Automation;
  using SnapMgrContracts;
  using SnapMgrCoreResource;

    [Cmdlet(VerbsCommon.Get, "SmResourceRunAs", SupportsShouldProcess = true)]
    public class PSGetResourceAuth : SnapManager.PSModule.PSCmdLetBase
    {
        [Parameter(Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Host name")]
        public string HostName
        {
            get;
            set;
        }

        [Parameter(Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Resource name")]
        public string ResourceName
        {
            get;
            set;
        }

        protected override void ProcessRecord()
        {
            try
            {
                SmAuthRequest request = new SmAuthRequest();
                request.HostEx.HostName = HostName;

                if (!string.IsNullOrEmpty(ResourceName))
                {
                  // A nested object initializer without new sets Name on the AppObject instance
                  // the SmAuthInfo already holds, rather than assigning a new object. It therefore
                  // needs that property to be non-null after construction.
                  SmAuthInfo smAuthInfo = new SmAuthInfo()
                  {
                    AppObject =
                    {
                      Name = ResourceName
                    }
                  };

                  request.AuthInfos.Add(smAuthInfo);
                }

                request.UserOperationContext.User.Token = SnapManager.PSModule.PSCmdLetBase.Token;
                
                SmAuthResponse response = SnapManager.SMSProxy.ProxyFactory.RbacProxy.GetObjectAuthentication(request);

                // A non-empty service message ends the cmdlet before anything is written.
                if (response != null && !string.IsNullOrEmpty(response.Result._message))
                {
                  this.ThrowTerminatingError(new ErrorRecord(new Exception(response.Result._message),
                      SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED),
                      ErrorCategory.OpenError, this));
                }

                if (response != null && response.AuthInfos != null)
                {
                  // Passphrases are cleared on the returned objects before any are written, so the
                  // written Auth objects carry an empty passphrase.
                  response.AuthInfos.ForEach((SmAuthInfo item) => item.Auth.Passpharse = string.Empty);
                  foreach (var auth in response.AuthInfos)
                  {
                    WriteObject(auth.AppObject);
                    WriteObject(auth.Auth);
                  }
                }
            }
            catch (Exception ex)
            {
                LogUtility.WriteLog(eLogLevel.Error, "PSAddResourceAuth failed - " + ex.Message);
                this.ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message),
              SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED),
              ErrorCategory.OpenError, this));
            }
        }
    }
}
