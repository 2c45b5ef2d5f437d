/*
 * Carries a request to delete a named snapshot at one LUN location, and a response that wraps an
 * SDMessage. Neither request constructor sets Location, so it stays null until assigned.
 */
using System;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [Serializable]
    [DataContract]
    public class SDDeleteSnapShotRequest
    {
        [DataMember]
        public LunLocation Location { get; set; }

        [DataMember]
        public string SnapshotName { get; set; }
        
        public SDDeleteSnapShotRequest()
        {
            SnapshotName = null;
        }
        public SDDeleteSnapShotRequest(string snapshotName)
        {
            SnapshotName = snapshotName;
        }
    }

    [Serializable]
    [DataContract]
    public class SDDeleteSnapShotResponse
    {
        [DataMember]
        public SDMessage Message { get; set; }

        /// <summary>
        /// Starts from a no-error message.
        /// </summary>
        public SDDeleteSnapShotResponse()
        {
            Message = new SDMessage();
            Message.SDError = 0; //No Error
        }
        public SDDeleteSnapShotResponse(SDMessage message)
        {
            Message = message;
        }
    }

}
