/*
 * Mirrors the native cluster version structure with a sequential Unicode layout, so the two
 * 64-char string fields are fixed buffers stored inline. VendorId and ClusterServicePack convert
 * those buffers into managed strings.
 */
using System.Runtime.InteropServices;

namespace SnapDrive.HostUtilities.ClusApi
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct CLUSTERVERSIONINFO
    {
        public uint dwVersionInfoSize;
        public ushort MajorVersion;
        public ushort MinorVersion;
        public ushort BuildNumber;
        internal unsafe fixed char szVendorId[64];
        internal unsafe fixed char szCSDVersion[64];
        public uint dwClusterHighestVersion;
        public uint dwClusterLowestVersion;
        public uint dwFlags;
        public uint dwReserved;

        public unsafe string VendorId
        {
            get
            {
                // Pinning the fixed buffer yields a char pointer; the string constructor reads up
                // to the first null char, and any trailing nulls are trimmed.
                fixed (char* vendorId = this.szVendorId)
                {
                    return new string(vendorId).TrimEnd('\0');
                }
            }
        }

        public unsafe string ClusterServicePack
        {
            get
            {
                fixed (char* servicePack = this.szCSDVersion)
                {
                    return new string(servicePack).TrimEnd('\0');
                }
            }
        }
    }
}
