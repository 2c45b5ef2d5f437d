/*
 * Data contract for a VMware virtual machine that holds one storage footprint, which the
 * constructor creates.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    #region DataContracts

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmVMwareVirtualMachine : SmObject
    {
        public SmVMwareVirtualMachine()
        {
            //set defaults
            StorageFootprint = new SDStorageFootprint();
        }

        [DataMember(Order = 0)]
        public SDStorageFootprint StorageFootprint { get; set; }

        /// <summary>
        /// Reports the machine's footprint as a new single-entry list, as this override returns it.
        /// </summary>
        public override List<SDStorageFootprint> GetStorageFootprint()
        {
            return new List<SDStorageFootprint>() { StorageFootprint };
        }
    }
}
#endregion
