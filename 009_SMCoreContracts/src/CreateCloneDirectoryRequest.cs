/*
 * Describes a request to clone a directory on a storage volume, optionally from a snapshot, and
 * renders it as a switch-style argument string.
 */
using System.Text;

namespace SMCoreContracts
{
    public class CreateCloneDirectoryRequest : SmRequestBase
    {
        //
        // Summary:
        //     Storage Volume name
        public string StorageVolume { get; set; }
        //
        // Summary:
        //     Source path
        public string SourceDirectory { get; set; }
        //
        // Summary:
        //     Destination path
        public string DestinationDirectory { get; set; }
        //Withe content true for Copy clone directory, false for create empty clone directory
        public bool WithContent { get; set; }
        //
        // Summary:
        //     Snapshot name
        public string Snapshot { get; set; }
        //
        // Summary:
        //     Storage system Id
        public string StorageSystem { get; set; }

        public CreateCloneDirectoryRequest()
        {
        }

        /// <summary>
        /// withContent defaults to true here, whereas the parameterless constructor leaves
        /// WithContent at false.
        /// </summary>
        public CreateCloneDirectoryRequest(string storageVolume, string srcpath, string destpath, string snapshotName, string storageSystem, bool withContent = true)
        {
            this.StorageVolume = storageVolume;
            this.SourceDirectory = srcpath;
            this.DestinationDirectory = destpath;
            this.Snapshot = snapshotName;
            this.StorageSystem = storageSystem;
            this.WithContent = withContent;
        }

        /// <summary>
        /// Appends a switch only for each non-empty string field, in the fixed order volume,
        /// source, destination, storage system, snapshot, then always appends WithContent. Example:
        /// volume vol1, source /a, destination /b and WithContent true give "-Volume vol1
        /// -SourcePath /a -DestinationPath /b -WithContent true ". When StorageVolume is empty the
        /// text begins with a space.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            if (!string.IsNullOrEmpty(StorageVolume))
            {
                sb.Append("-Volume " + StorageVolume);
            }
            if (!string.IsNullOrEmpty(SourceDirectory))
            {
                sb.Append(" -SourcePath " + SourceDirectory);
            }
            if (!string.IsNullOrEmpty(DestinationDirectory))
            {
                sb.Append(" -DestinationPath " + DestinationDirectory);
            }
            if (!string.IsNullOrEmpty(StorageSystem))
            {
                sb.Append(" -StorageSystem " + StorageSystem);
            }
            if (!string.IsNullOrEmpty(Snapshot))
            {
                sb.Append(" -Snapshot " + Snapshot);
            }
            if (WithContent)
            {
                // AppendFormat gets no arguments, so the text is appended as is, trailing space
                // included.
                sb.AppendFormat(" -WithContent true ");
            }
            else
            {
                sb.AppendFormat(" -WithContent false ");
            }
            return sb.ToString();
        }
    }
}
