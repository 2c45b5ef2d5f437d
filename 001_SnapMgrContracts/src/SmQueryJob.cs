/*
 * Defines JobQuery, the filter carried by JobQueryRequest, along with the request and response for
 * updating a job. In JobQuery, the id and date range are nullable, and type, status and keyword
 * are strings. The update request seeds the inherited Job with a new SmJob, in the same way
 * CreateJobRequest does.
 */
using SnapMgrContracts;
using System;
using System.Runtime.Serialization;
using SMCoreContracts;
namespace SnapMgrContracts
{
    [Serializable]
    [DataContract(Namespace = "")]
    public class JobQuery
    {
        /// <summary>
        /// Strings start empty and nullable members start null. ProtectionGroup is never assigned,
        /// so it stays null, unlike Type, Status and Keyword.
        /// </summary>
        public JobQuery()
        {
            Id = null;
            Type = string.Empty;
            Status = string.Empty;
            Keyword = string.Empty;
            StartDateTime = null;
            EndDateTime = null;
            ParentJobID = null;
        }

        [DataMember]
        public long? Id
        {
            get;
            set;
        }

        /// <summary>
        /// Type and Status are strings here, whereas JobInfo and JobStatusRequest carry them as
        /// int?.
        /// </summary>
        [DataMember]
        public string Type
        {
            get;
            set;
        }
        [DataMember]
        public string Status
        {
            get;
            set;
        }

        [DataMember]
        public string Keyword
        {
            get;
            set;
        }

        /// <summary>
        /// Both bounds are nullable, so a query can leave either end of the range open.
        /// </summary>
        [DataMember]
        public DateTime? StartDateTime
        {
            get;
            set;
        }

        [DataMember]
        public DateTime? EndDateTime
        {
            get;
            set;
        }

        [DataMember]
        public long? ParentJobID
        {
            get;
            set;
        }

        [DataMember]
        public string ProtectionGroup
        {
            get;
            set;
        }
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class SmUpdateJobRequest : SmRequest
    {
        public SmUpdateJobRequest() :base()
        {
            // Deserialization skips this constructor, so a received request's Job comes only from
            // the payload.
            this.Job = new SMCoreContracts.SmJob();
        }
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class SmUpdateJobResponse : SmResponse
    {
        public SmUpdateJobResponse()
            :base()
        {
            
        }
    }
}
