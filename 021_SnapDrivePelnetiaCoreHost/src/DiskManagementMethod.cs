/*
 * Three named options for a disk management method, numbered 0 to 2.
 */
namespace SnapDrive.Pelnetia.Core.Host
{
    public enum DiskManagementMethod
    {
        cmdlet,
        wmi,
        winApi
    }
}
