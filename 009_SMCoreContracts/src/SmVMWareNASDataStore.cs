/*
 * Data contract for a VMware NAS datastore that holds one storage footprint, which the constructor
 * creates.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmVMWareNASDataStore : SmObject
    {
        public SmVMWareNASDataStore()
        {
            //set defaults
            StorageFootprint = new SDStorageFootprint();
        }

        [DataMember(Order = 0)]
        public SDStorageFootprint StorageFootprint { get; set; } // VMWare NAS datastore footprint

        /// <summary>
        /// Each call wraps that one footprint in a new list, so the result always has exactly one
        /// entry.
        /// </summary>
        public override List<SDStorageFootprint> GetStorageFootprint()
        {
            return new List<SDStorageFootprint>() { StorageFootprint };
        }
    }
}
