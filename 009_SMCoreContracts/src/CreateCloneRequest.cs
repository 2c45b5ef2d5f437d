/*
 * Describes a request to clone a path on a storage volume, optionally from a named snapshot, and
 * renders its string fields as switch-style arguments.
 */
using System.Text;

namespace SMCoreContracts
{
    public class CreateCloneRequest : SmRequestBase
    {
        //
        // Summary:
        //     Storage Volume name
        public string StorageVolume { get; set; }
        //
        // Summary:
        //     Source path
        public string SourcePath { get; set; }
        //
        // Summary:
        //     Destination path
        public string DestinationPath { get; set; }
        //
        // Summary:
        //     Snapshot name
        public string Snapshot { get; set; }
        //
        // Summary:
        //     Storage system Id
        public string StorageSystem { get; set; }

        /// <summary>
        /// Nullable, so unset stays distinct from false; neither this flag nor BlockRanges appears
        /// in ToString.
        /// </summary>
        public bool? DestinationExists { get; set; }
        public System.Collections.Generic.List<BlockRange> BlockRanges { get; set; }
        public CreateCloneRequest()
        {
        }

        /// <summary>
        /// Copies the base request fields through the base constructor; every clone-specific field
        /// stays unset.
        /// </summary>
        public CreateCloneRequest(SmRequestBase smRequestBase): base(smRequestBase)
        {
        }

        public CreateCloneRequest(string storageVolume, string srcpath, string destpath, string snapshotName, string storageSystem)
        {
            this.StorageVolume = storageVolume;
            this.Snapshot = snapshotName;
            this.SourcePath = srcpath;
            this.DestinationPath = destpath;
            this.StorageSystem = storageSystem;
        }

        /// <summary>
        /// Adds a switch for each non-empty string field in the order volume, source, destination,
        /// snapshot, storage system. Every switch starts with a space, so the result begins with
        /// one unless nothing is set, when it is empty. CreateCloneDirectoryRequest uses a
        /// different order, with StorageSystem before Snapshot.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            if (!string.IsNullOrEmpty(StorageVolume))
            {
                sb.Append(" -Volume " + StorageVolume);
            }
            if (!string.IsNullOrEmpty(SourcePath))
            {
                sb.Append(" -SourcePath " + SourcePath);
            }
            if (!string.IsNullOrEmpty(DestinationPath))
            {
                sb.Append(" -DestinationPath " + DestinationPath);
            }
            if (!string.IsNullOrEmpty(Snapshot))
            {
                sb.Append(" -Snapshot " + Snapshot);
            }
            if (!string.IsNullOrEmpty(StorageSystem))
            {
                sb.Append(" -StorageSystem " + StorageSystem);
            }

            return sb.ToString();
        }
    }
}
