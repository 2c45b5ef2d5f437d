/*
 * Deletes a storage volume on a given storage system after the user confirms. ProcessRecord puts
 * Volume and StorageSystem into one SDGetRemoveVolumeRequest, warns that LUNs and shares on the
 * volume are lost, and asks ShouldProcess; the high confirm impact makes the prompt appear under
 * default preferences. Once confirmed, the request goes to the standalone service provider or else
 * to the web service proxy at Host and Port; there is no SMS web API route here. A non-zero
 * SDError becomes a non-terminating error, and bOperationSuccess feeds the status message in
 * finally.
 */
using System;
using System.Management.Automation;
using SMCoreContracts;
using SnapDrive.Resources;

namespace SnapDrive.Client.PSModule
{
    [Cmdlet(VerbsCommon.Remove, "SdVolume", SupportsShouldProcess = true, SupportsTransactions = false, ConfirmImpact = ConfirmImpact.High)]
    public class RemoveSdVolume : SdCmdlet
    {
        /// <summary>
        /// This parameter specifies the path to the volume on the Vserver which needs to be deleted.
        /// </summary>
        [Alias("vol")]
        [Parameter(Mandatory = true,
                   Position = 0,
                   ValueFromPipeline = true,
                   ValueFromPipelineByPropertyName = true,
                   HelpMessage = "The name of the volume to be removed.")]
        public string Volume { get; set; }

        /// <summary>
        /// This parameter specifies the Vserver where the volume to be deleted is present.
        /// </summary> 
        [Alias("vsserver")]
        [Parameter(Mandatory = true,
                   Position = 1,
                   ValueFromPipeline = true,
                   ValueFromPipelineByPropertyName = true,
                   HelpMessage = "Storage system name or IP address for which snapshots are requested")]
        public string StorageSystem { get; set; }

        #region Portected and Protected Methods

        protected override void BeginProcessing()
        {
            WriteDebug(string.Format("{0} begin processing", MyCmdletName));
            base.BeginProcessing();
        }

        protected override void ProcessRecord()
        {
            try
            {
                SMCoreContracts.SDGetRemoveVolumeRequest getVolRemoveSharesRequest = new SMCoreContracts.SDGetRemoveVolumeRequest();
                getVolRemoveSharesRequest.Name = Volume;
                getVolRemoveSharesRequest.StorageSystem = StorageSystem;

                string target = string.Empty;
                // The same text serves as the verbose message, the ShouldProcess target and the
                // start of the confirmation prompt.
                target = string.Format("Storage volume '{0}' will be removed. \nCAUTION: Any active luns or shares present on the volume are lost.", Volume);
                WriteVerbose(target);

                ShouldProcessReason reason;
                // Under -WhatIf or a declined prompt the method returns here, so no request is
                // sent.
                if (!ShouldProcess(target, target + SDResources.REMOVESD_DOYOUWANTT_56, MyCmdletName, out reason))
                {
                    WriteDebug(string.Format("Should process returned false for reason: {0}", reason));
                    return;
                }

                WriteDebug(string.Format("Proceeding with {0} after confirmation", MyCmdletNameBracketed));
                WriteVerbose(string.Format(SDResources.VOL_REMOVAL, Volume));

                // LEGACY and WEBSERVICE modes
                SDGetRemoveVolumeResponse getVolRemoveVolResponse = null;
                if (SdCmdlet.IsStandaloneMode())
                {
                    WriteDebug("Standalone Mode. The SDW API will be invoked.");
                    getVolRemoveVolResponse = SnapDrive.Pelnetia.ServiceProviders.ServiceProviderFactory.ProvisioningServiceProvider.RemoveVolume(getVolRemoveSharesRequest);
                }
                else
                {
                    WriteDebug("Webservice Mode. The Webservice API will be invoked");
                    // The proxy is created for this call and disposed by the using block when it
                    // returns.
                    using (var sdVolMgmt = SnapDrive.Proxy.SdProxyFactory.GetProvisioningManagementProxy(Host, Port))
                    {
                        getVolRemoveVolResponse = sdVolMgmt.Proxy.RemoveVolume(getVolRemoveSharesRequest);
                    }
                }

                // Only a non-zero SDError counts as failure; its code becomes the error id of a
                // non-terminating error.
                if (getVolRemoveVolResponse.Result.SDError != 0)
                {
                    bOperationSuccess = false;
                    WriteError(new ErrorRecord(new Exception(getVolRemoveVolResponse.Result.Message), getVolRemoveVolResponse.Result.SDError.ToString(), ErrorCategory.InvalidResult, this));
                }

                base.ProcessRecord();
            }
            catch (Exception ex)
            {
                // Exceptions from the call or the response check are rethrown as a terminating
                // error carrying only the original message.
                bOperationSuccess = false;
                ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), SDResources.VOLUMEDEL_FAILEDTOREM, ErrorCategory.InvalidResult, this));
            }
            finally
            {
                WriteVerboseOperationStatusMessage(bOperationSuccess);
            }
        }

        protected override void EndProcessing()
        {
            WriteDebug(string.Format("{0} end processing", MyCmdletName));
            base.EndProcessing();
        }

        #endregion
        /// <summary>
        /// Set false on failure and never reset, so it reflects every record this instance has
        /// processed.
        /// </summary>
        private bool bOperationSuccess = true;
    }
}
