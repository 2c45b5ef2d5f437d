/*
 * Reads the stored vSphere / ESX settings and writes them to the pipeline as a single
 * VsphereOrEsxInfo object. An empty GetVsphereConfigSettingRequest goes to the in-process VMware
 * management provider in standalone mode, or to the VMware management web service through a proxy
 * channel otherwise. A non-success result is written as a non-terminating error and ends the
 * record early, and an exception becomes a terminating error. bOperationSuccess decides which
 * verbose status message the finally block writes.
 */
using System;
using System.Management.Automation;
using System.ServiceModel;
using SnapDrive.Proxy;
using SMCoreContracts;
using SnapDrive.Pelnetia.Core.Hypervisor;

namespace SnapDrive.Client.PSModule
{
    /// <summary>
    /// Get Vsphere Setting.
    /// <para type="description">Retrieves the values for the entered vSphere / ESX name settings.</para>
    /// <para type="synopsis"/>
    /// </summary>
    /// <category>VMware</category>
    /// <para type="description"/>
    /// Cmdlet: Get-SdVsphereSetting.
    [OutputType(typeof(VsphereOrEsxInfo))]
    [Cmdlet(VerbsCommon.Get, "SdVsphereSetting", SupportsShouldProcess = true, SupportsTransactions = false, ConfirmImpact = ConfirmImpact.Medium)]
    public class GetSdVsphereSetting : SdCmdlet
    {
        /// <summary>
        /// Starts true and is cleared by either failure path; only the finally block of
        /// ProcessRecord reads it.
        /// </summary>
        private bool bOperationSuccess = true;

        /// <summary>
        /// BeginProcessing method for command.
        /// </summary>
        protected override void BeginProcessing()
        {
            WriteDebug(string.Format("{0} begin processing", MyCmdletName));
            base.BeginProcessing();
        }

        /// <summary>
        /// ProcessRecord
        /// </summary>
        protected override void ProcessRecord()
        {
            GetVsphereConfigSettingResponse response = null;
            try
            {
                WriteDebug("get-sdvsphereseting processrecord");
                // The cmdlet sets no fields on this request before sending it.
                GetVsphereConfigSettingRequest request = new GetVsphereConfigSettingRequest();

                if (SdCmdlet.IsStandaloneMode())
                {
                    WriteDebug("Standalone Mode. The SDW API will be invoked.");

                    response = HypervisorServiceProviderFactory.GetVMwareMgmtSvcProvider().GetVsphereConfigSetting(request);
                }
                else
                {
                    WriteDebug("Webservice Mode. The Webservice API will be invoked");

                    // The using block disposes the proxy channel right after the one call, so only
                    // the response is kept.
                    using (var channel = SdProxyFactory.GetVMWareManagementProxy(this.Host, Port))
                    {                        
                        response = channel.Proxy.GetVsphereConfigSetting(request);
                    }
                }

                if (response.Result.SDError != SnapDriveError.SDSUCCESS)
                {
                    bOperationSuccess = false;
                    WriteError(new ErrorRecord(new Exception(response.Result.Message),
                            response.Result.SDError.ToString(), ErrorCategory.InvalidResult, this));

                    // Returning here skips WriteObject and base.ProcessRecord, but the finally
                    // block still runs and reports failure.
                    return;
                }

                VsphereOrEsxInfo result = response.VsphereOrEsxInfo;
                WriteObject(result);

                base.ProcessRecord();

            }
            catch (Exception e)
            {
                bOperationSuccess = false;
                // Every exception becomes a terminating error that keeps only the exception's
                // message text, under a fixed error id string.
                this.ThrowTerminatingError(new ErrorRecord(new Exception(e.Message), @"Failed to configure vSphere / ESX credentials", ErrorCategory.InvalidResult, this));
            }
            finally
            {
                WriteVerboseOperationStatusMessage(bOperationSuccess);
            }
        }

        /// <summary>
        /// EndProcessing method for command.
        /// </summary>
        protected override void EndProcessing()
        {
            WriteDebug("get-sdvspheresetting end processing");
            base.EndProcessing();
        }
    }
}
