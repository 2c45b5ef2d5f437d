/*
 * Holds the inputs for one restore task and turns them into SMCoreContracts requests. The two
 * clone builders take the resource name and call GetVolumeAndPathForRestore, which uses the
 * resource graph and CifsShareUtils to produce a volume name and destination path (the source path
 * may also be rewritten). They throw PelnetiaException when either of those is missing.
 * GetRestoreSnapshotRequest uses only the first storage volume and the first snapshot of the first
 * restore parameter. Properties must be filled in before the builders are called, either by a
 * constructor or by setters.
 */
using System.Collections.Generic;
using System.IO;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Infrastructure.Utils;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Resources;

namespace SnapDrive.Pelnetia.Core
{
    public class RestoreTaskInputData
    {
        public string StorageSystemId { get; set; }
        public SDSnapshotRestoreRequest1 Request { get; set; }
        public ResourceGraphInfo ResourceGraph { get; set; }

        public SDStorageResource StorageResource { get; set; }
        public string VSSAutoRecoveryCloneDirectory { get; set; }
        public string Snapshot { get; set; }

        /// <summary>
        /// Null leaves the clone request's own default in place. A value is copied only by
        /// GetCreateCloneRequest, not by the directory variant.
        /// </summary>
        public bool? DestinationExists { get; set; }

        public RestoreTaskInputData()
        {
        }

        /// <summary>
        /// Sets only the fields GetRestoreSnapshotRequest reads. The clone builders also need
        /// StorageResource and Snapshot, which stay null here.
        /// </summary>
        public RestoreTaskInputData(string storageSystemId, SDSnapshotRestoreRequest1 request, ResourceGraphInfo graph)
        {
            StorageSystemId = storageSystemId;
            Request = request;
            ResourceGraph = graph;
        }

