namespace SnapDrive.Client.PSModule
{
    using System.Collections.Generic;
    using System.Management.Automation;
    using SMCoreContracts;
    using SnapDrive.Pelnetia.Core.Storage;
    using SnapDrive.Proxy;
    using SnapDrive.Resources;

    /// <summary>
    /// Cmdlet class for removing the LUN map in specific LUN path.
    /// </summary>
    [Cmdlet(VerbsCommon.Remove, "SdLunMap", SupportsShouldProcess = true, SupportsTransactions = false, ConfirmImpact = ConfirmImpact.High)]
    public class RemoveSdLunMap : SdCmdlet
    {
        // Flag to be used for set to false when the operation is not successful
        private bool bOperationSuccess = true;

        /// <summary>
        /// Gets or sets the storage system as one of the Parameter set of the cmdlet.
        /// Allowed value is the name of the storage system.
        /// </summary>
        [Parameter(Position = 0, Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "Remove the LUN map from the specified Storage system.")]
        [ValidateNotNullOrEmpty]
        public string StorageSystem { get; set; }

        /// <summary>
        /// Gets or sets the path or name of the LUN
        /// </summary>
        [Parameter(Position = 1, Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "LUN path or LUN name.")]
        [ValidateNotNullOrEmpty]
        [Alias("LunName")]
        public string LunPath { get; set; }

        /// <summary>
        /// Gets or sets the iGroup for unmapping lun.
        /// </summary>
        [Alias("igroupname")]
        [Parameter(Position = 2, Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "Igroup name.")]
        [ValidateNotNullOrEmpty]
        public string Igroup { get; set; }

        #region "Overriden Methods"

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
        /// This cmdlet will removes the LUN map in specific LUN path
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                DeleteLunMappingRequest request = new DeleteLunMappingRequest();

                // The empty checks here never fail, because the parameters are mandatory and
                // validated as not null or empty.
                if (!string.IsNullOrEmpty(this.StorageSystem))
                {
                    request.StorageSystem = this.StorageSystem;
                }

                if (!string.IsNullOrEmpty(this.LunPath))
                {
                    request.Path = this.LunPath;
                }

                if (!string.IsNullOrEmpty(this.Igroup))
                {
                    request.Igroup = this.Igroup;
                }

                this.WriteVerbose("Unmapping LUN ...");

                // The confirmation runs after the request is built and before any call is made.
                // When it is declined or under WhatIf, nothing is sent, and the operation still
                // reports success.
                string warning = string.Format("LUN '{0}' will be unmapped.", this.LunPath);
                ShouldProcessReason shouldProcessReason = ShouldProcessReason.None;
                // The first string is the WhatIf text. The second string, with the resource
                // question appended, is the confirmation prompt.
                if (!ShouldProcess(warning, warning + SDResources.REMOVESD_DOYOUWANTT_56, MyCmdletName, out shouldProcessReason))
                {
                    this.WriteDebug(string.Format("Should process returned false for reason: {0}", shouldProcessReason));
                    return;
                }

                DeleteLunMappingResponse response = null;
                // Standalone mode uses the storage manager for the named system in this process.
                // With a session, the request goes through the web API. Otherwise it goes to the
                // web service on port 808.
                if (IsStandaloneMode())
                {
                    this.WriteDebug("Standalone Mode. The SDW API will be invoked.");

                    response = StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).DeleteLUNMapping(request);
                }
                else if (!string.IsNullOrEmpty(this.SMSession))
                {
                    // The host name is set on the request only for the web API path.
                    SetHostName(request);
                    this.WriteDebug("SMS Web API mode. The Web API will be invoked.");
                    SMSWebAPIProxy<DeleteLunMappingRequest, DeleteLunMappingResponse> webAPI = new SMSWebAPIProxy<DeleteLunMappingRequest, DeleteLunMappingResponse>(this.SMSession);
                    response = webAPI.DeleteLUNMapping(request);
                }
                else
                {
                    this.WriteDebug("Webservice Mode. The Webservice API will be invoked");
                    using (var lunManagement = SdProxyFactory.GetSDLunManagementProxy(this.Host, Port))
                    {
                        response = lunManagement.Proxy.DeleteLUNMapping(request);
                    }
                }

                // An SDError of 0 is success. The LUN info is written only when the response
                // carries some.
                if (response.Result.SDError == 0)
                {
                    if (response.LunInfo != null)
                    {
                        this.WriteObject(response.LunInfo);
                    }
                }
                else
                {
                    this.bOperationSuccess = false;
                    // The numeric SDError text becomes the error id, so callers can filter on the
                    // code.
                    this.WriteError(new ErrorRecord(new System.Exception(response.Result.Message), response.Result.SDError.ToString(), ErrorCategory.InvalidOperation, this));
                }

                base.ProcessRecord();
            }
            catch (System.Exception ex)
            {
                this.bOperationSuccess = false;
                // An exception from any path stops the pipeline. The finally block still runs
                // first and reports failure.
                this.ThrowTerminatingError(new ErrorRecord(new System.Exception(ex.Message), SDResources.FAILED_TO_UNMAP_LUN, ErrorCategory.InvalidOperation, this));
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

        #endregion "Overriden Methods"
    }
}
