/*
 * An SDMessage subtype carrying one storage volume, marked for data-contract serialization. The
 * parameterless constructor creates an empty volume, so Volume starts non-null.
 */
using SMCoreContracts;
using System;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [DataContract, Serializable]
    public class GetVolumeResult: SDMessage
    {
        [DataMember]
        public SDStorageVolume Volume { get; set; }

        public GetVolumeResult()
        {
            this.Volume = new SDStorageVolume();
        }

        public GetVolumeResult(SDStorageVolume volume)
        {
            this.Volume = volume;
        }
    }

}
