/*
 * Maps each NFS share resource to the storage volume that holds it and returns one object graph
 * per resource. Convert builds a share name for each resource, then GetVolume splits that name
 * into a server and a path, resolves the server to a connected storage system and lists that
 * system's volumes. It picks the volume with the longest junction path that is a whole-segment
 * prefix of the share path. A failure for one resource is logged and recorded on that resource's
 * graph, and the loop goes on to the rest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Core.Storage;

namespace SnapDrive.Pelnetia.Core
{
    /// <summary>
    /// Finds the storage behind NFS shares. A share is named "server:/path" (or \\server\path);
    /// the server is a storage system (or the vserver of a CIFS server), and the share lies in
    /// the volume whose junction path is the longest leading part of the path. An exported
    /// directory (SDNASDir) gives the path, and its first data path (an NFS data lif) the server.
    /// </summary>
    public class NFStoStrorageConverter : IHostToStorageConverter
    {
        /// <summary>
        /// Results are keyed by the resource itself. Because the dictionary indexer is used, a
        /// resource that appears twice in the input keeps only the graph built last.
        /// </summary>
        public Dictionary<SDStorageResource, SDStorageObjectGraph> Convert(IEnumerable<SDStorageResource> hostResources, bool getDetailedInfo = false, bool getFlexCloneLevel = false)
        {
            PelnetiaLogger.LogBeginFunction();
            var graphs = new Dictionary<SDStorageResource, SDStorageObjectGraph>();
            try
            {
                foreach (SDStorageResource hostResource in hostResources)
                {
                    var graph = new SDStorageObjectGraph(hostResource);
                    try
                    {
                        // An exported directory names its path alone; its data lif is the server.
                        var nasDir = hostResource as SDNASDir;
                        // The data path is prefixed only to a bare path, so "/vol/share" with data
                        // path "lif1" becomes "lif1:/vol/share". A name that already holds a
                        // colon, or a directory without data paths, is used as it stands.
                        string shareName = nasDir != null && nasDir.DataPaths != null && nasDir.DataPaths.Count != 0 && !hostResource.ResourceName.Contains(":")
                            ? nasDir.DataPaths[0].DataPath + ":" + hostResource.ResourceName : hostResource.ResourceName;
                        graph.AddEdge(new SDStorageFootprint(hostResource, GetVolume(shareName)));
                    }
                    catch (Exception ex)
                    {
                        string message = string.Format("Failed to get the storage footprint of NFS share {0}: {1}", hostResource.ResourceName, ex.Message);
                        PelnetiaLogger.LogError(message, ex);
                        // The failed resource still gets an edge, with a null volume, so callers
                        // see every input resource. The error code and message on the graph tell
                        // them this entry failed.
                        graph.AddEdge(new SDStorageFootprint(hostResource, null));
                        graph.ErrorCode = 104;
                        graph.ErrorMessage = message;
                    }
                    graphs[hostResource] = graph;
                }
                return graphs;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        private static SDStorageVolume GetVolume(string shareName)
        {
            string server;
            string path;
            // UNC form: "\\svm1\share\dir" gives server "svm1" and path "/share/dir". "\\svm1"
            // alone gives path "/".
            if (shareName.StartsWith(@"\\", StringComparison.Ordinal))
            {
                string[] parts = shareName.Substring(2).Split(new[] { '\\' }, 2);
                server = parts[0];
                path = "/" + (parts.Length > 1 ? parts[1].Replace('\\', '/') : string.Empty);
            }
            else
            {
                // Only the first colon splits, so "svm1:/vol/a" gives server "svm1" and path
                // "/vol/a". A missing colon or a leading colon throws.
                int colon = shareName.IndexOf(':');
                if (colon <= 0)
                {
                    throw new PelnetiaException(string.Format("'{0}' is not an NFS share name (server:/path)", shareName));
                }
                server = shareName.Substring(0, colon);
                path = shareName.Substring(colon + 1);
            }

            // The server is looked up first as a storage system, then in the CIFS server cache.
            SDStorageSystemId storageSystemId = StorageSystemManager.GetStorageSystemId(server) ?? CifsServerCache.GetStorageSystem(server);
            if (storageSystemId == null)
            {
                throw new PelnetiaException(string.Format("No storage system is connected for {0}", server));
            }

            var response = StorageServiceProviderFactory.VolumeManagementServiceProvider.GetVolumes(
                new GetVolumesRequest(storageSystemId.Identity, "*"));
            // A null response, null result, non-zero SDError or null volume list all count as
            // failure. The thrown message comes from the result when there is one.
            if (response == null || response.Result == null || response.Result.SDError != 0 || response.GetVolumesResult == null)
            {
                throw new PelnetiaException(response != null && response.Result != null ? response.Result.Message : "Failed to get the volumes");
            }

            // Both sides end in "/" so matching follows whole path segments. Path "/data1" does
            // not match junction "/data", but "/data/x" does. A junction of "/" becomes "/" and
            // matches every path, losing only to longer junctions.
            string sharePath = path.TrimEnd('/') + "/";
            SDStorageVolume volume = response.GetVolumesResult
                .Select(result => result.Volume)
                .Where(v => v != null && !string.IsNullOrEmpty(v.JunctionPath)
                    && sharePath.StartsWith(v.JunctionPath.TrimEnd('/') + "/", StringComparison.Ordinal))
                .OrderByDescending(v => v.JunctionPath.Length)
                .FirstOrDefault();
            // This exception, like the others here, is caught per resource in Convert.
            if (volume == null)
            {
                throw new PelnetiaException(string.Format("No volume of {0} holds {1}", storageSystemId.Identity, path));
            }
            return volume;
        }
    }
}
