using SnapDrive.Pelnetia.ServiceProviders;
using SMCoreContracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using SnapDrive.Proxy;

namespace SnapDrive.Client.PSModule
{
    /// <summary>
    /// Cmdlet for connecting to an existing LUN on the storage system as iSCSI/FCP disk
    /// </summary>
    [Cmdlet(VerbsCommunications.Connect, "SdStorage",SupportsShouldProcess = true, SupportsTransactions = false, ConfirmImpact = ConfirmImpact.Medium)]
    [OutputType(typeof(SDFileSystem))]
    public class ConnectSdStorage : SdCmdlet
    {
        /// <summary>
        /// Gets or sets the Mount point of the LUN (drive letter) can also use "Path" as an alias
        /// </summary>
        [Parameter( Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "The drive letter or volume mount point to mount the disk")]
        [Alias("MountPoint")]
        public string Path { get; set; }

        /// <summary>
        /// Gets or sets the path of the LUN to connect to
        /// Format -- /vol/volx/lun
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "Path to the LUN (/vol/volx/lun")]
        public string LunPath { get; set; }

        /// <summary>
        /// Gets or sets the Storage virtual machine
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "The Storage virtual machine name or ipaddress")]
        [Alias("vserver")]
        public string StorageSystem { get; set; }

        /// <summary>
        /// Gets or sets if the LUN needs to be connected as a shared disk
        /// Not a required parameter.
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Indicates if needs to be connected as a shared disk")]
        public SwitchParameter SharedDisk { get; set; }

        /// <summary>
        /// Gets or sets if the LUN needs to be connected as a CSV
        /// Not a required parameter.
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Indicates if it needs to be connected as clustered shared volume")]
        [Alias("csv")]
        public SwitchParameter ClusteredSharedVolume { get; set; }

        /// <summary>
        /// Gets or sets the Igroup to be used for mapping the LUN
        /// It is assumed that the Igroups are already created on the storage system
        /// There needs to be only one Igroup on the list
        /// Invoking the cmdlet with both list of igroups and host initiators  will result in terminating error
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "The Igroup to be used for mapping the LUN")]
        public string Igroup { get; set; }

        /// <summary>
        /// Gets or sets the host initiators to be used for mapping lun
        /// Either 1 or both host initiators need to be specified
        /// Specifying more than 2 host initiators, just the first 2 are picked
        /// Invoking the cmdlet with both list of igroups and host initiators  will result in terminating error
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "The list of host initiators to be used for mapping the LUN")]
        public List<HostInitiatorInfo> InitiatorInfo { get; set; }

        /// <summary>
        /// gets or sets the Portset to be used.
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "The portset to be used for binding the igroup")]
        public string PortSet { get; set; }

        /// <summary>
        /// Gets or sets if SnapDrive needs to automatically manage port set for binding Igroup.
        /// A portset will be automatically selected by SnapDrive
        /// Not a required parameter
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Use automatic port set management")]
        public SwitchParameter AutoPickPortSet { get; set; }

        /// <summary>
        /// gets or sets if the parameter Autoname needs to be set
        /// SnapDrive will automatically set the drive letter used for the connected LUN
        /// on the local host
        /// Not a required parameter
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Indicates if SnapDrive will have to automatically pick the drive letter/volume mount point for the connected disk")]
        public SwitchParameter AutopickMountPoint { get; set; }

        /// <summary>
        /// Gets or sets the Resource group name to be used for converting drive into shared resource
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Specifies the resource group for shared disk resource")]
        public string ResourceGroup { get; set; }

        /// <summary>
        /// Gets or sets the rdm parameter.
        /// The default option is "FALSE"
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Indicates if the disk is provisioned as Raw Device Mapping")]
        [Alias("rdm")]
        public SwitchParameter RawDeviceMapping { get; set; }

        /// <summary>
        /// Gets or sets the Datastore union.
        /// Required only when rdm is specified. 
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Indicates the datastore to be used for RDM")]
        [Alias("ds")]
        public string Datastore { get; set; }

        /// <summary>
        /// Gets or sets the label to be attached with FS
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "The label to attached to the file system, default value is 'Managed by SnapDrive'.")]
        public string FileSystemLabel { get; set; } 

        /// <summary>
        /// Validate Input
        /// Fill in the attributes
        /// call the plugin for connecting to disk
        /// Get back the response object, report back the errors if any
        /// <remarks>Writes the response to the console as an object</remarks>
        /// </summary>
        bool bOperationSuccess = true; //for operation audit log, assume every thing is successful

        /// <summary>
        /// Runs once per pipeline, before any record is processed; the base call keeps SdCmdlet's
        /// own setup in the chain.
        /// </summary>
        protected override void BeginProcessing()
        {
            WriteDebug(string.Format("{0} begin processing.", this.MyCmdletName));
            base.BeginProcessing();
        }

        /// <summary>
        /// Builds one connect request per pipeline record and sends it through exactly one
        /// transport: standalone API, SMS Web API session or web service. Each record is handled on
        /// its own, so a failure here does not undo earlier records.
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                // Stays null until one transport branch assigns it; it is read after the branches
                // without a null check.
                SDProvisionConnectStorageResponse response = null;

                // Initialize plugin request object
                var request = new SDProvisionConnectStorageRequest();

                //Initialize StorageConnectParams
                var storageConnectParam = new StorageConnectParams();
                storageConnectParam.StorageSystemName = StorageSystem;
                storageConnectParam.LunPath = LunPath;
                //if the mount point is specified, set the fields accordingly

                if (!string.IsNullOrEmpty(Path))
                {
                
                    // An explicit Path wins over AutopickMountPoint: when both are given, AutoName
                    // is never set.
                    WriteVerbose("Using supplied mountpoint path.");

                    FileSystemParams fileSystemparams = new FileSystemParams();
                    fileSystemparams.MountPaths = new string[] { Path };
                    if (!string.IsNullOrEmpty(FileSystemLabel))
                    {
                        // An empty label is not sent, so the label is set only when a non-empty
                        // value was supplied.
                        fileSystemparams.Label = FileSystemLabel; 
                    }
                    storageConnectParam.FileSystemParams = fileSystemparams;
                }
                //Autopick mount point
                else if (AutopickMountPoint)
                {

                    WriteVerbose("A mount point will be auto-picked.");
                    storageConnectParam.AutoName = true;
                }
                //there should be either an autopick drive letter or a mount point
                else
                {
                    // Neither a path nor auto-pick is only reported in verbose output, and the
                    // request is still sent without mount information.
                    WriteVerbose("Warning: Neither mountpoint path nor AutopickMountPoint specified.");
                }

                // should the disk be connected as shared disk?
                storageConnectParam.SharedDisk = SharedDisk;

                // should the disk be added as a CSV?
                storageConnectParam.ClusteredSharedVolume = ClusteredSharedVolume;

                // are the igroups specified?
                // there can be only one igroup
                if (!String.IsNullOrEmpty(Igroup))
                {
                    WriteVerbose(string.Format("Igroup: {0} will be used to map the LUN.",Igroup));
                    // Only a single igroup is ever sent, wrapped in a one-element array, and
                    // supplying it switches the request to manual igroup management.
                    storageConnectParam.iGroupNames = new string[] { Igroup };
                    storageConnectParam.ManualIGroupMgmt = true;
                }

                else
                {
                    WriteVerbose("No Igroup specified. SnapDrive will determine the Igroup to map the LUN from the specified initiators.");
                }

                //host initiators?
                List<HostInitiatorPorts> hips;
                // Initiators are converted even when an Igroup was also given, so both can reach
                // the request together.
                if (InitiatorInfo != null && InitiatorInfo.Count() > 0)
                {
                    hips = new List<HostInitiatorPorts>();
                    foreach (HostInitiatorInfo hi in InitiatorInfo)
                    {
                        hips.Add(hi.GetHostInitiatorPorts());
                    }
                    
                    // Every supplied initiator is passed on; this code does not trim the list to
                    // two entries.
                    storageConnectParam.InitiatorInfo = hips.ToArray();
                }

                //if neither Igroup nor initiator information is provided
                //Throw an Exception if either Igroup or Initiator information is not specified
                else if (String.IsNullOrEmpty(Igroup))
                {
                    // Reached only when there are no initiators and no Igroup.
                    // ThrowTerminatingError throws, so the return after it is never reached; the
                    // catch below turns this into a second terminating error carrying the same
                    // message.
                    ThrowTerminatingError(new ErrorRecord(new Exception("Invalid input. Please specify either Igroup or InitiatorInfo."), "Failed to connect disk.", ErrorCategory.InvalidArgument, this));
                    return;
                }

                //portset to be used
                //portset and autopickportset cannot be used together
                if (!String.IsNullOrEmpty(PortSet))
                {
                    WriteVerbose(string.Format("Portset: {0}", PortSet));
                    // An explicit PortSet takes precedence: when both PortSet and AutoPickPortSet
                    // are given, the auto flag is never set.
                    storageConnectParam.PortSet = PortSet;
                }
                else if (AutoPickPortSet)
                {
                    WriteVerbose("AutoPickPortSet is specified. SnapDrive will determine the appropriate portset to use.");
                    storageConnectParam.AutoMaticPortSetManagement = true;
                    // The Specified companion flag must be set as well, or a serializer following
                    // the usual xxxSpecified pattern can leave the auto value out of the message.
                    storageConnectParam.AutoMaticPortSetManagementSpecified = true;
                }

                else
                {
                    WriteVerbose("No Portset specified.");
                }

                //resource group name specified?
                if (!String.IsNullOrEmpty(ResourceGroup))
                {
                    // A resource group only means something for a shared disk, so without
                    // SharedDisk it is dropped with a verbose note and no error.
                    if (SharedDisk == false)
                    {
                        WriteVerbose("ResourceGroup parameter will be ignored as SharedDisk is not specified.");
                    }
                    else
                    {
                        storageConnectParam.ClusterGroupInfo = new ClusterGroupInfo();
                        storageConnectParam.ClusterGroupInfo.ClusterResourceGroupName = ResourceGroup;
                        WriteVerbose(string.Format("ResourceGroup for shared disk: {0}", ResourceGroup));

                    }
                }
                
                //rdm?
                if (RawDeviceMapping)
                {
                    WriteVerbose("Connect as RDM = true");
                    storageConnectParam.RawDeviceMapping = true;

                    //datastore?
                    if (!string.IsNullOrEmpty(Datastore))
                    {
                        WriteVerbose(string.Format("Datastore: {0}", Datastore));
                        // A datastore is only forwarded together with RDM; supplying Datastore
                        // without RawDeviceMapping has no effect.
                        storageConnectParam.Datastore = Datastore;
                    }
                }

                // If Path is empty, skip liketocheckcsv
                if (!string.IsNullOrEmpty(Path))
                {
                    // if the path is C:\ClusterStorage, it is expected to be a CSV case. If requirements are not met,
                    // return a terminating error
                    if (HostUtilities.GeneralUtilities.IsFolderContainsCSVReparsepoint(Path))
                    {
                        // A path under the cluster storage reparse point must sit directly in the
                        // expected CSV location, or the request fails before anything is sent.
                        if (!HostUtilities.GeneralUtilities.IsFolderInCSVReparsepoint(Path))
                        {
                            ThrowTerminatingError(new ErrorRecord(new Exception("The re-parse point for Clustered shared volume must be at " + HostUtilities.GeneralUtilities.GetDefaultCSVPath()),
                                              "Failed to provision disk.", ErrorCategory.InvalidArgument, this));
                        }

                        else
                        {
                            // specified C:\ClusterStorage\volume1, now use the first available C:\ClusterStorage\volume#
                            WriteVerbose("Will Rename CSV to " + Path);
                            // A path in the CSV location forces ClusteredSharedVolume on, even
                            // when the switch was not given.
                            storageConnectParam.ClusteredSharedVolume = true;
                        }
                    }
                }
                // The request carries an array, but this cmdlet always sends exactly one entry per
                // record.
                request.StorageConnectParams = new StorageConnectParams[] { storageConnectParam };

                WriteVerbose("Connecting disk , please wait ..");

                //call the plugin for connecting to an existing lun
                //Standalone run
                if (IsStandaloneMode())
                {
                    WriteDebug("Standalone Mode. The SDW API will be invoked.");
                    response = ServiceProviderFactory.SDProvisioningServiceProvider.SDProvisionConnectStorage(request);
                }

                else if (!string.IsNullOrEmpty(SMSession))
                {
                    //SMS Web API mode for smsa
                    SetHostName(request);
                    WriteDebug("SMS Web API mode. The Web API will be invoked.");
                    // A session token selects this transport, and the host name must already be
                    // set on the request before it is sent.
                    var web = new SMSWebAPIProxy<SDProvisionConnectStorageRequest, SDProvisionConnectStorageResponse>(this.SMSession);
                    response = web.ConnectDisk(request);
                }

                //web service
                else
                {
                    WriteDebug("Webservice Mode. The Webservice API will be invoked.");

                    // The proxy is disposed as soon as the call returns, so it is created again
                    // for every record; 808 is the port passed to the proxy factory.
                    using (var dispose = SdProxyFactory.GetSDProvision_v1_1_Proxy(this.Host, Port))
                    {
                        response = dispose.Proxy.SDProvisionConnectStorage(request);
                    }
                }

                // Success needs a message with SDError 0 and at least one connected storage entry;
                // an empty list is reported as a failure even when SDError is 0.
                if (response.Message != null && response.Message.SDError == 0 &&
                    response.ConnectedStorage != null && response.ConnectedStorage.Count() > 0)
                {
                    foreach (ConnectedStorage cs in response.ConnectedStorage)
                    {
                        if (cs.HostFileSystem != null)
                        {
                            // Entries without a host file system are skipped silently, so a
                            // successful call can still write nothing to the pipeline.
                            WriteObject(new SDFileSystemForDisplay(cs.HostFileSystem));
                        }
                    }
                }

                //some error occured
                else
                {
                    string err = "Failed to connect disk.";
                    // The server's message replaces the generic text only when it is non-empty.
                    if (response.Message != null && !string.IsNullOrEmpty(response.Message.Message))
                    {
                        err = response.Message.Message;
                    }
                    bOperationSuccess = false;
                    // A non-terminating error, so the pipeline goes on with the next record.
                    WriteError(new ErrorRecord(new Exception(err), "Error", ErrorCategory.InvalidOperation, this));
                }
                base.ProcessRecord();
            }
            catch (Exception e)
            {
                bOperationSuccess = false;
                // Only the message is kept and the original exception and stack are dropped;
                // terminating errors raised earlier in the try also end up here.
                ThrowTerminatingError(new ErrorRecord(new Exception(e.Message), "Failed to connect disk",
                                                        ErrorCategory.InvalidOperation, this));
            }
            finally
            {
              // Runs on every path, including the terminating ones, and reports the final value of
              // the success flag. The flag is never reset, so after one failed record later
              // records are also reported as failed.
              WriteVerboseOperationStatusMessage(bOperationSuccess);
            }
        }

        protected override void EndProcessing()
        {
            WriteDebug(string.Format("{0} end processing.", this.MyCmdletName));
            base.EndProcessing();
        }
    }
}
