/*
 * Partition styles stored as ushort: Unknown 0, MBR 1, GPT 2.
 */
namespace SnapDrive.Pelnetia.Core.Host
{
    public enum DiskPartitionStyle : ushort
    {
        Unknown = 0,
        MBR,
        GPT
    }
}
