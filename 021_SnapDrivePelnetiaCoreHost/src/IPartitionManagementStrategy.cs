/*
 * Contract of ten disk and partition operations. Each takes one SMCoreContracts request and
 * returns the matching SMCoreContracts response type. There is no using directive here, so every
 * type is written with its full SMCoreContracts prefix. No order of calls is declared.
 * Implementers decide which steps a caller must run first.
 */
namespace SnapDrive.Pelnetia.Core.Host
{
    public interface IPartitionManagementStrategy
    {
        SMCoreContracts.InitializeDiskResponse Initialize(SMCoreContracts.InitializeDiskRequest request);

        SMCoreContracts.CreatePartitionResponse CreatePartition(SMCoreContracts.CreatePartionRequest request);

        SMCoreContracts.ConnectDiskResponse ConnectDisk(SMCoreContracts.ConnectDiskRequest request);

        SMCoreContracts.SetDiskAttributesResponse SetDiskAttributes(SMCoreContracts.SetDiskAttributesRequest request);

        SMCoreContracts.OnlineDiskResponse OnlineDisk(SMCoreContracts.OnlineDiskRequest request);

        SMCoreContracts.OfflineDiskResponse OfflineDisk(SMCoreContracts.OfflineDiskRequest request);

        SMCoreContracts.AddPartitionAccessPathResponse AddPartitionAccessPath(SMCoreContracts.AddPartitionAccessPathRequest request);

        SMCoreContracts.ResizeDiskResponse ResizeDisk(SMCoreContracts.ResizeDiskRequest request);

        SMCoreContracts.GetSupportedSizeResponse GetSupportedSize(SMCoreContracts.GetSupportedSizeRequest request);

        SMCoreContracts.CreateWindowsFileSystemResponse CreateWindowsFileSystem(SMCoreContracts.CreateWindowsFileSystemRequest request);
    }
}
