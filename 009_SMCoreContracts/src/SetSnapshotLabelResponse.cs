/*
 * Response wrapping the result of setting snapshot attributes.
 */
using System;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [Serializable]
    [DataContract(Namespace = "")]
    public class SetSnapshotLabelResponse : SmResponseBase
    {
        [DataMember]
        public SDSnapshotSetAttributesResult SnapshotSetAttributesResult { get; set; }
        /// <summary>
        /// New instances get an empty result rather than null; the other constructor stores
        /// whatever it is given, including null.
        /// </summary>
        public SetSnapshotLabelResponse()
        {
            SnapshotSetAttributesResult = new SDSnapshotSetAttributesResult();
        }

        public SetSnapshotLabelResponse(SDSnapshotSetAttributesResult result)
        {
            SnapshotSetAttributesResult = result;
        }
    }
}
