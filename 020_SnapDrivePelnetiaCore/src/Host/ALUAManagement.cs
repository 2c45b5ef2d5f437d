/*
 * Reports and repairs the ALUA path state of the LUNs behind a set of host mount paths. Both
 * public entry points turn the mounts into resource graphs. They then read one local WMI query
 * into a map from disk instance name to the ALUA support and target port group state of each
 * instance's first MPIO DSM path. Each file system's disk instance name is matched against that
 * map through CheckDiskInstanceEquality. GetSdAluaPaths only lists disks that support ALUA, while
 * RepairSdAluaPaths acts only on ActiveUnoptimized disks: it adds and then removes LUN map
 * reporting nodes on the storage system, with a host disk rescan after each step. Failures are
 * returned in the response's Result with error code 102 rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using SMCoreContracts;
using SnapDrive.Pelnetia.Core.Storage;
using SnapDrive.HostUtilities.Scsi;
using System.Management;
using System.Management.Automation;
using SnapDrive.Resources;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Common.Infrastructure;

namespace SnapDrive.Pelnetia.Core.Host
{
    /// <summary>
    /// Holds no fields, so each call reads WMI and the storage system afresh and the results
    /// reflect the host at the time of the call.
    /// </summary>
    public static class ALUAManagement
    {
        /// <summary>
        /// Invoked when Specified ALUA RepairSdAluaPaths method is executed
        /// </summary>
        /// <param name="request">RepairSdAluaPathsRequest having mount paths</param> 
        /// <returns>RepairSdAluaPathsResponse having result</returns>
        public static RepairSdAluaPathsResponse RepairSdAluaPaths(RepairSdAluaPathsRequest request)
        {
            // Returns the mounted disks that report ALUA support and whose path was nonoptimized,
            // after briefly adding and then removing LUN map reporting nodes with a disk rescan
            // after each step. Each disk is then reported with the state read after the rescans.
            RepairSdAluaPathsResponse response = null;
            try
            {
                // The response is created inside the try so that both catch blocks can fill in its
                // Result; SDError 0 stays only if nothing below overwrites it.
                PelnetiaLogger.LogBeginFunction();
                response = new RepairSdAluaPathsResponse();
                response.Result = new SDMessage();
                response.Result.SDError = 0;

                // A null request throws ArgumentNullException, which is not a PelnetiaException,
                // so the general catch below wraps it and returns code 102.
                if(request == null)
                {
                    throw new ArgumentNullException(SDResources.REQUEST_CANNOT_BE_NULL);
                }
               
                // Each value in the map holds a graph whose first node pairs a host resource with
                // a storage-system resource. A null map, or one with no entries, ends the call
                // with ENUM_DISKS_FAILED and code 102.
                var mountObjectToDeviceObjectsMap = ResourceGraphHelper.GetResourceStorageObjectGraphsFromMounts(request.MountPaths);
                if(mountObjectToDeviceObjectsMap == null)
                {
                    throw new PelnetiaException(SDResources.ENUM_DISKS_FAILED);
                }

                var mountObjectToDeviceObjects = mountObjectToDeviceObjectsMap.Select(resObject => resObject.Value);
                if(mountObjectToDeviceObjects == null || mountObjectToDeviceObjects.Count() <= 0)
                {
                    throw new PelnetiaException(SDResources.ENUM_DISKS_FAILED);
                }

                // The map is read once, before the loop, for the support and state checks. If the
                // WMI read fails or finds nothing, the map is null. The lookup helpers then catch
                // the failure and return their defaults, so every disk counts as AluaNotSupported
                // and is skipped.
                var diskInstanceToAluaStateMap = GetDiskInstanceToAluaMap();

                response.AluaDisks = new List<SDAluaDisk>();
                foreach (var mountObjectToDeviceObject in mountObjectToDeviceObjects)
                {
                    // Only the first graph node is looked at. A mount whose host resource is not
                    // an SDFilesystem, or whose storage resource is not an SDStorageSystemLUN, is
                    // traced and left out of the response.
                    SDFilesystem hostFS = mountObjectToDeviceObject.Graph.First().HostResource as SDFilesystem;
                    if(hostFS == null)
                    {
                        PelnetiaLogger.LogTrace("no HostResource returned.");
                        continue;
                    }

                    SDStorageSystemLUN storageSystemLun = mountObjectToDeviceObject.Graph.First().StorageSystemResource as SDStorageSystemLUN;
                    if(storageSystemLun == null)
                    {
                        PelnetiaLogger.LogTrace("no StorageSystemResource returned.");
                        continue;
                    }

                    // A LUN is skipped only when both tests hold. For example, major 1 with minor
                    // 21 is skipped, while 1.30 and 2.0 go on.
                    if(storageSystemLun.StorageSystemId.OntapiMinorVersion < 30
                       && storageSystemLun.StorageSystemId.OntapiMajorVersion <= 1)
                    {
                        PelnetiaLogger.LogTrace(string.Format("skip non-FS lun '{0}'", storageSystemLun.LunPath));
                        continue;
                    }

                    // A DiskID of 3 gives "disk3". The target port group id is read here, before
                    // any repair, and that value is what gets reported.
                    string disk = String.Format("disk{0}", hostFS.DiskID);
                    int targetPortGroupId = ScsiService.GetTargetPortGroupId(disk);

                    string diskInstanceName = hostFS.DiskInstanceName;
                    // Support falls back to AluaNotSupported when no map key matches, so a disk
                    // missing from the map is skipped here.
                    if(GetAluaSupportFromDiskInstanceMap(diskInstanceToAluaStateMap, diskInstanceName) == ALUATransitionSupport.AluaNotSupported)
                    {
                        PelnetiaLogger.LogTrace(string.Format("skip FS lun '{0}' with ALUA not supported", storageSystemLun.LunPath));
                        continue;
                    }

                    PelnetiaLogger.LogTrace(String.Format("ALUA is enabled for '{0}'", disk));

                    // The state lookup falls back to ActiveOptimized when nothing matches, so only
                    // disks found in the map as ActiveUnoptimized reach the repair steps.
                    if(GetAluaStateFromDiskInstanceMap(diskInstanceToAluaStateMap, diskInstanceName) != TargetPortGroupAsymmetricAccessState.ActiveUnoptimized)
                    {
                        PelnetiaLogger.LogTrace(string.Format("skip FS lun '{0}' with path already optimized", storageSystemLun.LunPath));
                        continue;
                    }

                    PelnetiaLogger.LogTrace(string.Format("fixing Alua paths of lun '{0}'", storageSystemLun.LunPath));

                    // add target port to existing lun-igroup map
                    AddLunMapReportingNodesRequest addReportingNodeRequest = new AddLunMapReportingNodesRequest();
                    addReportingNodeRequest.StorageSystem = storageSystemLun.StorageSystemId.Name;
                    addReportingNodeRequest.Path = storageSystemLun.LunPath;
                    addReportingNodeRequest.Igroup = storageSystemLun.IgroupName;
                    // The manager is chosen by storage system name and is reused for the remove
                    // call below.
                    LunManagement lunMgmtMgr = StorageServiceProviderFactory.GetLunManagementManager(addReportingNodeRequest.StorageSystem);
                    AddLunMapReportingNodesResponse addReportingNodeResponse = lunMgmtMgr.AddLunMapReportingNodes(addReportingNodeRequest);

                    // A failed add is recorded but does not stop this disk: the rescan and the
                    // remove still run. An error recorded later for any disk replaces this one.
                    if(addReportingNodeResponse.Result.SDError != 0)
                    {
                        response.Result = addReportingNodeResponse.Result;
                    }

                    // The flag is read once per disk and sets the rescan mode for both rescans of
                    // that disk. The host is rescanned once with the extra reporting nodes in
                    // place and once after they are removed.
                    bool asyncRescanFlag = ConfigManager.GetAsyncRescanDisksFlag();
                    if(asyncRescanFlag)
                    {
                        DiskManager.AsyncRescan(Environment.MachineName);
                    }
                    else
                    {
                        DiskManager.Rescan(Environment.MachineName);
                    }

                    // removing target port from existing lun igroup map
                    RemoveLunMapReportingNodesRequest removeReportingNodeRequest = new RemoveLunMapReportingNodesRequest();
                    removeReportingNodeRequest.StorageSystem = storageSystemLun.StorageSystemId.Name;
                    removeReportingNodeRequest.Path = storageSystemLun.LunPath;
                    removeReportingNodeRequest.Igroup = storageSystemLun.IgroupName;
                    // The remove is sent whatever the add returned.
                    RemoveLunMapReportingNodesResponse removeReportingNodeResponse = lunMgmtMgr.RemoveLunMapReportingNodes(removeReportingNodeRequest);

                    if(removeReportingNodeResponse.Result.SDError != 0)
                    {
                        response.Result = removeReportingNodeResponse.Result;
                    }

                    if(asyncRescanFlag)
                    {
                        DiskManager.AsyncRescan(Environment.MachineName);
                    }
                    else
                    {
                        DiskManager.Rescan(Environment.MachineName);
                    }

                    // add optimized path disks info to list
                    SDAluaDisk aluaDisk = new SDAluaDisk();
                    // Only the file system's first mount point is reported. Path joins the system
                    // name and the LUN path, so "sys1" and "/vol/v1/lun0" give
                    // "sys1:/vol/v1/lun0".
                    aluaDisk.Mount = hostFS.Mount[0];
                    aluaDisk.Path = storageSystemLun.StorageSystemId.Name + ":" + storageSystemLun.LunPath;
                    aluaDisk.Igroup = storageSystemLun.IgroupName;
                    aluaDisk.TargetPortGroupId = targetPortGroupId;
                    // The state is read again after the rescans, so a path that is still
                    // nonoptimized is reported as such.
                    aluaDisk.AsymmetricAccessState = GetAluaStateFromDiskInstanceMap(GetDiskInstanceToAluaMap(), diskInstanceName);

                    // The state stored above comes from a new WMI map built for this disk alone.
                    // If that read fails, the lookup falls back to ActiveOptimized, so the disk is
                    // then reported as optimized.
                    response.AluaDisks.Add(aluaDisk);
                }
            }
            catch(PelnetiaException pelnetiaEx)
            {
                // The PelnetiaException itself becomes Result, replacing any storage error
                // recorded earlier, and is marked with code 102. Disks already added to AluaDisks
                // stay in the returned list.
                PelnetiaLogger.LogError(pelnetiaEx);
                response.Result = pelnetiaEx;
                response.Result.SDError = 102;
            }
            catch(Exception ex)
            {
                // Any other exception, including the one for a null request, is wrapped under a
                // fixed message and given the same code 102.
                PelnetiaLogger.LogError(ex);

                PelnetiaException pelnetiaEx = new PelnetiaException("Failed to set optimized path", ex);
                response.Result = pelnetiaEx;
                response.Result.SDError = 102;
            }
            finally
            {
                // Closes the trace scope opened by LogBeginFunction on both the success path and
                // the failure path.
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Check and Get the ALUA enabled status of LUNs corresponding to given mount paths 
        /// </summary>
        /// <param name="request">GetSdAluaPathsRequest having mount paths</param> 
        /// <returns>GetSdAluaPathsResponse having result</returns>
        public static GetSdAluaPathsResponse GetSdAluaPaths(GetSdAluaPathsRequest request)
        {
            // Validation, mount resolution and error codes work as in RepairSdAluaPaths, but
            // nothing on the storage system or the host is changed here.
            GetSdAluaPathsResponse response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                response = new GetSdAluaPathsResponse();
                response.Result = new SDMessage();
                response.Result.SDError = 0;

                if(request == null)
                {
                    throw new ArgumentNullException(SDResources.REQUEST_CANNOT_BE_NULL);
                }

                var mountObjectToDeviceObjectsMap = ResourceGraphHelper.GetResourceStorageObjectGraphsFromMounts(request.MountPaths);
                if(mountObjectToDeviceObjectsMap == null)
                {
                    throw new PelnetiaException(SDResources.ENUM_DISKS_FAILED);
                }

                var mountObjectToDeviceObjects = mountObjectToDeviceObjectsMap.Select(resObject => resObject.Value);
                if(mountObjectToDeviceObjects == null || mountObjectToDeviceObjects.Count() <= 0)
                {
                    throw new PelnetiaException(SDResources.ENUM_DISKS_FAILED);
                }

                // If this map is null, every support lookup falls back to AluaNotSupported, and
                // the call returns an empty AluaDisks list with code 0.
                var diskInstanceToAluaStateMap = GetDiskInstanceToAluaMap();

                response.AluaDisks = new List<SDAluaDisk>();
                foreach (var mountObjectToDeviceObject in mountObjectToDeviceObjects)
                {
                    SDFilesystem hostFS = mountObjectToDeviceObject.Graph.First().HostResource as SDFilesystem;
                    if(hostFS == null)
                    {
                        PelnetiaLogger.LogTrace("no HostResource returned.");
                        continue;
                    }

                    SDStorageSystemLUN storageSystemLun = mountObjectToDeviceObject.Graph.First().StorageSystemResource as SDStorageSystemLUN;
                    if(storageSystemLun == null)
                    {
                        PelnetiaLogger.LogTrace("no StorageSystemResource returned.");
                        continue;
                    }

                    if(storageSystemLun.StorageSystemId.OntapiMinorVersion < 30
                       && storageSystemLun.StorageSystemId.OntapiMajorVersion <= 1)
                    {
                        PelnetiaLogger.LogTrace(string.Format("skip non-FS lun '{0}'", storageSystemLun.LunPath));
                        continue;
                    }

                    string disk = String.Format("disk{0}", hostFS.DiskID);
                    int targetPortGroupId = ScsiService.GetTargetPortGroupId(disk);

                    string diskInstanceName = hostFS.DiskInstanceName;

                    PelnetiaLogger.LogTrace(string.Format("Checking ALUA support for disk instance {0}", diskInstanceName));
                    // No state filter follows, so ActiveOptimized and ActiveUnoptimized disks are
                    // both listed as long as they support ALUA.
                    if(GetAluaSupportFromDiskInstanceMap(diskInstanceToAluaStateMap, diskInstanceName) == ALUATransitionSupport.AluaNotSupported)
                    {
                        PelnetiaLogger.LogTrace(string.Format("skip FS lun '{0}' with ALUA not supported", storageSystemLun.LunPath));
                        continue;
                    }

                    PelnetiaLogger.LogTrace(string.Format("ALUA is enabled for '{0}:{1}'", disk, storageSystemLun.LunPath));

                    // add optimized path disks info to list
                    SDAluaDisk aluaDisk = new SDAluaDisk();
                    aluaDisk.Mount = hostFS.Mount[0];
                    aluaDisk.Path = storageSystemLun.StorageSystemId.Name + ":" + storageSystemLun.LunPath;
                    aluaDisk.Igroup = storageSystemLun.IgroupName;
                    aluaDisk.TargetPortGroupId = targetPortGroupId;
                    // Every reported state comes from the single map read at the start of the
                    // call. The support check above and this lookup run the same first-match
                    // search over the same dictionary, so they read the same entry.
                    aluaDisk.AsymmetricAccessState = GetAluaStateFromDiskInstanceMap(diskInstanceToAluaStateMap, diskInstanceName);

                    response.AluaDisks.Add(aluaDisk);
                }
            }
            catch(PelnetiaException pelnetiaEx)
            {
                PelnetiaLogger.LogError(pelnetiaEx);
                response.Result = pelnetiaEx;
                response.Result.SDError = 102;
            }
            catch(Exception ex)
            {
                PelnetiaLogger.LogError(ex);

                PelnetiaException pelnetiaEx = new PelnetiaException("Failed to get alua-enabled disks", ex);
                response.Result = pelnetiaEx;
                response.Result.SDError = 102;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Gets the DSM load balance policy
        /// </summary>
        internal static Dictionary<string, MPIO_DSM_Path_V2> GetDiskInstanceToAluaMap()
        {
            // Returns null, not an empty map, when the query returns no objects or any step fails,
            // so callers must be ready for null.
            try
            {
                PelnetiaLogger.LogBeginFunction();

                Dictionary<string, MPIO_DSM_Path_V2> diskInstanceToAluaStateMap = new Dictionary<string, MPIO_DSM_Path_V2>();

                const string wmiQuery = "SELECT InstanceName, LoadBalancePolicy FROM DSM_QueryLBPolicy_V2";
                // The query runs in the local machine's WMI scope, and each returned object is one
                // load-balance policy tied to an instance name.
                string wmiScope = WmiHelper.ScopeWmi(Environment.MachineName);

                var searcher = WmiHelper.GetSearcher(wmiScope, wmiQuery);
                // The exception thrown here is caught by this method's own catch, so the caller
                // receives null.
                if(searcher == null)
                {
                    string error = SDResources.HYPERVVM_ERRORINGET_197 + wmiScope + "', '" + wmiQuery + "')";
                    PelnetiaLogger.LogError(string.Format(error));
                    throw new PelnetiaException(error);
                }

                ManagementObjectCollection manageObjectCollection = searcher.Get();
                if(manageObjectCollection.Count == 0)
                {
                    PelnetiaLogger.LogTrace(string.Format("manageObjectCollection count is 0."));
                    return null;
                }

                PelnetiaLogger.LogTrace(string.Format("manageObjectCollection count = '{0}'", manageObjectCollection.Count));

                foreach(ManagementObject lbPolicy in manageObjectCollection)
                {
                    var instanceName = lbPolicy["InstanceName"] as string;
                    var loadBalancePolicy = lbPolicy["LoadBalancePolicy"] as System.Management.ManagementBaseObject;
                    if(loadBalancePolicy != null)
                    {
                        // Only the first element of DSM_Paths is read, because of the break below.
                        // Instances with no policy object or no path array get no entry at all.
                        var dsmPathObjArray = loadBalancePolicy["DSM_Paths"] as System.Management.ManagementBaseObject[];
                        if(dsmPathObjArray != null)
                        {
                            foreach(var dsmPathObj in dsmPathObjArray)
                            {
                                MPIO_DSM_Path_V2 dsmPath_V2 = new MPIO_DSM_Path_V2();
                                var aluaSupport = dsmPathObj["ALUASupport"] as uint?;
                                // The uint values are narrowed to ushort and then cast to the
                                // enums. If either property is missing, Value throws and the whole
                                // map is returned as null.
                                dsmPath_V2.ALUASupport = (ALUATransitionSupport)(ushort)(aluaSupport.Value);
                                PelnetiaLogger.LogTrace(string.Format("ALUASupport: {0}", dsmPath_V2.ALUASupport));
                                var state = dsmPathObj["TargetPortGroup_State"] as uint?;
                                dsmPath_V2.TargetPortGroup_State = (TargetPortGroupAsymmetricAccessState)(ushort)(state.Value);
                                PelnetiaLogger.LogTrace(string.Format("Add to map: instanceName '{0}': TargetPortGroup_State '{1}'", instanceName, dsmPath_V2.TargetPortGroup_State));

                                // Add throws on a duplicate or null instance name, which also
                                // turns the whole result into null instead of keeping the first
                                // entry.
                                diskInstanceToAluaStateMap.Add(instanceName, dsmPath_V2);

                                //further added properties are not required
                                break;
                            }
                        }
                    }
                }

                return diskInstanceToAluaStateMap;
            }
            catch(Exception ex)
            {
                // Every failure is logged and reported to the caller only as a null return.
                PelnetiaLogger.LogError(ex);

                PelnetiaException pelnetiaEx = new PelnetiaException("Failed to get alua map", ex);
                return null;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        private static TargetPortGroupAsymmetricAccessState GetAluaStateFromDiskInstanceMap(Dictionary<string, MPIO_DSM_Path_V2> diskInstanceToAluaStateMap, string diskInstanceName)
        {
            // ActiveOptimized is returned when no key matches or the lookup throws, for example on
            // a null map. Keys are compared through CheckDiskInstanceEquality rather than by
            // dictionary key equality, so the first matching key in enumeration order decides.
            TargetPortGroupAsymmetricAccessState state = TargetPortGroupAsymmetricAccessState.ActiveOptimized;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                var matchingMaps = from map in diskInstanceToAluaStateMap where CheckDiskInstanceEquality(map.Key, diskInstanceName) select map;
                foreach(var match in matchingMaps)
                {
                    state = match.Value.TargetPortGroup_State;
                    break;
                }
            }
            catch(Exception ex)
            {
                PelnetiaLogger.LogError(ex);

                PelnetiaException pelnetiaEx = new PelnetiaException("Failed to get alua state from disk instance map", ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return state;
        }

        private static ALUATransitionSupport GetAluaSupportFromDiskInstanceMap(Dictionary<string, MPIO_DSM_Path_V2> diskInstanceToAluaStateMap, string diskInstanceName)
        {
            // AluaNotSupported is returned when no key matches or the lookup throws. As with the
            // state lookup, the first matching key wins, and exceptions are only traced.
            ALUATransitionSupport state = ALUATransitionSupport.AluaNotSupported;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                var matchingMaps = from map in diskInstanceToAluaStateMap where CheckDiskInstanceEquality(map.Key, diskInstanceName) select map;
                foreach(var match in matchingMaps)
                {
                    state = match.Value.ALUASupport;
                    PelnetiaLogger.LogTrace(string.Format("ALUA support for disk {0} is {1}", match.Key, state));
                    break;
                }
            }
            catch(Exception ex)
            {
                PelnetiaLogger.LogTrace(ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return state;
        }

        /// <summary>
        /// Checks whether a disk instance in LB-query format matches a disk instance in MSFT format
        /// </summary>
        public static bool CheckDiskInstanceEquality(string diskInstance_LBQuery, string diskInstance_MSFT)
        {
            // A match needs the load-balance name to end in "_0". Its last 72 characters are taken
            // and "_0" is removed, leaving 70 characters that must appear anywhere in the MSFT
            // name, ignoring case. For a 90-character name, characters 18 to 87 (zero-based) form
            // the search key.
            PelnetiaLogger.LogBeginFunction();
            StringBuilder convertedDiskInstance_MSFT = new StringBuilder();

            try
            {
                // The last occurrence of "_0" must sit at the very end; a name with any other
                // ending returns false without a comparison.
                if(diskInstance_LBQuery.LastIndexOf("_0") == diskInstance_LBQuery.Length - 2)
                {
                    // A name shorter than 72 characters makes Substring throw. That exception,
                    // like the one from a null argument, is caught and the method returns false.
                    convertedDiskInstance_MSFT.Append(diskInstance_LBQuery.Substring(diskInstance_LBQuery.Length - 72));
                    convertedDiskInstance_MSFT = convertedDiskInstance_MSFT.Remove(convertedDiskInstance_MSFT.Length - 2, 2);
                    // For non-Win2012R2 hosts with Alua claim, the WNV would identify the retrieved instance name as "MSFT2004iSCSIBusType_0x2". 
                    // So contains operator is used while comparing
                    if(diskInstance_MSFT.IndexOf(convertedDiskInstance_MSFT.ToString(), StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        return true;
                    }
                }
            }
            catch(Exception ex)
            {
                PelnetiaLogger.LogTrace(ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            // Reached on no match, on a name without the "_0" ending, or after any caught
            // exception.
            return false;
        }
    }
}
