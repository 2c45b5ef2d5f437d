/*
 * Defines the wire messages for adding files to a shadow copy. The request names a CIFS share, a
 * shadow copy client id and the file paths. The response carries an SDMessage result plus the
 * StorageControllerShadowCopyId declared alongside the snapshot-save messages. It also defines
 * ShadowCopyEmsInfo, the event record that GetCifsShadowCopyEmsMessageResponse collects. Callers
 * check the request with IsValid before acting on it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [DataContract]
    public class AddFilesToShadowCopyRequest : SmRequestBase
    {
        [DataMember]
        public String CifsSharePath { get; set; }

        [DataMember]
        public String ShadowcopyClientId { get; set; }

        [DataMember]
        public List<String> CifsFilePaths { get; set; }

        [DataMember]
        public String StorageSystem { get; set; }

        public AddFilesToShadowCopyRequest()
        {
        }

        /// <summary>
        /// StorageSystem stays null here; the four-argument overload sets it. The list is stored by
        /// reference, not copied, so later changes to the caller's list show up in the request.
        /// </summary>
        public AddFilesToShadowCopyRequest(String cifsSharePath, String shadowCopyId, List<String> cifsFilePaths)
        {
            this.CifsSharePath = cifsSharePath;
            this.ShadowcopyClientId = shadowCopyId;
            this.CifsFilePaths = cifsFilePaths;
        }

        public AddFilesToShadowCopyRequest(String cifsSharePath, String shadowCopyId, List<String> cifsFilePaths, String storageSystem)
        {
            this.CifsSharePath = cifsSharePath;
            this.ShadowcopyClientId = shadowCopyId;
            this.CifsFilePaths = cifsFilePaths;
            this.StorageSystem = storageSystem;
        }

        /// <summary>
        /// Returns false when the share path or client id is null or empty, or when the path list
        /// is null or has no items. StorageSystem is not checked, and the individual paths are not
        /// inspected, so a list holding a single null entry still passes.
        /// </summary>
        public Boolean IsValid()
        {
            if (String.IsNullOrEmpty(CifsSharePath) ||
                String.IsNullOrEmpty(ShadowcopyClientId) ||
                CifsFilePaths == null ||
                CifsFilePaths.Count <= 0)
            {
                return false;
            }

            return true;
        }
    }

    [DataContract]
    public class AddFilesToShadowCopyResponse : SmResponseBase
    {
        [DataMember]
        public StorageControllerShadowCopyId ShadowCopyId { get; set; }

        [DataMember]
        public SDMessage Result { get; set; }

        /// <summary>
        /// Both constructors without a result argument create a fresh SDMessage, so Result is not
        /// null after them; the ones taking a result store whatever is passed, including null.
        /// </summary>
        public AddFilesToShadowCopyResponse()
        {
            this.Result = new SDMessage();
        }

        public AddFilesToShadowCopyResponse(SDMessage result)
        {
            this.Result = result;
        }

        public AddFilesToShadowCopyResponse(StorageControllerShadowCopyId shadowCopyId)
        {
            this.Result = new SDMessage();
            this.ShadowCopyId = shadowCopyId;
        }

        public AddFilesToShadowCopyResponse(SDMessage result, StorageControllerShadowCopyId shadowCopyId)
        {
            this.Result = result;
            this.ShadowCopyId = shadowCopyId;
        }
    }

    [DataContract]
    public class ShadowCopyEmsInfo
    {
        [DataMember]
        public String StorageSystem { get; set; }

        [DataMember]
        public String EmsSeverity { get; set; }

        [DataMember]
        public String Event { get; set; }

        [DataMember]
        public Int64? EventXmlLen { get; set; }

        [DataMember]
        public Decimal? KernelGen { get; set; }

        [DataMember]
        public Decimal? KernelSeqNum { get; set; }

        [DataMember]
        public String MessageName { get; set; }

        [DataMember]
        public String Node { get; set; }

        [DataMember]
        public Int64? NumSuppressedSinceLast { get; set; }

        [DataMember]
        public Int64? SeqNum { get; set; }

        [DataMember]
        public String Severity { get; set; }

        [DataMember]
        public String Source { get; set; }

        [DataMember]
        public DateTime? TimeDT { get; set; }
    }
}
