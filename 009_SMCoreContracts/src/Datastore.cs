/*
 * Describes a datastore as a data contract whose name, file system type, sizes and URL are
 * serialized, while two computed strings show the sizes in gigabytes.
 */
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [DataContract]
    public class Datastore
    {
        public Datastore()
        {

        }

        public Datastore(string datastore)
        {
            Name = datastore;
        }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public VMWareFileSystemType? FileSystemType { get; set; }

        [DataMember]
        public long? Capacity { get; set; }

        [DataMember]
        public long? FreeSpace { get; set; }

        /// <summary>
        /// Has no DataMember attribute, so it is computed on read and not serialized; a Capacity of
        /// 2147483648 gives "2 GB", and null gives "0 GB".
        /// </summary>
        public string CapacityInGB
        {
            get
            {
                double capacityGB = 0.0;
                if(Capacity != null)
                {
                    capacityGB = Capacity.Value / 1073741824.0;
                }
                return string.Format("{0} GB", capacityGB);
            }
        }

        public string FreeSpaceInGB
        {
            get
            {
                // A null FreeSpace reports "0 GB", the same as a datastore with no free space.
                double free = 0.0;
                if(FreeSpace != null)
                {
                    free = FreeSpace.Value / 1073741824.0;
                }
                return string.Format("{0} GB", free);
            }
        }

        [DataMember]
        public string Url { get; set; }
    }
}
