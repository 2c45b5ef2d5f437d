/*
 * Defines the request and response for validating policies. The request sends policy names as
 * strings, and the response returns names along with a list of SmPolicy objects. Both constructors
 * start every list empty.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using SMCoreContracts;

namespace SnapMgrContracts
{
    [DataContract]
    public class SmvalidatePolicyRequest : SmRequest
    {
        #region Properties
        [DataMember]
        public List<string> Policies { get; set; }
        #endregion

        public SmvalidatePolicyRequest()
        {
            Policies = new List<string>();
        }

    }

    [DataContract]
    public class SmvalidatePolicyResponse : SmResponse
    {
        #region Properties
        [DataMember]
        public List<string> Policies { get; set; }
        /// <summary>
        /// Holds full SmPolicy objects, unlike Policies, which holds only strings.
        /// </summary>
        [DataMember]
        public List<SmPolicy> AvailablePolicies { get; set; }
        #endregion

        public SmvalidatePolicyResponse() {
            Policies = new List<string>();
            AvailablePolicies = new List<SmPolicy>();
        }
    }
}
