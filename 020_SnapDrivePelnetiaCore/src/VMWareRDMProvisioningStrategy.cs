/*
 * Provisions and removes raw device mapping disks for a guest running on an ESX host, across a
 * list of cluster nodes. Each multi-node public method runs its nodes in parallel. The node whose
 * name matches Environment.MachineName is handled in-process, and every other node gets a request
 * through a VMware management proxy. Mapping resolves the LUN's ID and an initiator from the
 * storage system, rescans the host adapters, then asks the ESX host to map the disk, reporting the
 * outcome through the shared SDProvisionCreateStorageResponse. The local delete and rescan methods
 * throw PelnetiaException on failure, which their multi-node wrappers catch and log, so callers of
 * those wrappers receive no status.
 */
namespace SnapDrive.Pelnetia.Core
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using SMCoreContracts;
    using SnapDrive.Core;
    using SnapDrive.Pelnetia.Common.Configuration;
    using SnapDrive.Pelnetia.Common.Infrastructure;
    using SnapDrive.Pelnetia.Common.Logging;
    using SnapDrive.Pelnetia.Core.Host;
    using SnapDrive.Pelnetia.Core.Storage;
    using SnapDrive.Proxy;
    using SnapDrive.Resources;
    using VirtualizationAPI;

    /// <summary>
    /// VMware RDM Provisioning 
    /// </summary>
    public class VMWareRDMProvisioningStrategy : IDiskProvisioningStrategy
    {
        /// <summary>
        /// Map Virtual Disk
        /// </summary>
        /// <param name="nodes">Nodes</param>
        /// <param name="param">Storage Create Parameters</param>
        /// <param name="lun">Lun Details</param>
        /// <param name="response">Response</param>
        public void MapVirtualDisk(List<string> nodes, StorageCreateParams param, LunBaseType lun, SDProvisionCreateStorageResponse response)
        {
            PelnetiaLogger.LogBeginFunction();

            // Nodes run at the same time, and each node's failure is logged and never thrown.
            // Failures are recorded in the shared response, which also carries local results.
            Parallel.ForEach(nodes, (node, state) =>
            {
                PelnetiaLogger.LogTrace(string.Format("node = '{0}'", node));
                // A node is local only when its name equals this machine's name ignoring case, so
                // "node1" and "NODE1" match, but a longer form such as "node1.domain" takes the
                // remote path.
                if (node.Equals(Environment.MachineName, StringComparison.OrdinalIgnoreCase))
                {
                    PelnetiaLogger.LogTrace("local call");
                    try
                    {
                        // The local mapper reports failure only by setting response fields, never
                        // by returning a value, so the check below reads the response afterwards
                        // and only logs.
                        this.MapVirtualDiskLocally(param, lun, response);
                        if (response.Message.SDError != (uint)SdkUnmanagedCreateErrors.ERR_SUCCESS)
                        {
                            PelnetiaLogger.LogError("Map virtual disk failed");
                        }
                    }
                    catch (Exception e)
                    {
                        PelnetiaLogger.LogError(e.Message);
                    }
                }
                else
                {
                    PelnetiaLogger.LogTrace("remote call");
                    try
                    {
                        // The remote node receives the same storage parameters and LUN details as
                        // the local path would use.
                        MapVirtualDiskRequest mapVirtualDiskRequest = new MapVirtualDiskRequest();
                        mapVirtualDiskRequest.param = param;
                        mapVirtualDiskRequest.lun = lun;
                        MapVirtualDiskResponse mapVirtualDiskResponse = null;

                        // The using block disposes the proxy channel after this single call, so
                        // each node opens and closes its own connection.
                        using (SdChannel<VMWareManagementChannel> factory = SdProxyFactory.GetVMWareManagementProxy(node, 808))
                        {
                            PelnetiaLogger.LogTrace("BEFORE MapVirtualDisk(mapVirtualDiskRequest)");
                            mapVirtualDiskResponse = factory.Proxy.MapVirtualDisk(mapVirtualDiskRequest);
                            PelnetiaLogger.LogTrace("AFTER MapVirtualDisk(mapVirtualDiskRequest)");
                            // A remote failure is logged and recorded in the caller's response.
                            if (mapVirtualDiskResponse.Result.SDError != (uint)SdkUnmanagedCreateErrors.ERR_SUCCESS)
                            {
                                PelnetiaLogger.LogError("Map virtual disk failed");
                                // Several node tasks may fail at once, so writes are serialized
                                // here; with two failing remote nodes, the response keeps
                                // whichever node's message and code were written last.
                                lock (response)
                                {
                                    response.Message.Message = string.Format("Error: Failed to map virtual disk on node {0}", node);
                                    response.Message.SDError = mapVirtualDiskResponse.Result.SDError;
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Any exception from opening the proxy or making the call is recorded with
                        // code 102 and the exception text, so a remote failure is visible to the
                        // caller even when no reply came back.
                        PelnetiaLogger.LogError(e.Message);
                        lock (response)
                        {
                            response.Message.Message = string.Format("Failed to map virtual disk on node {0}. Details: {1}", node, e.Message);
                            response.Message.SDError = 102;
                        }
                    }
                }
            });

            PelnetiaLogger.LogEndFunction();
        }

        /// <summary>
        /// Map Virtual Disk Locally
        /// </summary>
        /// <param name="param">Storage Create Parameters</param>
        /// <param name="lun">Lun Details</param>
        /// <param name="response">Response</param>
        private void MapVirtualDiskLocally(StorageCreateParams param, LunBaseType lun, SDProvisionCreateStorageResponse response)
        {
            // Every failure in this method, including exceptions, is reported through
            // response.Message instead of being thrown, which is what the caller's SDError check
            // depends on.
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // The condition is true when RawDeviceMapping is unset or false, so in both cases
                // the method returns without touching the response and the caller sees whatever
                // status it already held.
                if (!param.RawDeviceMapping.HasValue || (param.RawDeviceMapping.HasValue && !param.RawDeviceMapping.Value))
                {
                    PelnetiaLogger.LogTrace("Not RDM");
                    return;
                }

                // Code 101 marks the wrong-host case, separate from the 102 used by the other
                // failures in this method.
                if (!SdHostInfo.IsGuestBasedOnEsx())
                {
                    response.Message.Message = "Error: RDM can be provisioned only on guest Operating systems based on Esx";
                    response.Message.SDError = 101;
                    PelnetiaLogger.LogError(response.Message.Message);
                    return;
                }

                // Only the first LunInfo entry is looked at; its storage system name picks the
                // provider, and its LUN name is the single path queried.
                string lunSystem = param.LunInfo[0].StorageSystemName;
                GetLunMappingInfoRequest request = new GetLunMappingInfoRequest(lunSystem);
                request.Path = new List<string>() { param.LunInfo[0].LunName };

                var lunManagementProvider = StorageServiceProviderFactory.GetLunManagementManager(lunSystem);
                GetLunMappingInfoResponse mappingInfoResponse = lunManagementProvider.GetLunMappingInfo(request);
                // On a failed lookup, the storage result object replaces response.Message
                // entirely, so its message and error code pass straight to the caller.
                if (mappingInfoResponse != null && mappingInfoResponse.Result != null && mappingInfoResponse.Result.SDError != (uint)SdkUnmanagedCreateErrors.ERR_SUCCESS)
                {
                    PelnetiaLogger.LogError("Failed to get LUN mapping info");
                    response.Message = mappingInfoResponse.Result;
                    return;
                }

                // At least one mapping entry must come back, and only the first entry's LunId is
                // used for the ESX mapping below.
                if (mappingInfoResponse.LunMappingInfo == null || mappingInfoResponse.LunMappingInfo.Count <= 0 || mappingInfoResponse.LunMappingInfo[0] == null)
                {
                    response.Message.Message = "Error: Failed to determine LUN mapping info";
                    response.Message.SDError = 102;
                    return;
                }

                int lunId = mappingInfoResponse.LunMappingInfo[0].LunId;
                PelnetiaLogger.LogTrace(string.Format("Lun Id: {0}", lunId));

                // The ESX host connection is needed both for the adapter rescans and for the final
                // mapping call, so the method stops here if it is absent.
                if (SdHostInfo.EsxHost == null)
                {
                    response.Message.Message = "Error: Failed to initialize connection to vSphere / ESX server";
                    response.Message.SDError = 102;
                    return;
                }

                string initiator = string.Empty;
                // Only the first igroup name in the parameters is queried.
                string igroupName = param.iGroupNames[0];
                PelnetiaLogger.LogTrace(string.Format("Igroup: {0}", string.IsNullOrEmpty(igroupName) ? string.Empty : igroupName));

                GetIgroupRequest igroupRequest = new GetIgroupRequest();
                igroupRequest.StorageSystem = lunSystem;
                igroupRequest.IgroupNames = new List<string>() { igroupName };
                GetIgroupResponse getIgroupReponse = StorageServiceProviderFactory.GetIgroupManager(lunSystem).GetIgroup(igroupRequest);

                // The initiator is taken only when every link in the chain is present: a
                // successful result, a first igroup, and a first initiator that is non-empty.
                // Otherwise it stays empty.
                if (getIgroupReponse != null && getIgroupReponse.Result != null && getIgroupReponse.Result.SDError == (uint)SdkUnmanagedCreateErrors.ERR_SUCCESS &&
                    getIgroupReponse.Igroups != null && getIgroupReponse.Igroups.Count() > 0 &&
                        getIgroupReponse.Igroups.First() != null && getIgroupReponse.Igroups.First().Initiators != null && getIgroupReponse.Igroups.First().Initiators.Count() > 0 &&
                            !string.IsNullOrEmpty(getIgroupReponse.Igroups.First().Initiators.First()))
                {
                    initiator = getIgroupReponse.Igroups.First().Initiators.First();
                }

                PelnetiaLogger.LogTrace(string.Format("Initiator: {0}", initiator));

                // With no initiator found, connectionType keeps the enum's zero value and
                // initiator stays empty, and both are still passed to the rescan and mapping
                // calls.
                EnumAdapterType connectionType = 0;
                if (!string.IsNullOrEmpty(initiator))
                {
                    // A name that fails iSCSI validation is treated as Fibre Channel with its
                    // colons removed, e.g. "10:00:00:00:c9:aa:bb:cc" becomes "10000000c9aabbcc". A
                    // valid iSCSI name is kept as it is.
                    if (!HostInitiatorManagementHelper.ValidateISCSIName(initiator))
                    {
                        initiator = initiator.Replace(":", "");
                        connectionType = EnumAdapterType.eFCP;
                    }
                    else
                    {
                        connectionType = EnumAdapterType.eISCSI;
                    }
                }

                // Every initiator of every returned igroup is rescanned using the connection type
                // chosen from the first initiator. A failed rescan is only traced, so mapping is
                // still attempted.
                foreach (IGroup group in getIgroupReponse.Igroups)
                {
                    foreach (string grpInitiator in group.Initiators)
                    {
                        V_HBA_STATUS status = SdHostInfo.EsxHost.FindAndRescanHBA(connectionType, grpInitiator);
                        if (status != V_HBA_STATUS.V_HBA_STATUS_OK)
                        {
                            PelnetiaLogger.LogTrace(string.Format("FindAndRescanHBA failed: {0}", status));
                        }
                    }
                }

                uint dataStoreVmId = 0;
                VIR_API_STATUS status2 = VIR_API_STATUS.eSuccess;
                // The size passed is LunSize divided by 1024, e.g. 2097152 becomes 2048. The LUN's
                // serial number and its mapping ID identify the disk, and the datastore,
                // shared-disk flag, connection type and initiator come from the steps above.
                status2 = SdHostInfo.EsxHost.MapVirtualDisk(lun.SerialNumber, (uint)lunId, param.Datastore, lunSystem, param.LunInfo[0].LunSize / (1024), false, string.Empty, param.SharedDisk, connectionType, initiator, out dataStoreVmId);

                // A non-success status from the host becomes code 102 with a generic message; the
                // host's own status value is not copied into the response.
                if (status2 != VIR_API_STATUS.eSuccess)
                {
                    response.Message.Message = "Error: Failed to map virtual disk on Esx host";
                    response.Message.SDError = 102;
                    return;
                }
            }
            catch (Exception e)
            {
                // The exception is logged in full, then a shorter message built from its text goes
                // both to the log and to the response with code 102.
                PelnetiaLogger.LogError(e);
                string errorMessage = string.Format("Failed to map virtual disk. Details: {0}", e.Message);
                PelnetiaLogger.LogError(errorMessage);
                response.Message.Message = errorMessage;
                response.Message.SDError = 102;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Delete Virtual Disk
        /// </summary>
        /// <param name="nodes">Nodes</param>
        /// <param name="fileSystem">File system</param>
        /// <param name="lunPath">Lun/Storage Path</param>
        /// <param name="storageSystem">Storage System</param>
        public void DeleteVirtualDisk(List<string> nodes, SDFilesystem fileSystem, string lunPath, string storageSystem)
        {
            PelnetiaLogger.LogBeginFunction();

            // Unlike mapping, deletion reports nothing back: local and remote failures are only
            // logged, and the method returns normally even if every node failed.
            Parallel.ForEach(nodes, (node, state) =>
            {
                PelnetiaLogger.LogTrace(string.Format("node = '{0}'", node));
                if (node.Equals(Environment.MachineName, StringComparison.OrdinalIgnoreCase))
                {
                    PelnetiaLogger.LogTrace("local call");
                    try
                    {
                        // The local delete throws PelnetiaException on any failure, which is
                        // caught here so the other nodes' tasks are unaffected.
                        this.DeleteVirtualDiskLocally(fileSystem, lunPath, storageSystem);
                    }
                    catch (Exception e)
                    {
                        PelnetiaLogger.LogError(e.Message);
                    }
                    // The local disk rescan sits outside the try block, so it runs whether or not
                    // the delete succeeded.
                    DiskManager.Rescan(Environment.MachineName);
                }
                else
                {
                    PelnetiaLogger.LogTrace("remote call");
                    try
                    {
                        // The remote node gets the file system, LUN path and storage system
                        // exactly as this method received them.
                        UnmapVirtualDiskRequest unmapVirtualDiskRequest = new UnmapVirtualDiskRequest();
                        unmapVirtualDiskRequest.fileSystem = fileSystem;
                        unmapVirtualDiskRequest.lunPath = lunPath;
                        unmapVirtualDiskRequest.storageSystem = storageSystem;

                        UnmapVirtualDiskResponse unmapVirtualDiskResponse = null;

                        using (SdChannel<VMWareManagementChannel> factory = SdProxyFactory.GetVMWareManagementProxy(node, 808))
                        {
                            PelnetiaLogger.LogTrace("BEFORE UnmapVirtualDisk(unmapVirtualDiskRequest)");
                            unmapVirtualDiskResponse = factory.Proxy.UnmapVirtualDisk(unmapVirtualDiskRequest);
                            PelnetiaLogger.LogTrace("AFTER UnmapVirtualDisk(unmapVirtualDiskRequest)");
                            // A failed remote unmap is only logged; nothing is returned to the
                            // caller.
                            if (unmapVirtualDiskResponse.Result.SDError != (uint)SdkUnmanagedCreateErrors.ERR_SUCCESS)
                            {
                                PelnetiaLogger.LogError("Unmap virtual disk failed");
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        PelnetiaLogger.LogError(e.Message);
                    }
                }
            });

            PelnetiaLogger.LogEndFunction();
        }

        /// <summary>
        /// Delete Virtual Disk Locally
        /// </summary>
        /// <param name="fileSystem">File system</param>
        /// <param name="lunPath">Lun/Storage Path</param>
        /// <param name="storageSystem">Storage System</param>
        public void DeleteVirtualDiskLocally(SDFilesystem fileSystem, string lunPath, string storageSystem)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // This exception is caught by the catch below and wrapped again, so the caller
                // sees "Failed to delete virtual disk. Details: Raw device mapping disks can only
                // be deleted on ...".
                if (!SdHostInfo.IsGuestBasedOnEsx())
                {
                    string errorMessage = "Raw device mapping disks can only be deleted on Guest Operating systems based on Esx";
                    PelnetiaLogger.LogError(errorMessage);
                    throw new PelnetiaException(errorMessage);
                }

                bool force = true;
                bool full = true;
                // The mapping to delete is found by the disk serial number taken from the file
                // system object, with both flags set to true.
                VMWareHelper.DeleteRawDeviceMapping(fileSystem.DiskSerialNumber, force, full);
            }
            catch (Exception e)
            {
                // Every failure leaves this method as a PelnetiaException whose message adds this
                // prefix to the inner text, so the multi-node caller logs one consistent form.
                string errorMessage = string.Format("Failed to delete virtual disk. Details: {0}", e.Message);
                PelnetiaLogger.LogError(errorMessage);
                throw new PelnetiaException(errorMessage);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Rescan Hypervisor
        /// </summary>
        /// <param name="nodes">Nodes</param>
        public void RescanHypervisor(List<string> nodes)
        {
            PelnetiaLogger.LogBeginFunction();
            // Each node rescans its own host adapters in parallel. Failures are only logged, so
            // the caller learns nothing about which nodes succeeded.
            Parallel.ForEach(nodes, (node, state) =>
            {
                PelnetiaLogger.LogTrace(string.Format("node = '{0}'", node));
                if (node.Equals(Environment.MachineName, StringComparison.OrdinalIgnoreCase))
                {
                    PelnetiaLogger.LogTrace("local call");
                    try
                    {
                        // The local rescan throws PelnetiaException on failure, which is caught
                        // here so the other nodes still run.
                        this.RescanHypervisorLocally();
                    }
                    catch (Exception e)
                    {
                        PelnetiaLogger.LogError(e.Message);
                    }
                }
                else
                {
                    PelnetiaLogger.LogTrace("remote call");
                    try
                    {
                        // The rescan request carries no fields; the remote node rescans its own
                        // ESX adapters.
                        RescanHypervisorRequest rescanHypervisorRequest = new RescanHypervisorRequest();
                        RescanHypervisorResponse rescanHypervisorResponse = null;

                        using (SdChannel<VMWareManagementChannel> factory = SdProxyFactory.GetVMWareManagementProxy(node, 808))
                        {
                            PelnetiaLogger.LogTrace("BEFORE RescanHypervisor(rescanHypervisorRequest)");
                            rescanHypervisorResponse = factory.Proxy.RescanHypervisor(rescanHypervisorRequest);
                            PelnetiaLogger.LogTrace("AFTER RescanHypervisor(rescanHypervisorRequest)");
                            if (rescanHypervisorResponse.Result.SDError != (uint)SdkUnmanagedCreateErrors.ERR_SUCCESS)
                            {
                                PelnetiaLogger.LogError("rescan hypervisor failed");
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        PelnetiaLogger.LogError(e.Message);
                    }
                }
            });
            PelnetiaLogger.LogEndFunction();
        }

        /// <summary>
        /// Rescan Hypervisor Locally
        /// </summary>
        public void RescanHypervisorLocally()
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // A guest not running on ESX fails here, and the catch below wraps this message,
                // e.g. "Failed to rescan hypervisor. Details: ESX HBA rescan can be done only on
                // ...".
                if (!SdHostInfo.IsGuestBasedOnEsx())
                {
                    string errorMessage = "ESX HBA rescan can be done only on Guest Operating systems based on Esx";
                    PelnetiaLogger.LogError(errorMessage);
                    throw new PelnetiaException(errorMessage);
                }

                // All ESX host adapters are rescanned, not only those tied to one igroup, unlike
                // the per-initiator rescans done while mapping.
                VMWareHelper.RescanAllESXHBAs();
            }
            catch (Exception e)
            {
                // Any failure, including the host check above, is rethrown as PelnetiaException
                // with this prefix, so callers only need to handle that one type.
                string errorMessage = string.Format("Failed to rescan hypervisor. Details: {0}", e.Message);
                PelnetiaLogger.LogError(errorMessage);
                throw new PelnetiaException(errorMessage);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
    }
}
