using System.Collections.Concurrent;
using System.Collections.Generic;

namespace SnapDrive.Pelnetia.Core
{
    /// <summary>
    /// The clone infos of a mount, by storage system and then by volume; infos may be added from
    /// several threads at once.
    /// </summary>
    public partial class StorageSystemCloneMappingInfo
    {
        private readonly ConcurrentDictionary<string, ConcurrentDictionary<string, List<ResourceCloneInfo>>> storageCloneMapping =
            new ConcurrentDictionary<string, ConcurrentDictionary<string, List<ResourceCloneInfo>>>();

        public ConcurrentDictionary<string, ConcurrentDictionary<string, List<ResourceCloneInfo>>> StorageCloneMapping
        {
            get { return storageCloneMapping; }
        }

        private readonly ConcurrentBag<SMCoreContracts.MountResult> mountResults = new ConcurrentBag<SMCoreContracts.MountResult>();

        /// <summary>
        /// The result of every resource sorted; a resource that failed a check holds its error
        /// here, as it is in no clone info.
        /// </summary>
        public ConcurrentBag<SMCoreContracts.MountResult> MountResults
        {
            get { return mountResults; }
        }

        public void AddCloneInfo(string storageSystem, string volume, ResourceCloneInfo resourceCloneInfo)
        {
            var volumeMap = storageCloneMapping.GetOrAdd(storageSystem, key => new ConcurrentDictionary<string, List<ResourceCloneInfo>>());
            var cloneInfos = volumeMap.GetOrAdd(volume, key => new List<ResourceCloneInfo>());
            lock (cloneInfos)
            {
                cloneInfos.Add(resourceCloneInfo);
            }
        }
    }
}
