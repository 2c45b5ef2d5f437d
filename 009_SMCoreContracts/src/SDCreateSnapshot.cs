/*
 * Carries the request and response for creating a snapshot of a list of LUNs. The request names
 * the LUNs, the snapshot and whether a SnapMirror update is started. The response wraps an
 * SDMessage whose SDError is 0 when nothing failed.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [Serializable]
    [DataContract]
    public class SDCreateSnapshotRequest
    {
        [DataMember]
        public List<LunLocation> LunLocations { get; set; }

        [DataMember]
        public string SnapshotName { get; set; }
        [DataMember]
        public bool InitiateSnapMirrorUpdate { get; set; }
        /// <summary>
        /// LunLocations is not set by either constructor and stays null until a caller assigns it.
        /// </summary>
        public SDCreateSnapshotRequest()
        {
            SnapshotName = null;
            InitiateSnapMirrorUpdate = false;
        }
        public SDCreateSnapshotRequest(string snapshotName, bool initiateSnapMirrorUpdate)
        {
            SnapshotName = snapshotName;
            InitiateSnapMirrorUpdate = initiateSnapMirrorUpdate;
        }
    }

    [Serializable]
    [DataContract]
    public class SDCreateSnapshotResponse
    {
        [DataMember]
        public SDMessage Message { get; set; }

        /// <summary>
        /// The parameterless constructor reports no error by default, so a handler changes SDError
        /// only when something fails.
        /// </summary>
        public SDCreateSnapshotResponse()
        {
            Message = new SDMessage();
            Message.SDError = 0; //No Error
        }
        public SDCreateSnapshotResponse(SDMessage message)
        {
            Message = message;
        }
    }

}
