/*
 * Lists the disk operations, from creating to mounting, that callers tell apart.
 */
namespace SnapDrive.Pelnetia.Core
{
    public enum DiskOperationContext
    {
        CreateDisk,
        MountDisk,
        ConnectDisk,
        MapTargetLun,
        MountSecondaryDisk
    }
}
