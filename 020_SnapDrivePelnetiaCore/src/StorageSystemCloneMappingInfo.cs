using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Common.Infrastructure.Utils;

namespace SnapDrive.Pelnetia.Core
{
    /// <summary>
    /// Class for storage systems clone mapping info.
    /// </summary>
    public partial class StorageSystemCloneMappingInfo
    {
        /// <summary>
        /// gets or sets the StorageSystemCloneMap
        /// </summary>
        public Dictionary<String, CloneMappingInfo> StorageSystemCloneMap { get; set; }
        /// <summary>
        /// default constructor of the class
        /// </summary>
        public StorageSystemCloneMappingInfo()
        {
            StorageSystemCloneMap = new Dictionary<string, CloneMappingInfo>();
        }
    }
    /// <summary>
    /// Class to hold the clone mapping info
    /// </summary>
    public class CloneMappingInfo
    {
        /// <summary>
        /// gets or sets the Clone map
        /// </summary>
        public ConcurrentDictionary<SDStorageResource, ResourceCloneInfo> CloneMap { get; set; }
        /// <summary>
        /// gets or sets the volume mapping info.
        /// </summary>
        public CloneVolumeMappingInfo VolumeMappingInfo { get; set; }
       /// <summary>
        /// default constructor of the class.
        /// </summary>
        public CloneMappingInfo()
        {
            CloneMap = new ConcurrentDictionary<SDStorageResource, ResourceCloneInfo>();
            VolumeMappingInfo = new CloneVolumeMappingInfo();
        }
    }

    /// <summary>
    /// Class for clone volume mapping info.
    /// </summary>
    public class CloneVolumeMappingInfo
    {
        /// <summary>
        /// gets or sets the volume mapping info
        /// </summary>
        public Dictionary<string, CloneVolumeInfo> VolumeMap { get; set; }
        /// <summary>
        /// gets or sets the volume clone results. 
        /// </summary>
        public ConcurrentDictionary<string, CreateVolumeCloneResponse> VolumeCloneResults { get; set; }

