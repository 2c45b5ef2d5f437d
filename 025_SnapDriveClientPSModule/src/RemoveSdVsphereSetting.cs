/*
 * Removes the vSphere configuration settings after a high-impact confirmation through
 * ShouldProcess. ProcessRecord sends an empty RemoveVsphereConfigSettingRequest to the VMware
 * management provider in standalone mode, or through a VMware management web-service channel
 * otherwise. A non-success result is reported as a non-terminating error and any exception as a
 * terminating error. Nothing is written to the pipeline on success.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using SMCoreContracts;
using resx = SnapDrive.Resources;
using sdproxy = SnapDrive.Proxy;
using settings = SnapDrive.Pelnetia.Common.Configuration;
using System.Configuration;
using SnapDrive.Pelnetia.Common.Configuration;
using SnapDrive.Pelnetia.Core.Hypervisor;
using SnapDrive.Pelnetia.Core.Storage;

namespace SnapDrive.Client.PSModule
{
    /// <summary>
    ///     This class will implement the Remove-vsphere  cmdlet.
    ///     The cmdlet removes the vshpere config settings
    /// </summary>
    [Cmdlet(VerbsCommon.Remove, SdCmdletNouns.VsphereSetting, SupportsShouldProcess = true, SupportsTransactions = false, ConfirmImpact = ConfirmImpact.High)]
    public class RemoveSdVsphereSetting : SdCmdlet
    {
        /// <summary>
        /// Cleared by a failed result or an exception and not reset afterward; the finally block
        /// passes it to the status message.
        /// </summary>
        private Boolean bOperationSuccess = true;

        protected override void BeginProcessing()
        {
            this.WriteDebug(string.Format("{0} begin processing", MyCmdletName));
            base.BeginProcessing();
        }

        /// <summary>
        /// ProcessRecord Method
        /// This method performs the main Command processing tasks.
        /// </summary>
        protected override void ProcessRecord()
        {
            RemoveVsphereConfigSettingResponse response = null;
            try
            {
                this.WriteDebug("remove-sdvsphereseting processrecord");

                this.WriteDebug(string.Format("Proceeding with {0} after input validation", MyCmdletNameBracketed));
                ShouldProcessReason shouldProcessReason;

                string sMessageConfirmation = resx.SDResources.REMOVESD_VSPHERE_01;
                // The confirmation uses the REMOVESD_VSPHERE_01 resource text as target and prompt
                // prefix; -WhatIf or a declined prompt returns before the request is created.
                if (!this.ShouldProcess(
                    sMessageConfirmation,
                    sMessageConfirmation + resx.SDResources.REMOVESD_DOYOUWANTT_56,
                    MyCmdletName,
                    out shouldProcessReason))
                {
                    this.WriteDebug(string.Format("Should process returned false for reason: {0}", shouldProcessReason));
                    return;
                }

                this.WriteDebug(string.Format("Proceeding with {0} after confirmation", MyCmdletNameBracketed));
                // The request is sent with no fields set, since the cmdlet declares no parameters
                // of its own.
                RemoveVsphereConfigSettingRequest request = new RemoveVsphereConfigSettingRequest();

                if (IsStandaloneMode())
                {
                    WriteDebug("Standalone Mode. The SDW API will be invoked.");
                    response = HypervisorServiceProviderFactory.GetVMwareMgmtSvcProvider().RemoveVsphereConfigSetting(request);
                }
                else
                {
                    WriteDebug("Webservice Mode. The Webservice API will be invoked");
                    using (sdproxy.SdChannel<sdproxy.VMWareManagementChannel> channel = sdproxy.SdProxyFactory.GetVMWareManagementProxy(this.Host))
                    {
                        response = channel.Proxy.RemoveVsphereConfigSetting(request);
                    }
                }


                // A failed result writes the service message as a non-terminating error and
                // returns early, which skips base.ProcessRecord; the finally block still runs.
                if (response.Result.SDError != (int)SDError.Success)
                {
                    bOperationSuccess = false;
                    WriteError(new ErrorRecord(new Exception(response.Result.Message), response.Result.SDError.ToString(), ErrorCategory.InvalidOperation, this));
                    return;
                }

                base.ProcessRecord();
            }
            catch (Exception eException)
            {
                bOperationSuccess = false;
                // Every exception is rewrapped keeping only its message, under a fixed literal
                // error identifier.
                ThrowTerminatingError(new ErrorRecord(new Exception(eException.Message), "Failed to configure vSphere / ESX credentials", ErrorCategory.InvalidOperation, this));
            }
            finally
            {
                WriteVerboseOperationStatusMessage(bOperationSuccess);
            }
        }
        protected override void EndProcessing()
        {
            // Uses a fixed text rather than MyCmdletName, unlike BeginProcessing.
            this.WriteDebug("remove-sdvspheresetting end processing");
            base.EndProcessing();
        }
    }
}
