/*
 * Discovers Hyper-V virtual machines over WMI on the local host, on named hosts or on every
 * cluster node, and builds VirtualMachine objects that carry configuration and snapshot folders,
 * virtual disks, cluster state and storage footprints. SDGetVirtualMachines is the entry point. It
 * lists VMs per host through GetVirtualMachines, which chains the ComputerSystem query, the
 * setting-data query, an optional checkpoint map and the disk allocation query. The merged list
 * then gets cluster attributes, a storage type, CSV and mount-point attributes and finally
 * footprints. Each later step keys VMs by uppercased GUID and relies on locations rewritten by the
 * steps before it, so the call order matters. Helpers pick WMI class and property names from a
 * Windows Server version check, and a static nullable field caches the Hyper-V role check.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using SMCoreContracts;
using SMCoreContracts.Virtualization;
using SnapDrive.Pelnetia.Common.Configuration;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Infrastructure.Utils;
using SnapDrive.Pelnetia.Common.Infrastructure.ClusterManagement;
using SnapDrive.Pelnetia.Core.Storage;
using SnapDrive.Resources;


namespace SnapDrive.Pelnetia.Core
{

    /// <summary>
    /// Class for Hyper-V VM Management
    /// </summary>
    public class HyperVVMManagement
    {
        #region Variables
        /// <summary>
        /// Cluster resource type used in the MSCluster_Resource query of ApplyClusterAttributes
        /// when all VMs are requested. The single-VM query spells the same text inline, so changing
        /// this value alone does not change that query.
        /// </summary>
        public const string VmResourceType = "Virtual Machine";

        /// <summary>
        /// Prefix for HAAttributes.ConfigResourceName, joined to the VM name with one space.
        /// Example: a VM named Web01 gets "Virtual Machine Configuration Web01".
        /// </summary>
        public const string VmConfigResourceType = "Virtual Machine Configuration";

        /// <summary>
        /// Computer system name   -->    Host name used by Windows
        /// </summary>
        public const string VmComputerDescription = "Microsoft Virtual Machine";

        /// <summary>
        /// Storage type constants -->    Win2K8
        /// </summary>
        public const string MicrosoftVirtualHardDisk = "Microsoft Virtual Hard Disk";

        /// <summary>
        /// Storage type constants -->    Win2K8R2
        /// </summary>
        public const string MicrosoftHyperVVirtualHardDisk = "Microsoft:Hyper-V:Virtual Hard Disk";

        /// <summary>
        /// Storage type constants -->    Win2K8
        /// </summary>
        public const string MicrosoftPhysicalDiskDrive = "Microsoft Physical Disk Drive";

        /// <summary>
        /// Storage type constants -->      Win2K8R2
        /// </summary>
        public const string MicrosoftHyperVPhysicalDiskDrive = "Microsoft:Hyper-V:Physical Disk Drive";

        /// <summary>
        /// Configuration Attributes -->    Description morefield for Snapshot
        /// </summary>
        public const string MicrosoftSnapShotSettings = "Snapshot settings for the virtual machine.";

        /// <summary>
        /// Configuration Attributes -->    Description morefield for Checkpoint
        /// </summary>
        public const string MicrosoftCheckpointSettings = "Checkpoint settings for the virtual machine.";

        /// <summary>
        /// Configuration Attributes -->      Description morefield for Active
        /// </summary>
        public const string MicrosoftActiveSettings = "Active settings for the virtual machine.";

        /// <summary>
        /// HyperV is configured on host
        /// </summary>
        public static bool? isHypervRoleEnabled;
        #endregion

        #region Public methods

        /// <summary>
        /// Get Virtual Machines
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public List<VirtualMachine> SDGetVirtualMachines(SDGetVirtualMachinesRequest request)
        {
            // Returns the discovered VMs after every enrichment step has run. Errors inside the
            // try block are logged, written to the event log and rethrown as PelnetiaException, so
            // callers see one exception type apart from the null-request check below.
            PelnetiaLogger.LogBeginFunction();
            List<VirtualMachine> vmListToReturn = null;

            if (request == null)
            {
                // Thrown before the try block is entered, so this ArgumentNullException reaches
                // the caller unwrapped and is not logged to the event log.
                throw new ArgumentNullException(SDResources.HYPERVVM_SDGETVIRTU_278);
            }

            bool getVMStorageFootPrint = request.GetVMStorageFootPrint;
            bool getVMDisk = request.GetVMDisk;
            bool getVMController = request.GetVMController;
            bool getNodeVMs = request.GetNodeVMs;
            bool getAllVMs = request.GetAllVMs;
            // GetSnapShots only has an effect together with GetVMDisk, because GetVirtualMachines
            // builds the checkpoint map only inside its getVMDisk branch.
            bool getSnapShots = request.GetSnapShots;
            // A ConcurrentQueue is used because several Parallel.ForEach bodies enqueue at the
            // same time, and a plain List does not support concurrent Add calls.
            ConcurrentQueue<VirtualMachine> results = new ConcurrentQueue<VirtualMachine>();
            vmListToReturn = results.ToList();
            
            try
            {
                //If cluster
                ClusterHelper clusterHelper = new ClusterHelper();
                string clusterName = string.Empty;
                List<string> nodeList = new List<string>();
                // IsClusterSystem fills clusterName and nodeList. The list may come back null or
                // empty, which every cluster branch below checks before querying the nodes;
                // isCluster alone still decides whether cluster attributes and CSV data are
                // applied later.
                bool isCluster = clusterHelper.IsClusterSystem(out clusterName, out nodeList);

                // The two flags pick one of four modes: neither set looks up the named VMs,
                // GetAllVMs alone lists every VM, GetNodeVMs alone looks up the named VMs on the
                // hosts in ComputerName, and both set list every VM on those hosts.
                if (!getNodeVMs && !getAllVMs)
                {
                    // get specified vm list on all hosts.
                    if (isCluster && nodeList != null && nodeList.Count > 0)
                    {
                        PelnetiaLogger.LogTrace(string.Format("SDGetVirtualMachines: get specified vm(s) in cluster '{0}'", clusterName));
                        // Each name or GUID becomes one parallel task that asks every cluster node
                        // in turn, because a name does not say which node holds the VM. Example:
                        // two names and three nodes give two tasks of three host queries each. An
                        // exception from any query ends the loop as an AggregateException, which
                        // the catch below wraps again.
                        Action<string> operation = (vm) => { foreach (string node in nodeList) { foreach (VirtualMachine virtualMachine in GetVirtualMachines(node, getVMDisk, vm, getVMController, getSnapShots)) { results.Enqueue(virtualMachine); } } };
                        Parallel.ForEach(request.NameOrGUID, operation);
                    }
                    else // local standalone machine
                    {
                        PelnetiaLogger.LogTrace(string.Format("SDGetVirtualMachines: get specified vm(s) on local host '{0}'only", Environment.MachineName));
                        // Outside a cluster, or when no node list came back, each name is looked
                        // up only on the local machine, still one parallel task per name.
                        Action<string> operation = (vm) => { foreach (VirtualMachine virtualMachine in GetVirtualMachines(Environment.MachineName, getVMDisk, vm, getVMController, getSnapShots)) { results.Enqueue(virtualMachine); } };       
                        Parallel.ForEach(request.NameOrGUID, operation);
                    }
                }
                else if (!getNodeVMs && getAllVMs)
                {
                    // get all the vm on all the hosts.
                    if (isCluster && nodeList != null && nodeList.Count > 0) // If cluster
                    { 
                        PelnetiaLogger.LogTrace(string.Format("SDGetVirtualMachines: get all vms in cluster '{0}'", clusterName));
                        // One parallel task per node lists all of that node's VMs; vm is passed as
                        // null, so no name filter is applied to the WMI query.
                        Action<string> operation = (node) => { foreach (VirtualMachine virtualMachine in GetVirtualMachines(node, getVMDisk, null, getVMController, getSnapShots)) { results.Enqueue(virtualMachine); } };
                        Parallel.ForEach(nodeList, operation);
                    }
                    else // local standalone machine
                    {
                        PelnetiaLogger.LogTrace(string.Format("SDGetVirtualMachines: get all vms in standalone(i.e. localhost) '{0}'", Environment.MachineName));
                        // A single host needs no parallel loop, so its VMs are listed sequentially
                        // and enqueued in query order.
                        foreach (var virtualMachine in GetVirtualMachines(Environment.MachineName, getVMDisk, null, getVMController, getSnapShots))
                        {
                            results.Enqueue(virtualMachine);
                        }
                    }
                }
                else if (getNodeVMs && !getAllVMs)
                {
                    PelnetiaLogger.LogTrace(string.Format("SDGetVirtualMachines: get specified vm(s) on specified host(s)"));
                    // Parallelism is over the names; the hosts in ComputerName are visited one
                    // after another inside each task. Example: names A and B with hosts h1 and h2
                    // give tasks A on h1 then h2 and B on h1 then h2, four host queries in all.
                    Action<string> operation = (vm) => { foreach (string hostName in request.ComputerName) { foreach (VirtualMachine virtualMachine in GetVirtualMachines(hostName, getVMDisk, vm, getVMController, getSnapShots)) { results.Enqueue(virtualMachine); } } };
                    Parallel.ForEach(request.NameOrGUID, operation);
                }
                else if (getNodeVMs && getAllVMs)
                {
                    PelnetiaLogger.LogTrace(string.Format("SDGetVirtualMachines: get all vms on specified host(s)"));
                    Action<string> operation = (host) => { foreach (VirtualMachine virtualMachine in GetVirtualMachines(host, getVMDisk, null, getVMController, getSnapShots)) { results.Enqueue(virtualMachine); } };
                    // One task per host in ComputerName, each listing every VM of that host with
                    // no name filter.
                    Parallel.ForEach(request.ComputerName, operation);
                }
                else
                {
                    string errorMessage = string.Format(SDResources.HYPERVVM_SDGETVIRTU_278, request.ToString());
                    PelnetiaLogger.LogError(errorMessage);
                    throw new PelnetiaException(errorMessage);
                }
                // The list is taken from the queue only after all tasks have finished; its order
                // follows enqueue timing and is not fixed from one run to the next.
                vmListToReturn = results.ToList();

                // Apply cluster attributes
                if (isCluster)
                {
                    PelnetiaLogger.LogTrace(string.Format("SDGetVirtualMachines: apply cluster attributes"));
                    // Cluster attributes must be applied before the RemoveAll below, because that
                    // filter reads the HighlyAvailable flag this step sets.
                    ApplyClusterAttributes(vmListToReturn, clusterName, getAllVMs);
                }

                // Remove all non-local VMs if user is requesting all VMs but filter them out since the user can request GetAll VMs and GetAllNodes VMs
                if (!getNodeVMs)
                {
                    if (getAllVMs)
                    {
                        PelnetiaLogger.LogTrace(String.Format("SDGetVirtualMachines: remove non-local '{0}' dedicated vms from list", Environment.MachineName));
                        // Runs only in the all-VMs mode without a host list. Example: in a cluster
                        // whose local node is N2, a clustered VM owned by N1 stays because it is
                        // highly available, a non-clustered VM on N1 is removed, and every VM
                        // owned by N2 stays. A duplicate copy of a clustered VM that did not
                        // receive cluster attributes keeps HighlyAvailable false and is dropped
                        // when its owner is not local.
                        vmListToReturn.RemoveAll(
                            vm => !vm.HighlyAvailable && !string.Equals(vm.Owner, Environment.MachineName, StringComparison.OrdinalIgnoreCase));
                    }
                }

                PelnetiaLogger.LogTrace(string.Format("SDGetVirtualMachines: apply storage type"));
                // ApplyStorageType also stores a type on each VM, which the CSV and mount steps
                // read to skip NAS VMs. A NAS or Unknown result for the whole list skips both SAN
                // steps.
                VMStorageType storageType = ApplyStorageType(vmListToReturn);
                if (storageType == VMStorageType.SAN || storageType == VMStorageType.Mixed)
                {
                    if (isCluster)
                    {
                        PelnetiaLogger.LogTrace(string.Format("SDGetVirtualMachines: apply csv attributes for SAN"));
                        // CSV attributes come before the mount attributes:
                        // ApplyDiskMountAttributesForHost skips snapshot and configuration folders
                        // already typed ClusterSharedVolume and only rewrites disks still typed
                        // vdTypeSAN, so reversing the order would map CSV paths to the system
                        // volume instead.
                        ApplyCSVAttributes(vmListToReturn, getVMStorageFootPrint);
                    }

                    PelnetiaLogger.LogTrace(string.Format("SDGetVirtualMachines: apply disk mount attributes for SAN"));
                    // The mount step rewrites SAN disk locations to their volume keys, which
                    // ApplyStorageAttributes later uses to look up footprints.
                    ApplyDiskMountAttributes(vmListToReturn, isCluster, nodeList, getVMStorageFootPrint);
                }

                if (getVMStorageFootPrint)
                {
                    PelnetiaLogger.LogTrace(string.Format("SDGetVirtualMachines: apply storage attributes"));
                    // Footprints are resolved last, after every location has been reduced to a
                    // share root, a CSV root or a volume key by the steps above.
                    ApplyStorageAttributes(vmListToReturn, storageType);
                }
            }
            catch (Exception ex)
            {
                string errorMessage = string.Format("SDGetVirtualMachines: exception caught for request '{0}'", request.ToString());
                PelnetiaLogger.LogError(errorMessage, ex);
                PelnetiaLogger.LogEvent(EventLogEntryType.Error, 2L, 3221488131L, new string[] { ex.Message });
                throw new PelnetiaException(ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return vmListToReturn;
        }

        /// <summary>    
        /// Determines whether the Hyper-V role is installed on the current Local host.    
        /// </summary>    
        /// <returns>true, if Hyper-V is installed; otherwise, false.</returns>    
        public bool SDIsHyperVRoleEnabled(SDIsHyperVRoleEnabledRequest request)
        {
            // The request object is only checked for null; none of its members are read.
            PelnetiaLogger.LogBeginFunction();

            // Checking for invalid request.
            if (request == null)
            {
                throw new ArgumentNullException("invalid request");
            }

            // Only the first call in the process queries WMI; later calls return the cached value,
            // so a role change after that point is not seen unless the public static field is
            // reset.
            if (isHypervRoleEnabled.HasValue == false)
            {
                isHypervRoleEnabled = QueryHyperVRole();
                PelnetiaLogger.LogTrace(string.Format("isHypervRoleEnabled = '{0}'", isHypervRoleEnabled.Value));
            }

            return isHypervRoleEnabled.Value;

        }

        /// <summary>
        /// Filters out partially discovered vm(s) while collecting details of VM(s)
        /// </summary>
        /// <param name="host">queried host</param>
        /// <param name="getVMDisk">whether to get MP storage on VM(s)</param>
        /// <param name="vm">Name or GUID of VM to be queried</param>
        /// <param name="getVMController">whether to get Controller storage on VM(s)</param>
        /// <param name="getSnapShots">whether to get snapshot storage on VM(s)</param>
        /// <returns>vm list</returns>
        public List<VirtualMachine> GetVirtualMachines(string host, bool getVMDisk, string vm, bool getVMController, bool getSnapShots)
        {
            // Runs the per-host discovery chain on one host: ComputerSystem rows first, then
            // setting data for folders, then, when getVMDisk is set, the checkpoint map and disk
            // rows. Every later step finds its VM through the GUID-keyed objects created by the
            // first query.
            PelnetiaLogger.LogBeginFunction();
            PelnetiaLogger.LogTrace(string.Format("GetVirtualMachines(host='{0}', getVMDisk='{1}', vm='{2}', getVMController='{3}', getSnapShots='{4}')", host, getVMDisk, vm, getVMController, getSnapShots));
            List<VirtualMachine> vmList = null;

            try
            {
                // Get vm list
                string scopeVirtualization = WmiHelper.ScopeVirtualization(host);
                // The three-argument overload returns an empty list rather than null when nothing
                // matches, so hosts without VMs skip the remaining queries.
                vmList = GetVirtualMachines(host, vm, scopeVirtualization);

                if (vmList != null && vmList.Count > 0)
                {
                    // Configuration and snapshot folders are filled for each VM whose setting-data
                    // row carries a matching GUID.
                    ApplyConfigurationAttributes(vmList, vm, scopeVirtualization);

                    // Get mp attributes
                    if (getVMDisk)
                    {
                        // An empty map is passed when checkpoints are not wanted;
                        // ApplyVirtualDiskAttributes treats Count greater than zero as the signal
                        // to include checkpoint disks.
                        Dictionary<string, string> snapShotVMDictionary = new Dictionary<string, string>();

                        if (getSnapShots)
                        {
                            GetSnapShotVMDictionary(vmList, scopeVirtualization, ref snapShotVMDictionary);
                        }

                        ApplyVirtualDiskAttributes(vmList, vm, scopeVirtualization, getVMController, snapShotVMDictionary);

                    }

                }
            }
            catch (Exception ex)
            {
                string errorMessage = string.Format("GetVirtualMachines: exception caught for host '{0}'", host);
                PelnetiaLogger.LogError(errorMessage, ex);
                PelnetiaLogger.LogEvent(EventLogEntryType.Error, 2L, 3221488131L, new string[] { ex.Message });
                throw new PelnetiaException(ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return vmList;
        }

        /// <summary>
        /// Get vm list
        /// </summary>
        /// <param name="host">queried host</param>
        /// <param name="vm">Name or GUID of VM to be queried</param>
        /// <param name="scopeVirtualization"></param>
        /// <returns>vm list</returns>
        public List<VirtualMachine> GetVirtualMachines(string host, string vm, string scopeVirtualization)
        {
            // Builds one VirtualMachine per Msvm_ComputerSystem row whose Name has GUID form,
            // optionally restricted to one display name or GUID. Each VM leaves here with empty
            // footprint and disk lists, HighlyAvailable false and the queried host as owner; later
            // steps fill the rest.
            PelnetiaLogger.LogBeginFunction();
            PelnetiaLogger.LogTrace(string.Format("GetVirtualMachines(host='{0}', vm='{1}', scopeVirtualization='{2}')", host, vm, scopeVirtualization));
            List<VirtualMachine> vmList = new List<VirtualMachine>();
            ManagementObjectCollection manageObjectCollection = null;
            ManagementObjectSearcher manageObjectSearcher = null;

            try
            {
                string query = null;

                // A null or empty vm selects every row on the host, including the host's own
                // entry, which the GUID check below removes.
                if (string.IsNullOrEmpty(vm))
                {
                    query = string.Format("SELECT ElementName, Name, EnabledState, Caption FROM Msvm_ComputerSystem", VmComputerDescription);
                }
                else
                {
                    // The name is trimmed before it is put in the query. Backslashes are doubled
                    // first and quotes escaped second, so the escape characters added for quotes
                    // are not doubled again. The query matches either display name or GUID, and
                    // the C# check below repeats the match using the trimmed value.
                    query = string.Format("SELECT ElementName, Name, EnabledState, Caption FROM Msvm_ComputerSystem WHERE ElementName = '{0}' OR Name = '{0}'", vm.Trim().Replace("\\", "\\\\").Replace("'", "\\'"));
                }


                PelnetiaLogger.LogTrace(string.Format("GetVirtualMachines: query = '{0}'", query));
                manageObjectSearcher = WmiHelper.GetSearcher(scopeVirtualization, query);

                // A null searcher is turned into an exception whose message carries both the scope
                // and the query text.
                if (manageObjectSearcher == null)
                {
                    string errorMsg = SDResources.HYPERVVM_ERRORINGET_197 + scopeVirtualization + "', '" + query + "')";
                    PelnetiaLogger.LogError(string.Format(errorMsg));
                    throw new PelnetiaException(errorMsg);
                }

                manageObjectCollection = manageObjectSearcher.Get();

                PelnetiaLogger.LogTrace(string.Format("GetVirtualMachines: manageObjectCollection.Count ='{0}'", manageObjectCollection.Count));
                // An empty result returns the empty list at once; the finally block still disposes
                // the collection and searcher.
                if (manageObjectCollection.Count == 0)
                {
                    PelnetiaLogger.LogTrace(string.Format("GetVirtualMachines: No VMs discovered!!! manageObjectCollection.Count = '{0}', continue...", manageObjectCollection.Count));
                    return vmList;
                }

                foreach (ManagementObject wmiObject in manageObjectCollection)
                {
                    // Each ManagementObject is disposed at the end of its own iteration, while the
                    // collection and searcher are disposed in the finally block.
                    using (wmiObject)
                    {
                        string elementName = Convert.ToString(wmiObject["ElementName"]).Trim();
                        string vmName = Convert.ToString(wmiObject["Name"]).Trim();
                        string captionName = Convert.ToString(wmiObject["Caption"]).Trim();

                        // The Name must have the 8-4-4-4-12 GUID layout, optionally inside braces;
                        // anything else is not treated as a VM.
                        bool isGuidFormat = Regex.IsMatch(vmName, @"^(\{){0,1}[0-9A-F]{8}\-[0-9a-fA-F]{4}\-[0-9A-F]{4}\-[0-9A-F]{4}\-[0-9A-F]{12}(\}){0,1}$");

                        if (isGuidFormat == false)
                        {
                            continue; // filter out invalid Msvm_ComputerSystem objects that are Windows managed.
                        }

                        // With a name given, only exact, case-insensitive matches on display name or
                        // GUID are kept. If several VMs share a display name, all of them are
                        // returned.
                        if (string.IsNullOrEmpty(vm) || (String.IsNullOrEmpty(vm) == false && (string.Equals(vm.Trim(), elementName, StringComparison.OrdinalIgnoreCase) || string.Equals(vm.Trim(), vmName, StringComparison.OrdinalIgnoreCase))))
                        {
                            VirtualMachine virtualMachine = new VirtualMachine();
                            virtualMachine.Name = elementName;
                            virtualMachine.Guid = vmName;
                            virtualMachine.Owner = host;
                            // EnabledState is converted to an int and cast straight to VMState by
                            // GetVmState.
                            virtualMachine.State = GetVmState(Convert.ToInt32(wmiObject["EnabledState"]));
                            //Picks a prefix for the VM cluster name using the root virtual server which
                            //we are discovering
                            virtualMachine.VMClusterName = string.IsNullOrEmpty(captionName)
                                                               ? "Virtual Machine " + elementName
                                                               : captionName + " " + elementName;
                            // Starts false for every VM; only ApplyClusterAttributes sets it to
                            // true.
                            virtualMachine.HighlyAvailable = false;

                            HighAvailabilityAttributes highAvailabilityAttributes = new HighAvailabilityAttributes();
                            virtualMachine.HAAttributes = highAvailabilityAttributes;
                            // NodeOwner starts equal to Owner, the host that was queried, so
                            // standalone VMs also carry a node owner.
                            virtualMachine.HAAttributes.NodeOwner = virtualMachine.Owner;

                            List<SDStorageFootprint> storageFootPrints = new List<SDStorageFootprint>();
                            virtualMachine.StorageFootPrints = storageFootPrints;

                            // Intialize VirtualDisk here so that all the VM's would initially have empty list of VHD's.
                            List<VirtualDisk> virtualDisks = new List<VirtualDisk>();
                            virtualMachine.VirtualDisks = virtualDisks;

                            PelnetiaLogger.LogTrace(string.Format("GetVirtualMachines: Name = '{0}', Guid = '{1}', NodeOwner = '{2}'", virtualMachine.Name, virtualMachine.Guid, virtualMachine.HAAttributes.NodeOwner));

                            vmList.Add(virtualMachine);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string errorMessage = string.Format("GetVirtualMachines: exception caught for host '{0}'", host);
                PelnetiaLogger.LogError(errorMessage, ex);
                PelnetiaLogger.LogEvent(EventLogEntryType.Error, 2L, 3221488131L, new string[] { ex.Message });
                throw new PelnetiaException(ex);
            }
            finally
            {
                if (manageObjectCollection != null)
                {
                    manageObjectCollection.Dispose();
                }
                if (manageObjectSearcher != null)
                {
                    manageObjectSearcher.Dispose();
                }
                PelnetiaLogger.LogEndFunction();
            }

            return vmList;
        }

        /// <summary>
        /// Apply configuration attributes
        /// </summary>
        /// <param name="vmList">vm list</param>
        /// <param name="vm">specific vm</param>
        /// <param name="scopeVirtualization"></param>
        public void ApplyConfigurationAttributes(List<VirtualMachine> vmList, string vm, string scopeVirtualization)
        {
            // Reads setting-data rows and, for each one whose InstanceID yields the GUID of a VM
            // in vmList, sets that VM's configuration and snapshot folders. Rows for other VMs, or
            // without a GUID, are skipped.
            PelnetiaLogger.LogBeginFunction();
            try
            {
                // Get vm dictionary
                Dictionary<string, VirtualMachine> vmDictionary = vmList.ToDictionary(virtualMachine => virtualMachine.Guid.ToUpper());

                // cifs share config
                string query = GetVirtualSystemSettingQuery(vm, vmList);

                PelnetiaLogger.LogTrace(string.Format("ApplyConfigurationAttributes: query = '{0}'", query));

                using (ManagementObjectSearcher manageObjectSearcher = WmiHelper.GetSearcher(scopeVirtualization, query))
                {
                    if (manageObjectSearcher == null)
                    {
                        string errorMsg = SDResources.HYPERVVM_ERRORINGET_197 + scopeVirtualization + "', '" + manageObjectSearcher + "')";
                        PelnetiaLogger.LogError(string.Format(errorMsg));
                        throw new PelnetiaException(errorMsg);
                    }

                    using (ManagementObjectCollection manageObjectCollection = manageObjectSearcher.Get())
                    {
                        PelnetiaLogger.LogTrace(string.Format("ApplyConfigurationAttributes: manageObjectCollection.Count = '{0}'", manageObjectCollection.Count));

                        int i = 0;

                        foreach (ManagementObject wmiObject in manageObjectCollection)
                        {
                            using (wmiObject)
                            {
                                string guid = null;

                                // The pattern depends on the version check; group 1 captures the
                                // hex-and-dash run after "Microsoft:". Example:
                                // "Microsoft:<guid>\<suffix>" yields <guid>, which is uppercased
                                // before the lookup.
                                Regex vmGuidRegExp = GetVmGuidRegExp();
                                string instanceID = Convert.ToString(wmiObject["InstanceID"]).Trim();
                                Match match = vmGuidRegExp.Match(instanceID);

                                if (match.Success)
                                {
                                    guid = match.Groups[1].Value.ToUpper();
                                }

                                if (String.IsNullOrEmpty(guid) || vmDictionary.ContainsKey(guid) == false)
                                {
                                    continue;
                                }
                                VirtualMachine virtualMachine = vmDictionary[guid];

                                //Setting Snapshot Attributes
                                SnapShotAttributes snapShotAttributes = new SnapShotAttributes();

                                //Setting Configuration Attributes
                                VMConfigurationAttributes vmConfigurationAttributes = new VMConfigurationAttributes();

                                vmConfigurationAttributes.Location = GetConfigurationAttributesLocation(wmiObject);

                                // SnapshotDataRoot is selected by both query variants, so it is
                                // read directly rather than through a version helper.
                                snapShotAttributes.Location = Convert.ToString(wmiObject["SnapshotDataRoot"]).Trim();

                                // Both folders pass through the same AddSlashForMountPointPath
                                // normalisation that the CSV and mount steps apply to the roots
                                // they store.
                                vmConfigurationAttributes.Location = PathUtils.AddSlashForMountPointPath(vmConfigurationAttributes.Location);
                                snapShotAttributes.Location = PathUtils.AddSlashForMountPointPath(snapShotAttributes.Location);

                                virtualMachine.SnapShotAttributes = snapShotAttributes;
                                virtualMachine.ConfigurationAttributes = vmConfigurationAttributes;

                                PelnetiaLogger.LogTrace(string.Format("ApplyConfigurationAttributes: #{0} name = '{1}', config = '{2}', snap = '{3}'", i, virtualMachine.Name, virtualMachine.ConfigurationAttributes.Location, virtualMachine.SnapShotAttributes.Location));

                                i++;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string errorMessage = string.Format("ApplyConfigurationAttributes: exception caught for vm '{0}'", vm);
                PelnetiaLogger.LogError(errorMessage, ex);
                PelnetiaLogger.LogEvent(EventLogEntryType.Error, 2L, 3221488131L, new string[] { ex.Message });
                throw new PelnetiaException(ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// GetSnapShotVMDictionary
        /// </summary>
        /// <param name="vmList"></param>
        /// <param name="scopeVirtualization"></param>
        /// <param name="snapShotVMDictionary"></param>
        public void GetSnapShotVMDictionary(List<VirtualMachine> vmList, string scopeVirtualization, ref Dictionary<string, string> snapShotVMDictionary)
        {
            // Fills snapShotVMDictionary with checkpoint GUID mapped to owning VM GUID for every
            // checkpoint setting row on the host, whether or not the owner is in vmList; vmList
            // itself is not read. ApplyVirtualDiskAttributes uses the map to attach checkpoint
            // disks to their VMs.
            PelnetiaLogger.LogBeginFunction();
            try
            {
                string query = GetVirtualSystemSettingDataForSnapshotsQuery();
                PelnetiaLogger.LogTrace(string.Format("GetSnapShotVMDictionary: query = '{0}'", query));

                using (ManagementObjectSearcher manageObjectSearcher = WmiHelper.GetSearcher(scopeVirtualization, query))
                {
                    if (manageObjectSearcher == null)
                    {
                        string errorMsg = SDResources.HYPERVVM_ERRORINGET_197 + scopeVirtualization + "', '" + query + "')";
                        PelnetiaLogger.LogError(string.Format(errorMsg));
                        throw new PelnetiaException(errorMsg);
                    }

                    using (ManagementObjectCollection manageObjectCollection = manageObjectSearcher.Get())
                    {
                        PelnetiaLogger.LogTrace(string.Format("GetSnapShotVMDictionary: manageObjectCollection.Count = '{0}'", manageObjectCollection.Count));

                        int i = 0;

                        foreach (ManagementObject wmiObject in manageObjectCollection)
                        {
                            using (wmiObject)
                            {
                                string snapGuid = null;
                                // The capture stops at the first character that is neither a hex
                                // digit nor a dash, so "Microsoft:<guid>\<suffix>" yields <guid>;
                                // IgnoreCase lets lowercase hex through and ToUpper normalises it.
                                Regex snapShotGuidRegExp = new Regex(@"Microsoft:([-A-F0-9]*)", RegexOptions.IgnoreCase);
                                string instanceID = Convert.ToString(wmiObject["InstanceID"]).Trim();
                                Match match = snapShotGuidRegExp.Match(instanceID);

                                if (match.Success)
                                {
                                    snapGuid = match.Groups[1].Value.ToUpper();
                                }

                                // The owning VM GUID comes from VirtualSystemIdentifier or
                                // SystemName, depending on the version check.
                                string vmGuid = GetVmGuid(wmiObject);

                                try
                                {
                                    // The first mapping for a key wins; a repeated key is only
                                    // traced. ArgumentNullException derives from
                                    // ArgumentException, so a null key from an InstanceID without
                                    // the pattern is handled the same way.
                                    snapShotVMDictionary.Add(snapGuid, vmGuid);
                                }
                                catch (ArgumentException)
                                {
                                    PelnetiaLogger.LogTrace(string.Format("GetSnapShotVMDictionary: An element with Key '{0}' already exists.", snapGuid));
                                }

                                PelnetiaLogger.LogTrace(string.Format("GetSnapShotVMDictionary: #{0} snapshotGuid = '{1}', vmGuid = '{2}'", i, snapGuid, vmGuid));

                                i++;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string errorMessage = string.Format("GetSnapShotVMDictionary: exception caught");
                PelnetiaLogger.LogError(errorMessage, ex);
                PelnetiaLogger.LogEvent(EventLogEntryType.Error, 2L, 3221488131L, new string[] { ex.Message });
                throw new PelnetiaException(ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Apply virtual disk attributes
        /// </summary>
        /// <param name="vmList">vm list</param>
        /// <param name="vm">specific vm</param>
        /// <param name="scopeVirtualization"></param>
        /// <param name="getVMController"></param>
        /// <param name="snapShotVMDictionary"></param>
        public void ApplyVirtualDiskAttributes(List<VirtualMachine> vmList, string vm, string scopeVirtualization, bool getVMController, Dictionary<string, string> snapShotVMDictionary)
        {
            // Reads disk allocation rows and appends one VirtualDisk per row to the VM it belongs
            // to, either directly by VM GUID or through the checkpoint map. Pass-through disks get
            // a disk number as location; file-backed disks get a SAN file path or a CIFS share
            // root.
            PelnetiaLogger.LogBeginFunction();
            bool getSnapShots = false;

            try
            {
                // A non-empty map is the only signal that checkpoint disks are wanted; the
                // caller's getSnapShots flag is not passed in.
                if (snapShotVMDictionary.Count > 0)
                {
                    getSnapShots = true;
                }
                // Get vm dictionary
                Dictionary<string, VirtualMachine> vmDictionary = vmList.ToDictionary(virtualMachine => virtualMachine.Guid.ToUpper());
                // vm storage resource
                string query = GetAllocationSettingDataQuery(vm, vmList, getSnapShots);

                PelnetiaLogger.LogTrace(string.Format("ApplyVirtualDiskAttributes: query = '{0}'", query));

                using (ManagementObjectSearcher manageObjectSearcher = WmiHelper.GetSearcher(scopeVirtualization, query))
                {
                    if (manageObjectSearcher == null)
                    {
                        string errorMsg = SDResources.HYPERVVM_ERRORINGET_197 + scopeVirtualization + "', '" + query + "')";
                        PelnetiaLogger.LogError(string.Format(errorMsg));
                        throw new PelnetiaException(errorMsg);
                    }

                    using (ManagementObjectCollection manageObjectCollection = manageObjectSearcher.Get())
                    {
                        PelnetiaLogger.LogTrace(string.Format("ApplyVirtualDiskAttributes: manageObjectCollection.Count = '{0}'", manageObjectCollection.Count));

                        int i = 0;

                        foreach (ManagementObject wmiObject in manageObjectCollection)
                        {
                            using (wmiObject)
                            {
                                string guid = null;

                                Regex vmGuidRegExp = new Regex("Microsoft:([-A-F0-9]*)", RegexOptions.IgnoreCase);
                                string instanceID = Convert.ToString(wmiObject["InstanceID"]).Trim();
                                Match match = vmGuidRegExp.Match(instanceID);

                                if (match.Success)
                                {
                                    guid = match.Groups[1].Value.ToUpper();
                                }

                                string vmGuid = null, snapShotGuid = null;
                                
                                if (String.IsNullOrEmpty(guid))
                                {
                                    continue;
                                }

                                // Resolution order: a VM's own GUID goes straight to that VM;
                                // otherwise a checkpoint GUID is mapped to its VM and kept as
                                // SnapShotGuid; a checkpoint whose VM is not in this list, or any
                                // other GUID, is skipped. Example: a row for checkpoint S of VM V,
                                // with V in vmList, is added to V with SnapShotGuid S.
                                if (vmDictionary.ContainsKey(guid))
                                {
                                    vmGuid = guid;
                                }
                                else if (getSnapShots && snapShotVMDictionary.ContainsKey(guid))
                                {
                                    vmGuid = snapShotVMDictionary[guid];
                                    snapShotGuid = guid;

                                    if (String.IsNullOrEmpty(vmGuid) || vmDictionary.ContainsKey(vmGuid) == false)
                                    {
                                        continue;
                                    }
                                }
                                else
                                {
                                    continue;
                                }


                                VirtualMachine virtualMachine = vmDictionary[vmGuid];

                                // Virtualdisk          
                                VirtualDisk virtualDisk = new VirtualDisk();

                                //Boot disk
                                bool isBootDisk = IsBootDisk(instanceID);
                                virtualDisk.BootDisk = isBootDisk;

                                VirtualDiskAttributes virtualDiskAttributes = new VirtualDiskAttributes();
                                // PersistentReservationsSupported is only selected by the newer
                                // query, so it is read only when the version check is true; an
                                // absent property throws ManagementException, which is traced and
                                // leaves Shared null.
                                if (WmiHelper.IsWS2012R2(Environment.MachineName))
                                {
                                    try
                                    {
                                        // The 'as' cast leaves Shared null when the value is not a
                                        // boolean, so three states reach the caller: true, false
                                        // and unknown.
                                        virtualDiskAttributes.Shared = wmiObject["PersistentReservationsSupported"] as bool?;
                                        PelnetiaLogger.LogTrace(string.Format("Shared Vhdx: {0}", (virtualDiskAttributes.Shared.HasValue && virtualDiskAttributes.Shared.Value) ? "true" : "false"));
                                    }
                                    catch (Exception ex)
                                    {
                                        PelnetiaLogger.LogTrace(string.Format("'PersistentReservationsSupported' : {0}", ex.Message));
                                    }
                                }

                                string resourceSubType = wmiObject["ResourceSubType"] as string;
                                if (IsHyperVPassThruDisk(resourceSubType))
                                {
                                    // HostResource[0] is a WMI object path; its quoted parts are
                                    // pulled out, and the first one of the form Microsoft:<hex>
                                    // followed by two backslashes and digits gives the disk
                                    // number. Example: a quoted part ending in two backslashes and
                                    // 3 yields diskID "3" and the name "Disk 3".
                                    string[] pathArray = wmiObject["HostResource"] as string[];
                                    virtualDiskAttributes.Location = pathArray[0];
                                    virtualDiskAttributes.Type = VirtualDiskType.HyperVPassThroughDisk;
                                    MatchCollection items = Regex.Matches(pathArray[0], "\"(.*?)\"");
                                    string[] words = new string[items.Count];
                                    for (int j = 0; j < words.Length; j++)
                                    {
                                        words[j] = items[j].Groups[1].Value;
                                    }
                                    string diskID = null;
                                    foreach (string word in words)
                                    {
                                        Regex passThruLocationRegExp = new Regex(@"^Microsoft:[-A-F0-9]*\\\\([\d]+)", RegexOptions.IgnoreCase);
                                        match = passThruLocationRegExp.Match(word);
                                        if (match.Success)
                                        {
                                            diskID = match.Groups[1].Value.ToLower();
                                            PelnetiaLogger.LogTrace(string.Format("ApplyVirtualDiskAttributes: diskID = '{0}'", diskID));
                                            break;
                                        }
                                    }
                                    // The disk number replaces the path as Location;
                                    // GetStorageFootPrintsForSANFromVdinfo reads numeric locations
                                    // as disk IDs, and ApplyStorageType counts pass-through disks
                                    // as SAN whatever their location.
                                    virtualDiskAttributes.Location = diskID;
                                    virtualDisk.Name = "Disk " + diskID; ///Derived from location
                                    SDStorageResource sl = new SDStorageResource();
                                    sl.ResourceName = virtualDiskAttributes.Location;
                                    sl.ResourceType = ResourceType.SvReservedForFuture;
                                    virtualDiskAttributes.FullPath = sl;
                                    PelnetiaLogger.LogTrace(string.Format("ApplyVirtualDiskAttributes: PassThru virtualDiskAttributes.Location = '{0}'", virtualDiskAttributes.Location));
                                }
                                else
                                {
                                    // GetPath picks HostResource or Connection by the version
                                    // check; only the first element is used as the disk file path.
                                    string[] pathArray = GetPath(wmiObject);
                                    PelnetiaLogger.LogTrace(string.Format("ApplyVirtualDiskAttributes: path[0] = '{0}'", pathArray[0]));

                                    // The name is the text after the last backslash, e.g. "a.vhdx"
                                    // from "C:\VMs\a.vhdx"; a path without a backslash leaves Name
                                    // unset.
                                    int directoryLength = pathArray[0].LastIndexOf('\\');
                                    if (directoryLength != -1)
                                    {
                                        virtualDisk.Name = pathArray[0].Substring(directoryLength + 1);
                                    }


                                    // SAN disks keep the full file path as Location;
                                    // ApplyCSVAttributes or ApplyDiskMountAttributesForHost later
                                    // shortens it to the CSV root or volume key.
                                    if (PathUtils.GetStorageType(pathArray[0]) == VMStorageType.SAN)
                                    {
                                        virtualDiskAttributes.Location = pathArray[0];
                                        PelnetiaLogger.LogTrace(string.Format("ApplyVirtualDiskAttributes: SAN mount virtualDiskAttributes.Location = '{0}'", virtualDiskAttributes.Location));
                                        virtualDiskAttributes.Type = VirtualDiskType.vdTypeSAN;
                                        SDStorageResource sl = new SDStorageResource();
                                        sl.ResourceName = pathArray[0];
                                        sl.ResourceType = ResourceType.SvReservedForFuture;
                                        virtualDiskAttributes.FullPath = sl;
                                    }
                                    else
                                    {
                                        // CIFS disks store only the share part as Location, so all
                                        // disks on one share collapse to a single footprint key,
                                        // while FullPath keeps the file path.
                                        virtualDiskAttributes.Location = CifsShareUtils.GetCifsShareFromPath(pathArray[0]);
                                        PelnetiaLogger.LogTrace(string.Format("ApplyVirtualDiskAttributes: CIFS virtualDiskAttributes.Location = '{0}'", virtualDiskAttributes.Location));
                                        virtualDiskAttributes.Type = VirtualDiskType.CIFSShare;
                                        SDStorageResource sl = new SDStorageResource();
                                        sl.ResourceName = pathArray[0];
                                        sl.ResourceType = ResourceType.SDSMBShare;
                                        virtualDiskAttributes.FullPath = sl;
                                    }
                                }

                                // Null for a VM's own disk; set only for disks reached through the
                                // checkpoint map.
                                virtualDiskAttributes.SnapShotGuid = snapShotGuid;

                                PelnetiaLogger.LogTrace(string.Format("ApplyVirtualDiskAttributes: snapShotGuid = '{0}'", virtualDiskAttributes.SnapShotGuid));

                                virtualDisk.VirtualDiskAttributes = virtualDiskAttributes;
                                virtualMachine.VirtualDisks.Add(virtualDisk);
                                
                                PelnetiaLogger.LogTrace(string.Format("ApplyVirtualDiskAttributes: #{0} name = '{1}', type = '{2}', path = '{3}'", i, virtualMachine.Name, virtualDisk.VirtualDiskAttributes.FullPath.ResourceType, virtualDisk.VirtualDiskAttributes.FullPath.ResourceName));

                                i++;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string errorMessage = string.Format("ApplyVirtualDiskAttributes: exception caught for vm '{0}'", vm);
                PelnetiaLogger.LogError(errorMessage, ex);
                PelnetiaLogger.LogEvent(EventLogEntryType.Error, 2L, 3221488131L, new string[] { ex.Message });
                throw new PelnetiaException(ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Checkes the Instance id if it corresponds to a boot disk or not.
        /// </summary>
        public bool IsBootDisk(string instanceId)
        {
            // Splits the InstanceID on backslashes and reports a boot disk only when both the
            // third and the fourth segments, indexes 2 and 3, are exactly "0". Example:
            // "Microsoft:<guid>\<x>\0\0\D" gives true; an ID with fewer than four segments gives
            // false.
            PelnetiaLogger.LogBeginFunction();
            bool bootDisk = false;
            try
            {
                string[] splitCollection = instanceId.Split('\\');
                int i = 0;
                bool thirdSegmentIsZero = false;
                bool fourthSegmentIsZero = false;
                foreach (string split in splitCollection)
                {
                    if (i == 2)
                    {
                        if (split.Equals("0"))
                        {
                            thirdSegmentIsZero = true;
                        }
                    }
                    else if (i == 3)
                    {
                        if (split.Equals("0"))
                        {
                            fourthSegmentIsZero = true;
                        }
                    }
                    i++;
                }
                if (thirdSegmentIsZero)
                {
                    if (fourthSegmentIsZero)
                    {
                        bootDisk = true;
                    }
                }
            }
            catch (Exception ex)
            {
                string errorMessage = string.Format("IsBootDisk: exception caught for instanceId '{0}'", instanceId);
                PelnetiaLogger.LogError(errorMessage, ex);
                PelnetiaLogger.LogEvent(EventLogEntryType.Error, 2L, 3221488131L, new string[] { ex.Message });
                throw new PelnetiaException(ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return bootDisk;
        }

        /// <summary>
        /// Apply cluster attributes
        /// </summary>
        /// <param name="vmList">vm list</param>
        /// <param name="clusterName">name of cluster</param>
        /// <param name="getAllVMs"></param>
        public void ApplyClusterAttributes(List<VirtualMachine> vmList, string clusterName, bool getAllVMs)
        {
            // Marks VMs known to the cluster as virtual machine resources as highly available and
            // copies the resource name, state and shutdown action. A null or empty list is logged
            // as an error and returns without throwing.
            PelnetiaLogger.LogBeginFunction();
            PelnetiaLogger.LogTrace(string.Format("ApplyClusterAttributes: clusterName ='{0}', getAllVMs = '{1}'", clusterName, getAllVMs));
            try
            {
                if (vmList == null || vmList.Count <= 0)
                {
                    string errorMessage = SDResources.HYPERVVM_NOVMSDISCO_279;
                    PelnetiaLogger.LogError(string.Format(errorMessage));
                    return;
                }

                // When one GUID appears more than once, as when several nodes report the same VM,
                // one object per GUID is kept: the first one seen, replaced by a later copy whose
                // Owner is the local machine. Only the kept object receives cluster attributes;
                // the other copies keep HighlyAvailable false.
                Dictionary<string, VirtualMachine> vmDictionary = new Dictionary<string, VirtualMachine>();

                foreach (VirtualMachine virtualMachine in vmList)
                {
                    if (!vmDictionary.Keys.Contains(virtualMachine.Guid.ToUpper()))
                    {
                        vmDictionary.Add(virtualMachine.Guid.ToUpper(), virtualMachine);
                    }
                    else
                    {
                        if (virtualMachine.Owner.ToLower().Equals(Environment.MachineName.ToLower()))
                        {
                            vmDictionary[virtualMachine.Guid.ToUpper()] = virtualMachine;
                            PelnetiaLogger.LogTrace(string.Format("ApplyClusterAttributes: vmDictionary replace duplicate vm guid with key '{0}'", virtualMachine.Guid.ToUpper()));
                        }
                    }
                }

                PelnetiaLogger.LogTrace(string.Format("ApplyClusterAttributes: vmList.Count ='{0}'", vmList.Count));
                PelnetiaLogger.LogTrace(string.Format("ApplyClusterAttributes: vmDictionary.Count ='{0}'", vmDictionary.Count));

                string scopeCluster = WmiHelper.ScopeCluster(null);
                string query = null;

                // With getAllVMs every virtual machine resource in the cluster is returned;
                // otherwise the query filters on vmList[0].Guid, so only that VM can be matched.
                if (getAllVMs)
                {
                    query = string.Format("Select Name, State, PrivateProperties.VmID, PrivateProperties.ShutdownAction from MSCluster_Resource where type = '{0}'", VmResourceType);
                }
                else
                {
                    // Only support one vm in direct pass
                    VirtualMachine vm = vmList[0];
                    query = string.Format("Select Name, State, PrivateProperties.VmID, PrivateProperties.ShutdownAction from MSCluster_Resource where Type = 'Virtual Machine' and PrivateProperties.VmID = '{0}'", vm.Guid);
                }

                PelnetiaLogger.LogTrace(string.Format("ApplyClusterAttributes: query = '{0}'", query));

                using (ManagementObjectSearcher manageObjectSearcher = WmiHelper.GetSearcher(scopeCluster, query))
                {
                    if (manageObjectSearcher == null)
                    {
                        string errorMsg = SDResources.HYPERVVM_ERRORINGET_197 + scopeCluster + "', '" + query + "')";
                        PelnetiaLogger.LogError(string.Format("An error occured while ApplyVMClusterAttributes '{0}'", errorMsg));
                        throw new PelnetiaException(errorMsg);
                    }

                    using (ManagementObjectCollection manageObjectCollection = manageObjectSearcher.Get())
                    {
                        PelnetiaLogger.LogTrace(string.Format("ApplyClusterAttributes: manageObjectCollection.Count ='{0}'", manageObjectCollection.Count));

                        int i = 0;

                        foreach (ManagementObject wmiObject in manageObjectCollection)
                        {
                            using (wmiObject)
                            {
                                // PrivateProperties is an embedded object holding VmID and
                                // ShutdownAction; it is disposed through its own using block
                                // inside the row's.
                                using (ManagementBaseObject privateProperties = (ManagementBaseObject)wmiObject.Properties["PrivateProperties"].Value)
                                {
                                    object vmGuid = privateProperties["VmID"];
                                    string vmGuidStr = vmGuid.ToString();

                                    // Resources whose VmID is not among the discovered VMs are
                                    // skipped; the lookup key is uppercased to match the
                                    // dictionary keys.
                                    if (string.IsNullOrEmpty(vmGuidStr) || vmDictionary.ContainsKey(vmGuidStr.ToUpper()) == false)
                                    {
                                        continue;
                                    }

                                    vmGuidStr = vmGuidStr.ToUpper();

                                    VirtualMachine virtualMachine = vmDictionary[vmGuidStr];
                                    // ShutdownAction and State are read as integers and cast
                                    // straight to ShutdownActionState and ClusterResourceState.
                                    virtualMachine.HAAttributes.ShutdownActionState = (ShutdownActionState)Convert.ToInt32(privateProperties["ShutdownAction"]);
                                    virtualMachine.HighlyAvailable = true;
                                    virtualMachine.HAAttributes.Name = clusterName;
                                    virtualMachine.HAAttributes.Group = virtualMachine.Name;
                                    virtualMachine.HAAttributes.ResourceName = Convert.ToString(wmiObject["Name"]).Trim();
                                    virtualMachine.HAAttributes.ResourceState = (ClusterResourceState)Convert.ToInt32(wmiObject.Properties["State"].Value);
                                    // Group is taken from the VM's own name, and
                                    // ConfigResourceName joins the VmConfigResourceType prefix
                                    // with that name.
                                    virtualMachine.HAAttributes.ConfigResourceName = VmConfigResourceType + " " + virtualMachine.Name;

                                    PelnetiaLogger.LogTrace(string.Format("ApplyClusterAttributes: #{0} Name = '{1}', Guid ='{2}', State = '{3}'", i, virtualMachine.Name, virtualMachine.Guid, virtualMachine.HAAttributes.ResourceState));
                                }

                                i++;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string errorMessage = string.Format("ApplyClusterAttributes: exception caught for cluster '{0}'", clusterName);
                PelnetiaLogger.LogError(errorMessage, ex);
                PelnetiaLogger.LogEvent(EventLogEntryType.Error, 2L, 3221488131L, new string[] { ex.Message });
                throw new PelnetiaException(ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Apply Storage attributes
        /// </summary>
        /// <param name="vmList">vm list</param>
        /// <param name="vmStorageType">type of storage-san/nas/mixed</param>
        public void ApplyStorageAttributes(List<VirtualMachine> vmList, VMStorageType vmStorageType)
        {
            // Resolves storage footprints in three passes: collect distinct share and mount
            // locations from every VM, resolve them in batches through GetStorageFootPrints, then
            // give each VM, its folders and its disks the footprint for their location.
            // vmStorageType decides which batch is resolved: NAS, SAN, or both for Mixed.
            PelnetiaLogger.LogBeginFunction();
            
            try
            {
                if (vmList == null || vmList.Count <= 0)
                {
                    PelnetiaLogger.LogTrace(string.Format("ApplyStorageAttributes: No VMs discovered, cannot apply storage attributes, continue..."));
                    return;
                }

                #region Collecting All NAS and SAN locations

                // Lists with Contains checks, so each location is sent to GetStorageFootPrints
                // only once however many VMs share it.
                List<string> allNASLocations = new List<string>();
                List<string> allSANLocations = new List<string>();

                foreach (VirtualMachine vm in vmList)
                {
                    PelnetiaLogger.LogTrace(string.Format("ApplyStorageAttributes: vm.Name = '{0}'", vm.Name));

                    #region SNAPSHOT----------------------------------------------------------------------

                    string snapShotAttributesCifsShare = null, snapShotAttributesMount = null;
                    // The helper splits a folder into either a CIFS share or a local mount; a
                    // share takes precedence and also marks the folder type as CIFSShare.
                    CifsShareUtils.GetShareOrMountFromSnapShotAttributes(vm.SnapShotAttributes, out snapShotAttributesCifsShare, out snapShotAttributesMount);

                    if (String.IsNullOrEmpty(snapShotAttributesCifsShare))
                    {
                        if (!String.IsNullOrEmpty(snapShotAttributesMount))
                        {
                            if (!allSANLocations.Contains(snapShotAttributesMount))
                            {
                                PelnetiaLogger.LogTrace(string.Format("ApplyStorageAttributes: allSANLocations.Add(snapShotAttributesMount)({0})", snapShotAttributesMount));
                                allSANLocations.Add(snapShotAttributesMount);
                            }
                        }
                    }
                    else
                    {
                        vm.SnapShotAttributes.Type = VirtualDiskType.CIFSShare;

                        if (!allNASLocations.Contains(snapShotAttributesCifsShare))
                        {
                            PelnetiaLogger.LogTrace(string.Format("ApplyStorageAttributes: allNASLocations.Add(snapShotAttributesCifsShare)({0})", snapShotAttributesCifsShare));
                            allNASLocations.Add(snapShotAttributesCifsShare);
                        }
                    }

                    #endregion

                    #region CONFIGURATION----------------------------------------------------------------

                    string configurationAttributesCifsShare = null, configurationAttributesMount = null;
                    CifsShareUtils.GetShareOrMountFromConfigurationAttributes(vm.ConfigurationAttributes, out configurationAttributesCifsShare, out configurationAttributesMount);

                    if (String.IsNullOrEmpty(configurationAttributesCifsShare))
                    {
                        if (!String.IsNullOrEmpty(configurationAttributesMount))
                        {
                            if (!allSANLocations.Contains(configurationAttributesMount))
                            {
                                PelnetiaLogger.LogTrace(string.Format("ApplyStorageAttributes: allSANLocations.Add(configurationAttributesMount)({0})", configurationAttributesMount));
                                allSANLocations.Add(configurationAttributesMount);
                            }
                        }
                    }
                    else
                    {
                        vm.ConfigurationAttributes.Type = VirtualDiskType.CIFSShare;

                        if (!allNASLocations.Contains(configurationAttributesCifsShare))
                        {
                            PelnetiaLogger.LogTrace(string.Format("ApplyStorageAttributes: allNASLocations.Add(configurationAttributesCifsShare)({0})", configurationAttributesCifsShare));
                            allNASLocations.Add(configurationAttributesCifsShare);
                        }
                    }

                    #endregion

                    #region Virtual Disks----------------------------------------------------------------
                    

                    foreach (VirtualDisk vd in vm.VirtualDisks)
                    {
                        // When the helper finds no share, the disk location goes to the SAN list
                        // as it stands, which after the earlier steps is a CSV root or volume key;
                        // a CIFS location contributes only its share root.
                        string virtualDiskAttributesLocationCifsShare = CifsShareUtils.GetCifsShareFromPath(vd.VirtualDiskAttributes.Location);

                        if (String.IsNullOrEmpty(virtualDiskAttributesLocationCifsShare))
                        {
                            if (!String.IsNullOrEmpty(vd.VirtualDiskAttributes.Location))
                            {
                                if (!allSANLocations.Contains(vd.VirtualDiskAttributes.Location))
                                {
                                    PelnetiaLogger.LogTrace(string.Format("ApplyStorageAttributes: allSANLocations.Add(virtualDisk.VirtualDiskAttributes.Location)({0})", vd.VirtualDiskAttributes.Location));
                                    allSANLocations.Add(vd.VirtualDiskAttributes.Location);
                                }
                            }
                        }
                        else
                        {
                            if (!allNASLocations.Contains(virtualDiskAttributesLocationCifsShare))
                            {
                                PelnetiaLogger.LogTrace(string.Format("ApplyStorageAttributes: allNASLocations.Add(virtualDiskAttributesCifsShare)({0})", virtualDiskAttributesLocationCifsShare));
                                allNASLocations.Add(virtualDiskAttributesLocationCifsShare);
                            }
                        }
                    }
                    #endregion
                }

                #endregion

                #region Building NAS and SAN Storage Footprints

                // One map serves both kinds; its keys are the location strings collected above, so
                // the lookups in the last pass use exactly the same text.
                Dictionary<string, SDStorageFootprint> storageFootprintMap = new Dictionary<string, SDStorageFootprint>();

                //If Callers resolves SAN storage footprints from a list of vms, use the default way
                if ((vmStorageType == VMStorageType.NAS || vmStorageType == VMStorageType.Mixed))
                {
                    if (allNASLocations != null && allNASLocations.Count > 0)
                    {
                        // A failure inside GetStorageFootPrints is logged there and yields an
                        // empty or partial map instead of an exception, so unresolved locations
                        // simply end with no footprint.
                        Dictionary<string, SDStorageFootprint> allNASStorageFootprints = GetStorageFootPrints(allNASLocations);

                        foreach (KeyValuePair<string, SDStorageFootprint> kvp in allNASStorageFootprints)
                        {
                            PelnetiaLogger.LogTrace(string.Format("ApplyStorageAttributes: NAS storageFootprintMap.Add({0})", kvp.Key));
                            storageFootprintMap.Add(kvp.Key, kvp.Value);
                        }
                    }
                }
                if ((vmStorageType == VMStorageType.SAN || vmStorageType == VMStorageType.Mixed))
                {
                    if (allSANLocations != null && allSANLocations.Count > 0)
                    {
                        Dictionary<string, SDStorageFootprint> allSANStorageFootprints = GetStorageFootPrints(allSANLocations);

                        foreach (KeyValuePair<string, SDStorageFootprint> kvp in allSANStorageFootprints)
                        {
                            PelnetiaLogger.LogTrace(string.Format("ApplyStorageAttributes: SAN storageFootprintMap.Add({0})", kvp.Key));
                            storageFootprintMap.Add(kvp.Key, kvp.Value);
                        }
                    }
                }
                #endregion

                #region Applying Storage Footprints on VM, Snapshot, Configuration attributes, Virtual Disks

                foreach (VirtualMachine vm in vmList)
                {
                    // Built fresh for each VM and assigned at the end, replacing the list created
                    // during discovery.
                    List<SDStorageFootprint> storageFootPrints = new List<SDStorageFootprint>();

                    #region SNAPSHOT-----------------------------------------------------------------------

                    string snapShotAttributesCifsShare = null, snapShotAttributesMount = null, snapShotAttributesMountAndLocation = null;
                    // The helper reads the attributes before the footprint is reset below; for a
                    // mount it also returns a combined mount-and-location string that replaces
                    // Location.
                    CifsShareUtils.GetShareOrMountAndLocationFromSnapShotAttributes(vm.SnapShotAttributes, out snapShotAttributesCifsShare, out snapShotAttributesMount, out snapShotAttributesMountAndLocation);

                    // Cleared before the lookup, so a folder whose location is not in the map ends
                    // with no footprint even if the CSV or mount step had set one.
                    vm.SnapShotAttributes.StorageFootPrint = null;//prepare for the worst case scenario that nothing is discovered.

                    if (!String.IsNullOrEmpty(snapShotAttributesCifsShare))
                    {
                        if (storageFootprintMap.ContainsKey(snapShotAttributesCifsShare) == true)
                        {
                            vm.SnapShotAttributes.StorageFootPrint = storageFootprintMap[snapShotAttributesCifsShare];
                            storageFootPrints.Add(vm.SnapShotAttributes.StorageFootPrint);

                            PelnetiaLogger.LogTrace(string.Format("ApplyStorageAttributes: storageFootPrints.Add(snapShotAttributesCifsShare='{0}' for vm '{1}')", snapShotAttributesCifsShare, vm.Name));
                        }
                    }
                    else if (!String.IsNullOrEmpty(snapShotAttributesMount))
                    {
                        vm.SnapShotAttributes.Location = snapShotAttributesMountAndLocation;

                        if (storageFootprintMap.ContainsKey(snapShotAttributesMount) == true)
                        {
                            vm.SnapShotAttributes.StorageFootPrint = storageFootprintMap[snapShotAttributesMount];
                            storageFootPrints.Add(vm.SnapShotAttributes.StorageFootPrint);

                            PelnetiaLogger.LogTrace(string.Format("ApplyStorageAttributes: storageFootPrints.Add(snapShotAttributesMount='{0}' for vm '{1}')", snapShotAttributesMount, vm.Name));
                        }
                    }
                    else
                    {
                        PelnetiaLogger.LogTrace(string.Format("ApplyStorageAttributes: snapShotAttributesMount and snapShotAttributesCifsShare is null for vm '{0}'!", vm.Name));
                    }

                    #endregion

                    #region CONFIGURATION------------------------------------------------------------------

                    string configurationAttributesCifsShare = null, configurationAttributesMount = null, configurationAttributesMountAndLocation = null;
                    CifsShareUtils.GetShareOrMountAndLocationFromConfigurationAttributes(vm.ConfigurationAttributes, out configurationAttributesCifsShare, out configurationAttributesMount, out configurationAttributesMountAndLocation);

                    vm.ConfigurationAttributes.StorageFootPrint = null;//prepare for the worst case scenario that nothing is discovered.

                    if (!String.IsNullOrEmpty(configurationAttributesCifsShare))
                    {
                        if (storageFootprintMap.ContainsKey(configurationAttributesCifsShare) == true)
                        {
                            vm.ConfigurationAttributes.StorageFootPrint = storageFootprintMap[configurationAttributesCifsShare];

                            // The CIFS configuration case needs only a non-null footprint, while
                            // the mount case below also requires a StorageSystemResource before
                            // the footprint enters the VM list.
                            if (vm.ConfigurationAttributes.StorageFootPrint != null)
                            {
                                // Contains keeps the VM list from holding the same map entry twice
                                // when the configuration folder shares a location with the
                                // snapshot folder.
                                if (!storageFootPrints.Contains(vm.ConfigurationAttributes.StorageFootPrint))
                                {
                                    storageFootPrints.Add(vm.ConfigurationAttributes.StorageFootPrint);

                                    PelnetiaLogger.LogTrace(string.Format("ApplyStorageAttributes: storageFootPrints.Add(configurationAttributesCifsShare='{0}' for vm '{1}')", configurationAttributesCifsShare, vm.Name));
                                }
                            }
                            else
                            {
                                PelnetiaLogger.LogTrace(string.Format("ApplyStorageAttributes: vm.ConfigurationAttributes.StorageFootPrint is null for vm '{0}'!", vm.Name));
                            }
                        }
                    }
                    else if (!String.IsNullOrEmpty(configurationAttributesMount))
                    {
                        vm.ConfigurationAttributes.Location = configurationAttributesMountAndLocation;

                        if (storageFootprintMap.ContainsKey(configurationAttributesMount) == true)
                        {
                            vm.ConfigurationAttributes.StorageFootPrint = storageFootprintMap[configurationAttributesMount];

                            if (vm.ConfigurationAttributes.StorageFootPrint != null && vm.ConfigurationAttributes.StorageFootPrint.StorageSystemResource != null)
                            {
                                if (!storageFootPrints.Contains(vm.ConfigurationAttributes.StorageFootPrint))
                                {
                                    storageFootPrints.Add(vm.ConfigurationAttributes.StorageFootPrint);

                                    PelnetiaLogger.LogTrace(string.Format("ApplyStorageAttributes: storageFootPrints.Add(configurationAttributesMount='{0}' for vm '{1}')", configurationAttributesMount, vm.Name));
                                }
                            }
                            else
                            {
                                PelnetiaLogger.LogTrace(string.Format("ApplyStorageAttributes: vm.ConfigurationAttributes.StorageFootPrint is null for vm '{0}'!", vm.Name));
                            }
                        }
                    }
                    else
                    {
                        PelnetiaLogger.LogTrace(string.Format("ApplyStorageAttributes: configurationAttributesMount and configurationAttributesCifsShare is null for vm '{0}'!", vm.Name));
                    }

                    #endregion

                    #region Vitual Disks-------------------------------------------------------------------

                    //Virtual disks

                    foreach (VirtualDisk vd in vm.VirtualDisks)
                    {
                        // Disks are matched on Location as it stands, so the keys here are the
                        // volume, CSV or share roots set earlier. Example: two disks under one CSV
                        // root get the same footprint, which is added to the VM list once.
                        if (!String.IsNullOrEmpty(vd.VirtualDiskAttributes.Location))
                        {
                            if (storageFootprintMap.ContainsKey(vd.VirtualDiskAttributes.Location) == true)
                            {
                                vd.StorageFootPrint = storageFootprintMap[vd.VirtualDiskAttributes.Location];

                                if (vd.StorageFootPrint != null && vd.StorageFootPrint.StorageSystemResource != null)
                                {
                                    if (!storageFootPrints.Contains(vd.StorageFootPrint))
                                    {
                                        storageFootPrints.Add(vd.StorageFootPrint);
                                        PelnetiaLogger.LogTrace(string.Format("ApplyStorageAttributes: storageFootPrints.Add(virtualDisk.VirtualDiskAttributes.Location='{0}') for vm '{1}'", vd.VirtualDiskAttributes.Location, vm.Name));
                                    }
                                }
                                else
                                {
                                    PelnetiaLogger.LogTrace(string.Format("ApplyStorageAttributes: virtualDisk.StorageFootPrint is null for vm '{0}'!", vm.Name));
                                }
                            }
                        }
                        else
                        {
                            PelnetiaLogger.LogTrace(string.Format("ApplyStorageAttributes: virtualDisk.VirtualDiskAttributes.Location is null for vm '{0}'!", vm.Name));
                        }
                    }
                    #endregion

                    vm.StorageFootPrints = storageFootPrints;
                }
                #endregion
            }
            catch (Exception ex)
            {
                string errorMessage = string.Format("ApplyStorageAttributes: exception caught");
                PelnetiaLogger.LogError(errorMessage, ex);
                PelnetiaLogger.LogEvent(EventLogEntryType.Error, 2L, 3221488131L, new string[] { ex.Message });
                throw new PelnetiaException(ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Maps each location string to one storage footprint. All locations are turned into host
        /// resources and resolved together through HostToStorageConverter; for each resource the
        /// first footprint in its object graph is kept. Graphs reporting an error are logged and
        /// left out of the map. Exceptions are logged but not rethrown, and graphInfo is released
        /// in every case.
        /// </summary>
        public Dictionary<string, SDStorageFootprint> GetStorageFootPrints(List<string> locations)
        {
            Dictionary<string, SDStorageFootprint> storageFootprintMap = new Dictionary<string, SDStorageFootprint>();
            ResourceGraphInfo graphInfo = new ResourceGraphInfo();

            PelnetiaLogger.LogBeginFunction();
            try
            {
                List<SDStorageResource> hostResources = new List<SDStorageResource>();
                SDStorageResource hostResource;
                foreach (string location in locations)
                {
                    // A location that yields no host resource stops the whole batch: the throw
                    // below is caught by this method's own handler, so the map returned is empty.
                    hostResource = PathUtils.GetStorageResourceFromPath(location, false);
                    if (hostResource != null)
                    {
                        PelnetiaLogger.LogTrace(string.Format("GetStorageFootPrints: add hostResource '{0}'", hostResource));
                        hostResources.Add(hostResource);
                    }
                    else
                    {
                        string log = SDResources.HYPERVVM_NULLCIFSSH_280;
                        PelnetiaLogger.LogError(string.Format(log));
                        throw new PelnetiaException(log);
                    }
                }

                graphInfo.ResourceGraph = HostToStorageConverter.GetStorageFootprint(hostResources, false, false);

                if (graphInfo == null)
                {
                    throw new PelnetiaException(SDResources.HYPERVVM_GETSTORAGE_281);
                }

                foreach (SDStorageResource hostResourceEntry in hostResources)
                {
                    PelnetiaLogger.LogTrace(string.Format("GetStorageFootPrints: hostResource.ResourceName = '{0}'", hostResourceEntry.ResourceName));
                    // Default used when the graph yields no footprints: built from the host
                    // resource with null as the second constructor argument.
                    SDStorageFootprint storageFootPrint = new SDStorageFootprint(hostResourceEntry, null);
                    SDStorageObjectGraph storageObjectGraph = graphInfo.GetStorageObjectGraph(hostResourceEntry, false);
                    if (storageObjectGraph != null)
                    {
                        // A graph counts as usable only when it has no error message and an error
                        // code of 0.
                        if (String.IsNullOrEmpty(storageObjectGraph.ErrorMessage) && storageObjectGraph.ErrorCode == 0)
                        {
                            foreach (SDStorageFootprint storageFootprint in storageObjectGraph.Graph)
                            {
                                storageFootPrint = storageFootprint;
                                break;
                            }

                            // Entries are keyed by the host resource's ResourceName;
                            // ApplyStorageAttributes looks them up with the location strings it
                            // passed in.
                            storageFootprintMap.Add(hostResourceEntry.ResourceName, storageFootPrint);
                        }
                        else
                        {
                            string log = "GetStorageFootPrints: error = '" + storageObjectGraph.ErrorMessage + "', '" + storageObjectGraph.ErrorCode + "')";
                            PelnetiaLogger.LogError(string.Format(log));
                        }
                    }
                    else
                    {
                        string log = SDResources.HYPERVVM_GETSTORAGE_282;
                        PelnetiaLogger.LogError(string.Format(log));
                    }
                }
            }
            catch (Exception ex)
            {
                string errorMessage = string.Format("GetStorageFootPrints: exception caught");
                PelnetiaLogger.LogError(errorMessage, ex);
                PelnetiaLogger.LogEvent(EventLogEntryType.Error, 2L, 3221488131L, new string[] { ex.Message });
            }
            finally
            {
                CoreExtension.Release(graphInfo);
                PelnetiaLogger.LogEndFunction();
            }

            return storageFootprintMap;
        }

        /// <summary>
        /// Builds SAN footprints from VDInfo disk records. Each disk is indexed by its first mount
        /// point, else its CSV reparse point, else its volume name, and always by disk ID; each
        /// location is looked up in that order, with a numeric location tried as a disk ID last. An
        /// empty disk list returns an empty map; exceptions, such as a duplicate index key, are
        /// logged and the map built so far is returned.
        /// </summary>
        public Dictionary<string, SDStorageFootprint> GetStorageFootPrintsForSANFromVdinfo(List<string> locations, List<VDInfo> disks)
        {
            Dictionary<string, SDStorageFootprint> storageFootprintMap = new Dictionary<string, SDStorageFootprint>();

            PelnetiaLogger.LogBeginFunction();

            try
            {
                
                if (disks == null || disks.Count <= 0)
                {
                    PelnetiaLogger.LogTrace(string.Format("GetStorageFootPrintsForSANFromVdinfo: No disks discovered by Legacy SDW, cannot apply storage footprints, continue..."));
                    return storageFootprintMap;
                }
                
                PelnetiaLogger.LogTrace(string.Format("GetStorageFootPrintsForSANFromVdinfo: disks.Count ='{0}'", disks.Count));

                Dictionary<string, VDInfo> mountDictionary = new Dictionary<string, VDInfo>();
                Dictionary<string, VDInfo> csvDictionary = new Dictionary<string, VDInfo>();
                Dictionary<int, VDInfo> diskIdDictionary = new Dictionary<int, VDInfo>();
                Dictionary<string, VDInfo> volumeGuidDictionary = new Dictionary<string, VDInfo>();

                foreach (VDInfo disk in disks)
                {              
                    //insert mp locations
                    if (disk.MountInfoBuffer.Count != 0)
                    {
                        // Mount keys are uppercased, and a single-letter mount point is widened to
                        // a drive root: "e" becomes "E:\".
                        string mount = disk.MountInfoBuffer[0].szMountPoint.ToUpper();
                        if (disk.MountInfoBuffer[0].szMountPoint.Length == 1)
                        {
                            mount = mount + ":\\";
                        }
                        mountDictionary.Add(mount, disk);
                    }
                    //insert csv locations
                    else if (!String.IsNullOrEmpty(disk.szCSVReparsePoint))
                    {
                        csvDictionary.Add(disk.szCSVReparsePoint.ToUpper(), disk);
                    }
                    //insert raw volume guids
                    else if (!String.IsNullOrEmpty(disk.szVolumeName))
                    {
                        volumeGuidDictionary.Add(disk.szVolumeName.ToUpper(), disk);
                    }

                    // Every disk is also indexed by DiskID, whichever branch above was taken.
                    diskIdDictionary.Add(disk.DiskID, disk);
                }

                foreach (string location in locations)
                {

                    bool isPassThru = false;
                    bool isVolumeGuid = false;
                    VDInfo disk = new VDInfo();
                    int diskId = 0;

                    // Lookups use the uppercased location so they compare with the uppercased
                    // keys.
                    if (mountDictionary.ContainsKey(location.ToUpper()))
                    {
                        PelnetiaLogger.LogTrace(string.Format("GetStorageFootPrintsForSANFromVdinfo: getting vdinfo of location '{0}' from mountDictionary", location));
                        disk = mountDictionary[location.ToUpper()];
                    }
                    else if (csvDictionary.ContainsKey(location.ToUpper()))
                    {
                        PelnetiaLogger.LogTrace(string.Format("GetStorageFootPrintsForSANFromVdinfo: getting vdinfo of location '{0}' from csvDictionary", location));
                        disk = csvDictionary[location.ToUpper()];
                    }
                    else if (volumeGuidDictionary.ContainsKey(location.ToUpper()))
                    {
                        PelnetiaLogger.LogTrace(string.Format("GetStorageFootPrintsForSANFromVdinfo: getting vdinfo of location '{0}' from volumeGuidDictionary", location));
                        disk = volumeGuidDictionary[location.ToUpper()];
                        isVolumeGuid = true;
                    }
                    else if (int.TryParse(location, out diskId))
                    {
                        PelnetiaLogger.LogTrace(string.Format("GetStorageFootPrintsForSANFromVdinfo: getting vdinfo of location '{0}' from diskIdDictionary", location));
                        if (diskIdDictionary.ContainsKey(diskId))
                        {
                            isPassThru = true;
                            disk = diskIdDictionary[diskId];
                        }
                    }
                    else
                    {
                        PelnetiaLogger.LogTrace(string.Format("GetStorageFootPrintsForSANFromVdinfo: No vdinfo for location '{0}', skipping this...", location));
                        continue;
                    }

                    SDFilesystem filesystem = new SDFilesystem();
                    SANLegacySupportUtils.SetSanStorageFootprintHostResource(filesystem, disk);

                    SDStorageSystemLUN storageSystemlun = new SDStorageSystemLUN();
                    // The storage system mode is looked up by the disk's filer name and passed to
                    // the helper that fills the LUN side of the footprint.
                    string storageSystemMode = StorageSystemManager.GetStorageSystemMode(disk.szFilerName);
                    SANLegacySupportUtils.SetSanStorageFootprintStorageSystemResource(storageSystemlun, disk, storageSystemMode);

                    // Pass-through footprints are named "Disk <id>", the same form
                    // ApplyVirtualDiskAttributes gives the disk; volume-GUID footprints take the
                    // uppercased volume name.
                    if (isPassThru)
                    {
                        filesystem.HyperVPassthrough = true;
                        filesystem.ResourceName = "Disk " + filesystem.DiskID;
                    }

                    if (isVolumeGuid)
                    {
                        filesystem.ResourceName = filesystem.Volume.ToUpper();
                    }

                    SDStorageFootprint storageFootPrint = new SDStorageFootprint(filesystem, storageSystemlun);

                    storageFootprintMap.Add(location, storageFootPrint);
                }
            }
            catch (Exception ex)
            {
                string errorMessage = string.Format("GetStorageFootPrintsForSANFromVdinfo: exception caught");
                PelnetiaLogger.LogError(errorMessage, ex);
                PelnetiaLogger.LogEvent(EventLogEntryType.Error, 2L, 3221488131L, new string[] { ex.Message });
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return storageFootprintMap;
        }

        /// <summary>
        /// Get Storage type of config
        /// </summary>
        /// <param name="vmList">vm list</param>
        /// <returns>storage type of config</returns>
        public VMStorageType ApplyStorageType(List<VirtualMachine> vmList)
        {
            // Classifies each VM from its snapshot folder, configuration folder and disks, stores
            // the result in vm.StorageType, then classifies the whole list from the per-VM
            // results. Example: VM1 with only share paths is NAS and VM2 with only local paths is
            // SAN, so the list is Mixed. An empty list returns Unknown without touching any VM.
            PelnetiaLogger.LogBeginFunction();
            VMStorageType storageType = VMStorageType.Unknown;

            try
            {
                if (vmList == null || vmList.Count <= 0)
                {
                    PelnetiaLogger.LogTrace(string.Format("ApplyStorageType: No VMs discovered, cannot apply storage attributes, continue..."));
                    return storageType;
                }

                List<VMStorageType> storageTypeListOfVm = new List<VMStorageType>();

                foreach (VirtualMachine vm in vmList)
                {
                    PelnetiaLogger.LogTrace(string.Format("ApplyStorageType: vm.Name = '{0}'", vm.Name));
                    List<VMStorageType> storageTypeList = new List<VMStorageType>();

                    storageTypeList.Add(PathUtils.GetStorageType(vm.SnapShotAttributes.Location));
                    storageTypeList.Add(PathUtils.GetStorageType(vm.ConfigurationAttributes.Location));

                    foreach (VirtualDisk virtualDisk in vm.VirtualDisks)
                    {
                        // Pass-through disks count as SAN directly, because their location is a
                        // disk number rather than a path.
                        if (virtualDisk.VirtualDiskAttributes.Type == VirtualDiskType.HyperVPassThroughDisk)
                        {
                            storageTypeList.Add(VMStorageType.SAN);
                        }
                        else
                        {
                            storageTypeList.Add(PathUtils.GetStorageType(virtualDisk.VirtualDiskAttributes.Location));
                        }
                    }

                    vm.StorageType = GetStorageTypeFromList(storageTypeList);

                    storageTypeListOfVm.Add(vm.StorageType.Value);
                }

                storageType = GetStorageTypeFromList(storageTypeListOfVm);
            }
            catch (Exception ex)
            {
                string errorMessage = string.Format("ApplyStorageType: exception caught");
                PelnetiaLogger.LogError(errorMessage, ex);
                PelnetiaLogger.LogEvent(EventLogEntryType.Error, 2L, 3221488131L, new string[] { ex.Message });
                throw new PelnetiaException(ex);
            }
            finally
            {
                PelnetiaLogger.LogTrace(string.Format("ApplyStorageType: Storage type of config is '{0}'", storageType));
                PelnetiaLogger.LogEndFunction();
            }
            return storageType;
        }

        /// <summary>
        /// Set storage type of vm from storage type list of vhd's sns etc.
        /// </summary>
        /// <param name="vmStorageTypeList">storage type list of all virtual objects in vm-->vhd,sns,config etc</param>
        /// <returns></returns>
        public VMStorageType GetStorageTypeFromList(List<VMStorageType> vmStorageTypeList)
        {
            // Only NAS and SAN entries decide the result: both present gives Mixed, exactly one
            // gives that type, and any other list, an empty one included, gives Unknown.
            VMStorageType storageType;
            if (vmStorageTypeList.Contains(VMStorageType.NAS) && vmStorageTypeList.Contains(VMStorageType.SAN))
            {
                PelnetiaLogger.LogTrace(string.Format("SetStorageTypeFromList: vm storage type is Mixed."));
                storageType = VMStorageType.Mixed;
            }
            else if (vmStorageTypeList.Contains(VMStorageType.NAS))
            {
                PelnetiaLogger.LogTrace(string.Format("SetStorageTypeFromList: vm storage type is NAS."));
                storageType = VMStorageType.NAS;
            }
            else if (vmStorageTypeList.Contains(VMStorageType.SAN))
            {
                PelnetiaLogger.LogTrace(string.Format("SetStorageTypeFromList: vm storage type is SAN."));
                storageType = VMStorageType.SAN;
            }
            else
            {
                PelnetiaLogger.LogTrace(string.Format("SetStorageTypeFromList: vm storage type is Unknown."));
                storageType = VMStorageType.Unknown;
            }
            return storageType;
        }

        /// <summary>
        /// Apply CSV attributes
        /// </summary>
        /// <param name="vmList">vm list</param>
        public void ApplyCSVAttributes(List<VirtualMachine> vmList, bool getVMStorageFootPrint = true)
        {
            // Tags storage that lies under cluster shared volumes. CSV names from the cluster are
            // matched against the first folder below C:\ClusterStorage in each path; a match gives
            // snapshot and configuration folders a footprint with the CSV root when
            // getVMStorageFootPrint is set, and rewrites disk locations to that root with CSV
            // attributes. NAS VMs are skipped, and exceptions are logged, not rethrown.
            PelnetiaLogger.LogBeginFunction();
            try
            {
                string scopeCluster = WmiHelper.ScopeCluster(null);
                Dictionary<string, VirtualMachine> vmDictionary = vmList.ToDictionary(virtualMachine => virtualMachine.Guid.ToUpper());

                Dictionary<string, string> csvDictionary = new Dictionary<string, string>();


                string query = null;

                query = string.Format("SELECT Name, VolumeName FROM MSCluster_ClusterSharedVolume");

                PelnetiaLogger.LogTrace(string.Format("ApplyCSVAttributes: query = '{0}'", query));

                using (ManagementObjectSearcher manageObjectSearcher = WmiHelper.GetSearcher(scopeCluster, query))
                {
                    if (manageObjectSearcher == null)
                    {
                        string errorMsg = SDResources.HYPERVVM_ERRORINGET_197 + scopeCluster + "', '" + query + "')";
                        PelnetiaLogger.LogError(string.Format(errorMsg));
                        throw new PelnetiaException(errorMsg);
                    }

                    using (ManagementObjectCollection manageObjectCollection = manageObjectSearcher.Get())
                    {
                        PelnetiaLogger.LogTrace(string.Format("ApplyCSVAttributes: manageObjectCollection.Count = '{0}'", manageObjectCollection.Count));

                        int i = 0;

                        foreach (ManagementObject wmiObject in manageObjectCollection)
                        {
                            using (wmiObject)
                            {
                                string csvName = Convert.ToString(wmiObject["Name"]);
                                string csvVolumeName = Convert.ToString(wmiObject["VolumeName"]);
                                // Keys are lowercased names; the lookups below lowercase the regex
                                // capture the same way.
                                csvDictionary.Add(csvName.ToLower(), csvVolumeName);
                                PelnetiaLogger.LogTrace(string.Format("ApplyCSVAttributes: csvDictionary#{0} name = '{1}', volumeName = '{2}'", i, csvName, csvVolumeName));

                                i++;
                            }
                        }

                        foreach (VirtualMachine vm in vmList)
                        {                         
                            if (vm.StorageType == VMStorageType.NAS)
                            {
                                continue;
                            }

                            string csvNameMatch = null;
                            // Example: "C:\ClusterStorage\Volume1\VMs\a.vhdx" captures
                            // "C:\ClusterStorage\Volume1"; a path with nothing after the volume
                            // folder, or on another drive, does not match.
                            Regex sdwRegExp = new Regex(@"(C:\\ClusterStorage\\[^\\]*)\\.*", RegexOptions.IgnoreCase);

                            // Snapshot
                            Match match = sdwRegExp.Match(vm.SnapShotAttributes.Location);
                            if (match.Success)
                            {
                                csvNameMatch = match.Groups[1].Value;
                                if (csvDictionary.ContainsKey(csvNameMatch.ToLower()))
                                {
                                    if (getVMStorageFootPrint)
                                    {
                                        vm.SnapShotAttributes.StorageFootPrint = new SDStorageFootprint();
                                        vm.SnapShotAttributes.StorageFootPrint.HostResource = new SDStorageResource();
                                        vm.SnapShotAttributes.StorageFootPrint.HostResource.ResourceName = PathUtils.AddSlashForMountPointPath(csvNameMatch);
                                        vm.SnapShotAttributes.Type = VirtualDiskType.ClusterSharedVolume;
                                    }
                                }
                            }

                            // Configuration
                            match = sdwRegExp.Match(vm.ConfigurationAttributes.Location);
                            if (match.Success)
                            {
                                csvNameMatch = match.Groups[1].Value;
                                if (csvDictionary.ContainsKey(csvNameMatch.ToLower()))
                                {
                                    if (getVMStorageFootPrint)
                                    {
                                        vm.ConfigurationAttributes.StorageFootPrint = new SDStorageFootprint();
                                        vm.ConfigurationAttributes.StorageFootPrint.HostResource = new SDStorageResource();
                                        vm.ConfigurationAttributes.StorageFootPrint.HostResource.ResourceName = PathUtils.AddSlashForMountPointPath(csvNameMatch);
                                        vm.ConfigurationAttributes.Type = VirtualDiskType.ClusterSharedVolume;
                                    }
                                }
                            }

                            foreach (VirtualDisk vd in vm.VirtualDisks)
                            {
                                match = sdwRegExp.Match(vd.VirtualDiskAttributes.Location);
                                if (match.Success)
                                {
                                    csvNameMatch = match.Groups[1].Value;

                                    if (csvDictionary.ContainsKey(csvNameMatch.ToLower()))
                                    {
                                        // Disk locations are rewritten whether or not footprints
                                        // were requested, which is what later lets all disks on
                                        // one CSV share a single footprint key.
                                        vd.VirtualDiskAttributes.Location = PathUtils.AddSlashForMountPointPath(csvNameMatch);
                                        
                                        vd.CSVAttributes = new CSVAttributes();
                                        // The coordinating node stored is the VM's owner host, not
                                        // a value read from the cluster.
                                        vd.CSVAttributes.CoordinatingNode = vm.Owner;
                                        vd.CSVAttributes.ReparsePoint = csvNameMatch;
                                        vd.CSVAttributes.VolumeName = csvDictionary[csvNameMatch.ToLower()];
                                        vd.VirtualDiskAttributes.Type = VirtualDiskType.ClusterSharedVolume;

                                        PelnetiaLogger.LogTrace(string.Format("ApplyCSVAttributes: vm = '{0}', csv = '{1}', csv volume  = '{2}'", vm.Name, vd.CSVAttributes.ReparsePoint, vd.CSVAttributes.VolumeName));
                                    }
                                }
                                else
                                {
                                    PelnetiaLogger.LogTrace(string.Format("ApplyCSVAttributes: NOT CSV: vm = '{0}', vhd = '{1}'", vm.Name, vd.VirtualDiskAttributes.Location));
                                }
                            }
                        }
                    }
                }
            }   
            catch (Exception ex)
            {
                string errorMessage = string.Format("ApplyCSVAttributes: exception caught");
                PelnetiaLogger.LogError(errorMessage, ex);
                PelnetiaLogger.LogEvent(EventLogEntryType.Error, 2L, 3221488131L, new string[] { ex.Message });
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();   
            }
        }

        /// <summary>
        /// Apply Disk mount attributes
        /// </summary>
        /// <param name="vmList">vm list</param>
        public void ApplyDiskMountAttributes(List<VirtualMachine> vmList, bool isCluster, List<string> nodeList, bool getVMStorageFootPrint = true)
        {
            // In a cluster, one parallel task per node maps that node's volumes and updates only
            // VMs whose Owner is that node, so the tasks change different VirtualMachine objects;
            // standalone, only the local host is processed. Errors, including an
            // AggregateException from the parallel loop, are logged and not rethrown.
            PelnetiaLogger.LogBeginFunction();
            try
            {
                if (isCluster && nodeList != null && nodeList.Count > 0) // Cluster environment
                {
                    PelnetiaLogger.LogTrace(string.Format("ApplyDiskMountAttributes: isCluster='{0}', nodeList.Count = '{1}'", isCluster, nodeList.Count));
                    Action<string> operation = (node) => { ApplyDiskMountAttributesForHost(node, ref vmList, getVMStorageFootPrint); };
                    Parallel.ForEach(nodeList, operation);
                }
                else // Standalone environment
                {
                    PelnetiaLogger.LogTrace(string.Format("ApplyDiskMountAttributes: local host = '{0}'", Environment.MachineName));
                    ApplyDiskMountAttributesForHost(Environment.MachineName, ref vmList, getVMStorageFootPrint);
                }
            }
            catch (Exception ex)
            {
                string errorMessage = string.Format("ApplyDiskMountAttributes: exception caught");
                PelnetiaLogger.LogError(errorMessage, ex);
                PelnetiaLogger.LogEvent(EventLogEntryType.Error, 2L, 3221488131L, new string[] { ex.Message });
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
        /// <summary>
        /// Apply Disk mount attributes for host
        /// </summary>
        /// <param name="host">host name</param>
        /// <param name="vmList">vm list</param>
        public void ApplyDiskMountAttributesForHost(string host, ref List<VirtualMachine> vmList, bool getVMStorageFootPrint)
        {
            // Reads every Win32_Volume on the host as a name to device ID map, then, for each
            // non-NAS VM owned by this host, replaces SAN locations with the volume they lie on.
            // vmList is passed by ref but never reassigned here.
            PelnetiaLogger.LogBeginFunction();
            try
            {
                string scopeCimV2 = WmiHelper.ScopeCimV2(host);
                 
                PelnetiaLogger.LogTrace(string.Format("ApplyDiskMountAttributesForHost: scopeCimV2 = '{0}'", scopeCimV2));

                Dictionary<string, string> mpDictionary = new Dictionary<string, string>();

                string query = null;

                query = string.Format("SELECT Name, DeviceID FROM Win32_Volume");

                PelnetiaLogger.LogTrace(string.Format("ApplyDiskMountAttributesForHost: query = '{0}'", query));

                using (ManagementObjectSearcher manageObjectSearcher = WmiHelper.GetSearcher(scopeCimV2, query))
                {
                    if (manageObjectSearcher == null)
                    {
                        string errorMsg = SDResources.HYPERVVM_ERRORINGET_197 + scopeCimV2 + "', '" + query + "')";
                        PelnetiaLogger.LogError(string.Format(errorMsg));
                        throw new PelnetiaException(errorMsg);
                    }

                    using (ManagementObjectCollection manageObjectCollection = manageObjectSearcher.Get())
                    {
                        PelnetiaLogger.LogTrace(string.Format("ApplyDiskMountAttributesForHost: manageObjectCollection.Count = '{0}'", manageObjectCollection.Count));

                        int i = 0;

                        foreach (ManagementObject wmiObject in manageObjectCollection)
                        {
                            using (wmiObject)
                            {
                                // Name is the volume's drive root, mount folder or volume path; it
                                // is the key GetSANLocation searches for inside each VM path.
                                string mountPoint = Convert.ToString(wmiObject["Name"]);
                                string diskDrive = Convert.ToString(wmiObject["DeviceID"]);
                                mpDictionary.Add(mountPoint, diskDrive);
                                PelnetiaLogger.LogTrace(string.Format("ApplyDiskMountAttributesForHost: mpDictionary#{0} mount = '{1}', volume = '{2}'", i, mountPoint, diskDrive));

                                i++;
                            }
                        }
                    }
                }

                foreach (VirtualMachine vm in vmList)
                {
                    if (vm.StorageType == VMStorageType.NAS)
                    {
                        continue;
                    }

                    // Ownership is compared case-insensitively; VMs on other hosts are left for
                    // that host's own pass.
                    if (String.Compare(vm.Owner, host, true) != 0)
                    {
                        PelnetiaLogger.LogTrace(string.Format("ApplyDiskMountAttributesForHost: skipping VM '{0}' owned by '{1}'", vm.Name, vm.Owner));
                        continue;
                    }

                    PelnetiaLogger.LogTrace(string.Format("ApplyDiskMountAttributesForHost: Updating mp attributes of VM '{0}'", vm.Name));

                    VirtualDiskType virtualDiskType;
                    string mpNameMatch = null;

                    //Snapshot
                    if (vm.SnapShotAttributes.Type != VirtualDiskType.ClusterSharedVolume)
                    {
                        mpNameMatch = GetSANLocation(vm.SnapShotAttributes.Location, mpDictionary, out virtualDiskType);
                        if (!String.IsNullOrEmpty(mpNameMatch))
                        {
                            if (getVMStorageFootPrint)
                            {   
                                vm.SnapShotAttributes.Type = virtualDiskType;
                                vm.SnapShotAttributes.StorageFootPrint = new SDStorageFootprint();
                                vm.SnapShotAttributes.StorageFootPrint.HostResource = new SDStorageResource();
                                vm.SnapShotAttributes.StorageFootPrint.HostResource.ResourceName = PathUtils.AddSlashForMountPointPath(mpNameMatch);
                                PelnetiaLogger.LogTrace(string.Format("ApplyDiskMountAttributesForHost: vm.SnapShotAttributes.Location = '{0}'", vm.SnapShotAttributes.Location));
                            }
                        }
                    }

                    //Configuration
                    if (vm.ConfigurationAttributes.Type != VirtualDiskType.ClusterSharedVolume)
                    {
                        mpNameMatch = GetSANLocation(vm.ConfigurationAttributes.Location, mpDictionary, out virtualDiskType);
                        if (!String.IsNullOrEmpty(mpNameMatch))
                        {
                            if (getVMStorageFootPrint)
                            {
                                vm.ConfigurationAttributes.Type = virtualDiskType;
                                vm.ConfigurationAttributes.StorageFootPrint = new SDStorageFootprint();
                                vm.ConfigurationAttributes.StorageFootPrint.HostResource = new SDStorageResource();
                                vm.ConfigurationAttributes.StorageFootPrint.HostResource.ResourceName = PathUtils.AddSlashForMountPointPath(mpNameMatch);
                                PelnetiaLogger.LogTrace(string.Format("ApplyDiskMountAttributesForHost: vm.ConfigurationAttributes.Location = '{0}'", vm.ConfigurationAttributes.Location));
                            }
                        }
                    }

                    foreach (VirtualDisk vd in vm.VirtualDisks)
                    {
                        // Only disks still typed vdTypeSAN are matched, so CSV, CIFS and
                        // pass-through disks keep their locations.
                        if (vd.VirtualDiskAttributes.Type == VirtualDiskType.vdTypeSAN)
                        {
                            mpNameMatch = GetSANLocation(vd.VirtualDiskAttributes.Location, mpDictionary, out virtualDiskType);
                            if (!String.IsNullOrEmpty(mpNameMatch))
                            {
                                vd.VirtualDiskAttributes.Type = virtualDiskType;
                                // Location becomes the volume key, e.g. "E:\", which
                                // ApplyStorageAttributes later uses for the footprint lookup; this
                                // happens even when footprints were not requested.
                                vd.VirtualDiskAttributes.Location = mpNameMatch;
                                PelnetiaLogger.LogTrace(string.Format("ApplyDiskMountAttributesForHost: vhd.VirtualDiskAttributes.Location = '{0}'", vd.VirtualDiskAttributes.Location));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string errorMessage = string.Format("ApplyDiskMountAttributesForHost: exception caught");
                PelnetiaLogger.LogError(errorMessage, ex);
                PelnetiaLogger.LogEvent(EventLogEntryType.Error, 2L, 3221488131L, new string[] { ex.Message });
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
        /// <summary>
        /// Get host resource for storage footprint
        /// </summary>
        /// <param name="path">Folder path</param>
        /// <param name="mpDictionary">Disk partition mount point folder dictionary</param>
        /// <param name="virtualDiskType">Virtual Disk Type</param>
        /// <returns></returns>
        public string GetSANLocation(string path, Dictionary<string, string> mpDictionary, out VirtualDiskType virtualDiskType)
        {
            // Finds the volume under which path lies by a case-insensitive substring search over
            // the volume keys. A drive-letter match is kept but scanning continues, while a
            // mount-folder or volume-name match ends the scan, so a deeper mount folder wins over
            // its drive. Example: for "E:\Mounts\M1\vm\a.vhdx" with keys "E:\" and
            // "E:\Mounts\M1\", the result is "E:\Mounts\M1\" typed PhysicalVolumeMountPoint. No
            // match returns an empty string typed vdTypeSAN.
            PelnetiaLogger.LogBeginFunction();
            string mnMountPath = "";

            virtualDiskType = VirtualDiskType.vdTypeSAN;

            try
            {
                // Dictionary enumeration has no guaranteed order; the example above gives the same
                // answer either way, because a mount-folder match stops the scan and a
                // drive-letter match does not.
                foreach (KeyValuePair<string, string> mpFolder in mpDictionary)
                {
                    if (path.IndexOf(mpFolder.Key, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        mnMountPath = mpFolder.Key;

                        // The volume-name test looks at the path itself, not at the key that
                        // matched.
                        if (SANMountUtils.IsItAVolumeName(path) == true)
                        {
                            virtualDiskType = VirtualDiskType.VolumeName;
                            PelnetiaLogger.LogTrace(string.Format("GetSANLocation: path = '{0}' does contain Volume GUID '{1}'", path, mpFolder.Key));
                            break;
                        }
                        else
                        {
                            if (SANMountUtils.IsItADriveLetter(mpFolder.Key) == true)
                            {
                                virtualDiskType = VirtualDiskType.PhysicalDriveLetter;
                                PelnetiaLogger.LogTrace(string.Format("GetSANLocation: path = '{0}' does contain Drive Letter '{1}'", path, mpFolder.Key));
                                continue;
                            }
                            else
                            {
                                virtualDiskType = VirtualDiskType.PhysicalVolumeMountPoint;
                                PelnetiaLogger.LogTrace(string.Format("GetSANLocation: path = '{0}' does contain VMP '{1}'", path, mpFolder.Key));
                                break;
                            }
                        }
                    }
                    else
                    {
                        PelnetiaLogger.LogTrace(string.Format("GetSANLocation: path = '{0}' does NOT contain '{1}'", path, mpFolder.Key));
                        continue;
                    }
                }
            }
            catch (Exception ex)
            {
                string errorMessage = string.Format("GetSANLocation: exception caught for path '{0}'", path);
                PelnetiaLogger.LogError(errorMessage, ex);
                PelnetiaLogger.LogEvent(EventLogEntryType.Error, 2L, 3221488131L, new string[] { ex.Message });
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            PelnetiaLogger.LogTrace(string.Format("GetSANLocation: location = '{0}'", mnMountPath));

            return mnMountPath;
        }

        #endregion

        #region Win2k8 and Win2k8 R2 compatibility methods
        /// <summary>
        /// Picks MSVM_VirtualSystemSettingData with ConfigurationDataRoot when the version check
        /// holds, and Msvm_VirtualSystemGlobalSettingData with ExternalDataRoot otherwise. Every
        /// helper in this region runs the check against the local machine name, not against the
        /// host whose scope is queried.
        /// </summary>
        public string GetVirtualSystemSettingQuery(string vm, List<VirtualMachine> vmList)
        {
            string virtualSystemSettingQuery = null;

            if (WmiHelper.IsWS2012R2(Environment.MachineName))
            {
                if (string.IsNullOrEmpty(vm))
                {
                    virtualSystemSettingQuery = string.Format("Select InstanceId, SnapshotDataRoot, ConfigurationDataRoot from MSVM_VirtualSystemSettingData");
                }
                else
                {
                    // Only support one vm in direct pass
                    VirtualMachine targetVM = vmList[0];
                    // With a vm given, only vmList[0]'s GUID is used, through a LIKE match on
                    // InstanceID.
                    virtualSystemSettingQuery = string.Format("Select InstanceId, SnapshotDataRoot, ConfigurationDataRoot from MSVM_VirtualSystemSettingData WHERE InstanceID like '%{0}%'", targetVM.Guid);
                }
            }
            else
            {
                if (string.IsNullOrEmpty(vm))
                {
                    virtualSystemSettingQuery = string.Format("Select InstanceId, SnapshotDataRoot, ExternalDataRoot from Msvm_VirtualSystemGlobalSettingData");
                }
                else
                {
                    // Only support one vm in direct pass
                    VirtualMachine targetVM = vmList[0];
                    virtualSystemSettingQuery = string.Format("Select InstanceId, SnapshotDataRoot, ExternalDataRoot from Msvm_VirtualSystemGlobalSettingData WHERE InstanceID like '%{0}%'", targetVM.Guid);
                }
            }

            return virtualSystemSettingQuery;
        }

        /// <summary>
        /// Both patterns capture the hex-and-dash run after "Microsoft:"; the older form also
        /// requires a backslash after it, so an InstanceID ending right after the GUID matches only
        /// the newer pattern.
        /// </summary>
        public Regex GetVmGuidRegExp()
        {
            Regex vmGuidRegExp = null;

            if (WmiHelper.IsWS2012R2(Environment.MachineName))
            {
                vmGuidRegExp = new Regex("Microsoft:([-A-F0-9]*).*", RegexOptions.IgnoreCase);
            }
            else
            {
                vmGuidRegExp = new Regex("Microsoft:([-A-F0-9]*)\\\\.*", RegexOptions.IgnoreCase);
            }

            return vmGuidRegExp;
        }

        /// <summary>
        /// Must agree with the column chosen by GetVirtualSystemSettingQuery, since reading a
        /// property the query did not select throws ManagementException.
        /// </summary>
        public string GetConfigurationAttributesLocation(ManagementObject wmiObject)
        {
            string location = null;

            if (WmiHelper.IsWS2012R2(Environment.MachineName))
            {
                location = Convert.ToString(wmiObject["ConfigurationDataRoot"]).Trim();
            }
            else
            {
                location = Convert.ToString(wmiObject["ExternalDataRoot"]).Trim();
            }

            return location;
        }

        /// <summary>
        /// Chooses the disk allocation class and subtype strings by the version check. The
        /// unfiltered form is used when no vm name is given or when checkpoint disks are wanted;
        /// its column lists match what ApplyVirtualDiskAttributes reads, including
        /// PersistentReservationsSupported on the newer class.
        /// </summary>
        public string GetAllocationSettingDataQuery(string vm, List<VirtualMachine> vmList, bool getSnapShots)
        {
            string allocationSettingResourceQuery = null;

            if (WmiHelper.IsWS2012R2(Environment.MachineName))
            {
                if (string.IsNullOrEmpty(vm) || (getSnapShots))
                {
                    allocationSettingResourceQuery = string.Format("SELECT InstanceID, Connection, ResourceSubType, HostResource, PersistentReservationsSupported FROM Msvm_StorageAllocationSettingData WHERE ResourceSubType = '{0}' OR ResourceSubType = '{1}'", MicrosoftHyperVVirtualHardDisk, MicrosoftHyperVPhysicalDiskDrive);
                }
                else
                {
                    VirtualMachine targetVM = vmList[0];
                    allocationSettingResourceQuery = string.Format("SELECT * FROM Msvm_StorageAllocationSettingData WHERE ResourceSubType = '{0}' OR ResourceSubType = '{1}' and InstanceID like '%{2}%'", MicrosoftHyperVVirtualHardDisk, MicrosoftHyperVPhysicalDiskDrive, targetVM.Guid);
                }
            }
            else
            {
                if (string.IsNullOrEmpty(vm) || (getSnapShots))
                {
                    allocationSettingResourceQuery = string.Format("SELECT InstanceID, Connection, ResourceSubType, HostResource FROM Msvm_ResourceAllocationSettingData WHERE ResourceSubType = '{0}' OR ResourceSubType = '{1}'", MicrosoftVirtualHardDisk, MicrosoftPhysicalDiskDrive);
                }
                else
                {
                    VirtualMachine targetVM = vmList[0];
                    allocationSettingResourceQuery = string.Format("SELECT * FROM Msvm_ResourceAllocationSettingData WHERE ResourceSubType = '{0}' OR ResourceSubType = '{1}' and InstanceID like '%{2}%'", MicrosoftVirtualHardDisk, MicrosoftPhysicalDiskDrive, targetVM.Guid);
                }
            }

            return allocationSettingResourceQuery;
        }

        /// <summary>
        /// Compares case-insensitively with the physical-disk subtype for the detected version; a
        /// null subtype compares unequal and gives false.
        /// </summary>
        public bool IsHyperVPassThruDisk(string resourceSubType)
        {
            bool hyperVPassThruDisk = false;

            if (WmiHelper.IsWS2012R2(Environment.MachineName))
            {
                if (String.Compare(resourceSubType, MicrosoftHyperVPhysicalDiskDrive, true) == 0)
                {
                    hyperVPassThruDisk = true;
                }
            }
            else
            {
                if (String.Compare(resourceSubType, MicrosoftPhysicalDiskDrive, true) == 0)
                {
                    hyperVPassThruDisk = true;
                }
            }

            return hyperVPassThruDisk;
        }

        /// <summary>
        /// Returns the disk path array from HostResource or Connection; the 'as' cast gives null
        /// when the property is not a string array.
        /// </summary>
        public string[] GetPath(ManagementObject allocationSettingDataObject)
        {
            string[] Path = null;

            if (WmiHelper.IsWS2012R2(Environment.MachineName))
            {
                Path = allocationSettingDataObject["HostResource"] as string[];
            }
            else
            {
                Path = allocationSettingDataObject["Connection"] as string[];
            }

            return Path;
        }

        /// <summary>
        /// Checkpoint setting rows are told apart from other setting rows only by the Description
        /// text in MicrosoftCheckpointSettings or MicrosoftSnapShotSettings; the owner column
        /// selected here is the one GetVmGuid reads.
        /// </summary>
        public string GetVirtualSystemSettingDataForSnapshotsQuery()
        {
            string instanceIDQuery = null;

            if (WmiHelper.IsWS2012R2(Environment.MachineName))
            {
                instanceIDQuery = String.Format("Select InstanceID, VirtualSystemIdentifier From MsVM_VirtualSystemSettingData Where Description = '{0}'", MicrosoftCheckpointSettings);
            }
            else
            {
                instanceIDQuery = String.Format("Select InstanceID, SystemName From MsVM_VirtualSystemSettingData Where Description = '{0}'", MicrosoftSnapShotSettings);
            }

            return instanceIDQuery;
        }

        public string GetVmGuid(ManagementObject wmiObject)
        {
            string vmGuid = null;

            if (WmiHelper.IsWS2012R2(Environment.MachineName))
            {
                vmGuid = Convert.ToString(wmiObject["VirtualSystemIdentifier"]).Trim();
            }
            else
            {
                vmGuid = Convert.ToString(wmiObject["SystemName"]).Trim();
            }

            return vmGuid;
        }

        /// <summary>
        /// A plain cast: integers without a named VMState member still produce a value, with no
        /// error.
        /// </summary>
        public VMState GetVmState(int state)
        {
            VMState vmState = (VMState)state;
            return vmState;
        }
        #endregion

        #region Hyper-V Role Validation methods

        /// <summary>
        /// Verifies whether HyperV Role is installed on the host system or not.
        /// </summary>
        /// <returns>true, if hyperv role is installed; otherwise, false.</returns>
        public static bool QueryHyperVRole()
        {
            // Looks for a server feature named "Hyper-V" on the local machine. WMI search failures
            // are logged and swallowed, leaving the collection null, so the result is false rather
            // than an exception; the first matching feature returns true.
            ManagementObjectCollection manageObjectCollection = null;
            bool IsHyperVEnabled = false;

            try
            {
                PelnetiaLogger.LogBeginFunction();

                // The scope and query text come from WmiQueries, with VmComputerDescription as the
                // format argument.
                string scope = WmiQueries._scope_win32(Environment.MachineName);
                string query = string.Format(WmiQueries._wql_win32_server_feature, HyperVVMManagement.VmComputerDescription);

                PelnetiaLogger.LogTrace(string.Format("query = '{0}'", query));

                try
                {
                    using (ManagementObjectSearcher manageObjectSearcher = WmiHelper.GetSearcher(scope, query))
                    {
                        if (manageObjectSearcher == null)
                        {
                            string errorMsg = SDResources.HYPERVVM_ERRORINGET_197 + scope + "', '" + query + "')";
                            PelnetiaLogger.LogError(string.Format(errorMsg));
                            throw new PelnetiaException(errorMsg);
                        }

                        // The collection is kept outside the searcher's using block so it can be
                        // enumerated below, and it is disposed in the outer finally.
                        manageObjectCollection = manageObjectSearcher.Get();

                        if (manageObjectCollection.Count == 0)
                        {
                            PelnetiaLogger.LogTrace(string.Format("No features discovered!!! manageObjectCollection.Count = '{0}', continue...", manageObjectCollection.Count));
                        }
                    }
                }
                catch (Exception ex)
                {
                    PelnetiaLogger.LogTrace(string.Format("manageObjectSearcher exception '{0}', continue...", ex.Message));
                    PelnetiaLogger.LogEvent(EventLogEntryType.Error, 2L, 3221488131L, new string[] { ex.Message });
                }

                if (manageObjectCollection != null)
                {
                    PelnetiaLogger.LogTrace(string.Format("manageObjectCollection.Count ='{0}'", manageObjectCollection.Count));

                    foreach (ManagementObject wmiObject in manageObjectCollection)
                    {
                        using (wmiObject)
                        {
                            string featureName = Convert.ToString(wmiObject["Name"]).Trim();

                            // The comparison ignores case, and the name has already been trimmed,
                            // so surrounding whitespace does not matter either.
                            if (string.Compare(featureName, "Hyper-V", true) == 0)
                            {
                                IsHyperVEnabled = true;
                                break;
                            }
                        }
                    }
                }
            }
            finally
            {
                if (manageObjectCollection != null)
                {
                    manageObjectCollection.Dispose();
                }
            }

            PelnetiaLogger.LogEndFunction();

            return IsHyperVEnabled;
        }

        #endregion
    }
}
