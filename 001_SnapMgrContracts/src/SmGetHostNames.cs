/*
 * Defines the request and response for fetching host names as key-value entries. The request adds
 * nothing to SmRequest.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using SMCoreContracts;

namespace SnapMgrContracts
{
    [DataContract]
    public class SmGetHostNamesRequest : SmRequest
    {
        #region Properties
        #endregion
    }

    [DataContract]
    public class SmGetHostNamesResponse : SmResponse
    {
        #region Properties
        [DataMember]
        public List<SmKeyValue> KeyValue { get; set; }
        #endregion

        public SmGetHostNamesResponse()
        {
            // Starts the list empty, so an unfilled response enumerates to zero entries instead of
            // throwing.
            KeyValue = new List<SmKeyValue>();
        }
    }
}
