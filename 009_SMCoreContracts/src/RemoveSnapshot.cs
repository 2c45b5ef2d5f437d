/*
 * Carries a snapshot removal: the request names one snapshot, a storage system and several
 * volumes, and the response holds one RemoveSnapshotResult per volume plus an overall SDMessage.
 * Each type's ToString builds log text, and the request's text takes a command-line flag form.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
#region Common Include files
using SMCoreContracts;
#endregion Common Include files

namespace SMCoreContracts
{
    /// <summary>
    /// This is the actual Result object that will hold the RemoveSnapshot result
    /// </summary>
    public class RemoveSnapshotResult : SDMessage
    {
        public String StorageVolume { get; set; }
        public String Snapshot { get; set; }
        public String StorageSystem { get; set; }

        public RemoveSnapshotResult()
        { }

        public RemoveSnapshotResult(String storageVolume, String snapshotName, String storageSystem)
        {
              StorageVolume = storageVolume;
              Snapshot = snapshotName;
              StorageSystem = storageSystem;
        }

        /// <summary>
        /// Only non-empty parts are appended; the Volume part starts with a space and the others
        /// with a comma, so volume vol1, snapshot s1, no system and message ok give " Volume: vol1,
        /// Snapshot: s1, Result: ok". Message comes from the SDMessage base.
        /// </summary>
        public override System.String ToString()
        {
            StringBuilder sb = new StringBuilder();

            if (!System.String.IsNullOrEmpty(StorageVolume))
            {
                sb.Append(" Volume: " + StorageVolume);
            }
            if (!System.String.IsNullOrEmpty(Snapshot))
            {
                sb.Append(", Snapshot: " + Snapshot);
            }
            if (!System.String.IsNullOrEmpty(StorageSystem))
            {
                sb.Append(", StorageSystem: " + StorageSystem);
            }
            if (!System.String.IsNullOrEmpty(this.Message))
            {
               sb.Append(", Result: " + this.Message);
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// Data contract for RemoveSnapshotResponse
    /// </summary>
    [Serializable]
    [DataContract]
    public class RemoveSnapshotResponse : SmResponseBase
    {
        [DataMember]
        public SDMessage Result { get; set; }

        [DataMember]
        public List<RemoveSnapshotResult> SnapshotResults { get; set; }

        /// <summary>
        /// Starts with an empty message and an empty result list so callers can add to both without
        /// null checks.
        /// </summary>
        public RemoveSnapshotResponse() 
        {
            this.Result = new SDMessage();
            this.SnapshotResults = new List<RemoveSnapshotResult>();
        }
        
        /// <summary>
        /// Leaves SnapshotResults null, which ToString tolerates.
        /// </summary>
        public RemoveSnapshotResponse(SDMessage result) 
        {
            this.Result = result;
        }

        public RemoveSnapshotResponse(List<RemoveSnapshotResult> results, SDMessage result) 
        {
            this.SnapshotResults = results;
            this.Result = result;
        }

        public override System.String ToString()
        {
            StringBuilder sb = new StringBuilder();


            // Each per-volume result becomes its own CRLF-terminated line, written ahead of the
            // single Details line.
            if (this.SnapshotResults != null)
            {
                foreach (var result in SnapshotResults)
                {
                    sb.Append(System.String.Format("Remove Snapshot Result on {0}\r\n", result.ToString()));
                }
            }
            
            
            // The overall Result is skipped when null; otherwise its ID, LogLevel, SDError and
            // Message go on one Details line.
            if (this.Result != null)
            {
                sb.Append(System.String.Format("Details: ID={0}, LogLevel={1}, SDError={2}, Message={3}\r\n", this.Result.ID.ToString(), this.Result.LogLevel.ToString(), this.Result.SDError.ToString(), this.Result.Message));
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// Datacontract for RemoveSnapshotRequest
    /// </summary>
    [Serializable]
    [DataContract]
    public class RemoveSnapshotRequest : SmRequestBase
    {
        [DataMember]
        public List<string> StorageVolumes { get; set; }

        [DataMember]
        public string Snapshot { get; set; }

        [DataMember]
        public string StorageSystem { get; set; }

        public RemoveSnapshotRequest()
        {
        }
        public RemoveSnapshotRequest(List<string> storageVolumes, string snapshotName, string storageSystem)
        {
            this.StorageVolumes = storageVolumes;
            this.Snapshot = snapshotName;
            this.StorageSystem = storageSystem;
        }

        /// <summary>
        /// StorageSystem is not part of the text. For volumes V1 and V2 and snapshot S the output
        /// is " -Volume V1, V2, -Snapshot S", keeping the comma after the last volume.
        /// </summary>
        public override System.String ToString()
        {
            StringBuilder sb = new StringBuilder();

            if ((this.StorageVolumes != null) && (this.StorageVolumes.Count > 0)) //if no storage volumes, we don't append anything to the string
            {
                sb.AppendFormat(" -Volume");
                foreach (string volumePath in this.StorageVolumes)
                {
                    sb.Append(" " + volumePath + ",");
                }
            }
            if (!System.String.IsNullOrEmpty(this.Snapshot))
            {
                sb.AppendFormat(" -Snapshot " + this.Snapshot);
            }

            return sb.ToString();
        }
    }
}
