/*
 * Contract with one operation that turns an AddClusterDiskRequest into its response.
 */
namespace SnapDrive.Pelnetia.Core.Host
{
    using SMCoreContracts;
    public interface IClusterResourceManagementStrategy
    {
        AddClusterDiskResponse AddClusterDisk(AddClusterDiskRequest request);
    }
}
