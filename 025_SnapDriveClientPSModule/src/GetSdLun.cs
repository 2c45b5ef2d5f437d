namespace SnapDrive.Client.PSModule
{
    using System.Management.Automation;
    using SMCoreContracts;
    using SnapDrive.Pelnetia.Core.Storage;
    using SnapDrive.Proxy;
    using SnapDrive.Resources;
    using SnapDrive.Pelnetia.ServiceProviders;

    //This cmdlet is used to get details of LUNs on specific Storage System
    //User can use additional parameter LUN Path to get details of specific LUN on specific LUN Path        
    [OutputType(typeof(Lun))]    
    [Cmdlet(VerbsCommon.Get, "SdLun")]
    public class GetSdLun : SdCmdlet
    {
        #region "Parameters"

        // Flag to be used for set to false when the operation is not successful
        private bool bOperationSuccess = true;

        /// <summary>
        /// Gets or sets the storage system as one of the Parameter set of the cmdlet.
        /// Allowed value is the name of the storage system.
        /// </summary>
        [Parameter(Position = 0, Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "Fetch from the specified storage system.", ParameterSetName = "QueryByPath")]
        [ValidateNotNullOrEmpty]
        public string StorageSystem { get; set; }

        /// <summary>
        /// Gets or sets the path or name of the LUN
        /// </summary>
        [Alias("LunName")]
        [Parameter(Position = 1, Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "LUN path or LUN name.", ParameterSetName = "QueryByPath")]
        public string LunPath { get; set; }

        /// <summary>
        /// Gets or sets the serial number of the LUN.
        /// </summary>
        [Alias("serial")]
        [Parameter(Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "LUN serial #", ParameterSetName = "QueryBySerial")]
        public string SerialNumber { get; set; }

        #endregion "Parameters"

        #region "Overridden Methods"

        /// <summary>
        /// Called when the cmdlet begins processing.  Here, we will extract the setting parameter and save it in our static class variable.
        /// </summary>
        protected override void BeginProcessing()
        {
            this.WriteDebug(string.Format("{0} begin processing", this.MyCmdletName));

            base.BeginProcessing();
        }

        /// <summary>
        /// Called as each record is read into the pipeline. 
        /// This cmdlet will give the details of LUN(s) in specific LUN Path
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                // The serial branch returns early, so the path query below runs only for
                // QueryByPath.
                if (this.ParameterSetName == "QueryBySerial")
                {
                    this.WriteDebug("Only LUN serial number provided");
                    var request = new SDGetLunInfoRequest(this.SerialNumber);
                    SDGetLunInfoResponse response = null;

                    if (IsStandaloneMode())
                    {
                        this.WriteDebug("Standalone Mode. The SDW API will be invoked.");
                        // A serial lookup goes through the storage footprint provider rather than
                        // the LUN manager, because no storage system is named.
                        response = ServiceProviderFactory.StorageFootprintServiceProvider.GetLunInfo(request);
                    }
                    else
                    {
                        this.WriteDebug("Webservice Mode. The Webservice API will be invoked");
                        using (var storageResolution = SdProxyFactory.GetStorageResolutionProxy(this.Host, Port))
                        {
                            response = storageResolution.Proxy.GetLunInfo(request);
                        }
                    }
                    

                    // A missing response or missing LUN info counts as failure. It is reported
                    // only as verbose text, not as an error record, so nothing reaches the error
                    // stream.
                    if (response != null && response.LunInfo != null)
                    {
                        this.WriteObject(response.LunInfo);
                    }
                    else
                    {
                        this.bOperationSuccess = false;
                        string message = string.Format("Failed to lookup LUN {0} from registered controllers", this.SerialNumber);
                        // The service's message is appended only when it is non-empty, for example
                        // "Failed to lookup LUN X from registered controllers. Details: ...".
                        if (response != null && response.Result != null && !string.IsNullOrEmpty(response.Result.Message))
                        {
                            message = string.Format("{0}. Details: {1}", message, response.Result.Message);
                        }

                        this.WriteVerbose(message);
                    }

                    // The return skips the path query. The finally block still reports the status.
                    base.ProcessRecord();
                    return;
                }

                GetLunRequest lunRequest = new GetLunRequest();

                if (!string.IsNullOrEmpty(this.StorageSystem))
                {
                    lunRequest.StorageSystem = this.StorageSystem;
                }

                // Without LunPath, LunName stays unset and every LUN on the storage system is
                // requested.
                if (!string.IsNullOrEmpty(this.LunPath))
                {
                    lunRequest.LunName = this.LunPath;
                }               

                // Invoke the actual function.
                this.WriteVerbose("Get LUN ...");
                GetLunResponse lunResponse = null;

                // Get the result
                if (IsStandaloneMode())
                {
                    this.WriteDebug("Standalone Mode. The SDW API will be invoked.");
                    lunResponse = StorageServiceProviderFactory.GetLunManagementManager(lunRequest.StorageSystem).GetLUNs(lunRequest);

                }
                else
                {
                    this.WriteDebug("Webservice Mode. The Webservice API will be invoked");
                    using (var lunManagement = SdProxyFactory.GetSDLunManagementProxy(this.Host, Port))
                    {
                        lunResponse = lunManagement.Proxy.GetLUNs(lunRequest);
                    }
                }
                
                // Each LUN is written separately, so the pipeline gets one object per LUN instead
                // of one collection.
                if (lunResponse.Result.SDError == 0)
                {
                    if (lunResponse.Luns != null)
                    {
                        foreach (LunBaseType lun in lunResponse.Luns)
                        {
                            this.WriteObject(lun);
                        }
                    }
                }
                else
                {
                    this.bOperationSuccess = false;
                    // A failure reported by the service is non-terminating. The error id is the
                    // SDError code.
                    this.WriteError(new ErrorRecord(new System.Exception(lunResponse.Result.Message), lunResponse.Result.SDError.ToString(), ErrorCategory.InvalidOperation, this));
                }

                base.ProcessRecord();
            }
            catch (System.Exception ex)
            {
                this.bOperationSuccess = false;
                // Exceptions from either parameter set end the pipeline with the same get-failure
                // id.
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

        #endregion "Overridden Methods"
    }
}
