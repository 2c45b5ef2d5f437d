/*
 * Describes a snapshot by name together with its storage footprint and a list of per-volume
 * entries, each giving storage, volume, version id and whether an archive or mirror copy exists;
 * the Order values fix the serialized member order.
 */
using System;
#region Common Includes
using System.Runtime.Serialization;
using System.Collections.Generic;
#endregion Common Includes

namespace SMCoreContracts
{
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmSnapshotLocator
    {
        /// <summary>
        /// Creates an empty list and footprint so new instances need no null checks;
        /// DataContractSerializer does not run this constructor when deserializing.
        /// </summary>
        public SmSnapshotLocator()
        {
            SnapshotInfos = new List<SmSnapshotLocatorInfo>();
            StorageFootprint = new SDStorageFootprint();
        }

        [DataMember(Order = 0)]
        public SDStorageFootprint StorageFootprint { get; set; }

        [DataMember(Order = 1)]
        public string SnapshotName { get; set; }

        [DataMember(Order = 2)]
        public List<SmSnapshotLocatorInfo> SnapshotInfos { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmSnapshotLocatorInfo
    {
        [DataMember(Order = 0)]
        public string Storage { get; set; }

        [DataMember(Order = 1)]
        public string Volume { get; set; }

        [DataMember(Order = 2)]
        public string VersionUuid { get; set; }

        [DataMember(Order = 3)]
        public bool HasArchive { get; set; }

        [DataMember(Order = 4)]
        public bool HasMirror { get; set; }


    }
}
