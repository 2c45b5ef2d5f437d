using System;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    /// <summary>
    /// Common base of the responses; each response holds its own result.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "")]
    public class SmResponseBase
    {
        public SmResponseBase()
        {
        }

        /// <summary>
        /// The base holds no members of its own, so there is nothing to take over.
        /// </summary>
        public SmResponseBase(SmResponseBase smResponseBase)
        {
        }
    }
}
