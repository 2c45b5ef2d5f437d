/*
 * Checks and normalizes snapshot connect requests before the connect work begins. It also builds
 * the error response for a failed connect and looks up the new resource mapped to an original one.
 * ValidateRequest rejects an empty snapshot list, or any entry lacking a valid access point or
 * snapshot name. It replaces SMB share access points with the result of a share lookup, passes NAS
 * directory paths through PathUtils, and logs a summary. When any entry is not an SMB share, it
 * calls ValidateRequestInSANContext. That method normalizes every usable storage resource mapping
 * in place and checks each new mount point, either on this machine or, for shared disks and CSV,
 * on the owner of the cluster's available-storage group. Both validators change the request they
 * receive, and they report failures as PelnetiaException.
 */
using SMCoreContracts;
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using SnapDrive.Resources;
using SnapDrive.Pelnetia.Common.Infrastructure.Utils;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.HostUtilities;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Infrastructure.ClusterManagement;
using SnapDrive.Pelnetia.Core.Storage;
using System.Management.Automation;
using System.Diagnostics;
using VirtualizationAPI;
using System.ServiceModel;
using  SnapDrive.Pelnetia.Core;


namespace SnapDrive.Pelnetia.Core
{
    /// <summary>
    /// Holds no state of its own; each method works on the request, parameters or exception passed
    /// to it.
    /// </summary>
    public static class SnapConnectHelpers
    {
        /// <summary>
        /// Common function to validate snapshot connect request
        /// </summary>
        /// <param name="request"></param>
        public static void ValidateRequest(SDSnapshotConnectRequest1 request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // A null request, null parameters and a snapshot list with zero entries all get
                // the same invalid-input exception, and none of them produces a trace summary.
                if (request == null || request.SnapshotConnectParams == null || request.SnapshotConnectParams.SnapshotToConnect == null || request.SnapshotConnectParams.SnapshotToConnect.Count() <= 0)
                {
                    var ex = new PelnetiaException(SDResources.SNAPCONNECT_INVALID_INPUT, SDResources.SNAPCONNECT_VALIDATE_INPUT);
                    PelnetiaLogger.LogError("Error: Invalid input specified for snap connect operation");
                    throw ex;
                }

                // The summary is only written to the trace log after every entry has passed, so a
                // rejected request leaves just the error line in the log.
                var requestString = new StringBuilder();
                requestString.Append("Snapshot connect request: ");
                requestString.Append(Environment.NewLine);
                var itemFound = false;

                foreach (var info in request.SnapshotConnectParams.SnapshotToConnect)
                {
                    // Every entry needs an access point that passes IsValidForConnect and a
                    // non-empty snapshot name; the first bad entry stops the loop with the same
                    // invalid-input exception used above.
                    if (!info.AccessPoint.IsValidForConnect() || string.IsNullOrEmpty(info.SnapshotName))
                    {
                        requestString.Append("Invalid Resource").Append(Environment.NewLine);
                        var ex = new PelnetiaException(SDResources.SNAPCONNECT_INVALID_INPUT, SDResources.SNAPCONNECT_VALIDATE_INPUT);
                        PelnetiaLogger.LogError("Error: Invalid input specified for snap connect operation");
                        throw ex;
                    }

                    if (info.AccessPoint != null)
                    {
                        if (info.AccessPoint.ResourceType == ResourceType.SDSMBShare)
                        {
                            // The SMB access point is replaced by the object GetCifsShare returns
                            // for its name, so later code and the trace line see that returned
                            // resource rather than the one the caller sent.
                            info.AccessPoint = CifsShareUtils.GetCifsShare(info.AccessPoint.ResourceName, false);
                        }
                        else if (info.AccessPoint.ResourceType == ResourceType.SDNASDir)
                        {
                            // The directory name is rewritten in place with the same PathUtils
                            // normalization later applied to mapping names, so the caller's
                            // request object carries the changed path.
                            info.AccessPoint.ResourceName = PathUtils.AddSlashForMountPointPath(info.AccessPoint.ResourceName);

                            // NFS directory access points cause the mount point mappings to
                            // be checked below.
                            itemFound = true;
                        }
                        else
                        {
                            // Mount point and disk access points also cause the mount point
                            // mappings to be checked below.
                            itemFound = true;
                        }
                    }

                    // Each entry adds a line such as "<access point>[snap1]", followed by
                    // "[StorageSystem: svm1, Volume: vol1]" only when both names are present; if
                    // only one of them is set, neither is written.
                    requestString.Append(string.Format("{0}[{1}]", info.AccessPoint.ToString(), info.SnapshotName));
                    if (!string.IsNullOrEmpty(info.StorageSystemName) && !string.IsNullOrEmpty(info.StorageVolumeName))
                    {
                        requestString.Append(string.Format("[StorageSystem: {0}, Volume: {1}]", info.StorageSystemName, info.StorageVolumeName));
                    }
                    requestString.Append(Environment.NewLine);
                }

                // if the mount point is in the request, verify if the path is valid

                if (itemFound)
                {
                    // Requests made up only of SMB shares skip this step, so their mappings are
                    // neither normalized nor checked here.
                    ValidateRequestInSANContext(request);
                }

                PelnetiaLogger.LogTrace(requestString.ToString());
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
        /// <summary>
        /// An PelnetiaException keeps its own code and message. Any other exception gets code -1 and the
        /// general failure text plus the exception's description. The log hint is always appended,
        /// and the result is written to the event log.
        /// </summary>
        public static SDSnapshotConnectResponse1 GenerateErrorResponse(SDSnapshotConnectRequest1 request, Exception ex)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                var response = new SDSnapshotConnectResponse1();
                var nsfex = ex as PelnetiaException;
                if (nsfex != null)
                {
                    response.Message = (SDMessage)nsfex;
                }
                else
                {
                    response.Message = new SDMessage();
                    response.Message.SDError = -1;
                    // For example, any exception other than PelnetiaException yields SDError -1
                    // and text made of the SNAPCONNECT_FAILED resource, a newline, and
                    // GetErrorDescription's text for that exception.
                    response.Message.Message = string.Format("{0}{1}{2}", SDResources.SNAPCONNECT_FAILED, Environment.NewLine, PelnetiaException.GetErrorDescription(ex, false));
                    
                }

                //append logpath message if present.
                response.Message.Message += Environment.NewLine + SDResources.CHECK_LOGS;
                // The single event log string is the final message, including the appended log
                // hint, written as an Error entry.
                PelnetiaLogger.LogEvent(EventLogEntryType.Error, 5L, 124L, new string[] { response.Message.Message });

                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
        /// <summary>
        /// Returns the new resource of the first mapping whose original has the same type and a
        /// name equal to the given one ignoring case. Null means either no mappings at all, which
        /// is logged as an error, or no match. For example, "D:\Mnt\" matches an original "d:\mnt\"
        /// but not "d:\mnt", because whole names are compared after lowercasing.
        /// </summary>
        public static SDStorageResource GetMountPointForResource(SDStorageResource resource, SnapshotConnectParams1 param)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                if (param == null || param.StorageResourceMappings == null || param.StorageResourceMappings.Count() <= 0)
                {
                    PelnetiaLogger.LogError("Resource mappings is null");
                    return null;
                }

                var mappings =
                    from mapping in param.StorageResourceMappings
                    where (mapping.OriginalStorageResource.ResourceType == resource.ResourceType && mapping.OriginalStorageResource.ResourceName.ToLower() == resource.ResourceName.ToLower())
                    select mapping;

                // If several mappings share the same original, only the first in array order
                // counts.
                var resourceMapping = mappings.FirstOrDefault();

                return resourceMapping == null ? null : resourceMapping.NewStorageResource;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

        }

