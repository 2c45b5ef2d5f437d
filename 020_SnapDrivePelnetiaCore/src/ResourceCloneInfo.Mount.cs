using SMCoreContracts;

namespace SnapDrive.Pelnetia.Core
{
    /// <summary>
    /// What a mount strategy records for a resource it clones: the source volume and its clone,
    /// the storage system they are on, and the result of mounting.
    /// </summary>
    public partial class ResourceCloneInfo
    {
        public SDStorageResource OriginalStorageResource { get; set; }

        public SDStorageResource NewStorageResource { get; set; }

        public SDStorageSystemId StorageSystemId { get; set; }

        public MountResult MountResult { get; set; }
    }
}
