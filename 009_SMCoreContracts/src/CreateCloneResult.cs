/*
 * Records the volume, source, destination and snapshot of a finished clone as an SDMessage
 * subtype, with a readable summary.
 */
using System.Linq;
using System.Text;


namespace SMCoreContracts
{
    public class CreateCloneResult : SDMessage
    {
        public string StorageVolume { get; set; }

        public string SourcePath { get; set; }

        public string DestinationPath { get; set; }

        public string Snapshot { get; set; }

        public CreateCloneResult()
        {
        }

        /// <summary>
        /// Unlike CreateCloneRequest, it carries no storage system.
        /// </summary>
        public CreateCloneResult(string storageVolume, string srcpath, string destpath, string snapshotName)
        {
            this.StorageVolume = storageVolume;
            this.SourcePath = srcpath;
            this.DestinationPath = destpath;
            this.Snapshot = snapshotName;
        }

        /// <summary>
        /// Appends only non-empty fields in the order volume, source, destination, snapshot, each
        /// with its own separator. Example: volume vol1 and snapshot s1 alone give " Volume: vol1,
        /// Snapshot: s1"; with the volume empty the text starts with a comma.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            if (!string.IsNullOrEmpty(StorageVolume))
            {
                sb.Append(" Volume: " + StorageVolume);
            }
            if (!string.IsNullOrEmpty(SourcePath))
            {
                sb.Append(", SourcePath: " + SourcePath);
            }
            if (!string.IsNullOrEmpty(DestinationPath))
            {
                sb.Append(", DestinationPath: " + DestinationPath);
            }
            if (!string.IsNullOrEmpty(Snapshot))
            {
                sb.Append(", Snapshot: " + Snapshot);
            }
            return sb.ToString();
        }
    }
}
