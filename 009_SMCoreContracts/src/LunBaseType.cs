using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    /// <summary>
    /// Common LUN fields shared by listing and Lun detail. Size is in bytes, as SizeInGB shows.
    /// </summary>
    [KnownType(typeof(Lun))]
    public class LunBaseType
    {
        /// <summary>
        /// Filer name
        /// </summary>
        public string FilerName { get; set; }

        /// <summary>
        /// Filer IP addresses
        /// </summary>
        public List<string> IpAddresses { get; set; }

        /// <summary>
        /// Path of the LUN to be queried.
        ///No other elements should be included in the path string.
        ///The LUN name element of the path must be unique within the volume.
        /// </summary>
        public string LunPath { get; set; }

        /// <summary>
        /// igroup to which the LUN is mapped.
        /// </summary>
        public string IGroupName { get; set; }

        /// <summary>
        /// Type of initiator group to which the lun is mapped.
        /// </summary>
        public string IGroupType { get; set; }

        /// <summary>
        /// Operating System of host that the concerned LUN is used for.
        /// </summary>
        public string LunOsType { get; set; }

        /// <summary>
        /// More Status information of a LUN(for ex: online/offline, mounted) while listing all available Luns.
        /// </summary>
        public LunStatus Status { get; set; }

        /// <summary>
        /// Serial number alloted to the Lun.
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// Size of the SAN LUN provisioned.
        /// </summary>
        public ulong Size { get; set; }

        public string SizeInGB
        {
            // Divides by 1073741824, which is 2 to the 30th, so 5368709120 bytes shows as "5 GB"
            // and 1610612736 bytes as "1.5 GB". The double is formatted without rounding.
            get { double sizeInGB = (double)Size / 1073741824; return String.Format("{0} GB", sizeInGB); }
        }

        //uuid of lun
        public string uuid { get; set; }

        public LunBaseType()
        {
            // The list starts empty so callers can add addresses without a null check.
            this.IpAddresses = new List<string>();
        }
    }
}
