/*
 * Response contract for detaching a policy; it adds no members beyond those of SmResponse.
 */
using System;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    #region SCOM DetachPolicy Message
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmDetachPolicyResponse : SmResponse
    {
        public SmDetachPolicyResponse()
        {

        }
    }
    #endregion
}
