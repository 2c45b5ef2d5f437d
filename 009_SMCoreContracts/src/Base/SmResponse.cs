using System;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    /// <summary>
    /// A SnapManager response: the result, the job it ran under and the workflow context handed back.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "")]
    public class SmResponse : SmResponseBase
    {
        public SmResponse()
        {
            Result = new SMResult();
        }

        [DataMember(Order = 0)]
        public SMResult Result { get; set; }

        [DataMember(Order = 1)]
        public SmJob Job { get; set; }

        [DataMember(Order = 2)]
        public SmContext Context { get; set; }
    }
}
