/*
 * Defines Add-SmRunAs, which registers a named run-as account with the service. ProcessRecord
 * checks the mode and the name and turns the credential's password into a plain string. It
 * requires an instance name for SQL mode, then sends the account with the password passed to
 * SmEncryption.Encrypt together with the lower-cased user name. Every failure, whether a check,
 * the proxy call or a non-empty result message, ends in a terminating error; success writes
 * nothing.
 */
using System;
using System.Text;
using System.Management.Automation;
using SnapManager.PSModule;
using SnapManager.SMSProxy;
using SnapManager.Rbac;
using SnapMgrContracts;
using SnapMgrCoreResource;
using SMCoreContracts;

namespace SnapManager.Client.PSModule
{
    [Cmdlet("Add", "SmRunAs", SupportsShouldProcess = true)]
    public class PSAddSmResourceAuth : PSCmdLetBase
    {

        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Friendly Name")]
        public string Name { get; set; }

        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "RunAs Mode")]
        public SmAuthMode AuthMode { get; set; }

        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Instance Name")]
        public string InstanceName { get; set; }

        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "RunAs account UserName and Password")]
        [Credential]
        public PSCredential Credential { get; set; }


        protected override void ProcessRecord()
        {
            try
            {
                // These checks throw plain exceptions so the catch below reports them through the
                // same terminating-error path as service failures. SmAuthMode.None is rejected
                // even though the parameter is mandatory.
                if ((AuthMode == SmAuthMode.None))
                {
                    throw new Exception("Invalid authentication mode");
                }

                if ((string.IsNullOrEmpty(Name)))
                {
                    throw new Exception("Invalid name");
                }


                SmCreateRunAsAccountRequest createRunAsAccountRequest = new SmCreateRunAsAccountRequest();
                createRunAsAccountRequest.UserOperationContext.User.Token = Token;


                // The password is unwrapped here, before the SQL instance check, and is used only
                // as an argument to Encrypt below.
                string password = SmEncryption.SecureStringToString(Credential.Password);
                // SQL mode needs InstanceName. For example, -AuthMode SQL without -InstanceName
                // fails here with the IDS_CMDLET_INSTANCE_NAME_REQUIRED resource text, while other
                // modes may omit it.
                if ((AuthMode == SmAuthMode.SQL && string.IsNullOrEmpty(InstanceName)))
                {
                    throw new Exception(SnapMgrResourceAccessor.GetString("IDS_CMDLET_INSTANCE_NAME_REQUIRED"));
                }

                // The user name is lower-cased only as Encrypt's first argument, so "Admin" and
                // "admin" give the same input there. UserName itself keeps the casing as typed.
                createRunAsAccountRequest.Auth = new SmAuth()
                {
                    RunAsName = Name,
                    AuthMode = AuthMode,
                    UserName = Credential.UserName,
                    Passpharse = SmEncryption.Encrypt(Credential.UserName.ToLower(), password),
                    InstanceName = InstanceName
                };

                SmCreateRunAsAccountResponse createRunAsAccountResponse = ProxyFactory.RbacProxy.CreateRunAsAccount(createRunAsAccountRequest);
                // A non-empty result message is raised as a terminating error regardless of error
                // code. A null response counts as success.
                if (createRunAsAccountResponse != null && !string.IsNullOrEmpty(createRunAsAccountResponse.Result._message))
                {
                    ThrowTerminatingError(new ErrorRecord(new Exception(createRunAsAccountResponse.Result._message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.NotSpecified, this));

                }

            }
            catch (Exception ex)
            {
                LogUtility.WriteLog(eLogLevel.Error, "Add Policy failed reason = " + ex.Message);
                ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.NotSpecified, this));
            }

        }
    }
}
