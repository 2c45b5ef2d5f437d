/*
 * Implements the Get-SdStorage cmdlet, which reports storage footprints either for explicit paths
 * and SMB share objects or for the active storage on storage systems. ProcessRecord takes the path
 * route when Path is bound and the storage-system route otherwise. Each route builds its own
 * request from the switch parameters and sends it to one of three back ends: the in-process
 * service provider in standalone mode, the SMS Web API proxy when SMSession is set, or a
 * disposable web-service proxy built from Host and Port. Entries from the returned object graphs
 * are written to the pipeline one at a time. Failed entries become non-terminating errors, and a
 * missing or empty response becomes a single error that names the request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using SnapDrive.Pelnetia.Common.Infrastructure.Utils;
using SnapDrive.Pelnetia.ServiceProviders;
using SMCoreContracts;
using SMCoreContracts.Storage;
using SnapDrive.Proxy;

namespace SnapDrive.Client.PSModule
{
    /// <summary>
    /// A external API surface. Depending on the mode, the request is handled by a local service provider, by the
    /// SMS Web API or by the SnapDrive Web Service through a WCF channel. Since this is a PowerShell module it also
    /// inherits from the Cmdlet so that you can process parameters and return values. The channel is declared using
    /// the 'using' directive so that the channel is closed and disposed when it is done being used.
    /// 
    /// This implementation allows for us to run without the windows service by creating a service provider instance
    /// of the StorageService. This Service Provider class will call all the same methods that the Windows service would
    /// have called, so it should behave identically.
    /// </summary>
    [OutputType(new Type[] { typeof(SDStorageFootprint) }), Cmdlet(VerbsCommon.Get, "SdStorage", DefaultParameterSetName = "StorageSystem")]
    public class GetSdStorage : SdCmdlet
    {
        // Typed as Object so both path strings and SDCIFSShare objects can be bound or piped in.
        // GetStorageOnPath stops the cmdlet on any other element type and on null elements.
        [Parameter(ParameterSetName = "Path", HelpMessage = "Drive Letter, Windows Volume or UNC share path.", Mandatory = false, ValueFromPipelineByPropertyName = true), Alias("ids", "MountPoint")]
        public Object[] Path { get; set; }

        // Null or empty names are dropped before the request is built. If no names remain, an
        // empty list is sent, which the verbose output describes as all registered storage
        // systems.
        [Parameter(ParameterSetName = "StorageSystem", HelpMessage = "Restrict the results to the specified Storage system(s).", Mandatory = false, ValueFromPipelineByPropertyName = true), Alias("vsserver")]
        public String[] StorageSystem { get; set; }

        // Read only by the storage-system route, which copies it into request.HostName and uses it
        // in the LUN verbose message. When it is empty, that message shows Host instead.
        [Parameter(ParameterSetName = "Path", HelpMessage = "Host name for LUN enumeration.", Mandatory = false, ValueFromPipelineByPropertyName = true)]
        [Parameter(ParameterSetName = "StorageSystem", HelpMessage = "Host name for LUN enumeration.", Mandatory = false, ValueFromPipelineByPropertyName = true), Alias("HostName")]
        public string ComputerName { get; set; }

        // Read only by the storage-system route: it is passed into the request, and when set, only
        // each footprint's HostResource is written instead of the whole footprint.
        [Parameter(ParameterSetName = "Path", HelpMessage = "Without the volume details.", Mandatory = false, ValueFromPipelineByPropertyName = true)]
        [Parameter(ParameterSetName = "StorageSystem", HelpMessage = "Without the volume details.", Mandatory = false, ValueFromPipelineByPropertyName = true)]
        public SwitchParameter ExcludeStorageFootprint { get; set; }

        // Copied into the storage-system request. Apart from that it only chooses which verbose
        // message appears, and the path route ignores it.
        [Parameter(ParameterSetName = "Path", HelpMessage = "Exclude CIFS share enumeration.", Mandatory = false, ValueFromPipelineByPropertyName = true)]
        [Parameter(ParameterSetName = "StorageSystem", HelpMessage = "Exclude CIFS share enumeration.", Mandatory = false, ValueFromPipelineByPropertyName = true)]
        public SwitchParameter ExcludeSMB { get; set; }

        // Copied into the storage-system request. When set, it also suppresses the LUN verbose
        // message and turns the unmanaged-disk message into a notice that those disks are skipped.
        [Parameter(ParameterSetName = "Path", HelpMessage = "Exclude LUN enumeration.", Mandatory = false, ValueFromPipelineByPropertyName = true)]
        [Parameter(ParameterSetName = "StorageSystem", HelpMessage = "Exclude LUN enumeration.", Mandatory = false, ValueFromPipelineByPropertyName = true)]
        public SwitchParameter ExcludeSAN { get; set; }

        // Belongs to the StorageSystem set only and is copied straight into the active-storages
        // request.
        [Parameter(ParameterSetName = "StorageSystem", HelpMessage = "Get mirror info for volume.", Mandatory = false, ValueFromPipelineByPropertyName = true)]
        public SwitchParameter GetMirrorInfo { get; set; }

        // Bindable in both sets, but only the storage-system route reads it. It is forwarded even
        // when ExcludeSAN is set; only the verbose text differs.
        [Parameter(ParameterSetName = "StorageSystem", HelpMessage = "Get unmanaged disks.", Mandatory = false, ValueFromPipelineByPropertyName = true)]
        [Parameter(ParameterSetName = "Path", HelpMessage = "Get unmanaged disks.", Mandatory = false, ValueFromPipelineByPropertyName = true)]
        public SwitchParameter GetUnmanagedDisks { get; set; }

        // Both routes copy this into the request's GetFlexCloneLevel.
        [Parameter(ParameterSetName = "Path", HelpMessage = "Get flex clone level.", Mandatory = false, ValueFromPipelineByPropertyName = true)]
        [Parameter(ParameterSetName = "StorageSystem", HelpMessage = "Get flex clone level.", Mandatory = false, ValueFromPipelineByPropertyName = true)]
        public SwitchParameter CloneLevel { get; set; }

        // Runs once per pipeline record. Any non-null Path, even an empty array, takes the path
        // route; an empty array sends a request with no resources.
        protected override void ProcessRecord()
        {
            if (this.Path != null)
            {
                GetStorageOnPath();
            }
            else
            {
                GetStorageOnStorageSystems();
            }
        }

        private void GetStorageOnPath()
        {
            // Every element is validated and collected before any back end is called, so one bad
            // element stops the cmdlet before anything is queried.
            var storageSystemResources = new List<SDStorageResource>();

            this.WriteVerbose(Resources.SDResources.GETSDSTO_VALIDATING_6);
            foreach (var item in this.Path)
            {
                if (item != null)
                {
                    if (item is string)
                    {
                        var path = item as string;
                        // A null result means the string could not be resolved to a storage
                        // resource, and that is treated as a terminating invalid-argument error.
                        var storageResource = PathUtils.GetStorageResourceFromPath(path, false);
                        if (storageResource != null)
                        {
                            this.WriteVerbose(String.Format(Resources.SDResources.GETSDSTO_CIFSSHARE0_7, path));
                            storageSystemResources.Add(storageResource);
                        }
                        else
                        {
                            var strError = String.Format(Resources.SDResources.GETSDSTO_INPUTPATH0_8, path);
                            var exception = new ArgumentException(strError);
                            // ThrowTerminatingError ends the cmdlet here, so the remaining
                            // elements are not examined.
                            this.ThrowTerminatingError(new ErrorRecord(exception, strError, ErrorCategory.InvalidArgument, item));
                        }
                    }
                    else if (item is SMCoreContracts.SDCIFSShare)
                    {
                        var cifsShare = item as SMCoreContracts.SDCIFSShare;
                        // An SDCIFSShare object must carry the SDSMBShare resource type. Any other
                        // type raises a plain ArgumentException rather than an ErrorRecord.
                        if (cifsShare.ResourceType != SMCoreContracts.ResourceType.SDSMBShare)
                        {
                            throw new ArgumentException(String.Format(Resources.SDResources.GETSDSTO_UNEXPECTED_9, cifsShare.ResourceType.ToString()));
                        }
                        storageSystemResources.Add(item as SMCoreContracts.SDCIFSShare);
                    }
                    else
                    {
                        var strError = String.Format(Resources.SDResources.GETSDSTO_UNEXPECTED_10, item.GetType().ToString());
                        var exception = new ArgumentException(strError);
                        this.ThrowTerminatingError(new ErrorRecord(exception, strError, ErrorCategory.InvalidArgument, item));
                    }
                }
                else
                {
                    // A null element in the array stops the cmdlet with an InvalidData terminating
                    // error.
                    this.ThrowTerminatingError(new ErrorRecord(new ArgumentNullException(Resources.SDResources.GETSDSTO_PATHMUSTBE_11), Resources.SDResources.GETSDSTO_PATHMUSTBE_12, ErrorCategory.InvalidData, item));
                }
            }

            var request = new SDGetStorageRequest(storageSystemResources, null);
            request.GetFlexCloneLevel = this.CloneLevel;
            // Stays null if the chosen back end returns nothing, which the check after the call
            // reports as an error.
            SDGetStorageResponse response = null;

            // Standalone mode is checked first, so it wins even when an SMS session is also set.
            if (IsStandaloneMode())
            {
                this.WriteDebug("Standalone Mode. The SDW API will be invoked.");

                this.WriteVerbose(Resources.SDResources.GETSDSTO_REQUESTING_13);
                response = ServiceProviderFactory.StorageFootprintServiceProvider.SDGetStorage(request);
            }
            else if (!String.IsNullOrEmpty(this.SMSession))
            {
                // Only the SMS Web API route stamps the host name onto the request.
                this.SetHostName(request);
                this.WriteDebug("SMS Web API mode. The Web API will be invoked.");

                var proxy = new SMSWebAPIProxy<SDGetStorageRequest, SDGetStorageResponse>(this.SMSession);
                response = proxy.GetStorage(request);
            }
            else
            {
                this.WriteDebug("Webservice Mode. The Webservice API will be invoked");
                // The using block disposes the proxy, closing its channel, right after the single
                // call.
                using (var proxy = SdProxyFactory.GetStorageResolutionProxy(this.Host , Port))

                {
                    this.WriteVerbose(Resources.SDResources.GETSDSTO_REQUESTING_13);
                    response = proxy.Proxy.SDGetStorage(request);
                }
            }
            this.WriteVerbose(Resources.SDResources.GETSDSTO_OBTAINEDST_14);

            if ((response != null) &&
                (response.GetStorageResults != null) &&
                (response.GetStorageResults.Count() != 0))
            {
                foreach (var result in response.GetStorageResults)
                {
                    // A result is written when its error code is success or when it carries an
                    // object graph. Passing true to WriteObject unrolls an enumerable footprint
                    // into separate pipeline objects.
                    if (result.SDError == (int)SDAPIErrors.SDAPI_SUCCESS ||
                        result.StorageObjectGraph != null)
                    {
                        foreach (var footprint in result.StorageObjectGraph.Graph)
                        {
                            this.WriteObject(footprint, true);
                        }
                    }
                    else
                    {
                        // A failed result becomes a non-terminating ObjectNotFound error naming
                        // its host resource, so the other results are still written.
                        this.WriteError(new ErrorRecord(new SMCoreContracts.PelnetiaException(String.Format(Resources.SDResources.GETSDSTO_FAILEDTOGE_15, result.HostResource.ResourceName)), Resources.SDResources.GETSDSTO_FAILEDTOGE_16, ErrorCategory.ObjectNotFound, result.HostResource));
                    }
                }
            }
            else
            {
                // A null response, or one with no results, produces a single OperationStopped
                // error whose message includes the request's ToString text.
                var errorString = String.Format(Resources.SDResources.GETSDSTO_FAILEDTOGE_17, request != null ? request.ToString() : Resources.SDResources.GETSDSTO_NULL_18);
                this.WriteError(new ErrorRecord(new SMCoreContracts.PelnetiaException(errorString), errorString, ErrorCategory.OperationStopped, request));
            }
        }

        private void GetStorageOnStorageSystems()
        {
            List<string> storageSystems = new List<string>();

            // Only null and empty names are skipped; whitespace-only names are kept and sent as
            // given.
            if (this.StorageSystem != null && this.StorageSystem.Length > 0)
            {
                this.WriteVerbose("Get active storages on following storage system:");
                foreach (string controller in this.StorageSystem)
                {
                    if (!string.IsNullOrEmpty(controller))
                    {
                        this.WriteVerbose(controller);
                        storageSystems.Add(controller);
                    }
                }
            }
            else
            {
                this.WriteVerbose("Get active storages on all registered storage systems");
            }

            // The local machine name goes into the request together with the names and the
            // footprint switch; the other switches are set on the request after it is created.
            SDGetActiveStoragesRequest request = new SDGetActiveStoragesRequest(storageSystems, this.ExcludeStorageFootprint, System.Environment.MachineName);
            SDGetActiveStoragesResponse response = null;
            request.GetMirrorInfo = this.GetMirrorInfo;

            if (!this.ExcludeSMB)
            {
                // The footprint choice is read back from the request so the message matches what
                // is actually sent.
                if (request.ExcludeStorageFootprint == false)
                {
                    this.WriteVerbose("Get all cifs shares with storage footprint");
                }
                else
                {
                    this.WriteVerbose("Get all cifs shares without storage footprint");
                }
            }

            if (!this.ExcludeSAN)
            {
                if (string.IsNullOrEmpty(this.ComputerName))
                {
                    this.WriteVerbose(string.Format("Get LUNs on {0}", this.Host));
                }
                else
                {
                    this.WriteVerbose(string.Format("Get LUNs on {0}", this.ComputerName));
                }
            }

            request.GetUnmanagedDisks = this.GetUnmanagedDisks;
            if (this.GetUnmanagedDisks)
            {
                if (this.ExcludeSAN)
                {
                    this.WriteVerbose("Excluding SAN, Will not get Un-Managed Disks.");
                }
                else
                {
                    this.WriteVerbose("Get Un-Managed Disks.");
                }
            }

            request.GetFlexCloneLevel = this.CloneLevel;
            // The clone-traversal message is shown only when unmanaged disks are not also
            // requested; the flag itself is sent either way.
            if (this.CloneLevel && !this.GetUnmanagedDisks)
            {
                this.WriteVerbose("Flex Clone Level set, will traverse flex clone parent(s).");
            }
            request.ExcludeSMB = this.ExcludeSMB;
            request.ExcludeSAN = this.ExcludeSAN;
            // May be null or empty, in which case no host name is set on the request by this
            // cmdlet.
            request.HostName = this.ComputerName;

            // Same three-way choice as the path route: standalone first, then SMS session, then
            // web service.
            if (IsStandaloneMode())
            {
                this.WriteDebug("Standalone Mode. The SDW API will be invoked.");
                response = ServiceProviderFactory.StorageFootprintServiceProvider.SDGetActiveStorages(request);
            }
            else if (!String.IsNullOrEmpty(this.SMSession))
            {
                this.SetHostName(request);
                this.WriteDebug("SMS Web API mode. The Web API will be invoked.");

                var proxy = new SMSWebAPIProxy<SDGetActiveStoragesRequest, SDGetActiveStoragesResponse>(this.SMSession);
                response = proxy.GetActiveStorage(request);
            }
            else
            {
                this.WriteDebug("Webservice Mode. The Webservice API will be invoked");
                using (var proxy = SdProxyFactory.GetStorageResolutionProxy(this.Host , Port))

                {
                    response = proxy.Proxy.SDGetActiveStorages(request);
                }
            }

            // A null response or a null StorageObjectGraphs collection falls through to the error
            // branch below.
            if (response != null && response.StorageObjectGraphs != null)
            {
                // This counts graphs; the total reported at the end counts written footprints.
                this.WriteVerbose(string.Format("Total of objects: {0}", response.StorageObjectGraphs.Count()));

                // Numbers footprints across all successful graphs. Example: graphs holding 3 and 2
                // footprints produce headers "Object 1" to "Object 5" and a final total of 5.
                int objCount = 0;
                foreach (var result in response.StorageObjectGraphs)
                {
                    if (result.ErrorCode == (int)SDAPIErrors.SDAPI_SUCCESS)
                    {
                        // When footprints are excluded, each entry is still counted, but only its
                        // HostResource is written.
                        if (this.ExcludeStorageFootprint == false)
                        {
                            foreach (var footprint in result.Graph)
                            {
                                objCount++;
                                this.WriteVerbose(string.Format("------ Object {0} ------", objCount));
                                this.WriteObject(footprint, true);
                            }
                        }
                        else
                        {
                            foreach (var footprint in result.Graph)
                            {
                                objCount++;
                                this.WriteVerbose(string.Format("------ Object {0} ------", objCount));
                                this.WriteObject(footprint.HostResource, true);
                            }
                        }
                    }
                    else
                    {
                        // A failed graph becomes a non-terminating ObjectNotFound error naming its
                        // host resource, and the remaining graphs are still processed.
                        this.WriteError(new ErrorRecord(new SMCoreContracts.PelnetiaException(String.Format(Resources.SDResources.GETSDSTO_FAILEDTOGE_15, result.HostResource.ResourceName)), Resources.SDResources.GETSDSTO_FAILEDTOGE_16, ErrorCategory.ObjectNotFound, result.HostResource));
                    }
                }

                this.WriteVerbose(string.Format("Total of active storages: {0}", objCount));
            }
            else
            {
                var errorString = String.Format(Resources.SDResources.GETSDSTO_FAILEDTOGE_17, request != null ? request.ToString() : Resources.SDResources.GETSDSTO_NULL_18);
                // If the back end returned a result message, it is appended on a new line to give
                // the error more detail.
                if (response != null && response.Result != null)
                {
                    errorString = errorString + Environment.NewLine + response.Result.Message;
                }
                this.WriteError(new ErrorRecord(new SMCoreContracts.PelnetiaException(errorString), errorString, ErrorCategory.OperationStopped, request));
            }
        }
    }
}
