/*
 * Holds a virtual disk's location, its full path as a storage resource, a snapshot GUID, an
 * optional type and an optional shared flag. The Nullable members keep an unset value distinct
 * from a real one.
 */
namespace SMCoreContracts.Virtualization
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    [DataContract]
    public class VirtualDiskAttributes
    {
        [DataMember]
        public string Location { get; set; }
        [DataMember]
        public SDStorageResource FullPath { get; set; }
        [DataMember]
        public string SnapShotGuid { get; set; }
        [DataMember]
        public Nullable<VirtualDiskType> Type { get; set; }
        [DataMember]
        public Nullable<bool> Shared { get; set; }

        public override string ToString()
        {
            // Delegates to the full path's own ToString, or returns an empty string when there is
            // no path.
            if (FullPath != null)
            {
                return FullPath.ToString();
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
