/*
 * Declares two interop structs: an asynchronous-operation output whose Release frees the COM
 * volume object it may carry, and a virtual storage type that pairs a device id with a vendor GUID
 * and has two preset vendor values.
 */
using System;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.InteropServices;
using System.Security;


namespace SnapDrive.HostUtilities.Vds
{
        internal struct VDS_ASYNC_OUTPUT
        {
            internal VDS_ASYNC_OUTPUT_TYPE Type;
            internal VDS_ASYNC_OUTPUT_INFO Info;

            internal void Release()
            {
                // IsComObject is checked first because ReleaseComObject throws for objects that
                // are not COM-backed.
                if (this.Info.VolumeUnknown != null && Marshal.IsComObject(this.Info.VolumeUnknown))
                {
                    Marshal.ReleaseComObject(this.Info.VolumeUnknown);
                }
            }
        }

        public struct VirtualStorageType
        {
            public VirtualDeviceType DeviceId;
            public Guid VendorId;

            internal static Guid VendorMicrosoft = new Guid("EC984AEC-A0F9-47e9-901F-71415A66345B");
            internal static Guid VendorUnknown = Guid.Empty;
        }

}
