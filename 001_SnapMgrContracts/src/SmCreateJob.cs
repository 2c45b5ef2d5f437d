/*
 * Defines the request and response for creating a job. The request carries the job's type, name,
 * payload, optional parent and protection group name, and the response adds nothing to SmResponse.
 */
using System;
using System.Runtime.Serialization;
using SMCoreContracts;

namespace SnapMgrContracts
{
    [Serializable]
    [DataContract(Namespace = "")]
    public class CreateJobRequest : SmRequest
    {
        public CreateJobRequest() :base()
        {
            // Seeds the inherited Job with a new SmJob so callers can fill it without a null
            // check. A deserialized request skips this step.
            this.Job = new SMCoreContracts.SmJob();
        }

        [DataMember]
        public JobType JobType { get; set; }

        [DataMember]
        public string JobName { get; set; }

        [DataMember]
        public byte[] JobData { get; set; }

        [DataMember]
        public long? ParentJobID { get; set; }

        [DataMember]
        public long NsmObjectId { get; set; }

        [DataMember]
        public string ProtectionGroupName
        {
            get;
            set;
        }
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class CreateJobResponse : SmResponse
    {
        public CreateJobResponse():base()
        {
        }
    }
}
