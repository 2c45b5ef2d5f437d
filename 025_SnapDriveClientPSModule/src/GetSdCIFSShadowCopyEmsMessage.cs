using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using SMCoreContracts;
using SnapDrive.Proxy;
using SnapDrive.Pelnetia.ServiceProviders;
using SnapDrive.Resources;

namespace SnapDrive.Client.PSModule
{
    /// <summary>
    /// The Get-SdSMBShadowCopyEmsMessage cmdlet is used to fetch SMBShadowCopy EMS messages
    /// from the storage system associated with the input CIFS share.
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "SdSMBShadowCopyEmsMessage")]
    [OutputType("SMCoreContracts.ShadowCopyEmsInfo")]
    public class GetSdCIFSShadowCopyEmsMessage : SdCmdlet
    {
        #region params

        /// <summary>
        /// CIFS share path which provides the CIFS server context for shadow copy EMS messages.
        /// </summary>
        [Parameter( Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true,
            HelpMessage = "CIFS share path which provides the CIFS server context for shadow copy EMS messages.")]
        [Alias("id")]
        public object Path { get; set; }

        /// <summary>
        /// Regular expression search pattern to filter shadow copy event messages.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipelineByPropertyName = true, 
            HelpMessage = "Regular expression search pattern to filter shadow copy event messages.")]
        [Alias("search")]
        public string SearchPattern { get; set; }
        #endregion params

        #region cmdlet_execution
        /// <summary>
        /// Cmdlet execution pipeline begin
        /// </summary>
        protected override void BeginProcessing()
        {
            WriteDebug(String.Format("{0} BeginProcessing", MyCmdletName));
            base.BeginProcessing();
        }
		/// <summary>
		/// Cmdlet execution pipeline main process
		/// </summary>
        protected override void ProcessRecord()
        {
            // Reads the share given in Path, resolves it to a storage resource, and writes the
            // shadow copy event messages that match SearchPattern.
            List<SDStorageResource> storageResourceList = new List<SDStorageResource>();

            try
            {
                WriteDebug(String.Format("{0} ProcessRecord begin", MyCmdletName));

                //  Reading CIFS share resource information
                storageResourceList = GetResources(new List<object>(){ this.Path }.ToArray());

                //  If there are no available storage resource and no storage resource element
                if ((null == storageResourceList) ||
                    (storageResourceList.Count() <= 0) ||
                    (null == storageResourceList[0]))
                {
                    //  No CIFS share resource information is available
                    throw new PelnetiaException(SDResources.GETSDCIF_NOVALIDCIF_300);
                }
                
                // Only the first resolved resource is used; any further resources from
                // GetResources are ignored.
                string sResourceName = storageResourceList[0].ResourceName;

                // SearchPattern is passed through as given; the pattern is applied by the service,
                // not here.
                GetCifsShadowCopyEmsMessageRequest request = new GetCifsShadowCopyEmsMessageRequest(
                                                                    sResourceName,
                                                                    this.SearchPattern);
                
                WriteVerbose(SDResources.GETSDCIF_REQUESTING_301);

                //  Invoking shadow copy manager service to get shadow-copy EMS messages.
                GetCifsShadowCopyEmsMessageResponse response = null;
                if (SdCmdlet.IsStandaloneMode())
                {
                    WriteDebug("Standalone Mode. The SDW API will be invoked.");
                    response = ServiceProviderFactory.CIFSShadowCopyManagementServiceProvider.GetCifsShadowCopyEmsMessage(request);                
                }
                else
                {
                    WriteDebug("Webservice Mode. The Webservice API will be invoked");
                    
                    // This proxy call passes no address template, unlike the mirror cmdlet, so the
                    // endpoint comes from the proxy factory.
                    using (SdChannel<SnapDrive.Proxy.SDCIFSShadowCopyManagementChannel> channel = SdProxyFactory.GetShadowCopyManagementProxy(Host, Port))
                    {
                        response = channel.Proxy.GetCifsShadowCopyEmsMessage(request);
                    }
                }

                //  Checking input operation result
                if (response.Result.SDError == 0)
                {                    
                    // A list that holds no elements counts as no match and is reported only
                    // through verbose output.
                    if (response.ShadowCopyEmsInfoList.Count() <= 0)
                    {
                        WriteVerbose(SDResources.GETSDCIF_NOMATCHING_303);
                    }
                    else
                    {
                        foreach (var element in response.ShadowCopyEmsInfoList)
                        {
                            // The true flag enumerates each element, so collections inside the
                            // list are unrolled into separate pipeline objects.
                            WriteObject(element, true);
                        }
                    }
                }
                else
                {
                    WriteError(new ErrorRecord(new Exception(response.Result.Message),
                                               response.Result.SDError.ToString(),
                                               ErrorCategory.InvalidResult,
                                               this));
                }
                
                base.ProcessRecord();
            }                       
            catch (PelnetiaException pelnetiaException)
            {
                // Only PelnetiaException is caught here, so other exceptions leave ProcessRecord
                // without the resource-based error id.
                ThrowTerminatingError(new ErrorRecord(new Exception(pelnetiaException.Message),
                                                      SDResources.CIFSSHAD_EMSFAIL_286,
                                                      ErrorCategory.InvalidResult,
                                                      this));
            }

            // This line is reached only when no exception escapes the try block.
            WriteDebug(String.Format("{0} ProcessRecord end", MyCmdletName));
        }
		/// <summary>
		/// Cmdlet execution pipeline's last stage
		/// </summary>
        protected override void EndProcessing()
        {
            WriteDebug(String.Format("{0} EndProcessing", MyCmdletName));
            base.EndProcessing();
        }
        #endregion cmdlet_execution
    }
}
