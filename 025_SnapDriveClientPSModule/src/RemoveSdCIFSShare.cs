/*
 * Removes one or more SMB/CIFS shares after confirmation. ProcessRecord resolves the Path objects
 * into share records with GetResources, stops if none are found, builds one confirmation text
 * listing every share name and asks ShouldProcess. Once confirmed, the request takes the
 * standalone service provider, the SMS web API when SMSession is set, or the web service proxy at
 * Host and Port. A non-zero SDError in the response becomes a non-terminating error, and
 * bOperationSuccess carries the outcome to the status message written in finally.
 */
using System;
using System.Management.Automation;
using SMCoreContracts;
using SnapDrive.Resources;

namespace SnapDrive.Client.PSModule
{
    [Cmdlet(VerbsCommon.Remove, "SdSMBShare", SupportsShouldProcess = true, SupportsTransactions = false, ConfirmImpact = ConfirmImpact.High)]
    public class RemoveSdCIFSShare : SdCmdlet
    {
        /// <summary>
        /// Accepts arbitrary objects, bound by property name through aliases such as HostResource;
        /// GetResources decides how they map to shares.
        /// </summary>
        [Alias("ids", "shares", "HostResource")]
        [Parameter(
           Mandatory = true,
           Position = 0,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true,
           HelpMessage = "The file system path that is shared through this CIFS share.")]
        public object[] Path { get; set; }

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
                SMCoreContracts.SDGetRemoveCIFSShareRequest getCifsRemoveSharesRequest = new SDGetRemoveCIFSShareRequest();

                var hostPSResources = GetResources(Path);
                // A null or empty result stops the cmdlet before any prompt or removal.
                if (hostPSResources == null || hostPSResources.Count <= 0)
                {
                    base.ThrowTerminatingError(new ErrorRecord(new ArgumentNullException(SDResources.GETSDSNA_RESOURCESS_1), SDResources.GETSDSNA_PLEASECHEC_2, ErrorCategory.InvalidData, this));
                    return;
                }

                getCifsRemoveSharesRequest.CIFSShares = hostPSResources;

                string target = string.Empty;
                // The foreach casts each resolved entry to SDCIFSShare; an entry of another type
                // throws, which the catch turns into a terminating error. For shares a and b the
                // text has two lines, one per share.
                foreach (SDCIFSShare item in hostPSResources)
                {
                    if (string.IsNullOrEmpty(target))
                    {
                        target = string.Format("cifsShares '{0}' will be removed", item.ShareName) + Environment.NewLine;
                    }
                    else
                    {
                        target += string.Format("cifsShares '{0}' will be removed", item.ShareName) + Environment.NewLine;
                    }
                }

                WriteVerbose(target);

                ShouldProcessReason reason;
                // ShouldProcess returns false under -WhatIf or when the user declines the prompt;
                // the method then returns without contacting the service.
                if (!ShouldProcess(target, target + SDResources.REMOVESD_DOYOUWANTT_56, MyCmdletName, out reason))
                {
                    WriteDebug(string.Format("Should process returned false for reason: {0}", reason));
                    return;
                }

                WriteDebug(string.Format("Proceeding with {0} after confirmation", MyCmdletNameBracketed));
                WriteVerbose(SDResources.CIFS_REMOVING);

                // LEGACY and WEBSERVICE modes
                SDGetRemoveCIFSShareResponse getCifsRemoveSharesResponse = null;
                if (SdCmdlet.IsStandaloneMode())
                {
                    WriteDebug("Standalone Mode. The SDW API will be invoked.");
                    getCifsRemoveSharesResponse = SnapDrive.Pelnetia.ServiceProviders.ServiceProviderFactory.ProvisioningServiceProvider.RemoveCIFSShare(getCifsRemoveSharesRequest);
                }
                else
                {
                    if (!string.IsNullOrEmpty(SMSession))
                    {
                        // SetHostName is applied to the request only on this SMS web API route.
                        SetHostName(getCifsRemoveSharesRequest);

                        WriteDebug("SMS Web API mode. The Web API will be invoked.");
                        SMSWebAPIProxy<SMCoreContracts.SDGetRemoveCIFSShareRequest, SMCoreContracts.SDGetRemoveCIFSShareResponse>
                            smswebapiproxy = new SMSWebAPIProxy<SMCoreContracts.SDGetRemoveCIFSShareRequest, SMCoreContracts.SDGetRemoveCIFSShareResponse>(SMSession);
                        getCifsRemoveSharesResponse = smswebapiproxy.RemoveCIFSShare(getCifsRemoveSharesRequest);
                    }
                    else
                    {
                        WriteDebug("Webservice Mode. The Webservice API will be invoked");
                        using (var sdCifsMgmt = SnapDrive.Proxy.SdProxyFactory.GetProvisioningManagementProxy(Host, Port))
                        {
                            getCifsRemoveSharesResponse = sdCifsMgmt.Proxy.RemoveCIFSShare(getCifsRemoveSharesRequest);
                        }
                    }
                }

                // Only a non-zero SDError counts as failure; the numeric code becomes the error id
                // of a non-terminating error.
                if (getCifsRemoveSharesResponse.Result.SDError != 0)
                {
                    bOperationSuccess = false;
                    WriteError(new ErrorRecord(new Exception(getCifsRemoveSharesResponse.Result.Message), getCifsRemoveSharesResponse.Result.SDError.ToString(), ErrorCategory.InvalidResult, this));
                }

                base.ProcessRecord();
            }
            catch (Exception ex)
            {
                bOperationSuccess = false;
                ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), SDResources.CIFSSERV_FAILEDTOREM, ErrorCategory.InvalidResult, this));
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