        /// <summary>
        /// default constructor of the class 
        /// </summary>
        public CloneVolumeMappingInfo()
        {
            VolumeMap = new Dictionary<string, CloneVolumeInfo>();
            VolumeCloneResults = new ConcurrentDictionary<string, CreateVolumeCloneResponse>();
        }
        /// <summary>
        /// Adds a clone volume
        /// </summary>
        /// <param name="storageResource"></param>
        /// <param name="snapLocator"></param>
        /// <param name="cloneNamePrefix"></param>
        public void AddVolume(ISDStorageSystemResource storageResource, SnapshotLocator snapLocator, string cloneNamePrefix)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                if (storageResource == null || storageResource.Volume == null ||
                        String.IsNullOrEmpty(storageResource.Volume.Name))
                {
                    PelnetiaLogger.LogError("AddVolume-Invalid input !");
                    return;
                }
                PelnetiaLogger.LogTrace(String.Format("Volume: {0}", storageResource.Volume.Name));
                CloneVolumeInfo cloneVolInfo = null;
                // The first registration of a source volume wins; later calls for the same name
                // keep the existing clone name.
                bool tryGet = VolumeMap.TryGetValue(storageResource.Volume.Name, out cloneVolInfo);
                if (!tryGet || cloneVolInfo == null)
                {
                    PelnetiaLogger.LogTrace(String.Format("Adding volume: {0}", storageResource.Volume.Name));
                    cloneVolInfo = new CloneVolumeInfo(storageResource, snapLocator, cloneNamePrefix);
                    VolumeMap.Add(storageResource.Volume.Name, cloneVolInfo);
                }

            } finally
            {
                PelnetiaLogger.LogEndFunction();
            }

        }
        /// <summary>
        /// Gets the clone volume info.
        /// </summary>
        /// <param name="volume"></param>
        /// <returns></returns>
        public CloneVolumeInfo GetCloneVolumeInfo(string volume)
        {
            if (String.IsNullOrEmpty(volume))
            {
                return null;
            }
            CloneVolumeInfo cloneVolInfo = null;
            VolumeMap.TryGetValue(volume, out cloneVolInfo);
            return cloneVolInfo;

        }
        /// <summary>
        /// Determines whether volume clone is successful.
        /// </summary>
        /// <param name="volume"></param>
        /// <param name="response"></param>
        /// <returns></returns>
        public bool IsFlexCloneSuccessFul(String volume, out CreateVolumeCloneResponse response)
        {
            response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                if (String.IsNullOrEmpty(volume))
                {
                    PelnetiaLogger.LogError("IsFlexCloneSuccessFul-Invalid volume name !");
                    return false;
                }
                PelnetiaLogger.LogTrace(String.Format("Volume: {0}", volume));
                bool ret = false;
                bool tryGet = VolumeCloneResults.TryGetValue(volume, out response);
                // A missing entry, missing result or nonzero SDError all count as failure; the
                // response is still returned through the out parameter when one was found.
                if (!tryGet || response == null || response.Result == null || response.Result.SDError != 0)
                {
                    PelnetiaLogger.LogError(String.Format("Flexclone - Failed [Volume: {0}]", volume));
                    ret = false;
                }
                else
                {
                    ret = true;
                    PelnetiaLogger.LogTrace(String.Format("Flexclone - successful [Volume: {0}]", volume));
                }
                return ret;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

    }

    /// <summary>
    /// Clone volume info.
    /// </summary>
    public class CloneVolumeInfo
    {
        /// <summary>
        /// gets or sets the volume
        /// </summary>
        public string Volume { get; set; }
        /// <summary>
        /// gets or sets the junction path.
        /// </summary>
        public string JunctionPath { get; set; }
        /// <summary>
        /// gets or sets the clone volume
        /// </summary>
        public string CloneVolume { get; set; }
        /// <summary>
        /// gets or sets the clone vserver
        /// </summary>
        public string CloneVserver { get; set; }
        /// <summary>
        /// gets or sets the clone volume junction path.
        /// </summary>
        public String CloneVolumeJunctionPath {get; set; }
        /// <summary>
        /// gets or sets the snapshot.
        /// </summary>
        public string Snapshot { get; set; }
        /// <summary>
        /// gets or sets the suffix
        /// </summary>
        public string Suffix { get; set; }
        /// <summary>
        /// gets or sets the prefix.
        /// </summary>
        public string Prefix { get; set; }
        /// <summary>
        /// gets or sets the flex clone result.
        /// </summary>
        public SDMessage FlexCloneResult { get; set; }

        /// <summary>
        /// default constructor of the class
        /// </summary>
        public CloneVolumeInfo()
        {
            FlexCloneResult = new SDMessage();
            // The result starts as an error, so it counts as failed until a successful clone
            // overwrites it.
            FlexCloneResult.SDError = 102;
        }
        /// <summary>
        /// Overloaded constructor of the class.
        /// </summary>
        /// <param name="storageResource"></param>
        /// <param name="snapLocator"></param>
        /// <param name="cloneNamePrefix"></param>
        public CloneVolumeInfo(ISDStorageSystemResource storageResource, SnapshotLocator snapLocator, string cloneNamePrefix)
        {
            Volume = storageResource.Volume.Name;
            JunctionPath =  storageResource.Volume.JunctionPath;
            Suffix = GetClonePostfix();
            Prefix = cloneNamePrefix;
            // Without a prefix the name is the volume plus a GUID suffix. With a prefix it is
            // prefix, volume, a millisecond local timestamp and a sequence number, e.g. "pre" +
            // "vol1" + "031524134502123" + "7".
            if (String.IsNullOrEmpty(cloneNamePrefix))
            {
                CloneVolume = storageResource.Volume.Name + Suffix;
            }
            else
            {
                string timeStamp = DateTime.Now.ToString("MMddyyHHmmssfff");
                CloneVolume = Prefix + storageResource.Volume.Name + timeStamp + SdSequence.Next.ToString();
            }
            // The junction path always takes the GUID suffix, even when the clone name uses the
            // timestamp form.
            if (!String.IsNullOrEmpty(storageResource.Volume.JunctionPath))
            {
                CloneVolumeJunctionPath = storageResource.Volume.JunctionPath + Suffix;
            }
            else
            {
                CloneVolumeJunctionPath = "/" + Suffix;
            }
            CloneVserver = storageResource.StorageSystemId.Identity;
            Snapshot = snapLocator != null ? snapLocator.SnapshotName : null;
            // A locator that names both a storage system and a volume overrides everything above.
            // The clone is built from that volume on that system under a root junction, and any
            // prefix is ignored.
            if (snapLocator != null && !String.IsNullOrEmpty(snapLocator.StorageSystemName) &&
                    !String.IsNullOrEmpty(snapLocator.StorageVolumeName))
            {
                Volume = snapLocator.StorageVolumeName;
                JunctionPath = "/" + Suffix;
                CloneVserver = snapLocator.StorageSystemName;
                CloneVolume = snapLocator.StorageVolumeName + Suffix;
                CloneVolumeJunctionPath = "/" + Suffix;
            }
            FlexCloneResult = new SDMessage();
            FlexCloneResult.SDError = 102;
        }


        /// <summary>
        /// Gets the clone postfix
        /// </summary>
        /// <returns></returns>
        public static string GetClonePostfix()
        {
            // A GUID "a1b2-..." becomes "SiClonea1b2_...": the hyphens are replaced with
            // underscores and any braces trimmed.
            string id = Guid.NewGuid().ToString().TrimStart('{');
            string str = id.TrimEnd('}').Replace('-', '_');
            str = "SiClone" + str;
            return str;
        }
    }
    /// <summary>
    /// Class to hold the resource clone information
    /// </summary>
    public partial class ResourceCloneInfo
    {
        /// <summary>
        /// gets or sets the original resource
        /// </summary>
        public SDStorageResource OriginalResource { get; set; }
        /// <summary>
        /// gets or sets the new resource
        /// </summary>
        public SDStorageResource NewResource { get; set; }
        /// <summary>
        /// gets or sets the storage resource
        /// </summary>
        public ISDStorageSystemResource StorageResource { get; set; }
        /// <summary>
        /// gets or sets the storage system directory.
        /// </summary>
        public SDStorageSystemDirectory StorageSystemDirectory { get; set; }
        /// <summary>
        /// gets or sets the new storage system directory.
        /// </summary>
        public SDStorageSystemDirectory NewStorageSystemDirectory { get; set; }
        /// <summary>
        /// gets or sets the storage system lun.
        /// </summary>
        public SDStorageSystemLUN StorageSystemLUN { get; set; }
        /// <summary>
        /// gets or sets the new storage system lun
        /// </summary>
        public SDStorageSystemLUN NewStorageSystemLUN { get; set; }
        /// <summary>
        /// gets or sets the snapLocator.
        /// </summary>
        public SnapshotLocator SnapLocator { get; set; }
        /// <summary>
        /// gets or sets the result
        /// </summary>
        public SDMessage Result { get; set; }
        /// <summary>
        /// default constructor of the class
        /// </summary>
        public ResourceCloneInfo()
        {
        }
        /// <summary>
        /// Overloaded constructor of the class.
        /// </summary>
        /// <param name="resource"></param>
        /// <param name="storageResource"></param>
        /// <param name="snapshot"></param>
        public ResourceCloneInfo(SDStorageResource resource, ISDStorageSystemResource storageResource, SnapshotLocator snapshot)
        {
            this.OriginalResource = resource;
            this.StorageResource = storageResource;
            // Only a directory or a LUN is captured in its typed field; other resource kinds leave
            // both null.
            if (storageResource is SDStorageSystemDirectory)
            {
                StorageSystemDirectory = storageResource as SDStorageSystemDirectory;
            }
            this.SnapLocator = snapshot;
            if(storageResource is SDStorageSystemLUN)
            {
                 StorageSystemLUN = storageResource as SDStorageSystemLUN;
            }
        }
    }
}
