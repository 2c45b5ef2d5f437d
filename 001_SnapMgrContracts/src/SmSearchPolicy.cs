/*
 * Defines the request and response for searching policies, and the response starts with an empty
 * list. Unlike the other contracts here, these classes carry no DataContract or DataMember
 * attributes.
 */
using System.Collections.Generic;
using SMCoreContracts;

namespace SnapMgrContracts
{
    public class SmSearchPolicyRequest : SmRequest
    {
        #region Properties
        #endregion
    }

    public  class SmSearchPolicyResponse : SmResponse
    {
        #region Properties
        public  List<SmPolicy> Policies { get; set; }
        #endregion

        public SmSearchPolicyResponse()
        {
            Policies = new List<SmPolicy>();
        }
    }
}
