/*
 * Implements Set-SmRunAs, which changes a stored run-as account on the server. ProcessRecord
 * checks the mode and name and requires an instance name for SQL mode. It encrypts the
 * credential's password keyed on the lower-cased user name, then sends the account details with
 * the session token through the RBAC proxy. A non-empty result message or any exception becomes a
 * terminating error.
 */
using System;
using System.Management.Automation;
using SMCoreContracts;
using SnapManager.SMSProxy;
using SnapMgrContracts;
using SnapManager.Rbac;
using SnapMgrCoreResource;
namespace SnapManager.Client.PSModule
{
    [Cmdlet(VerbsCommon.Set, "SmRunAs", SupportsShouldProcess = true)]
    public class PSModifySmRunAs : SnapManager.PSModule.PSCmdLetBase
    {
        /// <summary>
        /// Name identifies the run-as account to change; like the other parameters here it can also
        /// bind from a piped object's property of the same name.
        /// </summary>
        [Parameter(
           Mandatory = true,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true,
           HelpMessage = "Friendly Name")]
        public String Name
        {
            get;
            set;
        }

        [Parameter(
           Mandatory = true,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true,
           HelpMessage = "RunAs Mode")]
        public SmAuthMode AuthMode
        {
            get;
            set;
        }

        [Parameter(
           Mandatory = false,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true,
           HelpMessage = "Instance Name")]
        public String InstanceName
        {
            get;
            set;
        }

        /// <summary>
        /// The Credential attribute lets a plain user name string be given, which PowerShell turns
        /// into a credential prompt.
        /// </summary>
        [Parameter(
           Mandatory = true,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true,
           HelpMessage = "RunAs account UserName and Password")]
        [Credential()]
        public PSCredential Credential
        {
            get;
            set;
        }

        protected override void ProcessRecord()
        {
            try
            {

                // None is rejected before any request is built, since it names no usable mode.
                if (AuthMode == SmAuthMode.None)
                {
                    throw new Exception("Invalid authentication mode");
                }

                if (String.IsNullOrEmpty(Name))
                {
                    throw new Exception("Invalid name");
                }

                SmModifyRunAsAccountRequest request = new SmModifyRunAsAccountRequest();

                request.UserOperationContext.User.Token = SnapManager.PSModule.PSCmdLetBase.Token;

                // Converts the SecureString to plain text so it can be passed to
                // SmEncryption.Encrypt below.
                String strPassword = SmEncryption.SecureStringToString(Credential.Password);

                // A SQL-mode account without InstanceName fails with the localized instance-name
                // message before anything is sent.
                if (AuthMode == SmAuthMode.SQL && String.IsNullOrEmpty(InstanceName))
                {
                    throw new Exception(SnapMgrResourceAccessor.GetString("IDS_CMDLET_INSTANCE_NAME_REQUIRED"));
                }

                // The user name is lower-cased only as the encryption input; UserName is sent as
                // typed. For example, "DOMAIN\Admin" is sent unchanged but encrypts the password
                // with "domain\admin".
                request.Auth = new SmAuth { RunAsName = Name, AuthMode = AuthMode, UserName = Credential.UserName, Passpharse = SmEncryption.Encrypt(Credential.UserName.ToLower(), strPassword), InstanceName = InstanceName };

                SmModifyRunAsAccountResponse response = ProxyFactory.RbacProxy.ModifyRunAsAccount(request);


                if (response != null && !string.IsNullOrEmpty(response.Result._message))
                {
                    ThrowTerminatingError(new ErrorRecord(new Exception(response.Result._message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
                }
            }
            catch (Exception ex)
            {
                LogUtility.WriteLog(eLogLevel.Error, "Add Policy failed reason = " + ex.Message);
                ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
            }
        }
    }
}
