/*
 * Defines two request and response pairs for listing policy names as key-value entries. One pair
 * is unfiltered, and the other filters by a type string and an optional schedule flag. Each
 * response constructor starts its list empty.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SMCoreContracts;

namespace SnapMgrContracts
{
    [DataContract]
    public class SmGetPolicyNamesRequest : SmRequest
    {
        #region Properties
        #endregion
    }

    [DataContract]
    public class SmGetPolicyNamesResponse : SmResponse
    {
        #region Properties
        [DataMember]
        public List<SmKeyValue> KeyValue { get; set; }
        #endregion

        public SmGetPolicyNamesResponse()
        {
            KeyValue = new List<SmKeyValue>();
        }
    }

    [DataContract]
    public class SmGetPolicyNamesByTypeRequest : SmRequest
    {
        #region Properties
        /// <summary>
        /// These member names are lowercase, and without a Name setting they become the serialized
        /// element names, so renaming them changes the wire format.
        /// </summary>
        [DataMember]
        public string type { get; set; }
        /// <summary>
        /// Nullable, so null, true and false are three distinct values in the request.
        /// </summary>
        [DataMember]
        public Nullable<Boolean> hasSchedule { get; set; }
        #endregion
    }

    [DataContract]
    public class SmGetPolicyNamesByTypeResponse : SmResponse
    {
        #region Properties
        [DataMember]
        public List<SmKeyValue> KeyValue { get; set; }
        #endregion

        public SmGetPolicyNamesByTypeResponse()
        {
            KeyValue = new List<SmKeyValue>();
        }
    }
}
