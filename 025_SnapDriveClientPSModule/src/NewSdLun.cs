namespace SnapDrive.Client.PSModule
{
    using System.Management.Automation;
    using SMCoreContracts;
    using SnapDrive.Pelnetia.Core.Storage;
    using SnapDrive.Proxy;
    using SnapDrive.Resources;

    /// <summary>
    /// Cmdlet class for crateing a new lun in specific LUN Path.
    /// </summary>
    [Cmdlet(VerbsCommon.New, "SdLun")]
    [OutputType(typeof(Lun))]
    public class NewSdLun : SdCmdlet
    {
        // Flag to be used for set to false when the operation is not successful
        private bool bOperationSuccess = true;

        /// <summary>
        /// Gets or sets the storage system as one of the Parameter set of the cmdlet.
        /// Allowed value is the name of the storage system.
        /// </summary>
        [Parameter(Position = 0, Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "Create LUN on the specified Storage system.")]
        [ValidateNotNullOrEmpty]
        public string StorageSystem { get; set; }

        /// <summary>
        /// Gets or sets the path or name of the LUN
        /// </summary>
        [Alias("LunName")]
        [ValidateNotNullOrEmpty]
        [Parameter(Position = 1, Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "LUN path or LUN name.")]
        public string LunPath { get; set; }

        /// <summary>
        /// Gets or sets the size of the LUN.
        /// </summary>
        [ValidateNotNullOrEmpty]
        [Parameter(Position = 2, Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "Size of the LUN.")]
        public string Size { get; set; }

        /// <summary>
        /// Gets or sets the type of LUN on DataOntap.
        /// Allowed Value
        /// 1. windows
        /// 2. hyper_v
        /// 3. vmware
        /// 4. solaris
        /// 5. hpux
        /// 6. linux
        /// 7. aix
        /// 8. netware
        /// 9. openvms
        /// 10. xen
        /// </summary>
        [Alias("OsType")]
        [ValidateSet("windows",
            "hyper_v",
            "vmware",
            "solaris",
            "hpux",
            "linux",
            "aix",
            "netware",
            "openvms",
            "xen")]
        [Parameter(Position = 3, Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "OS Type of the LUN on DataOntap.")]
        public string Type { get; set; }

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
        /// This cmdlet will create a new LUN in specified LUN path.
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                CreateLunRequest request = new CreateLunRequest();

                // The mandatory parameters are always set here. Type is optional, so OsType is
                // left unset when it is not given and the service picks its own handling.
                if (!string.IsNullOrEmpty(this.StorageSystem))
                {
                    request.StorageSystem = this.StorageSystem;
                }

                if (!string.IsNullOrEmpty(this.LunPath))
                {
                    request.Path = this.LunPath;
                }

                if (!string.IsNullOrEmpty(this.Size))
                {
                    // Size is passed through as text without parsing. Its format is checked by the
                    // service.
                    request.Size = this.Size;
                }

                if (!string.IsNullOrEmpty(this.Type))
                {
                    request.OsType = this.Type;
                }

                this.WriteVerbose("Creating LUN ...");
                CreateLunResponse response = null;

                // With no web API path, creation runs either in process or through the web service
                // on port 808.
                if (IsStandaloneMode())
                {
                    this.WriteDebug("Standalone Mode. The SDW API will be invoked.");
                    response = StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).CreateLUN(request);
                }
                else
                {
                    this.WriteDebug("Webservice Mode. The Webservice API will be invoked");
                    using (var lunManagement = SdProxyFactory.GetSDLunManagementProxy(this.Host, Port))
                    {
                        response = lunManagement.Proxy.CreateLUN(request);
                    }
                }

                // The LUN info is written only when the service returns some. An SDError of 0 with
                // no info still counts as success.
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
                    // The error id is the SDError code, and the message comes from the service.
                    this.WriteError(new ErrorRecord(new System.Exception(response.Result.Message), response.Result.SDError.ToString(), ErrorCategory.InvalidOperation, this));
                }

                base.ProcessRecord();
            }
            catch (System.Exception ex)
            {
                this.bOperationSuccess = false;
                // Exceptions end the pipeline with a create-failure id and the original message
                // text.
                this.ThrowTerminatingError(new ErrorRecord(new System.Exception(ex.Message), SDResources.FAILED_TO_CREATE_LUN, ErrorCategory.InvalidOperation, this));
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
