/*
 * Holds two pairs of contracts. One sets attributes for the snapshot named in Snapshotname over
 * the drives listed in DriveInput, reusing the SnapshotDriveInput type from snapshot creation. The
 * other asks whether a filer, given by name, supports unlocked clones. Each response wraps an
 * SDMessage that defaults to SDError 0.
 */
using System;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [Serializable]
    [DataContract]
    public class SDSetDatasetAttribRequest
    {
        [DataMember]
        public string Snapshotname { get; set; }

        [DataMember]
        public SnapshotDriveInput DriveInput { get; set; }

        /// <summary>
        /// DriveInput is left null by both constructors.
        /// </summary>
        public SDSetDatasetAttribRequest()
        {
            Snapshotname = null;
        }
        public SDSetDatasetAttribRequest(string snapshotname)
        {
            Snapshotname = snapshotname;
        }
    }

    [Serializable]
    [DataContract]
    public class SDSetDatasetAttribResponse
    {
        [DataMember]
        public SDMessage Message { get; set; }

        public SDSetDatasetAttribResponse()
        {
            Message = new SDMessage();
            Message.SDError = 0; //No Error
        }
        public SDSetDatasetAttribResponse(SDMessage message)
        {
            Message = message;
        }
    }

    [Serializable]
    [DataContract]
    public class SDIsUnlockedCloneSupportedRequest
    {
        [DataMember]
        public string FilerName { get; set; }

        public SDIsUnlockedCloneSupportedRequest()
        {
            FilerName = null;
        }
        public SDIsUnlockedCloneSupportedRequest(string filerName)
        {
            FilerName = filerName;
        }
    }

    [Serializable]
    [DataContract]
    public class SDIsUnlockedCloneSupportedResponse
    {
        [DataMember]
        public SDMessage Message { get; set; }

        /// <summary>
        /// Returned as a ushort rather than a bool. No constructor sets it, so it stays 0 unless
        /// the handler assigns it.
        /// </summary>
        [DataMember]
        public ushort IsSupported { get; set; }

        public SDIsUnlockedCloneSupportedResponse()
        {
            Message = new SDMessage();
            Message.SDError = 0; //No Error
        }
        public SDIsUnlockedCloneSupportedResponse(SDMessage message)
        {
            Message = message;
        }
    }

}
