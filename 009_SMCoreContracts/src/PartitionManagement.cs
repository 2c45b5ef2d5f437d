/*
 * Declares disk and partition operations with no WCF contract attributes: initializing,
 * partitioning, connecting, setting attributes, bringing disks online or offline, adding access
 * paths, resizing, querying supported size and creating a Windows file system. Each method takes
 * its own request type and returns its own response type.
 */
using System.ServiceModel;

namespace SMCoreContracts
{
    public interface PartitionManagement
    {
        InitializeDiskResponse Initialize(InitializeDiskRequest request);
        CreatePartitionResponse CreatePartition(CreatePartionRequest request);
        ConnectDiskResponse ConnectDisk(ConnectDiskRequest request);
        SetDiskAttributesResponse SetDiskAttributes(SetDiskAttributesRequest request);
        OnlineDiskResponse OnlineDisk(OnlineDiskRequest request);
        OfflineDiskResponse OfflineDisk(OfflineDiskRequest request);
        AddPartitionAccessPathResponse AddPartitionAccessPath(AddPartitionAccessPathRequest request);
        ResizeDiskResponse ResizeDisk(ResizeDiskRequest request);
        GetSupportedSizeResponse GetSupportedSize(GetSupportedSizeRequest request);
        CreateWindowsFileSystemResponse CreateWindowsFileSystem(CreateWindowsFileSystemRequest request);
    }
}
