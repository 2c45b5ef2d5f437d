namespace SnapDrive.Client.PSModule
{
    using System.Collections.Generic;
    using System.Management.Automation;
    using SMCoreContracts;
    using SnapDrive.Pelnetia.Core.Storage;
    using SnapDrive.Proxy;
    using SnapDrive.Resources;

    /// <summary>
    /// Cmdlet class for removing LUN(s) in specific LUN path.
    /// </summary>
    [Cmdlet(VerbsCommon.Remove, "SdLun", SupportsShouldProcess = true, SupportsTransactions = false, ConfirmImpact = ConfirmImpact.High)]
    public class RemoveSdLun : SdCmdlet
    {
        // Flag to be used for set to false when the operation is not successful
        private bool bOperationSuccess = true;

        /// <summary>
        /// Gets or sets the storage system as one of the Parameter set of the cmdlet.
        /// Allowed value is the name of the storage system.
        /// </summary>
        [ValidateNotNullOrEmpty]
        [Parameter(Position = 0, Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "Delete LUN from the specified Storage system.")]
        public string StorageSystem { get; set; }

        /// <summary>
        /// Gets or sets the path or name of the LUN
        /// </summary>
        [Alias("LunName")]
        [Parameter(Position = 1, Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "LUN path or LUN name.")]
        [ValidateNotNullOrEmpty]
        public string LunPath { get; set; }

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
        /// This cmdlet will remove LUN(s) in specific LUN path
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                DeleteLunRequest request = new DeleteLunRequest();

                // The mandatory, validated parameters mean these fields are always set.
                if (!string.IsNullOrEmpty(this.StorageSystem))
                {
                    request.StorageSystem = this.StorageSystem;
                }

                if (!string.IsNullOrEmpty(this.LunPath))
                {
                    request.Path = this.LunPath;                    
                }

                this.WriteVerbose(SDResources.LUN_DELETING);

                // The prompt is built from the LUN path exactly as the user typed it, before any
                // lookup.
                string warning = string.Format(SDResources.LUN_TO_BE_REMOVE, this.LunPath);
                ShouldProcessReason shouldProcessReason = ShouldProcessReason.None;                
                // Declining the prompt, or running with WhatIf, returns before any delete call.
                // The operation is still reported as successful.
                if (!ShouldProcess(warning, warning + SDResources.REMOVESD_DOYOUWANTT_56, MyCmdletName, out shouldProcessReason))
                {
                    this.WriteDebug(string.Format("Should process returned false for reason: {0}", shouldProcessReason));
                    return;
                }

                DeleteLunResponse response = null;
                // There is no web API path here. The request goes either in process or to the web
                // service on port 808.
                if (IsStandaloneMode())
                {
                    this.WriteDebug("Standalone Mode. The SDW API will be invoked.");
                
                    response = StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).DeleteLUN(request);
                }
                else
                {
                    this.WriteDebug("Webservice Mode. The Webservice API will be invoked");
                    using (var lunManagement = SdProxyFactory.GetSDLunManagementProxy(this.Host, Port))
                    {
                        response = lunManagement.Proxy.DeleteLUN(request);
                    }
                }

                // A successful delete writes nothing to the pipeline. Only a failure produces
                // output, as a non-terminating error.
                if (response.Result.SDError != 0)
                {
                    this.bOperationSuccess = false;
                    this.WriteError(new ErrorRecord(new System.Exception(response.Result.Message), response.Result.SDError.ToString(), ErrorCategory.InvalidOperation, this));
                }

                base.ProcessRecord();
            }
            catch (System.Exception ex)
            {
                this.bOperationSuccess = false;
                // Any exception ends the pipeline. The finally block reports failure before it
                // does.
                this.ThrowTerminatingError(new ErrorRecord(new System.Exception(ex.Message), SDResources.FAILED_TO_DELETE_LUN, ErrorCategory.InvalidOperation, this));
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
