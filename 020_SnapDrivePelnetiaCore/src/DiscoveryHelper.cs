/*
 * Turns storage footprints into file-system discovery responses, builds the error response for a
 * failed discovery, and lists local drive letters that have no file-system entry in a given set of
 * storage graphs. GenerateResponse walks each requested path through a ResourceGraphInfo built
 * over the footprint. It records the first storage-system directory as the path's identifier and
 * the CIFS share as its parent. GenerateErrorResponse is the catch-side counterpart, and
 * GetUnmanagedDisks queries WMI for logical disks and wraps each unmatched one in a new object
 * graph. The class is static and keeps no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Infrastructure.Utils;
using SnapDrive.Pelnetia.Common.Logging;
using SMCoreContracts;
using System.Management;
using SnapDrive.Resources;

namespace SnapDrive.Pelnetia.Core
{
    public static class DiscoveryHelper
    {
        /// <summary>
        /// Builds one SDFileSystem per entry in paths, in the same order, so callers can match
        /// results to request entries by position. A path with no footprint gets NotFound on its
        /// own message and also sets the overall response to NotFound, while the remaining paths
        /// are still processed. For example, one missing path among three yields NotFound overall
        /// plus two successful entries.
        /// </summary>
        public static SDDiscoveryFileSystemListInfoResponse GenerateResponse(Dictionary<SMCoreContracts.SDStorageResource
            , SMCoreContracts.SDStorageObjectGraph> graph, string[] paths)
        {

            PelnetiaLogger.LogBeginFunction();
            try
            {
                SDDiscoveryFileSystemListInfoResponse response = new SDDiscoveryFileSystemListInfoResponse();
                response.Message = new SDMessage();
                response.Message.SDError = (int)SDError.Success;
                List<SDFileSystem> listFileSystem = new List<SDFileSystem>();
                foreach (var path in paths)
                {
                    PelnetiaLogger.LogError(String.Format("Path: {0} ", path));
                    var fileSystem = new SDFileSystem();
                    // The entry is added before its fields are filled, so it stays in the result
                    // even when the footprint check below skips the rest of the loop with
                    // continue.
                    listFileSystem.Add(fileSystem);
                    fileSystem.Name = path;
                    fileSystem.Message = new SDMessage();
                    fileSystem.Message.SDError = (int)SDError.Success;

                    var resourceGraphInfo = new ResourceGraphInfo(graph);
                    var storageSystemDirectories = resourceGraphInfo.GetStorageSystemDirectories(path);
                    // Null, empty and a null first element all count as no footprint; only the
                    // first directory is used afterward.
                    if ((storageSystemDirectories == null) ||
                        (storageSystemDirectories.Count() <= 0) ||
                        (storageSystemDirectories.ElementAt(0) == null))
                    {
                        PelnetiaLogger.LogError("Storage footprint does not exist");
                        fileSystem.Message.SDError = (int)SDError.NotFound;
                        response.Message.SDError = (int)SDError.NotFound;
                        continue;
                    }
                    PelnetiaLogger.LogTrace("Exists in appliance storage");

                    fileSystem.FileSystemIdentifier = storageSystemDirectories.ElementAt(0).LogicalPath;
                    // A missing share is only logged, and the entry keeps its Success code.
                    var share = CifsShareUtils.GetCifsShare(path, false);
                    if (share != null)
                    {
                        // ResourceName is rebuilt from the server and share name, so the parent's
                        // name comes from those parts rather than from the requested path.
                        share.ResourceName = CifsShareUtils.GetCifsSharePath(share.CifsServer, share.ShareName);
                    }
                    else
                    {
                        PelnetiaLogger.LogError("CIFS share returned from CIFS share utils is null");
                    }

                    List<SDStorageResource> parents = new List<SDStorageResource>();
                    parents.Add(share);
                    fileSystem.parents = parents.ToArray();
                }

                response.FileSystems = listFileSystem.ToArray();
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// An PelnetiaException is passed through as the message; any other exception becomes NotFound
        /// with its description. In both cases the log hint is appended.
        /// </summary>
        public static SDDiscoveryFileSystemListInfoResponse GenerateErrorResponse(Exception ex)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                var response = new SDDiscoveryFileSystemListInfoResponse();

                // A PelnetiaException is used as the message object itself, so its own error code
                // is kept; any other exception gets NotFound.
                var nsfex = ex as PelnetiaException;
                if (nsfex != null)
                {
                    response.Message = nsfex;
                }
                else
                {
                    response.Message = new SDMessage();
                    response.Message.SDError = (int)SDError.NotFound;

                    response.Message.Message = string.Format("{0}{1}{2}", SDResources.DISCOVER_FAILEDTODE_371, Environment.NewLine
                        , PelnetiaException.GetErrorDescription(ex, false));
                }
                response.Message.Message += Environment.NewLine + SDResources.CHECK_LOGS;
                // The final text, including the log hint, is logged as an error before it is
                // returned.
                PelnetiaLogger.LogError(response.Message.Message);
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Returns a graph for every drive letter reported by WMI that does not appear as the name
        /// of an SDFileSystem host resource in storageObjects. The comparison ignores case, so
        /// "c:\" in storageObjects hides the drive captioned "C:". Any failure, including a missing
        /// searcher, is logged and rethrown wrapped in a PelnetiaException.
        /// </summary>
        public static IEnumerable<SDStorageObjectGraph> GetUnmanagedDisks(IEnumerable<SDStorageObjectGraph> storageObjects)
        {
            PelnetiaLogger.LogBeginFunction();
            var unmanagedObjects = new List<SDStorageObjectGraph>();
            List<string> scsiLunDrives = new List<string>();    //stores SCSILUNDrives e.g. C:\ , D:\
            try
            {

                string scopeCimV2 = WmiHelper.ScopeCimV2(Environment.MachineName);
                PelnetiaLogger.LogTrace(String.Format("GetUnmanagedDisks: scopeCimV2 = '{0}'", scopeCimV2));
                string query = null;

                query = string.Format("SELECT Caption FROM Win32_LogicalDisk");

                PelnetiaLogger.LogTrace(String.Format("GetUnmanagedDisks: query = '{0}'", query));
                using (var searcher = WmiHelper.GetSearcher(scopeCimV2, query))
                {
                    if (searcher == null)
                    {
                        string error = SDResources.HYPERVVM_ERRORINGET_197 + scopeCimV2 + "', '" + query + "')";
                        PelnetiaLogger.LogError(String.Format(error));
                        throw new PelnetiaException(error);
                    }

                    using (var mamageObjectCollection = searcher.Get())
                    {
                        PelnetiaLogger.LogTrace(String.Format("GetUnmanagedDisks: manageObjectCollection.Count = '{0}'", mamageObjectCollection.Count));
                        int mpIndex = 0;
                        foreach (ManagementObject mp in mamageObjectCollection)
                        {
                            // Each ManagementObject is disposed as soon as its caption has been
                            // read.
                            using (mp)
                            {
                                // Only two-character captions such as "C:" are kept, and a
                                // backslash is appended so that "C:" becomes "C:\", the form
                                // compared with host resource names below. Captions of other
                                // lengths are skipped but still traced.
                                String mpCaption = System.Convert.ToString(mp["Caption"]);
                                //add the disk catption (e.g. C: ) to list
                                if ((mpCaption != null) && (mpCaption.Length == 2))
                                {
                                    scsiLunDrives.Add(string.Format("{0}\\", mpCaption));
                                }
                                
                                PelnetiaLogger.LogTrace(String.Format("GetUnmanagedDisks: mpList#{0} Caption = '{1}'", mpIndex, mpCaption));
                                mpIndex++;
                            }
                        }
                    }
                }

                // The query is lazy, so the filter over storageObjects runs again for each drive
                // that is checked.
                var filesystems = storageObjects.Where(storageObj => storageObj.HostResource.ResourceType == ResourceType.SDFileSystem)
                                                .Select(storageObj => storageObj.HostResource.ResourceName);
                foreach (var disk in scsiLunDrives)
                {
                    if (!filesystems.Contains(disk, StringComparer.InvariantCultureIgnoreCase))
                    {
                        // The new volume gets fixed flag values and a footprint with a null second
                        // argument, then becomes the only edge of its own graph.
                        var hostVolume = new SDFilesystem();
                        hostVolume.ResourceName = disk;
                        hostVolume.GaldaLorDisk = false;
                        hostVolume.HasNTFS = true;

                        var storageFootprint = new SDStorageFootprint(hostVolume, null);
                        var storageObjGraph = new SDStorageObjectGraph(hostVolume);
                        storageObjGraph.AddEdge(storageFootprint);
                        unmanagedObjects.Add(storageObjGraph);
                    }
                }
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError(String.Format("GetUnmanagedDisks: exception caught"), ex);
                throw new PelnetiaException(ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return unmanagedObjects;
        }
    }
}
