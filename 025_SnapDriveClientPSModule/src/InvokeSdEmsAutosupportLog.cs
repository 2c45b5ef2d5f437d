/*
 * Implements the Invoke-SdEmsAutosupportLog cmdlet, which sends an EMS event to a storage system,
 * optionally flagged to generate an AutoSupport message. The target is either a storage system
 * named directly or one resolved from a resource path. ProcessRecord checks that a target is
 * given, resolves Path through GetResources when present, and copies the event parameters into an
 * AutosupportMessage. It sends the request either to the in-process admin provider (standalone
 * mode) or through an admin proxy for Host and Port. A non-zero service error becomes a
 * non-terminating error and a PelnetiaException a terminating one; both clear bOperationSuccess,
 * which selects the final verbose status message.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Management.Automation;
using SMCoreContracts;
using SnapDrive.Proxy;
using SnapDrive.Pelnetia.ServiceProviders;

using SnapDrive.Resources;

using SnapDrive.Pelnetia.Common.Logging;

namespace SnapDrive.Client.PSModule
{
    [Cmdlet(VerbsLifecycle.Invoke, "SdEmsAutosupportLog", ConfirmImpact = ConfirmImpact.Low, SupportsShouldProcess = false, SupportsTransactions = false)]
    public class InvokeSdEmsAutosupportLog : SdCmdlet
    {
        #region params
        /// <summary>
        /// Mandatory only in the StorageSystem set. In the Path set it stays null and is passed on
        /// to the request that way.
        /// </summary>
        [Parameter(ParameterSetName = "StorageSystem", Position = 0, Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "Storage System name for resources to which the EmsAutosupport message is sent to.")]
        public string StorageSystem { get; set; }

        /// <summary>
        /// Accepts pipeline input. The value is resolved with GetResources, and only the first
        /// resolved resource is sent.
        /// </summary>
        [Parameter(ParameterSetName = "Path", Position = 0, Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true, HelpMessage = "Id for resources to which the EmsAutosupport message is sent to.")]
        [Alias("id", "MountPoint")]
        public Object Path { get; set; }

        /// <summary>
        /// The shared parameters carry one Parameter attribute per set, so each is mandatory at the
        /// same position in both the StorageSystem and Path sets. ValidateRange rejects negative
        /// values during binding, before ProcessRecord runs.
        /// </summary>
        [Parameter(ParameterSetName = "StorageSystem", Position = 1, Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "ID of event. A user defined event-id, range [0..2^32-2].")]
        [Parameter(ParameterSetName = "Path", Position = 1, Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "ID of event. A user defined event-id, range [0..2^32-2].")]
        [ValidateRange(0, Int32.MaxValue)]
        public Int32 EventId { get; set; }

        /// <summary>
        /// AllowEmptyString lets an empty string satisfy the mandatory check, which PowerShell
        /// would otherwise reject. AppVersion below has the same allowance.
        /// </summary>
        [Parameter(ParameterSetName = "StorageSystem", Position = 2, Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "Name of the application invoking the cmdlet.")]
        [Parameter(ParameterSetName = "Path", Position = 2, Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "Name of the application invoking the cmdlet.")]
        [Alias("eventsrc")]
        [AllowEmptyString()]
        public string EventSource { get; set; }

        [Parameter(ParameterSetName = "StorageSystem", Position = 3, Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "Version of application invoking the cmdlet.")]
        [Parameter(ParameterSetName = "Path", Position = 3, Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "Version of application invoking the cmdlet.")]
        [Alias("appver")]
        [AllowEmptyString()]
        public string AppVersion { get; set; }

        /// <summary>
        /// Category and EventDescription have no AllowEmptyString, so an empty value fails binding
        /// for these two.
        /// </summary>
        [Parameter(ParameterSetName = "StorageSystem", Position = 4, Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "Application defined category of the event.")]
        [Parameter(ParameterSetName = "Path", Position = 4, Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "Application defined category of the event.")]
        public string Category { get; set; }

        [Parameter(ParameterSetName = "StorageSystem", Position = 5, Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "Description of event to log. An application defined message to log.")]
        [Parameter(ParameterSetName = "Path", Position = 5, Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "Description of event to log. An application defined message to log.")]
        [Alias("desc")]
        public string EventDescription { get; set; }

        /// <summary>
        /// ValidateRange(0, 7) limits the value to the eight levels in the help text: 3 binds, 8 is
        /// rejected before ProcessRecord runs.
        /// </summary>
        [Parameter(ParameterSetName = "StorageSystem", Position = 6, Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "Log level. Accepted values are 0 for 'emergency', 1 for 'alert', 2 for 'critical', 3 for 'error', 4 for 'warning', 5 for 'notice', 6 for 'info', and 7 for 'debug'.")]
        [Parameter(ParameterSetName = "Path", Position = 6, Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "Log level. Accepted values are 0 for 'emergency', 1 for 'alert', 2 for 'critical', 3 for 'error', 4 for 'warning', 5 for 'notice', 6 for 'info', and 7 for 'debug'.")]
        [ValidateRange(0, 7)]
        [Alias("log")]
        public uint LogLevel { get; set; }

        /// <summary>
        /// Optional in both sets. It is copied to MessageGenerated and, when set, adds an extra
        /// verbose message before sending.
        /// </summary>
        [Parameter(ParameterSetName = "StorageSystem", ValueFromPipelineByPropertyName = true, HelpMessage = "Flag to indicate an auto-support mesage is generated.")]
        [Parameter(ParameterSetName = "Path", ValueFromPipelineByPropertyName = true, HelpMessage = "Flag to indicate an auto-support mesage is generated.")]
        [Alias("asup")]
        public SwitchParameter GenerateAutosupport { get; set; }

        #endregion params

        #region member variables

        /// <summary>
        /// Set to false on a service error or an PelnetiaException, and read in the finally block to
        /// pick the status message.
        /// </summary>
        private bool bOperationSuccess = true;

        #endregion member variables

        #region cmdlet_execution

        protected override void BeginProcessing()
        {
            WriteDebug(String.Format("{0} BeginProcessing", MyCmdletName));
            base.BeginProcessing();
        }

        protected override void ProcessRecord()
        {
            try
            {
                WriteDebug(String.Format("{0} processrecord", MyCmdletName));
                var request = new SDAdminSendAutosupportRequest();

                 //    Check Command line input
                if((null == Path) && (String.IsNullOrEmpty(StorageSystem)) )
                {   
                    // Rejects a record with neither a Path nor a non-empty StorageSystem. The
                    // PelnetiaException is turned into a terminating error by the catch below.
                    throw new PelnetiaException(SDResources.INVOKESD_NOVALIDSTORAGE_312);   
                }

                if (null != Path)
                {
                    List<SDStorageResource> storageResourceList = new List<SDStorageResource>();
                    // Path is wrapped in a one-element array for GetResources. An empty or null
                    // result, or a null first entry, is treated as an unresolvable path.
                    storageResourceList = GetResources((new List<Object>() { Path }).ToArray() );

                    if (
                        (null == storageResourceList) || 
                        (storageResourceList.Count() <= 0) || 
                        (null == storageResourceList[0]) )
                    {
                        throw new PelnetiaException(SDResources.INVOKESD_NOVALIDCIF_304);
                    }
                    
                    // Only the first resolved resource is used, even if GetResources returns more.
                    request.StorageResource = storageResourceList[0];
                }  
                
                // Assigned in both sets. In the StorageSystem set, StorageResource is left
                // unassigned.
                request.StorageSystemName = this.StorageSystem; //  May be NULL
                
                //  All Mandatory
                request.AutosupportMessage = new AutosupportMessage();
                request.AutosupportMessage.EventID = this.EventId;
                request.AutosupportMessage.EventSource = this.EventSource;
                request.AutosupportMessage.EventDesc = this.EventDescription;
                request.AutosupportMessage.AppVersion = this.AppVersion;
                request.AutosupportMessage.Category = this.Category;
                request.AutosupportMessage.LogLevel = this.LogLevel;
                // The switch converts to bool here, and is false when -GenerateAutosupport is not
                // given.
                request.AutosupportMessage.MessageGenerated = this.GenerateAutosupport;


                if (GenerateAutosupport == true)
                {
                    WriteVerbose(SDResources.INVOKESD_ANAUTOSUPP_305);
                }
                WriteVerbose(SDResources.INVOKESD_SENDINGEMS_306);

                SDAdminSendAutosupportResponse response = null;
                if (SdCmdlet.IsStandaloneMode())
                {
                    WriteDebug("Standalone Mode. The SDW API will be invoked.");
                    response = ServiceProviderFactory.AdminServiceProvider.SDAdminSendAutosupport(request);
                }
                else
                {
                    WriteDebug("Webservice Mode. The Webservice API will be invoked");
                    // The admin proxy is created per call for Host and Port and disposed once the
                    // request returns. Unlike the standalone path, the method is called on the
                    // proxy object itself.
                    using (var adminProxy = SdProxyFactory.GetSDAdminProxy(Host, Port))
                    {
                        response = adminProxy.SDAdminSendAutosupport(request);
                    }
                }

                // A non-zero SDError clears bOperationSuccess and writes a non-terminating error
                // carrying the service message, with the code as text for the error id. Processing
                // then continues to base.ProcessRecord.
                if (response.Message.SDError != 0)
                {
                    bOperationSuccess = false;
                    WriteError(new ErrorRecord(
                        new Exception(response.Message.Message),
                        response.Message.SDError.ToString(),
                        ErrorCategory.InvalidResult,
                        this));
                }

                base.ProcessRecord();
            }        
            catch (PelnetiaException pelnetiaException)
            {
                // Covers the target and resource checks above and any PelnetiaException from the
                // service call. Other exception types are not caught here; they leave the method
                // after the finally block runs.
                bOperationSuccess = false;
                ThrowTerminatingError(new ErrorRecord(new Exception(pelnetiaException.Message),
                                                      SDResources.INVOKESD_INVOCATION_308,
                                                      ErrorCategory.InvalidResult,
                                                      this));
            }
            finally
            {
                // Runs on every exit, including after ThrowTerminatingError, so one status message
                // is written per record.
                WriteVerboseOperationStatusMessage(bOperationSuccess);
            }
        }

        protected override void EndProcessing()
        {
            WriteDebug("Invoke-SdEmsAutosupportLog end processing");
            base.EndProcessing();
        }

        #endregion cmdlet_execution
    }
}
