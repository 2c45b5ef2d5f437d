/*
 * Maps an existing LUN to a named initiator group, and the cmdlet is registered as Add-SdLunMap.
 * The three mandatory parameters are copied into a CreateLunMappingRequest. The request is sent
 * in-process, through the SMS Web API when SMSession is set, or else through a web service proxy.
 * On success the returned Lun is written to the pipeline; on failure the numeric SDError becomes
 * the error id.
 */
using SnapDrive.Pelnetia.Core.Storage;
using SMCoreContracts;
using System;
using System.Management.Automation;
using SnapDrive.Resources;
using SnapDrive.Proxy;

namespace SnapDrive.Client.PSModule
{
    /// <summary>
    /// Creates an initiator group and maps an existing LUN to an initiator group for FCP/iSCSI protocols
    /// </summary>
    [Cmdlet(VerbsCommon.Add, "SdLunMap")]
    [OutputType(typeof(SMCoreContracts.Lun))]
    public class NewSdLunMap : SdCmdlet
    {
        /// <summary>
        /// Gets or sets the storage name on which LUN mapping is to be performed
        /// </summary>
        /// 
        [Parameter(Position = 0, Mandatory = true, ValueFromPipelineByPropertyName = true,
            HelpMessage = "Create LUN on the specified storage system.")]
        [ValidateNotNullOrEmpty]
        public string StorageSystem { get; set; }

        /// <summary>
        /// Gets or sets the path of the LUN to be created
        /// </summary>
        /// 
        [Parameter(Position = 1, Mandatory = true, ValueFromPipelineByPropertyName = true,
            HelpMessage = "LUN name.")]
        [Alias("LunName")]
        [ValidateNotNullOrEmpty]
        public string LunPath { get; set; }

        /// <summary>
        /// Gets or sets the Igroup name to be created
        /// </summary>
        /// 
        [Parameter(Position = 2, Mandatory = true, ValueFromPipelineByPropertyName = true,
            HelpMessage = "The initiator group name which the LUN is to be mapped to.")]
        [Alias("igroupname")]
        [ValidateNotNullOrEmpty]
        public string Igroup { get; set; }

        /// <summary>
        /// Shared by the body, the catch block and the finally block of ProcessRecord within one
        /// record.
        /// </summary>
        bool bOperationSuccess = true;   // by default, operation is successful

        protected override void BeginProcessing()
        {
            WriteDebug(string.Format("{0} begin processing",this.MyCmdletName));
            base.BeginProcessing();
        }

        protected override void ProcessRecord()
        {
            try
            {
                var request = new CreateLunMappingRequest();

                // set params
                if (!string.IsNullOrEmpty(StorageSystem))
                {
                    // ValidateNotNullOrEmpty rejects empty values before ProcessRecord runs, so
                    // for bound parameters these guards always pass.
                    request.StorageSystem = StorageSystem;
                }
                if (!string.IsNullOrEmpty(LunPath))
                {
                   request.Path = LunPath;
                }
                if (!string.IsNullOrEmpty(Igroup))
                {
                   request.Igroup = Igroup;
                }

                WriteVerbose("Creating LUN Mapping ...");

                // create LUN mapping
                CreateLunMappingResponse response = null;
                if (IsStandaloneMode())
                {
                    WriteDebug("Standalone Mode. The SDW API will be invoked.");
                    // In standalone mode the manager is chosen by request.StorageSystem, so that
                    // field must be filled before this call.
                    response = StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).CreateLUNMapping(request);
                }

                else if (!string.IsNullOrEmpty(SMSession))
                {
                    // As in the other cmdlets, only the SMS route sets the host name on the
                    // request.
                    SetHostName(request);
                    WriteDebug("SMS Web API mode. The Web API will be invoked.");
                    var web = new SMSWebAPIProxy<CreateLunMappingRequest, CreateLunMappingResponse>(this.SMSession);
                    response = web.CreateLUNMapping(request);
                }

                else
                {
                    WriteDebug("Webservice Mode. The Webservice API will be invoked");
                    // The proxy is created for Host and Port and disposed right after the one
                    // call.
                    using (var dispose = SdProxyFactory.GetSDLunManagementProxy(this.Host,Port))
                    {
                        response = dispose.Proxy.CreateLUNMapping(request);
                    }
                }

                // An SDError of zero means success; a success with a null LunInfo writes nothing
                // but still counts as successful.
                if (response.Result.SDError == 0)
                {
                    //print the LUN info if everything went well
                    if (response.LunInfo != null)
                    {
                        WriteObject(response.LunInfo);
                    }
                }
                else
                {
                    bOperationSuccess = false;
                    // The server message becomes the exception text, and the error code as a
                    // string becomes the error id.
                    WriteError(new ErrorRecord(new Exception(response.Result.Message),response.Result.SDError.ToString(), ErrorCategory.InvalidOperation, this));
                }

                base.ProcessRecord();
            }
            catch (Exception e)
            {
                bOperationSuccess = false;
                // Any exception from building or sending the request ends up here and becomes a
                // terminating error that keeps only its message.
                ThrowTerminatingError(new ErrorRecord(new Exception(e.Message), SDResources.FAILED_TO_MAP_LUN,
                                                        ErrorCategory.InvalidOperation, this));
            }
            finally
            {
              // Runs on every path, including after ThrowTerminatingError, so the final status
              // always reflects bOperationSuccess.
              WriteVerboseOperationStatusMessage(bOperationSuccess);
            }
        }

        protected override void EndProcessing()
        {
            WriteDebug(string.Format("{0} end processing",this.MyCmdletName));
            base.EndProcessing();
        }
    }
}
