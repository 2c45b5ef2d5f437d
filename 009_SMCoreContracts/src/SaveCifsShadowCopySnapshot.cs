/*
 * Defines the request and response for saving a CIFS shadow copy snapshot. It also defines
 * StorageControllerShadowCopyId, the pair of set id and copy id that AddFilesToShadowCopyResponse
 * returns. The request is checked with IsValid, and the response wraps an SDMessage result.
 */
using System;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [DataContract]
    public class SaveCifsShadowCopySnapshotRequest : SmRequestBase
    {
        [DataMember]
        public String CifsSharePath { get; set; }

        [DataMember]
        public String ShadowcopySetId { get; set; }

        [DataMember]
        public String StorageSystem { get; set; }

        public SaveCifsShadowCopySnapshotRequest()
        {
        }

        public SaveCifsShadowCopySnapshotRequest(String cifsSharePath, String shadowCopySetId)
        {
            this.CifsSharePath = cifsSharePath;
            this.ShadowcopySetId = shadowCopySetId;
        }

        public SaveCifsShadowCopySnapshotRequest(String cifsSharePath, String shadowCopySetId, String storageSystem)
        {
            this.CifsSharePath = cifsSharePath;
            this.ShadowcopySetId = shadowCopySetId;
            this.StorageSystem = storageSystem;
        }

        /// <summary>
        /// Requires a non-empty share path and shadow copy set id; StorageSystem may be null or
        /// empty and the request still passes.
        /// </summary>
        public Boolean IsValid()
        {
            if (String.IsNullOrEmpty(CifsSharePath) ||
                String.IsNullOrEmpty(ShadowcopySetId))
            {
                return false;
            }

            return true;
        }
    }

    [DataContract]
    public class SaveCifsShadowCopySnapshotResponse : SmResponseBase
    {
        [DataMember]
        public SDMessage Result { get; set; }

        /// <summary>
        /// Starts with a new SDMessage so Result is not null; the other constructor stores the
        /// given result even when it is null.
        /// </summary>
        public SaveCifsShadowCopySnapshotResponse()
        {
            this.Result = new SDMessage();
        }

        public SaveCifsShadowCopySnapshotResponse(SDMessage result)
        {
            this.Result = result;
        }
    }

    [DataContract]
    public class StorageControllerShadowCopyId
    {
        [DataMember]
        public String ShadowCopySetId { get; set; }

        [DataMember]
        public String ShadowCopyId { get; set; }

        public StorageControllerShadowCopyId()
        {
        }

        /// <summary>
        /// Both ids are stored as given with no checks; the parameterless constructor leaves both
        /// null.
        /// </summary>
        public StorageControllerShadowCopyId(String shadowcopySetId, String shadowcopyId)
        {
            this.ShadowCopySetId = shadowcopySetId;
            this.ShadowCopyId = shadowcopyId;
        }
    }
}
