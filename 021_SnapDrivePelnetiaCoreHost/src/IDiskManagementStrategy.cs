/*
 * Contract of three disk operations, each taking a request object. Only SetPartitionAttribute
 * returns a response; the other two return nothing.
 */
namespace SnapDrive.Pelnetia.Core.Host
{
    public interface IDiskManagementStrategy
    {
        void InitializeDisk(InitializeStorageDiskRequest initializeStorageDiskRequest);

        void MountDisk(MountStorageDiskRequest mountStorageDiskRequest);

        SetPartitionAttributeResponse SetPartitionAttribute(SetPartitionAttributeRequest setPartitionAttributeRequest);

    }
}
