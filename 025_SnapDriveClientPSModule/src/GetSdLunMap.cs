namespace SnapDrive.Client.PSModule
{
    using System.Collections.Generic;
    using System.Management.Automation;
    using SMCoreContracts;
    using SnapDrive.Pelnetia.Core.Storage;
    using SnapDrive.Proxy;
    using SnapDrive.Resources;

    // This cmdlet is used to get Map of LUNs on specific Storage System
    // User can use additional parameter LUN Path to get LUN maps of LUN on specific LUN Path        
    [OutputType(typeof(Lun))]
    [Cmdlet(VerbsCommon.Get, "SdLunMap")]
    public class GetSdLunMap : SdCmdlet
    {
        // Flag to be used for set to false when the operation is not successful
        private bool bOperationSuccess = true;

        // Allowed Value is - Name of the storage system.
        // To get LUN details from the specific storage system
        [Parameter(Position = 0, Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "Fetch from the specified storage system.")]
        [ValidateNotNullOrEmpty]
        public string StorageSystem { get; set; }

        // Allowed Value is - Either LUN's path or LUN's name
        // To get map of specifig lun by LUN's path or LUN's name.
        [Alias("LunName")]
        [Parameter(Position = 1, Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "LUN path or LUN name.")]
        public string LunPath { get; set; }

        /// <summary>
        /// Called when the cmdlet begins processing.  Here, we will extract the setting parameter and save it in our static class variable.
        /// </summary>
        protected override void BeginProcessing()
        {
            this.WriteDebug(string.Format("{0} begin processing", this.MyCmdletName));

            base.BeginProcessing();
        }

        /// <summary>
        /// This cmdlet will get the LUN Maps of specific LUN Path 
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                GetLunMappingInfoRequest request = new GetLunMappingInfoRequest();

                if (!string.IsNullOrEmpty(this.StorageSystem))
                {
                    request.StorageSystem = this.StorageSystem;
                }

                // The service takes a list of paths, but only one path can be given here. Without
                // LunPath the Path list stays unset and the request covers the whole storage
                // system.
                if (!string.IsNullOrEmpty(this.LunPath))
                {
                    request.Path = new List<string>() { this.LunPath };
                }       

                // Invoke the actual function.
                this.WriteVerbose("Get LUN Mapping Information ...");
                GetLunMappingInfoResponse response = null;

                // The call is routed the same way as the other LUN cmdlets: in process, through
                // the web API when a session exists, or to the web service on port 808.
                if (IsStandaloneMode())
                {
                    this.WriteDebug("Standalone Mode. The SDW API will be invoked.");
                    response = StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).GetLunMappingInfo(request);
                }
                else if (!string.IsNullOrEmpty(this.SMSession))
                {
                    // The host name is added to the request only when it goes through the web API.
                    SetHostName(request);
                    this.WriteDebug("SMS Web API mode. The Web API will be invoked.");
                    SMSWebAPIProxy<GetLunMappingInfoRequest, GetLunMappingInfoResponse> webAPI = new SMSWebAPIProxy<GetLunMappingInfoRequest, GetLunMappingInfoResponse>(this.SMSession);
                    response = webAPI.GetLunMappingInfo(request);
                }
                else
                {
                    this.WriteDebug("Webservice Mode. The Webservice API will be invoked");
                    using (var lunManagement = SdProxyFactory.GetSDLunManagementProxy(this.Host, Port))
                    {
                        response = lunManagement.Proxy.GetLunMappingInfo(request);
                    }
                }

                // The mapping info is written as one object, not enumerated item by item. A null
                // result writes nothing and still counts as success.
                if (response.Result.SDError == 0)
                {
                    if (response.LunMappingInfo != null)
                    {
                        this.WriteObject(response.LunMappingInfo);
                    }
                }
                else
                {
                    this.bOperationSuccess = false;
                    // A failure reported by the service is a non-terminating error, so any further
                    // piped records are still processed.
                    this.WriteError(new ErrorRecord(new System.Exception(response.Result.Message), response.Result.SDError.ToString(), ErrorCategory.InvalidOperation, this));
                }

                base.ProcessRecord();
            }
            catch (System.Exception ex)
            {
                this.bOperationSuccess = false;
                // Exceptions become a terminating error that keeps only the message text.
                this.ThrowTerminatingError(new ErrorRecord(new System.Exception(ex.Message), SDResources.FAILED_TO_GET_LUN, ErrorCategory.InvalidOperation, this));
            }
            finally
            {
                //This method will write Operation status
                WriteVerboseOperationStatusMessage(this.bOperationSuccess);
            }
        }

        /// <summary>
        /// Called when all processing on the cmdlet instance is complete.  Called only once, when the cmdlet has processed all records.
        /// </summary>
        protected override void EndProcessing()
        {
            this.WriteDebug(string.Format("{0} end processing", this.MyCmdletName));
            base.EndProcessing();
        }
    }
}
