/*
 * Data contract for a VMware SAN datastore that holds one storage footprint and an IsSAN flag,
 * which stays false unless set.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmVMWareSANDataStore : SmObject
    {
        public SmVMWareSANDataStore()
        {
            //set defaults
            StorageFootprint = new SDStorageFootprint();
        }

        [DataMember(Order = 0)]
        public SDStorageFootprint StorageFootprint { get; set; } // VMWare SAN datastore footprint
        [DataMember(Order=1)]
        public bool IsSAN { get; set; }

        /// <summary>
        /// Returns a new list holding just this datastore's footprint, so adding to or removing
        /// from it does not change the datastore.
        /// </summary>
        public override List<SDStorageFootprint> GetStorageFootprint()
        {
            return new List<SDStorageFootprint>() { StorageFootprint };
        }
    }
}
