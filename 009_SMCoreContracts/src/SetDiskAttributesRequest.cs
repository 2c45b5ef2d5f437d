/*
 * Targets a disk by serial number and lists the attributes to change. Every attribute is nullable
 * or a reference type, so each can be left null.
 */
using System;

namespace SMCoreContracts
{
    public class SetDiskAttributesRequest
    {
        #region SetDiskAttributes request properties

        public string DiskSerialNumber { get; set; }

        public bool? IsReadOnly { get; set; }

        public bool? Offline { get; set; }

        public uint? Signature { get; set; }

        public string Guid { get; set; }
        #endregion

        public SetDiskAttributesRequest()
        {
        }

        public  SetDiskAttributesRequest(string serialNumber)
        {
            this.DiskSerialNumber = serialNumber;
        }
    }
}
