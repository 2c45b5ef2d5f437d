/*
 * Implements a PowerShell cmdlet that submits a user name and password for the host named by
 * VsphereOrEsxHost and, on success, echoes the host name and user name back as a VsphereOrEsxInfo
 * object. ProcessRecord builds the request from the credential and sends it to the in-process
 * hypervisor provider in standalone mode, or otherwise over a management channel to Host and Port.
 * Unlike its neighbours, this cmdlet has no SMSession branch. A nonzero SDError writes a
 * non-terminating error and returns early, and the finally block reports bOperationSuccess in
 * every case.
 */
using System;
using System.Management.Automation;
using System.Security;
using SnapDrive.Proxy;
using SnapDrive.Pelnetia.ServiceProviders;
using SnapDrive.HostUtilities;
using SMCoreContracts;
using SnapDrive.Pelnetia.Core.Hypervisor;

namespace SnapDrive.Client.PSModule
{
	[Cmdlet(VerbsCommon.Set, "SdVsphereSetting", SupportsShouldProcess = true, ConfirmImpact = ConfirmImpact.Medium)]
    [OutputType(typeof(VsphereOrEsxInfo))]
    public class SetSdVsphereSetting : SdCmdlet
    {
		private Boolean bOperationSuccess = true;   //This variable will be set to false when there is an exception in the code

        /// <summary>
        /// Position 0 and ValueFromPipeline let host names be piped in. Each one runs ProcessRecord
        /// with the Credential bound for the command.
        /// </summary>
        [Parameter(Position = 0, Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true, HelpMessage = "IP address of the Vsphere server or ESX host")]
        [Alias("vcenter", "esx")]
        public String VsphereOrEsxHost { get; set; }

        [Credential()]
        [Parameter(ParameterSetName = "ByNameSet", Position = 1, Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "User name and Password for login to the Vsphere server or ESX host")]
        public PSCredential Credential { get; set; }

        protected override void BeginProcessing()
        {
            WriteDebug(String.Format("{0} begin processing", MyCmdletName));
            base.BeginProcessing();
        }

        protected override void ProcessRecord()
        {
			SetVsphereConfigSettingResponse resp = null;
			try
			{
				WriteDebug("set-sdvsphereseting processrecord");
				// The password is converted out of its SecureString form here because the request
				// takes it as a plain string.
				SetVsphereConfigSettingRequest req = new SetVsphereConfigSettingRequest(VsphereOrEsxHost, Credential.UserName, Credential.Password.ConvertToUnsecureString());
				if (IsStandaloneMode())
				{
					WriteDebug("Standalone Mode. The SDW API will be invoked.");
					resp = HypervisorServiceProviderFactory.GetVMwareMgmtSvcProvider().SetVsphereConfigSetting(req);
				}
				else
				{
					WriteDebug("Webservice Mode. The Webservice API will be invoked");
					using (SdChannel<VMWareManagementChannel> client = SdProxyFactory.GetVMWareManagementProxy(Host, Port))
					{
						resp = client.Proxy.SetVsphereConfigSetting(req);
					}
				}
                // Check if the service returned success
                if (resp.Result.SDError != 0)
                {
                    bOperationSuccess = false;
                    WriteError(new ErrorRecord(new Exception(resp.Result.Message), resp.Result.SDError.ToString(), ErrorCategory.OperationStopped, this));
                    // Returning inside the try still runs the finally block, so the failed status
                    // is reported.
                    return;
                }

                VsphereOrEsxInfo info = new VsphereOrEsxInfo();
                info.VsphereOrEsxName = this.VsphereOrEsxHost;
                // Only the user name is echoed, and the password is not put on the output object.
                info.UserName = this.Credential.UserName;
                WriteObject(info);
                base.ProcessRecord();
            }
            catch (Exception e)
            {
                bOperationSuccess = false;
                ThrowTerminatingError(new ErrorRecord(new Exception(e.Message), "Failed to configure vSphere / ESX credentials", ErrorCategory.OperationStopped, this));
            }
			finally
			{
                WriteVerboseOperationStatusMessage(bOperationSuccess);
            }
		}

        protected override void EndProcessing()
        {
            WriteDebug("set-sdvspheresetting end processing");
            base.EndProcessing();
        }
	}
}
