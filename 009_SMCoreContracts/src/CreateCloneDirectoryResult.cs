/*
 * Records the volume, source and destination of a completed directory clone; as an SDMessage
 * subtype it also carries that type's status fields.
 */
using System.Text;

namespace SMCoreContracts
{
    public class CreateCloneDirectoryResult : SDMessage
    {
        public string StorageVolume { get; set; }

        public string SourceDirectory { get; set; }

        public string DestinationDirectory { get; set; }

        public CreateCloneDirectoryResult()
        {
        }

        public CreateCloneDirectoryResult(string storageVolume, string srcpath, string destpath)
        {
            this.StorageVolume = storageVolume;
            this.SourceDirectory = srcpath;
            this.DestinationDirectory = destpath;
        }

        /// <summary>
        /// Joins only the non-empty fields, each bringing its own leading separator. Example: vol1,
        /// /a, /b give " Volume: vol1, SourceDirectory: /a, DestinationDirectory: /b"; with the
        /// volume empty the text starts with ", SourceDirectory:".
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            if (!string.IsNullOrEmpty(StorageVolume))
            {
                sb.Append(" Volume: " + StorageVolume);
            }
            if (!string.IsNullOrEmpty(SourceDirectory))
            {
                sb.Append(", SourceDirectory: " + SourceDirectory);
            }
            if (!string.IsNullOrEmpty(DestinationDirectory))
            {
                sb.Append(", DestinationDirectory: " + DestinationDirectory);
            }

            return sb.ToString();
        }
    }
}
