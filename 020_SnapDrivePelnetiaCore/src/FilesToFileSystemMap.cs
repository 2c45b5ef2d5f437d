using System;
using System.Collections.Generic;
using System.Linq;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Infrastructure.Utils;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Resources;

namespace SnapDrive.Pelnetia.Core
{
    /// <summary>
    /// Class to represent the filesystem to file mapping
    /// </summary>
    public class FilesToFileSystemMap : Dictionary<SDStorageResource,List<SmAppFile>>
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public FilesToFileSystemMap()
            :base()
        {
            
        }

        /// <summary>
        /// constructor to initialize map from a list of files
        /// </summary>
        /// <param name="files"></param>
        public FilesToFileSystemMap(IEnumerable<SmAppFile> files)
            : this()
        {
            // A null or empty file list leaves the map empty.
            if (files == null || files.Count() <= 0)
                return;

            foreach (var file in files)
            {
                // Files whose path does not resolve to a storage resource are dropped silently.
                var fs = PathUtils.GetStorageResourceFromPath(file.Path, true);
                if (fs == null)
                {
                    continue;
                }

                AddFile(fs,file);
            }
        }

        /// <summary>
        /// Constructor to create a map of filesystem to a set of files using the resourcemap provided
        /// </summary>
        /// <param name="files">collection of files</param>
        /// <param name="resourceMap">map resolved has to be resolved by appropriate method </param>
        public FilesToFileSystemMap(IEnumerable<SmAppFile> files, Dictionary<SDStorageResource, SDStorageObjectGraph> resourceMap): this()
        {
            if (files == null || files.Count() <= 0)
                return;

            // Cache from directory name to storage resource, so each directory is resolved against
            // the resource map only once. Directories that fail to resolve are not cached and are
            // tried again for each file.
            var fsMap = new Dictionary<string, SDStorageResource>();

            foreach (var file in files)
            {
                SDStorageResource fs = null;

                var dirName = PathUtils.GetCustomDirectoryName(file.Path);
                if (fsMap.ContainsKey(dirName))
                {
                    fs = fsMap[dirName];
                }
                else
                {
                    fs = PathUtils.GetStorageResourceFromPathAndResourceMap(file.Path, resourceMap, true);
                    if (fs == null)
                    {
                        continue;
                    }
                    fsMap[dirName] = fs;
                    PelnetiaLogger.LogTrace(String.Format("directory '{0}' added to cache", dirName), null, null);
                }

                AddFile(fs, file);
            }
        }

        /// <summary>
        /// Adds single file to the filesystem collection
        /// </summary>
        /// <param name="fileSystem">filesystem to which the file is to be added</param>
        /// <param name="file">file to be added</param>
        public void AddFile(SDStorageResource fileSystem, SmAppFile file)
        {
            List<SmAppFile> existingFiles = null;
            var exists = this.TryGetValue(fileSystem, out  existingFiles);
            // An existing key with a null or empty list is replaced by a new list instead of
            // appended to.
            if (!exists || existingFiles == null || existingFiles.Count() <= 0)
            {
                existingFiles = new List<SmAppFile>() { file };
                this[fileSystem] = existingFiles;
            }
            else
            {
                existingFiles.Add(file);
            }
        }

        /// <summary>
        /// Gets file groups, grouping is file system based
        /// </summary>
        /// <returns>A list of file system - file group</returns>
        public List<SmObjectOperationResult> GetFileGroups(ResourceGraphInfo resoureGraphInfo)
        {
            // One result per file system key, in dictionary enumeration order.
            List<SmObjectOperationResult> grp = new List<SmObjectOperationResult>();

            foreach (var item in this)
            {
                // When no graph is found, a footprint with only the host resource is built, so
                // every group still carries a footprint.
                SDStorageObjectGraph storageObjectGraph = resoureGraphInfo.GetStorageObjectGraph(item.Key, true);
                var result = new SmObjectOperationResult();
                result.Result = new SMResult();
                var filGrp = new SmAppFileStorageGroup();
                filGrp.Files = item.Value;
                if (null != storageObjectGraph)
                {
                    filGrp.StorageFootPrint = storageObjectGraph.GetStorageFootPrint();

                }
                else
                {
                    filGrp.StorageFootPrint = new SDStorageFootprint();
                    filGrp.StorageFootPrint.HostResource = item.Key;
                    filGrp.StorageFootPrint.VirtualResource = null ; //// we don't have ( and shoudn't have )
                    filGrp.StorageFootPrint.StorageSystemResource = null; //// we don't have ( and shoudn't have )

                }
                result.Target = filGrp;
                grp.Add(result);
            }

            return grp;
        }
    }
}
