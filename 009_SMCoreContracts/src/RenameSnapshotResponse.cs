/*
 * Holds the outcome of a snapshot rename: an overall SDMessage plus one RenameSnapshotResult per
 * volume, and each result can print itself. The response's ToString joins the per-volume lines and
 * then adds a details line from the overall message. It skips whichever part is null, because some
 * constructors leave the list or the message unset.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [Serializable]
    [DataContract(Namespace = "")]
    public class RenameSnapshotResponse : SmResponseBase
    {
        [DataMember]
        public SDMessage Result { get; set; }
        [DataMember]
        public List<RenameSnapshotResult> SnapshotResults { get; set; }

        public RenameSnapshotResponse()
        {
            Result = new SDMessage();
            SnapshotResults = new List<RenameSnapshotResult>();
        }

        /// <summary>
        /// Leaves SnapshotResults null, which ToString tolerates.
        /// </summary>
        public RenameSnapshotResponse(SDMessage result)
        {
            Result = result;
        }

        /// <summary>
        /// Builds a failure reply by storing the enum as its integer code, together with the text,
        /// in a fresh message; SnapshotResults stays null.
        /// </summary>
        public RenameSnapshotResponse(SDAPIErrors error, string message)
        {
            Result = new SDMessage();
            Result.SDError = (int)error;
            Result.Message = message;
        }

        public RenameSnapshotResponse(List<RenameSnapshotResult> results, SDMessage result)
        {
            // Keeps a reference to the caller's list rather than a copy, so entries added to that
            // list later also appear here.
            SnapshotResults = results;
            Result = result;
        }

        public override string ToString()
        {
            string result = "";
            if ( SnapshotResults != null)
            {
                foreach (RenameSnapshotResult snapshotResult in SnapshotResults)
                {
                    // A result that prints " Volume: v1, Snapshot: s1" gives the line "Rename
                    // Snapshot Result on  Volume: v1, Snapshot: s1", ending in CRLF.
                    result += "Rename Snapshot Result on " + snapshotResult.ToString() + "\r\n";
                }
            }
            if (Result != null)
            {
                result += string.Format("Details: ID={0}, LogLevel={1}, SDError={2}, Message={3}\r\n", Result.ID.ToString(), Result.LogLevel.ToString(), Result.SDError.ToString(), Result.Message);
            }

            return result;
        }
    }

    /// <summary>
    /// This is used to report on the results of a rename of a snapshot based on a particular storage volume.
    /// </summary>
    public class RenameSnapshotResult : SDMessage
    {
        public string StorageVolume { get; set; }
        public string Snapshot { get; set; }
        public string VersionUuid { get; set; }
        public string StorageSystem { get; set; }

        public RenameSnapshotResult()
        {

        }

        public RenameSnapshotResult(string storageVolume, string snapshotName, string storageSystem)
        {
            StorageVolume = storageVolume;
            Snapshot = snapshotName;
            StorageSystem = storageSystem;
        }

        /// <summary>
        /// Null or empty parts are left out, and every part after the volume is prefixed with a
        /// comma and a space, so an empty StorageVolume makes the text start with ", Snapshot:".
        /// </summary>
        public override string ToString()
        {
            string result = "";

            if( !string.IsNullOrEmpty(StorageVolume))
            {
                result += " Volume: " + StorageVolume;
            }
            if( !string.IsNullOrEmpty(Snapshot))
            {
                result += ", Snapshot: " + Snapshot;
            }
            if (!string.IsNullOrEmpty(StorageSystem))
            {
                result += ", StorageSystem: " + StorageSystem;
            }
            if (!string.IsNullOrEmpty(Message))
            {
                result += ", Result: " + Message;
            }

            return result;
        }
    }

    
}
