/*
 * Holds the inputs for renaming a snapshot on one or more storage volumes as a data contract, and
 * ToString renders them as a line of flag-style text for display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [Serializable]
    [DataContract(Namespace = "")]
    public class RenameSnapshotRequest : SmRequestBase
    {
        [DataMember]
        public List<string> StorageVolumes { get; set; }

        [DataMember]
        public string Snapshot { get; set; }

        [DataMember]
        public string NewName { get; set; }

        [DataMember]
        public string StorageSystem { get; set; }

        public RenameSnapshotRequest()
        {
            // Starts with an empty list, so callers can add volumes and ToString does not meet a
            // null list on a newly built request.
            StorageVolumes = new List<string>();
        }

        public RenameSnapshotRequest(IEnumerable<string> storageVolumes, string snapshotName, string newName, string storageSystem )
        {
            // Copies the given sequence into a new list, so later changes to the caller's
            // collection do not reach this request; a null sequence throws here.
            StorageVolumes = new List<string>(storageVolumes);
            Snapshot = snapshotName;
            NewName = newName;
            StorageSystem = storageSystem;
        }

        public override string ToString()
        {
            string result = "";
            
            if( (StorageVolumes != null) &&
                (StorageVolumes.Count() > 0))
            {
                // Every volume is followed by a comma, so volumes v1 and v2 yield " -Volume v1,
                // v2,".
                result += " -Volume";
                foreach (string resource in StorageVolumes)
                {
                    result += " " + resource + ",";
                }
            }
            if (!string.IsNullOrEmpty(Snapshot))
            {
                result += " -Snapshot " + Snapshot;
            }
            if (!string.IsNullOrEmpty(NewName))
            {
                result += " -NewName " + NewName;
            }
            if (!string.IsNullOrEmpty(StorageSystem))
            {
                result += " -StorageSystem " + StorageSystem;
            }

            return result;
        }
    }
}