        public RestoreTaskInputData(string storageSystemId, SDStorageResource resource, string snapshot, 
            SDSnapshotRestoreRequest1 request, ResourceGraphInfo graph, string vssAutoRecoveryCloneDirectory)
        {
            StorageSystemId = storageSystemId;
            StorageResource = resource;
            VSSAutoRecoveryCloneDirectory = vssAutoRecoveryCloneDirectory;
            Snapshot = snapshot;
            Request = request;
            ResourceGraph = graph;
        }
        /// <summary>
        /// Get the CreateCloneRequest for note type CIFS/SAN
        /// </summary>
        public SMCoreContracts.CreateCloneRequest GetCreateCloneRequest()
        {
            // The finally block pairs LogEndFunction with LogBeginFunction, even when the mapping
            // failure below throws.
            try
            {
                PelnetiaLogger.LogBeginFunction();
                SMCoreContracts.CreateCloneRequest request = null;

                // STAGE 2: MAP StorageResource to source file path, destination volume and destination file path;
                string sourcePath = StorageResource.ResourceName;
                string snapshotName = Snapshot;

                PelnetiaLogger.LogTrace(string.Format("ResourceName = {0}, snapshot = {1}", sourcePath, snapshotName));

                string volumeName = null;
                string destinationPath = null;

                // Fills volumeName and destinationPath and may replace sourcePath. Both stay null
                // if the graph has no volumes for the resource.
                GetVolumeAndPathForRestore(ref volumeName, ref sourcePath, ref destinationPath);
                PelnetiaLogger.LogTrace(string.Format("Volume = {0} sourceFilePath = {1} destinationFilePath = {2}", volumeName,
                    sourcePath,
                    destinationPath));

                // An empty volume or destination means the resource could not be placed on a
                // volume, so no request is built and the error is logged and thrown.
                if (!string.IsNullOrEmpty(volumeName) && !string.IsNullOrEmpty(destinationPath))
                {
                    request = new SMCoreContracts.CreateCloneRequest(volumeName, sourcePath,
                        destinationPath, snapshotName, StorageSystemId);
                }
                else
                {
                    // Failed to map source file path into 'dest vol' or 'dest parent path'
                    string expString = string.Format(SDResources.RESTOREB_FAILEDTOGE_442,
                        sourcePath);
                    PelnetiaException pelnetiaException = new PelnetiaException(expString, SDResources.RESTOREB_PLEASECHEC_443);
                    PelnetiaLogger.LogError(pelnetiaException.ToString());
                    throw pelnetiaException;
                }

                // request is non-null here, because the branch that leaves it null throws.
                if (DestinationExists.HasValue)
                {
                    request.DestinationExists = DestinationExists;
                }
                return request;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Get the CreateCloneDirectoryRequest for NFS and VMFS type.
        /// </summary>
        public SMCoreContracts.CreateCloneDirectoryRequest GetCreateCloneDirectoryRequest(string sourcePath = null)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // A caller-supplied path takes precedence, and null or empty falls back to the
                // resource name.
                if (string.IsNullOrEmpty(sourcePath))
                {
                    sourcePath = StorageResource.ResourceName;
                }
                // A trailing wildcard names a directory's contents, so the parent directory is
                // cloned instead; for example "D:\share\*" becomes "D:\share".
                if (sourcePath.EndsWith("*"))
                {
                    sourcePath = Path.GetDirectoryName(sourcePath);
                }
                string snapshotName = Snapshot;

                PelnetiaLogger.LogTrace(string.Format("ResourceName = {0}, snapshot = {1}", sourcePath, snapshotName));

                SMCoreContracts.CreateCloneDirectoryRequest request = null;
                string volumeName = null;
                string destinationPath = null;

                GetVolumeAndPathForRestore(ref volumeName, ref sourcePath, ref destinationPath);
                PelnetiaLogger.LogTrace(string.Format("Volume = {0}, sourcePath = {1}, destinationPath = {2}",
                                 volumeName, sourcePath, destinationPath));

                if (!string.IsNullOrEmpty(volumeName) && !string.IsNullOrEmpty(destinationPath))
                {
                    // Apart from what its constructor takes, this request gets nothing from this
                    // object: unlike GetCreateCloneRequest, DestinationExists is not applied.
                    request = new SMCoreContracts.CreateCloneDirectoryRequest(volumeName, sourcePath,
                        destinationPath, snapshotName, StorageSystemId, true);
                }
                else
                {
                    // Failed to map source file path into 'dest vol' or 'dest parent path'
                    string expString = string.Format(SDResources.RESTOREB_FAILEDTOGE_442,
                        sourcePath);
                    PelnetiaException pelnetiaException = new PelnetiaException(expString, SDResources.RESTOREB_PLEASECHEC_443);
                    PelnetiaLogger.LogError(pelnetiaException.ToString());
                    throw pelnetiaException;
                }
                return request;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        public SMCoreContracts.RestoreSnapshotRequest GetRestoreSnapshotRequest()
        {
            // Copied into a List so the first volume can be taken by index. An empty volume list,
            // restore-parameter list or snapshot list throws when indexed below.
            var volumeNameList = new List<string>(ResourceGraph.GetStorageVolumeList());
            SMCoreContracts.RestoreSnapshotRequest restoreRequest = new SMCoreContracts.RestoreSnapshotRequest(volumeNameList[0],
                            Request.SnapshotRestoreParams[0].Snapshots[0].SnapshotName, StorageSystemId,
                            null, true, false);
            return restoreRequest;
        }

        /// <summary>
        /// Fills volumeName, sourcePath and destinationPath through ref parameters, and only from
        /// the first volume the graph returns for StorageResource. The loop breaks after one pass,
        /// so it only picks that volume. With no volumes, the ref values are left as passed in.
        /// </summary>
        private void GetVolumeAndPathForRestore(ref string volumeName, ref string sourcePath, ref string destinationPath)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                PelnetiaLogger.LogTrace(string.Format("sourcePath: {0}", sourcePath));
                PelnetiaLogger.LogTrace(string.Format("Get volumes for storage resource: {0}", StorageResource));
                IEnumerable<SDStorageVolume> volumes = ResourceGraph.GetStorageVolumes(StorageResource);
                foreach (SDStorageVolume volume in volumes)
                {
                    // Built from StorageResource.ResourceName, not from sourcePath, so a wildcard
                    // trimmed by the caller has no effect on this relative path.
                    string relativeThinPath =
                        ResourceGraph.GetRelativePhysicalPath(StorageResource.ResourceName);

                    // May overwrite sourcePath as well as set destinationPath. Callers log and
                    // pass on the updated sourcePath.
                    CifsShareUtils.GetCloneFilePath(volume, relativeThinPath, Snapshot,
                        ref sourcePath, ref destinationPath, VSSAutoRecoveryCloneDirectory);

                    volumeName = volume.Name;
                    break; // always use the first volume at index 0.
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
    }
}
