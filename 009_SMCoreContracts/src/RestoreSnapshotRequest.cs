/*
 * Holds the inputs for restoring a snapshot and renders them as command-line style flags; whether
 * the request is file-level or volume-level decides which fields appear.
 */
using System;
using System.Text;

namespace SMCoreContracts
{
    /// <summary>
    /// This is the actual Request object that will hold the request components
    /// </summary>
    public class RestoreSnapshotRequest : SmRequestBase
    {
        public String StorageVolume { get; set; }
        public String Snapshot { get; set; }
        public String StorageSystem { get; set; }
        public String Path { get; set; }
        public bool FileLevelRestore { get; set; }
        public bool NoRecursiveRestore { get; set; }

        public RestoreSnapshotRequest()
        { }

        /// <summary>
        /// Defaults to a file-level, recursive restore with no path, whereas the parameterless
        /// constructor leaves FileLevelRestore false.
        /// </summary>
        public RestoreSnapshotRequest(String storageVolume, String snapshotName, String storageSystem, String path = null,bool fileLevelRestore = true,bool noRecursiveRestore = false)
        {
              StorageVolume = storageVolume;
              Snapshot = snapshotName;
              Path = path;
              StorageSystem = storageSystem;
              FileLevelRestore = fileLevelRestore;
              NoRecursiveRestore = noRecursiveRestore;
        }

         /// <summary>
         /// StorageSystem is never printed. With the defaults, path C:\data and snapshot S the
         /// result is " -Path C:\data -Snapshot S"; with FileLevelRestore false and volume vol1 it
         /// is " -Volume vol1 -Snapshot S".
         /// </summary>
         public override System.String ToString()
        {
            StringBuilder sb = new StringBuilder();

            if (FileLevelRestore)
            {
                if (!System.String.IsNullOrEmpty(Path))
                {
                    sb.Append(" -Path " + Path);
                }
                if (NoRecursiveRestore)
                {
                    sb.AppendFormat(" -NoRecursiveRestore");
                }
            } 
            else
            {
                if (!System.String.IsNullOrEmpty(StorageVolume))
                {
                    sb.Append(" -Volume " + StorageVolume);
                }
            }
            if (!System.String.IsNullOrEmpty(Snapshot))
            {
                sb.AppendFormat(" -Snapshot " + Snapshot);
            }

            return sb.ToString();
        }
     }
}
