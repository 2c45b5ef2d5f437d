/*
 * Static helpers that check disk provisioning requests and prepare the storage side before a LUN
 * is used: they pick initiators, igroups and portsets. PreProcessandValidateCreateRequest checks a
 * create request and fills a HostDetails with the current host, the target host, the cluster name
 * and the node list. ProcessIgroupAndInitiators reads that HostDetails and the
 * DiskOperationContext, finds or creates an igroup, adds initiators to it, and returns the igroup
 * name and its current portset through out parameters. ProcessPortSet takes that same pair and
 * binds the igroup to a manually named or automatically chosen portset. Failures either throw
 * PelnetiaException or are written as an SDMessage into the shared response, so callers have to
 * check both.
 */
#region USING

using SMCoreContracts;
using SMCoreContracts.Virtualization;
using SnapDrive.Pelnetia.Common.Configuration;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Infrastructure.ClusterManagement;
using SnapDrive.Pelnetia.Common.Infrastructure.Utils;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Core.Host;
using SnapDrive.Pelnetia.Core.Storage;
using SnapDrive.Resources;
using System;
using System.Collections.Generic;
using System.Linq;


#endregion USING

namespace SnapDrive.Pelnetia.Core
{
    /// <summary>
    /// The class has only static methods and no fields, so calls share no state here; everything
    /// persistent lives in the storage, host and cluster managers these helpers call.
    /// </summary>
    public static class DiskProvisioningHelper
    {
        /// <summary>
        /// Retrieves a list of initiators from a given HostInitiatorPorts object.
        /// </summary>
        /// <param name="hostInitiatorPorts">HostInitiatorPorts object, that represents an object 
        /// holding class of list of SDInitiatorPorts object</param>
        /// <returns>List of strings containing the initiator details.</returns>
        public static List<string> GetInitiators(this HostInitiatorPorts hostInitiatorPorts)
        {
            // The result is always a new list, never null. A null object, a null port collection
            // or an empty one gives an empty list, and port names that are null or empty are
            // dropped. For example, ports named "a", "" and null give ["a"].
            List<string> initiators = new List<string>();
            //First check for NULL and ensure object is holding proper InitiatorPorts object
            if (hostInitiatorPorts != null && hostInitiatorPorts.InitiatorPorts != null
                && hostInitiatorPorts.InitiatorPorts.Count() > 0)
            {
                //Retrieve the IQN or FC details here.
                var lists = hostInitiatorPorts.InitiatorPorts.Select(port => port.PortName)
                                  .Where(portName => !string.IsNullOrEmpty(portName));
                if (lists != null && lists.Count() > 0)
                {
                    // Port names keep their original order, and duplicates are not removed.
                    initiators.AddRange(lists);
                }
            }
            return initiators;
        }


        /// <summary>
        /// Does a chain of null checking in the input object and gets a list of valid initiators out of it
        /// </summary>
        /// <param name="storageCreateParams">An instance of SMCoreContracts.StorageCreateParams object</param>
        /// <param name="host">Host Name</param>
        /// <returns>List of strings containing the initiator details.</returns>
        public static List<string> GetHostInitiators(this StorageCreateParams storageCreateParams, string host)
        {
            // Only the first InitiatorInfo entry whose HostName matches host is used, and both
            // sides are lowered with ToLower before the compare. With entries "NodeA" and "nodea"
            // and host "NODEA", the "NodeA" entry wins. host must not be null once a non-empty
            // HostName is compared, because host.ToLower() would throw.
            List<string> initiators = new List<string>();
            if (storageCreateParams != null && storageCreateParams.InitiatorInfo != null &&
                storageCreateParams.InitiatorInfo.Count() > 0)
            {
                //The given host gets only initiators and looking for anything in the host is seperate logic.
                var result = storageCreateParams.InitiatorInfo.Select(initiatorInfo => initiatorInfo)
                    .Where(initiatorInfo => !string.IsNullOrEmpty(initiatorInfo.HostName) &&
                        initiatorInfo.HostName.ToLower() == host.ToLower())
                        .FirstOrDefault();

                if (result == null)
                {
                    // No entry for this host is not an error; the caller gets an empty list, just
                    // as it does when InitiatorInfo is missing.
                    return initiators;
                }
                // Hands off to the GetInitiators extension, which drops empty port names from the
                // matched entry.
                return result.GetInitiators();
            }
            return initiators;
        }