        /// <summary>
        /// Throws PelnetiaException on the first mapping whose new mount point is not usable, and
        /// normalizes mapping names in place along the way. A null or empty mapping array passes
        /// without any checks.
        /// </summary>
        public static void ValidateRequestInSANContext(SDSnapshotConnectRequest1 request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // For those LUNs that require the mount point to be created/use
                // the information provided in the storage resource mapping section
                // if mount point is passed (new resource), then validate the physical availability of 
                // the mountpoint
                if (request.SnapshotConnectParams.StorageResourceMappings != null && request.SnapshotConnectParams.StorageResourceMappings.Length > 0)
                {
                    var machineName = Environment.MachineName;
                    var isCluster = false;
                    var strOwner = string.Empty;
                    var storageGrpNodeList = new List<string>();

                    // Shared counts only when SharedSpecified is also set, while the CSV flag
                    // alone is enough. Either way, the host must report a cluster with an owner
                    // and at least one node, or the connect is refused.
                    if ((request.SnapshotConnectParams.SharedSpecified && request.SnapshotConnectParams.Shared) || request.SnapshotConnectParams.ClusteredSharedVolume)
                    {
                        PelnetiaLogger.LogTrace("Shared disk or CSV =true");
                        var clusterHelper = new ClusterHelper();
                        var nodeList = new List<string>();
                        isCluster = clusterHelper.IsClusterSystem(out strOwner, out nodeList);

                        if (!isCluster || nodeList == null || nodeList.Count <= 0 || string.IsNullOrEmpty(strOwner))
                        {
                            var ex = new PelnetiaException(string.Format("The disk cannot be mounted as shared disk on {0} as it is not a cluster", Environment.MachineName));
                            PelnetiaLogger.LogError(ex);
                            throw ex;
                        }
                        storageGrpNodeList.AddRange(nodeList);
                        machineName = strOwner;
                        // The machine used for the mount point checks is the owner of the cluster
                        // available-storage group, looked up from the local machine name, not the
                        // strOwner value assigned just above.
                        machineName = ClusterWrapper.GetResourceGroupOwner(Environment.MachineName, ResourceTypes._cluster_available_storage_group);
                    }
                    else
                    {
                        storageGrpNodeList.Add(System.Environment.MachineName);
                    }

                    foreach (var storageMapping in request.SnapshotConnectParams.StorageResourceMappings)
                    {
                        // Mappings that lack either resource or either name are skipped without
                        // error.
                        if (storageMapping.OriginalStorageResource != null && !string.IsNullOrEmpty(storageMapping.OriginalStorageResource.ResourceName) &&
                            storageMapping.NewStorageResource != null && !string.IsNullOrEmpty(storageMapping.NewStorageResource.ResourceName))
                        {
                            // Both names are normalized in place, matching the form
                            // ValidateRequest gives NAS directory access points, so later name
                            // comparisons such as GetMountPointForResource see the same format on
                            // both sides.
                            storageMapping.OriginalStorageResource.ResourceName = PathUtils.AddSlashForMountPointPath(storageMapping.OriginalStorageResource.ResourceName);
                            storageMapping.NewStorageResource.ResourceName = PathUtils.AddSlashForMountPointPath(storageMapping.NewStorageResource.ResourceName);

                            var info = string.Empty;
                            var outPath = storageMapping.NewStorageResource.ResourceName;

                            // A new mount point whose path contains the CSV path pattern from
                            // PathUtils is refused before the mount point check runs.
                            if(outPath.Contains(PathUtils.GetCsvPathFormat()))
                            {
                                var ex = new PelnetiaException("CSV reparsepoint or a folder in CSV is not allowed as input mountpoint");
                                PelnetiaLogger.LogError(ex);
                                throw ex;
                            }
                            // The mount point is validated against machineName; on failure, the
                            // text returned in info becomes the exception message.
                            if(!GeneralUtilities.ValidateMountPointOK(machineName, true, ref outPath, out info))
                            {
                                var ex = new PelnetiaException(info);
                                PelnetiaLogger.LogError(ex);
                                throw ex;
                            }
                        }
                    }
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
    }
}
