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

        /// <summary>
        /// A response to the given request: it carries the request's job and context.
        /// </summary>
        public SmResponse(SmRequest request)
            : this()
        {
            if (request == null)
            {
                return;
            }
            Job = request.Job;
            Context = request.Context;
        }

        [DataMember(Order = 0)]
        public SMResult Result { get; set; }

        [DataMember(Order = 1)]
        public SmJob Job { get; set; }

        [DataMember(Order = 2)]
        public SmContext Context { get; set; }
    }
}
