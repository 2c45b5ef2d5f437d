/*
 * Holds a storage system name and a volume name as one value.
 */
namespace SnapDrive.Pelnetia.Core
{
    internal struct StorageSystemToVolumePair
    {
        internal string storageSystem;
        internal string volumename;
    }
}