        //Disk DataOps Helper Functions
        /// <summary>
        ///     Determines a portset given the storage system name. The portset returned will be the one
        ///     with the least number of mapped lun count.
        /// </summary>
        /// <param name="storageSystem">  Name of the storage </param>
        /// <param name="host">           Host Name. To be deprecated</param>
        /// <returns>
        /// An empty string if the portset can't be determined. PortsetName if a portset is determined.
        /// </returns>
        public static string ChooseAutoPortSet(string storageSystem, string host = "")
        {
            // Every failure path returns string.Empty, including one that throws, so callers must
            // test the result for empty instead of catching.
            try
            {
                PelnetiaLogger.LogBeginFunction();
                if (string.IsNullOrEmpty(host))
                {
                    host = System.Environment.MachineName;
                }
                // Asks the storage system for its portsets through the shared
                // PortSetManagementProvider.
                ListInfoPortSetResponse response = StorageServiceProviderFactory.PortSetManagementProvider.ListInfoPortSet(new ListInfoPortSetRequest(storageSystem, true));
                // A non-zero SDError, a null list or an empty list all end here with an empty
                // string and a logged error.
                if (response.Result.SDError != 0 || response.PortSetInfo == null || response.PortSetInfo.Count() <= 0)
                {
                    PelnetiaLogger.LogError("Error: Failed to determine automatic port set");
                    return string.Empty;
                }
                // Sorts ascending on LunMappings so the first element is the portset with the
                // lowest value. OrderBy is stable, so ties keep the provider's order: with A=5,
                // B=2 and C=2, B is chosen.
                var orderedLunMappingList = response.PortSetInfo
                    .OrderBy(portsetInfo => portsetInfo.LunMappings);

                // The first element must exist and carry a name; a null entry or an unnamed
                // portset counts as "could not determine" and is not skipped in favour of the next
                // one.
                if (orderedLunMappingList == null || orderedLunMappingList.Count() <= 0
                    || orderedLunMappingList.ElementAt(0) == null || string.IsNullOrEmpty(orderedLunMappingList.ElementAt(0).PortSetName))
                {
                    PelnetiaLogger.LogError("Error: Could not determine automatic port set");
                    return string.Empty;
                }

                // Only the name is returned, not the binding; the caller decides what to do with
                // it.
                return orderedLunMappingList.ElementAt(0).PortSetName;
            }
            catch (Exception ex)
            {
                // Every exception is logged and swallowed here, and the finally still logs the
                // function end.
                PelnetiaLogger.LogError("An error occured while determining automatic port set");
                PelnetiaLogger.LogError(ex);
                return string.Empty;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
        #region Connect Disk
        /// <summary>
        /// Validates the input request object.
        /// </summary>
        /// <param name="request">SDProvisionConnectStorageRequest object.</param>
        public static void ValidateConnectRequest(SDProvisionConnectStorageRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // Only StorageConnectParams[0] is checked, and it must carry both a
                // StorageSystemName and a LunPath; any further entries are not inspected. The
                // exception is logged before it is thrown.
                if (request == null || request.StorageConnectParams == null || request.StorageConnectParams.Count() <= 0
                || request.StorageConnectParams[0] == null || string.IsNullOrEmpty(request.StorageConnectParams[0].StorageSystemName)
                || string.IsNullOrEmpty(request.StorageConnectParams[0].LunPath))
                {
                    var exception = new PelnetiaException("Invalid input specified for disconnect disk");
                    PelnetiaLogger.LogError(exception);
                    throw exception;
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
        #endregion

        #region Create Disk

        /// <summary>
        /// This method will perform all the necessary checks on the input parameter of the request and return a host object 
        /// containing ClusterName and Other Details.
        /// </summary>
        /// <param name="request">SDProvisionConnectStorageRequest.</param>
        /// <param name="host">SMCoreContracts.HostDetails object.</param>
        /// <param name="context">DiskOperationContext.</param>
        public static void PreProcessandValidateCreateRequest(SDProvisionCreateStorageRequest request, DiskOperationContext context, out HostDetails host)
        {
            // These defaults describe a standalone host where the local machine is both current
            // and target. The shared-disk branch below overwrites IsCluster, ClusterName,
            // TargetHost and Nodes, so later steps such as mount point checks run against the
            // cluster's storage owner.
            host = new HostDetails();
            host.CurrentHost = System.Environment.MachineName;
            host.TargetHost = System.Environment.MachineName;
            host.IsCluster = false;
            host.ClusterName = string.Empty;
            host.Nodes = new List<string>();

            try
            {
                PelnetiaLogger.LogBeginFunction();
                //Checking for the input parameter validity.

                if (context == DiskOperationContext.CreateDisk)
                {
                    // Only the CreateDisk context gets the full shape check. Other contexts read
                    // StorageCreateParams[0].LunInfo[0] below without this guard, so a malformed
                    // request fails there with a runtime exception instead of an PelnetiaException.
                    if (request == null || request.StorageCreateParams == null
                        || request.StorageCreateParams.Length <= 0 || request.StorageCreateParams[0] == null
                        || request.StorageCreateParams[0].LunInfo == null
                        || request.StorageCreateParams[0].LunInfo.Length <= 0
                        || request.StorageCreateParams[0].LunInfo[0] == null
                        || string.IsNullOrEmpty(request.StorageCreateParams[0].LunInfo[0].StorageSystemName)
                        || string.IsNullOrEmpty(request.StorageCreateParams[0].LunInfo[0].LunName)
                        || request.StorageCreateParams[0].LunInfo[0].LunSize <= 0)
                    {
                        var exception = new PelnetiaException(SDResources.INVALID_INPUT_DISK);
                        PelnetiaLogger.LogError(exception);
                        throw exception;
                    }

                    // RawDeviceMapping is nullable, and a missing value is treated as false.
                    bool rawDeviceMapping = request.StorageCreateParams[0].RawDeviceMapping.HasValue
                        ? request.StorageCreateParams[0].RawDeviceMapping.Value : false;

                    // Initiators are checked against their host only for non-RDM requests that
                    // supply initiator info, and only InitiatorInfo[0] and its HostName are
                    // checked.
                    if (!rawDeviceMapping && request.StorageCreateParams[0].InitiatorInfo != null
                       && request.StorageCreateParams[0].InitiatorInfo.Count() > 0)
                    {
                        // GetInitiators is the extension defined above, called here in static
                        // form.
                        var listOfInitiators = GetInitiators(request.StorageCreateParams[0].InitiatorInfo[0]);
                        var isValid = HostUtilities.GeneralUtilities.ValidateInitiatorsOnRemoteHost(listOfInitiators,
                                        HostUtilities.GeneralUtilities.InitiatorValidationType.hostvalidation, request.StorageCreateParams[0].InitiatorInfo[0].HostName);
                        if (!isValid)
                        {
                            // A host validation failure stops provisioning before any storage
                            // lookup is done.
                            var exception = new PelnetiaException(SDResources.INVALID_INITIATOR_DISK);
                            PelnetiaLogger.LogError(exception);
                            throw exception;
                        }
                    }
                }

                // storageCreateParams refers to the request's own element, so changes made through
                // it further down stay in the caller's request.
                var storageCreateParams = request.StorageCreateParams[0];

                // MountDisk skips the storage connection and LUN path checks; every other context,
                // including MapTargetLun, runs them.
                if (context != DiskOperationContext.MountDisk)
                {
                    // A null id means no storage connection is configured for that system name,
                    // and this is reported with the system name in the message.
                    var storageId = StorageSystemManager.GetStorageSystemId(request.StorageCreateParams[0].LunInfo[0].StorageSystemName);
                    if (storageId == null)
                    {
                        var exception = new PelnetiaException(string.Format("Error: No storage connection is set for StorageSystem : {0}", request.StorageCreateParams[0].LunInfo[0].StorageSystemName));
                        PelnetiaLogger.LogError(exception);
                        throw exception;
                    }
                    // How the LUN path is checked depends on the storage system id, so this check
                    // must come after the id lookup.
                    if (!PathUtils.IsLunPathValid(storageId, storageCreateParams.LunInfo[0].LunName))
                    {
                        var exception = new PelnetiaException("Error: The LUN path is specified in invalid format");
                        PelnetiaLogger.LogError(exception);
                        throw exception;
                    }
                }

                // Either flag means the disk is shared, and shared disks can only be provisioned
                // when the machine is part of a cluster.
                if (storageCreateParams.SharedDisk || storageCreateParams.ClusteredSharedVolume)
                {
                    PelnetiaLogger.LogTrace("Shared disk=true");
                    ClusterHelper clusterHelper = new ClusterHelper();
                    List<string> hostList = new List<string>();
                    // IsClusterSystem writes the cluster name straight into host.ClusterName and
                    // replaces hostList with its own node list.
                    host.IsCluster = clusterHelper.IsClusterSystem(out host.ClusterName, out hostList);
                    // All four conditions must hold: clustered, a non-null and non-empty node
                    // list, and a cluster name. A cluster with no reported nodes is refused like a
                    // standalone host.
                    if (!host.IsCluster || hostList == null || hostList.Count <= 0 || string.IsNullOrEmpty(host.ClusterName))
                    {
                        var exception = new PelnetiaException(string.Format("Shared disk cannot provisioned on {0} as it is not a cluster", System.Environment.MachineName));
                        PelnetiaLogger.LogError(exception);
                        throw exception;
                    }
                    // Nodes then lists every cluster node, which later lets igroup checks loop
                    // over all of them.
                    host.Nodes.AddRange(hostList);
                    // The target becomes the owner of the cluster's available-storage resource
                    // group, which may be a different node than the one running this code.
                    host.TargetHost = ClusterWrapper.GetResourceGroupOwner(System.Environment.MachineName, ResourceTypes._cluster_available_storage_group);
                }
                else
                {
                    // A standalone host has only itself as a node.
                    host.Nodes.Add(System.Environment.MachineName);
                }

                //If you are creating a disk with RDM option, there's no need to validate a few things.
                if (context == DiskOperationContext.MapTargetLun)
                {
                    // Even on this early return the finally block still logs the function end, and
                    // the out host is already filled in.
                    return;
                }

                //If you are creating a disk as part of mount operation, there's no need to validate a few things.
                if (context == DiskOperationContext.MountDisk)
                {
                    return;
                }

                // Only the first mount path is checked, and only when it is present and non-empty.
                if (storageCreateParams.FileSystemInfo != null && storageCreateParams.FileSystemInfo.MountPaths != null &&
                    storageCreateParams.FileSystemInfo.MountPaths.Length > 0 &&
                    !string.IsNullOrEmpty(storageCreateParams.FileSystemInfo.MountPaths[0]))
                {
                    // The normalised path is written back into the request's MountPaths array, so
                    // the caller sees the adjusted value.
                    storageCreateParams.FileSystemInfo.MountPaths[0] = PathUtils.AddSlashForMountPointPath(storageCreateParams.FileSystemInfo.MountPaths[0]);
                    // Clustered shared volumes skip both mount point checks below.
                    if (storageCreateParams.ClusteredSharedVolume == false)
                    {
                        // A non-CSV disk may not be mounted anywhere under the CSV path format;
                        // the compare ignores case.
                        if (storageCreateParams.FileSystemInfo.MountPaths[0].CaseInsensitiveContains(PathUtils.GetCsvPathFormat()))
                        {
                            var exception = new PelnetiaException("CSV reparsepoint or a folder in CSV is not allowed as input mountpoint");
                            PelnetiaLogger.LogError(exception);
                            throw exception;
                        }

                        string errorMessage = string.Empty;
                        // The mount point is checked on TargetHost, which for shared disks is the
                        // storage group owner. It is passed by ref, so the helper can rewrite the
                        // path in the request, and its error message becomes the exception text.
                        if (!HostUtilities.GeneralUtilities.ValidateMountPointOK(host.TargetHost, true, ref storageCreateParams.FileSystemInfo.MountPaths[0], out errorMessage))
                        {
                            var exception = new PelnetiaException(errorMessage);
                            PelnetiaLogger.LogError(exception);
                            throw exception;
                        }
                    }
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
        #endregion

        #region Disconnect Disk
        /// <summary>
        ///     Validate parameters to SDProvisionDisconnectStorageRequest. </summary>
        /// <param name="request">  The Request object. </param>
        public static void ValidateDisconnectRequest(SDProvisionDisconnectStorageRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // Only StorageDisconnectParams[0] is checked, and it must name a file system.
                if (request == null || request.StorageDisconnectParams == null || request.StorageDisconnectParams.Count() <= 0
                    || request.StorageDisconnectParams[0] == null || string.IsNullOrEmpty(request.StorageDisconnectParams[0].FileSystemName))
                {
                    var exception = new PelnetiaException("Invalid input specified for disconnect disk");
                    PelnetiaLogger.LogError(exception);
                    throw exception;
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
        #endregion

        #region General/MiscHelper Functions

        /// <summary>
        /// Removes every igroup mapping of one LUN. Each mapping is tried in turn, failures are
        /// collected, and one exception is thrown at the end. Unlike most helpers here, it does not
        /// log function begin and end.
        /// </summary>
        public static void DeleteLunMapping(string lunPath, string storageSystem)
        {
            LunManagement lunManager = StorageServiceProviderFactory.GetLunManagementManager(storageSystem);

            GetLunMappingInfoRequest getLunMappingInfoRequest = new GetLunMappingInfoRequest();
            getLunMappingInfoRequest.Path = new List<string> { lunPath };
            getLunMappingInfoRequest.StorageSystem = storageSystem;
            // The mapping lookup is limited to the single LUN path on the given storage system.
            GetLunMappingInfoResponse response = lunManager.GetLunMappingInfo(getLunMappingInfoRequest);

            // A failed lookup throws before any mapping is touched, so nothing is half removed on
            // this path.
            if (response == null || response.Result.SDError != 0)
            {
                var exception = new PelnetiaException("Failed to determine Lun Map");
                PelnetiaLogger.LogError(exception);
                throw exception;
            }

            // result collects failures across the loop and starts out as success with an empty
            // message.
            SDMessage result = new SDMessage();
            result.SDError = 0;
            result.Message = string.Empty;

            // response.LunMappingInfo must not be null here, since foreach over null throws. A
            // failed unmap does not stop the loop: the last non-zero code is kept and messages are
            // joined with trailing spaces. Failures "A" with code 5 and then "B" with code 7 leave
            // SDError 7 and Message "A B ".
            foreach (var lunMapping in response.LunMappingInfo)
            {
                DeleteLunMappingRequest request = new DeleteLunMappingRequest();
                request.Igroup = lunMapping.InitiatorGroup;
                request.Path = lunPath;
                request.StorageSystem = storageSystem;
                PelnetiaLogger.LogTrace(string.Format("Deleting lun mapping of lun {0}, removing igroup {1}", lunPath, lunMapping.InitiatorGroup));
                var deleteLunMapResponse = lunManager.DeleteLUNMapping(request);
                if (deleteLunMapResponse.Result.SDError != 0)
                {
                    result.SDError = deleteLunMapResponse.Result.SDError;
                    result.Message += deleteLunMapResponse.Result.Message + " ";
                }
            }
            // The error is raised only after every mapping has been tried, so successful unmaps
            // done before a failure stay in place.
            if (result.SDError != 0)
            {
                PelnetiaException exception = null;
                // When every failing call gave an empty message, the generic text is used instead.
                if (!string.IsNullOrEmpty(result.Message))
                {
                    exception = new PelnetiaException(string.Format("Failed to unmap the LUN. Error: {0}", result.Message));
                }
                else
                {
                    exception = new PelnetiaException("Failed to unmap the LUN");
                }
                PelnetiaLogger.LogError(exception);
                throw exception;
            }
        }

        /// <summary>
        /// This method will take care of identifying what Igroup to use based on the user input.
        /// If the user does not provide any Igroup name, it will go and look/create a default IGroup 
        /// based on the host name.
        /// </summary>
        /// <param name="param">An instance of SMCoreContracts.StorageCreateParams object.</param>
        /// <param name="host">An instance of the SMCoreContracts.HostDetails object.</param>
        /// <param name="iGroup">An instance of the input parameter iGroup of type string.</param>
        /// <param name="currentPortSet">An instance of the input parameter iGroup of type string.</param>
        public static void ProcessIgroupAndInitiators(StorageCreateParams param, DiskOperationContext context, SDProvisionCreateStorageResponse response,
                             HostDetails host, out string iGroup, out string currentPortSet)
        {
            // The result depends on context. MountDisk reuses the source LUN's igroup name,
            // MountSecondaryDisk makes sure the named igroup exists, manual management checks or
            // fills the named igroup, and automatic management uses a host- or cluster-derived
            // igroup. Some failures throw and others are only written to response.Message.
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // The out values start empty, so MountDisk without igroup names leaves iGroup
                // empty and every path leaves currentPortSet empty unless an existing igroup
                // reports one.
                iGroup = string.Empty;
                currentPortSet = string.Empty;
                string defaultIgroup = string.Empty;

                // param.LunInfo[0] must exist; both managers are bound to its storage system.
                LunManagement lunManager = StorageServiceProviderFactory.GetLunManagementManager(param.LunInfo[0].StorageSystemName);
                IgroupManagement igroupManager = StorageServiceProviderFactory.GetIgroupManager(param.LunInfo[0].StorageSystemName);


                // initiator stays null when the request has no initiator info.
                // AddInitiatorToiGroup ignores a null list, and the branches that filter it are
                // only reached when initiator info exists.
                List<string> initiator = null;

                if (param.InitiatorInfo != null && param.InitiatorInfo.Count() > 0)
                {
                    //co-ordinated initiators across all nodes
                    initiator = param.InitiatorInfo.SelectMany(initiatorInfo => GetInitiators(initiatorInfo)).ToList();
                }

                // MountDisk makes no storage calls and only takes the first supplied igroup name.
                if (context == DiskOperationContext.MountDisk)
                {
                    PelnetiaLogger.LogTrace("Igroup management = Using base lun igroup");

                    if (param.iGroupNames != null && param.iGroupNames.Count() > 0)
                    {
                        iGroup = param.iGroupNames[0];
                        PelnetiaLogger.LogTrace("Igroup: " + iGroup);
                    }
                    else
                    {
                        PelnetiaLogger.LogTrace("The source LUN's iGroup does not exist.");
                        // A missing igroup here does not throw. Error code 102 is written into the
                        // existing response.Message, which must already be set, and iGroup stays
                        // empty.
                        response.Message.SDError = 102;
                        response.Message.Message = "The source LUN's iGroup does not exist.";
                    }
                }
                else
                {
                    if (context == DiskOperationContext.MountSecondaryDisk)
                    {
                        GetIgroupRequest mountRequest = new GetIgroupRequest();
                        // iGroupNames must hold at least one name, otherwise First() throws.
                        mountRequest.IgroupNames = new List<string>() { param.iGroupNames.First() };
                        mountRequest.StorageSystem = param.LunInfo[0].StorageSystemName;
                        GetIgroupResponse mountResponse = igroupManager.GetIgroup(mountRequest);


                        // A failed lookup is treated the same as the igroup not existing, and the
                        // igroup is created under param.iGroupNames' first name.
                        if (mountResponse.Result.SDError != 0 || mountResponse.Igroups == null || mountResponse.Igroups.Count < 1)
                        {
                            CreateiGroup(mountRequest.StorageSystem, response, igroupManager, param);
                        }

                        // The full initiator list is added without filtering; initiators already
                        // present come back as a tolerated error in AddInitiatorToiGroup.
                        AddInitiatorToiGroup(param.LunInfo.First().StorageSystemName, response, param.iGroupNames.First(), igroupManager, initiator);
                        iGroup = param.iGroupNames[0];
                        PelnetiaLogger.LogTrace("Igroup: " + iGroup);
                    }
                    else
                    {
                        // Manual management means the caller names the igroup in iGroupNames[0],
                        // and that name is always the one returned.
                        if (param.ManualIGroupMgmt == true)
                        {
                            PelnetiaLogger.LogTrace("Igroup management = Manual");
                            GetIgroupRequest request = new GetIgroupRequest();
                            request.IgroupNames = new List<string>() { param.iGroupNames[0] };
                            request.StorageSystem = param.LunInfo.First().StorageSystemName;
                            var igroupResponse = igroupManager.GetIgroup(request);

                            // When initiators are supplied they are added to the named igroup,
                            // which is created first if it can't be found.
                            if (param.InitiatorInfo != null && param.InitiatorInfo.Count() > 0)
                            {
                                if (igroupResponse.Result.SDError == 0 && igroupResponse.Igroups != null && igroupResponse.Igroups.Count > 0)
                                {
                                    if (igroupResponse.Igroups != null && string.IsNullOrEmpty(igroupResponse.Igroups.First().InitiatorGroupPortsetName) == false)
                                    {
                                        // Only an existing igroup reports a portset;
                                        // ProcessPortSet later compares it with the target.
                                        currentPortSet = igroupResponse.Igroups.First().InitiatorGroupPortsetName;
                                        PelnetiaLogger.LogTrace(string.Format("Current portset: {0}", currentPortSet));
                                    }
                                    List<string> iGroupInititators = igroupResponse.Igroups.First().Initiators;
                                    // Only initiators the igroup lacks are added, and the compare
                                    // ignores case. If the igroup holds "iqn.x" and the input is
                                    // "IQN.X" and "iqn.y", only "iqn.y" is added.
                                    List<string> effectiveInitiators = initiator.Where(inputInitiator => !iGroupInititators.Contains(inputInitiator, StringComparer.OrdinalIgnoreCase)).ToList();
                                    PelnetiaLogger.LogTrace("Adding initiators to Igroup");
                                    AddInitiatorToiGroup(param.LunInfo.First().StorageSystemName, response, param.iGroupNames.First(), igroupManager, effectiveInitiators);
                                }
                                else
                                {
                                    CreateiGroup(request.StorageSystem, response, igroupManager, param);
                                    PelnetiaLogger.LogTrace("Adding initiators to Igroup");
                                    AddInitiatorToiGroup(param.LunInfo.First().StorageSystemName, response, param.iGroupNames.First(), igroupManager, initiator);
                                }
                            }
                            else if (param.RawDeviceMapping == false || param.RawDeviceMapping == null)
                            {
                                if (igroupResponse.Result.SDError == 0 && igroupResponse.Igroups != null && igroupResponse.Igroups.Count > 0)
                                {
                                    // Names rejected by ValidateISCSIName have their colons
                                    // removed before the compare, for example "aa:bb" becomes
                                    // "aabb".
                                    List<string> Ininitiators = NormalizeInitiator(igroupResponse.Igroups.First().Initiators);
                                    foreach (string node in host.Nodes)
                                    {
                                        List<Initiator> initList = HostServiceProviderFactory.InitiatorManager.GetHostInitiators(node);
                                        // A node that reports no initiators is logged and skipped
                                        // and does not fail the check.
                                        if (initList == null || initList.Count <= 0)
                                        {
                                            string resultString = string.Format("No initiators found in the host {0}", node);
                                            PelnetiaLogger.LogError(resultString);
                                            continue;
                                        }
                                        //Extract into a seperate list
                                        List<string> hostInitiatorAddresses = new List<string>(initList.Select(hostInitiator => hostInitiator.NodeAddress));
                                        hostInitiatorAddresses.AddRange(initList.Select(hostInitiator => hostInitiator.PortAddress));

                                        //Checking to see if the host initiators is actually present in the current igroup.
                                        //This is being done as the host itself does not influence the igroup. 
                                        if (Ininitiators.Count == 0 || !(Ininitiators.Intersect(hostInitiatorAddresses)).Any())
                                        {
                                            string message = string.Format("Host Initiator(s) for node {0} are not present in the iGroup", node);
                                            PelnetiaLogger.LogError(message);
                                            throw new PelnetiaException(message);
                                        }
                                    }
                                }
                                else
                                {
                                    // In this manual case a missing igroup is an error, because
                                    // nothing would tell which initiators to put into a new one.
                                    string message = string.Format("No iGroup(s) present in the storage system");
                                    PelnetiaLogger.LogError(message);
                                    throw new PelnetiaException(message);
                                }
                            }
                            iGroup = param.iGroupNames[0];
                            PelnetiaLogger.LogTrace("Igroup: " + iGroup);
                        }
                        else
                        {
                            PelnetiaLogger.LogTrace("Igroup management = automatic");

                            // The igroup name is derived from the ESX host, the cluster or this
                            // machine; see GetDefaultIgroup.
                            defaultIgroup = GetDefaultIgroup(host, param);
                            GetIgroupRequest request = new GetIgroupRequest();
                            request.IgroupNames = new List<string>() { defaultIgroup };
                            request.StorageSystem = param.LunInfo[0].StorageSystemName;
                            var getIgroupResponse = igroupManager.GetIgroup(request);
                            List<string> iGroupInititators = null;
                            // An existing default igroup reports its portset and current
                            // initiators, and only missing supplied initiators are added.
                            if (getIgroupResponse.Result.SDError == 0 && getIgroupResponse.Igroups != null && getIgroupResponse.Igroups.Count > 0)
                            {
                                currentPortSet = getIgroupResponse.Igroups.First().InitiatorGroupPortsetName;
                                PelnetiaLogger.LogTrace(string.Format("Current portset: {0}", currentPortSet));
                                iGroupInititators = getIgroupResponse.Igroups.First().Initiators;

                                if (initiator != null)
                                {
                                    List<string> effectiveInitiators = initiator.Where(inputInitiator =>
                                        !iGroupInititators.Contains(inputInitiator, StringComparer.OrdinalIgnoreCase)).ToList();

                                    PelnetiaLogger.LogTrace("Adding initiators to Igroup");
                                    AddInitiatorToiGroup(param.LunInfo.First().StorageSystemName, response, defaultIgroup, igroupManager, effectiveInitiators);
                                }
                            }
                            else
                            {
                                // A failed lookup leads to creating the default igroup.
                                // CreateiGroup throws if that fails, so the adds below run only on
                                // success.
                                PelnetiaLogger.LogTrace("Could not find the IGroup. It will be created");
                                CreateiGroup(param.LunInfo.First().StorageSystemName, response, igroupManager, param, defaultIgroup);
                                if (initiator != null && initiator.Count > 0)
                                {
                                    PelnetiaLogger.LogTrace("Adding initiators to Igroup");
                                    AddInitiatorToiGroup(param.LunInfo.First().StorageSystemName, response, defaultIgroup, igroupManager, initiator);
                                }
                            }
                            /* Check for initiator added for raw device map 
                               if not existing igroup has to be checked with Host initiator iqn */
                            if (param.InitiatorInfo == null || param.InitiatorInfo.Count() == 0)
                            {
                                // Each node is checked against the igroup initiators read before
                                // any adds in this call. After a fresh create that list is null,
                                // so every node with initiators takes the add path below.
                                foreach (string node in host.Nodes)
                                {
                                    List<Initiator> initList = HostServiceProviderFactory.InitiatorManager.GetHostInitiators(node);
                                    // Nodes without reported host initiators are logged and
                                    // skipped, as in the manual branch.
                                    if (initList == null || initList.Count <= 0)
                                    {
                                        string resultString = string.Format("No initiators found in the host {0}", node);
                                        PelnetiaLogger.LogError(resultString);
                                        continue;
                                    }
                                    //Extract into a seperate list
                                    List<string> hostInitiatorAddresses = new List<string>(initList.Select(hostInitiator => hostInitiator.NodeAddress));
                                    hostInitiatorAddresses.AddRange(initList.Select(hostInitiator => hostInitiator.PortAddress));

                                    //Checking to see if the host initiators is actually present in the current igroup.
                                    //This is being done as the host itself does not influence the igroup. 
                                    if (iGroupInititators == null || iGroupInititators.Count <= 0 || !(iGroupInititators.Intersect(hostInitiatorAddresses)).Any())
                                    {
                                        // An iSCSI initiator is tried first, and the FC lookup is
                                        // made only when the node reports none.
                                        iSCSIManagement iscsiMgmt = new iSCSIManagement();
                                        SDGetiSCSIInitiatorRequest iscsiRequest = new SDGetiSCSIInitiatorRequest(node);
                                        var iscsiInitiatorDetails = iscsiMgmt.SDGetiSCSIInitiator(iscsiRequest);

                                        if (iscsiInitiatorDetails == null || iscsiInitiatorDetails.Count() < 1)
                                        {
                                            FCPManagement fcpMgmt = new FCPManagement();
                                            SDGetFCPInitiatorRequest fcpRequest = new SDGetFCPInitiatorRequest(node);
                                            var fcpInfo = fcpMgmt.SDGetFCPInitiator(fcpRequest);
                                            // A node with neither iSCSI nor FC initiators stops
                                            // provisioning with an exception.
                                            if (fcpInfo == null || fcpInfo.Count() < 1)
                                            {
                                                //Not adding any Initiators to ig Group since its MSA.
                                                string message = string.Format("No initiators found in node {0}", node);
                                                PelnetiaLogger.LogError(message);
                                                throw new PelnetiaException(message);
                                            }
                                            // Only the first FC HBA's port WWN is added, even if
                                            // the node has more ports.
                                            List<string> fICInitiatorList = new List<string>() { fcpInfo.First().FCHBAPortAttributes.PortWWN };
                                            AddInitiatorToiGroup(param.LunInfo.First().StorageSystemName, response, defaultIgroup, igroupManager, fICInitiatorList);
                                        }
                                        else
                                        {
                                            // Only the first iSCSI initiator name of the node is
                                            // added.
                                            List<string> iSCSIinitiatorList = new List<string>() { iscsiInitiatorDetails.First().InitiatorName };
                                            AddInitiatorToiGroup(param.LunInfo.First().StorageSystemName, response, defaultIgroup, igroupManager, iSCSIinitiatorList);
                                        }
                                    }
                                }
                            }
                            // In automatic management the derived name is returned even when some
                            // initiator adds only recorded an error in response.
                            iGroup = defaultIgroup;
                            PelnetiaLogger.LogTrace("Igroup: " + iGroup);
                        }
                    }
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Adds a list of initiators to an igroup in one request. A null or empty list makes no
        /// storage call. Errors are reported in response.Message and not thrown, so the caller
        /// carries on.
        /// </summary>
        private static void AddInitiatorToiGroup(string StorageSystemName, SDProvisionCreateStorageResponse response, string autoIgroup, IgroupManagement igroupManager, List<string> initiator)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                if (initiator != null && initiator.Count > 0)
                {
                    // Only the first initiator is traced, even when several are sent.
                    PelnetiaLogger.LogTrace(string.Format("initiator: {0}", initiator[0]));
                    AddInitiatorToIgroupRequest request = new AddInitiatorToIgroupRequest(autoIgroup, initiator, StorageSystemName, false);

                    AddInitiatorToIgroupResponse igresponse = igroupManager.AddInitiatorToIgroup(request);
                    // An initiator already being in the igroup counts as success; any other
                    // non-zero code replaces response.Message.
                    if (igresponse.Result.SDError != 0  && igresponse.Result.SDError != (int)SDAPIErrors.SDAPI_INITIATORS_EXISTS_IN_IGROUP)
                    {
                        response.Message = igresponse.Result;
                        PelnetiaLogger.LogError(igresponse.Result.Message);
                    }
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Creates one igroup named autoIgroup, or param.iGroupNames' first name when autoIgroup is
        /// null. Unlike initiator adds, a failure here both sets response.Message and throws.
        /// </summary>
        private static void CreateiGroup(string StorageSystemName, SDProvisionCreateStorageResponse response,
            IgroupManagement igroupManager, StorageCreateParams param, string autoIgroup = null)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                string iGroup = null;
                if (autoIgroup == null)
                {
                    iGroup = param.iGroupNames.First();
                }
                else
                {
                    iGroup = autoIgroup;
                }
                PelnetiaLogger.LogTrace(string.Format("iGroup = '{0}'", iGroup));
                var createIgroupRequest = new CreateIgroupRequest(iGroup);

                // Every igroup created here uses the mixed protocol.
                createIgroupRequest.Protocol = "mixed";

                // Only an explicit true gives vmware; false or null gives hyper_v.
                if (param.RawDeviceMapping == true)
                {
                    createIgroupRequest.Type = "vmware";
                }
                else
                {
                    createIgroupRequest.Type = "hyper_v";
                }
                PelnetiaLogger.LogTrace(string.Format("createIgroupRequest.Type: {0}", createIgroupRequest.Type));

                createIgroupRequest.StorageSystem = StorageSystemName;

                var igResponse = igroupManager.CreateIgroup(createIgroupRequest);
                if (igResponse.Result.SDError != 0)
                {
                    response.Message = igResponse.Result;
                    PelnetiaLogger.LogError(igResponse.Result.Message);
                    throw new PelnetiaException(igResponse.Result.Message);
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Removes colons from every name that ValidateISCSIName rejects and keeps valid iSCSI
        /// names as they are, preserving order. The input list must not be null, since foreach over
        /// null throws.
        /// </summary>
        private static List<string> NormalizeInitiator(List<string> Ininitiators)
        {
            List<string> normalizedInitiators = new List<string>();
            foreach (string initiator in Ininitiators)
            {
                if (!HostInitiatorManagementHelper.ValidateISCSIName(initiator))
                {
                    string normalizedInitiator = initiator.Replace(":", "");
                    normalizedInitiators.Add(normalizedInitiator);
                }
                else
                {
                    normalizedInitiators.Add(initiator);
                }
            }
            return normalizedInitiators;
        }

        /// <summary>
        /// This method will take care of taking the current igroup, (the one used for creation)
        /// And depending on the various settings of the portset/portset management,
        /// will make necessary changes to the portset.
        /// </summary>
        /// <param name="param">An instance of SMCoreContracts.StorageCreateParams object.</param>
        /// <param name="host">An instance of the SMCoreContracts.HostDetails object.</param>
        /// <param name="iGroup">An instance of the input parameter iGroup of type string.</param>
        /// <param name="currentPortSet">An instance of the input parameter iGroup of type string.</param>

        public static void ProcessPortSet(StorageCreateParams param, DiskOperationContext context, SDProvisionCreateStorageResponse response, HostDetails host,
                                     string iGroup, string currentPortSet)
        {
            // This method never throws for storage failures. Unbind and bind errors, and any
            // exception caught below, go into response.Message, so callers must check it after the
            // call.
            try

            {
                PelnetiaLogger.LogBeginFunction();
                string targetPortSet = string.Empty;

                IgroupManagement igroupManager = StorageServiceProviderFactory.GetIgroupManager(param.LunInfo[0].StorageSystemName);

                // An explicit PortSet takes priority over automatic management; with neither,
                // targetPortSet stays empty and nothing is changed.
                if (string.IsNullOrEmpty(param.PortSet) == false)
                {
                    PelnetiaLogger.LogTrace(string.Format("Manual portset management - {0}", param.PortSet));
                    targetPortSet = param.PortSet;
                }
                else if (param.AutoMaticPortSetManagementSpecified == true && param.AutoMaticPortSetManagement == true)
                {
                    //Portset Management = Auto
                    PelnetiaLogger.LogTrace("Automatic portset management");
                    // The automatic choice is the portset with the lowest LunMappings on that
                    // storage system.
                    targetPortSet = ChooseAutoPortSet(param.LunInfo[0].StorageSystemName, "");
                    if (string.IsNullOrEmpty(targetPortSet))
                    {
                        PelnetiaLogger.LogTrace("Automatic portset could not be determined");
                        // Failing to find an automatic portset is only traced, and response is
                        // left untouched.
                        return;
                    }
                }

                // Binding needs both a target portset and an igroup; an empty iGroup, as from
                // MountDisk with no names, skips binding.
                if (string.IsNullOrEmpty(targetPortSet) == false && string.IsNullOrEmpty(iGroup) == false)
                {
                    PelnetiaLogger.LogTrace(string.Format("Igroup: {0}, Specified Portset: {1}", iGroup, targetPortSet));
                    if (string.IsNullOrEmpty(currentPortSet) == false)
                    {
                        PelnetiaLogger.LogTrace(string.Format("Igroup: {0}, Current Portset: {1}", iGroup, currentPortSet));
                        //Need not take further action, if the current portset is the same as the target portset
                        if (currentPortSet == targetPortSet)
                        {
                            PelnetiaLogger.LogTrace("Current portset same as specified portset.");
                            return;
                        }
                        PelnetiaLogger.LogTrace("Igroup is bound to a different portset, Unbinding from current portset and rebinding to specified portset");
                        //Need to unbind igroup from curren portset, and rebind to the target igroup.
                        UnBindIgroupFromPortSetRequest unbindRequest = new UnBindIgroupFromPortSetRequest(iGroup, param.LunInfo[0].StorageSystemName);
                        UnBindIgroupFromPortSetResponse unbindResponse = igroupManager.UnBindIgroupFromPortset(unbindRequest);
                        if (unbindResponse.Result.SDError != 0)
                        {
                            PelnetiaLogger.LogTrace("Unbinding Igroup from portset failed.");
                            response.Message = unbindResponse.Result;
                            return;
                        }
                    }
                    PelnetiaLogger.LogTrace("Binding Igroup to portset..");
                    var bindRequest = new BindIgroupToPortSetRequest(iGroup, targetPortSet, param.LunInfo[0].StorageSystemName);
                    // An igroup with no current portset goes straight to binding.
                    var bindResponse = igroupManager.BindIgroupToPortset(bindRequest);
                    if (bindResponse.Result.SDError != 0)
                    {
                        response.Message = bindResponse.Result;
                        return;
                    }
                    PelnetiaLogger.LogTrace("Binding Igroup to portset-Done");
                    //Need to bind igroup to target portset
                    //Mostly on if the igorup is manually managed and the portset is not the same.
                }
            }
            catch (Exception exception)
            {
                // The exception is stored in response.Message, which means PelnetiaException has to be
                // assignable to that property.
                PelnetiaException portsetException = new PelnetiaException("An error occured while configuring portset for the Igroup", exception);
                response.Message = portsetException;
                PelnetiaLogger.LogError(portsetException);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Derives the automatic igroup name: for raw device mapping the first ESX initiator's
        /// host, for shared or CSV disks the cluster name, and otherwise this machine's name. For
        /// example, host "esx01" gives "SdwIgroupesx01".
        /// </summary>
        private static string GetDefaultIgroup(HostDetails host, StorageCreateParams param)
        {
            string autoIgroup = string.Empty;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                if (param.RawDeviceMapping == true)
                {
                    if (param.InitiatorInfo != null && param.InitiatorInfo.Count() > 0)
                    {
                        // Only the first InitiatorInfo entry's HostName is used, whatever other
                        // entries it holds.
                        autoIgroup = string.Format("SdwIgroup{0}", param.InitiatorInfo.First().HostName);
                    }
                    else
                    {
                        // Raw device mapping without initiator info has no host to name the igroup
                        // after, so it throws.
                        var result = string.Format("ESX initiator must be set for provisioning raw device map disks.");
                        PelnetiaLogger.LogError(result);
                        throw new PelnetiaException(result);
                    }
                }
                else
                {
                    if (param.SharedDisk == true || param.ClusteredSharedVolume == true)
                    {
                        PelnetiaLogger.LogTrace("Shared disk=true");
                        // host.ClusterName is filled by PreProcessandValidateCreateRequest for
                        // shared disks; if it is empty the name is just "SdwIgroup".
                        autoIgroup = string.Format("SdwIgroup{0}", host.ClusterName);
                    }
                    else
                    {
                        autoIgroup = string.Format("SdwIgroup{0}", System.Environment.MachineName);
                    }
                }
                PelnetiaLogger.LogTrace(string.Format("autoIgroup = '{0}'", autoIgroup));
                return autoIgroup;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Chooses the LUN OS type from the Hyper-V role of this host alone. Exceptions from the
        /// role query reach the caller, because there is no catch block.
        /// </summary>
        public static string IdentifyLunOSType(StorageCreateParams param)
        {
            PelnetiaLogger.LogBeginFunction();
            //Windows = Windows_2008
            //Esx = vmware 
            //Hyper-V Cluster/Standalone = hyper_v
            //Unknown/Unmanaged = WINDOWS_2008
            string type = "hyper_v";
            try
            {
                SDIsHyperVRoleEnabledRequest request = new SDIsHyperVRoleEnabledRequest();
                var response = VirtualizationManager.SDIsHyperVRoleEnabled(request);
                // A failed query is treated like a disabled role, so the result is hyper_v only
                // when the query succeeds and reports the role as enabled, and windows_2008
                // otherwise.
                if (response.Message.SDError == 0 && response.RoleEnabled == true)
                {
                    type = "hyper_v";
                }
                else
                {
                    type = "windows_2008";
                }
                return type;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }



        #endregion

    }
}
