/*
 * Implements the Get-SdSnapshot PowerShell cmdlet, which asks the discovery service for storage
 * snapshots and writes each one to the pipeline. The snapshots belong either to resources resolved
 * from share paths or to one named storage system volume. ProcessRecord turns the bound parameters
 * into one GetSnapshotCmdInput per resource, then picks one of two service calls. It uses the
 * multi-locator SDDiscoverSnapshots request when there is more than one input or when secondary,
 * all-snapshot or version filtering is asked for, and the single-resource
 * SDDiscoverySnapshotListInfo request otherwise. Both helpers call the in-process provider when
 * IsStandaloneMode() is true and a discovery proxy otherwise, and they fold exceptions into the
 * response as an InternalError message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Core.Storage;
using SnapDrive.Pelnetia.ServiceProviders;
using SnapDrive.Proxy;
using SnapDrive.Resources;
using SMCoreContracts;

namespace SnapDrive.Client.PSModule
{

    /// <summary>
    /// This CmdLet gets SD storage snapshots
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "SdSnapshot", SupportsShouldProcess = false, SupportsTransactions = false,
        ConfirmImpact = ConfirmImpact.None)]
    [OutputType(new string[] { "SMCoreContracts.SDSnapshot" })]
    public class GetSdSnapshot : SdCmdlet
    {
        #region Cmdlet parameters
        /// <summary>
        /// List of paths to consider candidate storage resources to get their snapshots
        /// This identifies a storage resource to query
        /// </summary>
        [Parameter(ParameterSetName = "SharePath", Position = 0, Mandatory = true,
        ValueFromPipeline = true, ValueFromPipelineByPropertyName = true,
        HelpMessage = "Comma separated list of CIFS shares for which snapshots are requested")]
        [Alias("ids", "MountPoint")]
        public object[] Path { get; set; }

        // Mandatory only in the StorageSystem parameter set; together with VolumeName it names one
        // volume, and ProcessRecord builds exactly one input from the pair when Path is not bound.
        [Parameter(ParameterSetName = "StorageSystem", Position = 0, Mandatory = true,
        ValueFromPipeline = true, ValueFromPipelineByPropertyName = true,
        HelpMessage = "Storage system name or IP address for which snapshots are requested")]
        [Alias("vsserver")]
        public string StorageSystem { get; set; }

        [Parameter(ParameterSetName = "StorageSystem", Position = 1, Mandatory = true,
        ValueFromPipeline = true, ValueFromPipelineByPropertyName = true,
        HelpMessage = "Volume for which snapshots are requested")]
        [Alias("vol", "volume")]
        public string VolumeName { get; set; }

        // Shared by both parameter sets. In the single-resource path it is sent in the request and
        // also filters the results by exact name; in the multi-resource path it is only placed on
        // each locator.
        [Parameter(ParameterSetName = "SharePath", Position = 1, Mandatory = false,
        ValueFromPipelineByPropertyName = true,
        HelpMessage = "The name of the snapshot for which the snapshot information is required")]
        [Parameter(ParameterSetName = "StorageSystem", Position = 2, Mandatory = false,
     ValueFromPipelineByPropertyName = true,
     HelpMessage = "The name of the snapshot for which the snapshot information is required.")]
        [Alias("snap")]
        [ValidateLength(1, 256)]
        public string Snapshot { get; set; }

        // A non-empty value forces the SDDiscoverSnapshots path even for a single input, because
        // only that request's locators carry VersionUuid; the same value is set on every locator.
        [Parameter(ParameterSetName = "StorageSystem", Position = 3, Mandatory = false,
        ValueFromPipelineByPropertyName = true,
        HelpMessage = "The version of the snapshot for which the snapshot information is required.")]
        [ValidateLength(1, 256)]
        [Parameter(ParameterSetName = "SharePath", Position = 2, Mandatory = false,
        ValueFromPipelineByPropertyName = true,
        HelpMessage = "The version of the snapshot for which the snapshot information is required.")]
        [Alias("snapver")]
        public string VersionUuid { get; set; }

        // When set, GetSnapshotsForResources also turns on IsGetSecondarySnapshots, so
        // GetSecondarySnapshots adds nothing more; either switch routes the call through the
        // multi-resource path.
        [Parameter(Mandatory = false, HelpMessage = "Indicates if both primary and secondary snapshots need to be enumerated. The default behavior is to enumerate only the primary snapshots.")]
        public SwitchParameter GetAllSnapshots { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Indicates whether to get secondary snapshots.")]
        public SwitchParameter GetSecondarySnapshots { get; set; }

        #endregion

        #region Cmdlet overrides

        // BeginProcessing and EndProcessing add debug tracing around the base behavior and nothing
        // else.
        protected override void BeginProcessing()
        {
            WriteDebug(string.Format("{0} begin processing", MyCmdletName));

            base.BeginProcessing();
        }

        protected override void ProcessRecord()
        {
            try
            {
                WriteDebug(string.Format("{0} processrecord", MyCmdletName));
                if (!string.IsNullOrEmpty(Snapshot))
                {
                    WriteDebug(string.Format("Snapshot: {0}", Snapshot));
                }
                //this list holds the user inputs
                List<GetSnapshotCmdInput> inputList = new List<GetSnapshotCmdInput>();
                // A bound Path means the SharePath set; otherwise the StorageSystem set is active
                // and both StorageSystem and VolumeName were mandatory at binding.
                if (Path != null)
                {
                    //path can be list of strings or list of storage resources (returned from get-sdluns())
                    List<SDStorageResource> resources = GetResources(Path);
                    if ((resources == null) || (resources.Count <= 0))
                    {
                        // An empty or null resource list stops the cmdlet with an InvalidData
                        // terminating error instead of sending a request with no locators.
                        ThrowTerminatingError(new ErrorRecord(
                            new ArgumentNullException(SDResources.GETSDSNA_RESOURCESS_1),
                            SDResources.GETSDSNA_PLEASECHEC_2, ErrorCategory.InvalidData, this));
                        return;
                    }

                    //generate command input
                    foreach (SDStorageResource resource in resources)
                    {
                        // Each resolved resource becomes its own input with the same Snapshot name
                        // and Host, so a Path resolving to two resources yields two inputs and
                        // forces the multi-resource request below.
                        GetSnapshotCmdInput input = new GetSnapshotCmdInput(resource, Snapshot, Host);
                        inputList.Add(input);
                    }
                }
                else
                {
                    // The StorageSystem set always produces exactly one input, built from the
                    // storage system and volume names.
                    GetSnapshotCmdInput input = new GetSnapshotCmdInput(StorageSystem, VolumeName, Snapshot, Host);
                    inputList.Add(input);
                }

                // Logic: enumerate snapshots
                if (inputList.Count() > 1 || (bool)GetSecondarySnapshots || (bool)GetAllSnapshots || !string.IsNullOrEmpty(VersionUuid))
                {
                    // Worked choice: one share with no switches and no VersionUuid goes to the
                    // else branch; two shares, or one share with -GetSecondarySnapshots or
                    // -VersionUuid, come here.
                    WriteDebug(string.Format("{0} using SDDiscoverSnapshots() multi paths per request snapshot API", MyCmdletName));

                    // using SDDiscoverSnapshots to enumerate multipath request, to include Secondary & ALL snapshots,
                    // and PovSnapshotVersion based snapshots enumeration.
                    SDDiscoverSnapshotsResponse enumSnapResponse = GetSnapshotsForResources(inputList, VersionUuid, (bool)GetAllSnapshots, (bool)GetSecondarySnapshots, Host);
                    // An empty result is reported as verbose text; a non-success code from the
                    // service is written as an error.
                    if (enumSnapResponse == null || enumSnapResponse.Snapshots == null || enumSnapResponse.Snapshots.Count() <= 0)
                    {
                        // Output is written only for a non-success SDError with non-empty text; a
                        // failure code with an empty message produces no error and no verbose
                        // text.
                        if ((enumSnapResponse != null) && (enumSnapResponse.Message != null) && (enumSnapResponse.Message.SDError != (int)(SDError.Success)))
                        {
                            // error (message) string was sent from the api response
                            if (!string.IsNullOrEmpty(enumSnapResponse.Message.Message))
                            {
                                WriteError(new ErrorRecord(new Exception(enumSnapResponse.Message.Message), SDResources.GETSDSNA_SNAPSHOTEN_4, ErrorCategory.InvalidResult, this));
                            }
                        }
                        else
                        {
                            WriteVerbose(SDResources.NO_SNAPSHOTS_FOUND);
                        }
                    }
                    else
                    {
                        //write to PowerShell output the snapshots of the requested resources. (actual results)
                        foreach (SDStorageSnapshot storageSnapshot in enumSnapResponse.Snapshots)
                        {
                            // As in the single-resource branch, a plain snapshot object is wrapped;
                            // an item with no snapshot is skipped.
                            SMCoreContracts.SDSnapshot snap = storageSnapshot.Snapshot as SMCoreContracts.SDSnapshot;
                            if (snap == null && null != storageSnapshot.Snapshot)
                            {
                                snap = new SMCoreContracts.SDSnapshot(storageSnapshot.Snapshot);
                                snap.SnapshotInstanceUuid = storageSnapshot.SnapshotUniqueId;
                            }
                            if (snap == null)
                                continue;

                            // accessPoint is used only for the debug line: the AccessPoint text
                            // comes first, then the storage system name, else an empty string.
                            string accessPoint = string.Empty;
                            if (snap.AccessPoint != null)
                                accessPoint = snap.AccessPoint.ToString();
                            else if (snap.StorageSystemName != null)
                                accessPoint = snap.StorageSystemName;

                            WriteDebug(string.Format("Snapshots exist for resource: {0}", accessPoint));
                            WriteObject(snap);
                        }
                    }
                }
                else
                {
                    // Reached only with exactly one input and no switches or version, so
                    // inputList[0] is the sole request.
                    WriteDebug(string.Format("{0} using SDDiscoverySnapshotListInfo single path per request snapshot API", MyCmdletName));
                    // using SDDiscoverySnapshotListInfo for single resource 
                    SDDiscoverySnapshotListInfoResponse enumSnapResponse = GetSnapshotsForResource(inputList[0]);

                    // sAPI names the resource in the debug and no-snapshots messages; it stays
                    // empty when the input has no Resource, as in the StorageSystem set.
                    string sAPI = string.Empty;
                    if (inputList[0].Resource != null)
                        sAPI = inputList[0].Resource.ToString();

                    if (enumSnapResponse == null || enumSnapResponse.Snapshots == null || enumSnapResponse.Snapshots.Count() <= 0)
                    {
                        if ((enumSnapResponse != null) && (enumSnapResponse.Message != null) && (enumSnapResponse.Message.SDError != (int)(SDError.Success)))
                        {
                            // error (message) string was sent from the api response
                            if (!string.IsNullOrEmpty(enumSnapResponse.Message.Message))
                            {
                                WriteError(new ErrorRecord(new Exception(enumSnapResponse.Message.Message), SDResources.GETSDSNA_SNAPSHOTEN_4, ErrorCategory.InvalidResult, this));
                            }
                        }
                        else
                        {
                            // An empty result with a Success code, or with no Message, is reported
                            // only as verbose text naming the resource.
                            WriteVerbose(string.Format(SDResources.GETSDSNA_NOSNAPSHOT_3, sAPI));
                        }
                    }
                    else
                    {
                        string message = string.Format("{0} Snapshots exist for resource: {1}", enumSnapResponse.Snapshots.Count(), sAPI);
                        WriteDebug(message);

                        //write to PowerShell output the snapshots of the requested resources. (actual results)
                        foreach (SDStorageSnapshot storageSnapshot in enumSnapResponse.Snapshots)
                        {
                            // A value that is not already an SDSnapshot is wrapped, and the
                            // wrapper takes its instance id from the enclosing SnapshotUniqueId,
                            // as in the multi-resource branch.
                            SMCoreContracts.SDSnapshot snap = storageSnapshot.Snapshot as SMCoreContracts.SDSnapshot;

                            if (snap == null && null != storageSnapshot.Snapshot)
                            {
                                snap = new SMCoreContracts.SDSnapshot(storageSnapshot.Snapshot);
                                snap.SnapshotInstanceUuid = storageSnapshot.SnapshotUniqueId;
                            }
                            // Results are filtered on the client: with no Snapshot name every item
                            // is written; with a name only ordinal, case-sensitive matches pass,
                            // so -Snapshot 'daily' skips 'Daily'.
                            if (string.IsNullOrEmpty(Snapshot) || string.Equals(snap.SnapshotName, Snapshot))
                                WriteObject(snap);
                        }
                    }
                }

                base.ProcessRecord();
            }
            catch (Exception unGetsnapException)
            {
                // Any exception raised in this method becomes one terminating InvalidResult error
                // that keeps only the exception message, not its type or stack.
                ThrowTerminatingError(new ErrorRecord(new Exception(unGetsnapException.Message), SDResources.GETSDSNA_SNAPSHOTEN_4, ErrorCategory.InvalidResult, this));
            }
        }

        // To get the snapshot for a single resource using SDDiscoverySnapshotListInfo
        private static SDDiscoverySnapshotListInfoResponse GetSnapshotsForResource(object input)
        {
            // Stays null unless the service call returned before an exception; the catch creates a
            // response when it is still null.
            SDDiscoverySnapshotListInfoResponse enumSnapResponse = null;

            // The parameter is typed object; the caller passes a GetSnapshotCmdInput, which this
            // cast recovers.
            GetSnapshotCmdInput cmdLetInput = input as GetSnapshotCmdInput;

            try
            {
                SDDiscoverySnapshotListInfoRequest request = new SDDiscoverySnapshotListInfoRequest();

                // A storage-directory resource is sent both as the request resource and as the
                // locator's access point, together with the storage system and volume names; other
                // resources go only in StorageResource.
                if (cmdLetInput.Resource != null && cmdLetInput.Resource.ResourceType == SMCoreContracts.ResourceType.SDStorageDir)
                {
                    request.StorageResource = cmdLetInput.Resource;
                    request.Snapshot = new SnapshotLocator();
                    request.Snapshot.SnapshotName = cmdLetInput.Snapshot;
                    request.Snapshot.AccessPoint = cmdLetInput.Resource;
                    request.Snapshot.StorageSystemName = cmdLetInput.StorageSystem;
                    request.Snapshot.StorageVolumeName = cmdLetInput.VolumeName;
                }
                else
                {
                    request.Snapshot = new SMCoreContracts.SnapshotLocator();
                    request.Snapshot.SnapshotName = cmdLetInput.Snapshot;

                    // Without a resolved resource (the StorageSystem set), the locator identifies
                    // the snapshot by storage system and volume names instead.
                    if (cmdLetInput.Resource != null)
                    {
                        request.StorageResource = cmdLetInput.Resource;
                    }
                    else
                    {
                        request.Snapshot.StorageSystemName = cmdLetInput.StorageSystem;
                        request.Snapshot.StorageVolumeName = cmdLetInput.VolumeName;
                    }
                }

                // Standalone mode calls the in-process provider; otherwise a proxy to the input's
                // Server is opened and disposed by the using block around the call.
                if (IsStandaloneMode())
                    enumSnapResponse = ServiceProviderFactory.DiscoveryServiceProvider.SDDiscoverySnapshotListInfo(request);
                else
                {
                    using (var proxy = SdProxyFactory.GetDiscoveryProxy(cmdLetInput.Server))
                    {
                        enumSnapResponse = proxy.Proxy.SDDiscoverySnapshotListInfo(request);
                    }
                }
            }
            catch (Exception exc)
            {
                // The catch never rethrows; it sets InternalError with a text naming the resource,
                // or the volume when there is no resource, so ProcessRecord reports it as a normal
                // non-terminating error.
                if (enumSnapResponse == null)
                    enumSnapResponse = new SDDiscoverySnapshotListInfoResponse();
                enumSnapResponse.Message = new SMCoreContracts.SDMessage();
                enumSnapResponse.Message.SDError = (int)SMCoreContracts.SDError.InternalError;
                enumSnapResponse.Message.Message = string.Format(SDResources.GETSDSNA_SNAPHOTENU_5, cmdLetInput.Resource != null ? cmdLetInput.Resource.ToString() : cmdLetInput.VolumeName, exc.Message);
            }

            return enumSnapResponse;
        }

        // To get the snapshots for multiple resources using SDDiscoverSnapshots
        private static SDDiscoverSnapshotsResponse GetSnapshotsForResources(List<GetSnapshotCmdInput> inputs, string snapshotVersionUuid, bool isGetAllSnapshots, bool isGetSecondarySnapshots, string host)
        {
            // Created before the try so the catch always has an object for the error message, and
            // so empty input returns a response with no snapshots.
            SDDiscoverSnapshotsResponse enumSnapResponse = new SDDiscoverSnapshotsResponse();
            SDDiscoverSnapshotsRequest request = new SDDiscoverSnapshotsRequest();

            try
            {
                if (inputs == null || inputs.Count() <= 0)
                {
                    return enumSnapResponse;
                }

                request = new SDDiscoverSnapshotsRequest();
                request.IsGetAllSnapshots = isGetAllSnapshots;
                // GetAllSnapshots implies secondary: (all=true, secondary=false) sends true,
                // (false, true) sends true, and (false, false) sends false.
                request.IsGetSecondarySnapshots = isGetAllSnapshots ? true : isGetSecondarySnapshots;
                // One locator per input in input order; i tracks the array slot for each input.
                request.Snapshots = new SnapshotLocator[inputs.Count];

                int i = 0;
                foreach (GetSnapshotCmdInput input in inputs)
                {
                    request.Snapshots[i] = new SnapshotLocator();
                    request.Snapshots[i].SnapshotName = input.Snapshot;
                    // The single VersionUuid is copied onto every locator, so one version filter
                    // applies to all requested resources.
                    request.Snapshots[i].VersionUuid = snapshotVersionUuid;
                    request.Snapshots[i].AccessPoint = input.Resource;
                    request.Snapshots[i].StorageSystemName = input.StorageSystem;
                    request.Snapshots[i].StorageVolumeName = input.VolumeName;
                    i++;
                }

                // Same dispatch as the single-resource helper, except the proxy targets the host
                // argument rather than each input's Server.
                if (IsStandaloneMode())
                    enumSnapResponse = ServiceProviderFactory.DiscoveryServiceProvider.SDDiscoverSnapshots(request);
                else
                {
                    using (var proxy = SdProxyFactory.GetDiscoveryProxy(host))
                    {
                        enumSnapResponse = proxy.Proxy.SDDiscoverSnapshots(request);
                    }
                }
            }
            catch (Exception exc)
            {
                // Exceptions are folded into the returned response as an InternalError message,
                // which ProcessRecord writes as a non-terminating error when no snapshots came
                // back.
                enumSnapResponse.Message = new SMCoreContracts.SDMessage();
                enumSnapResponse.Message.SDError = (int)SMCoreContracts.SDError.InternalError;
                enumSnapResponse.Message.Message = string.Format(SDResources.SNAPSHOT_ENUMERATION_FAILED, exc.Message);
            }
            return enumSnapResponse;
        }
        protected override void EndProcessing()
        {
            WriteDebug(string.Format("{0} end processing", MyCmdletName));

            base.EndProcessing();
        }
        #endregion
    } // class
} // namespace
