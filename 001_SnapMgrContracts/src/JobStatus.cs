/*
 * Defines the request and response contracts for three job operations built on SmRequest and
 * SmResponse. These cover reading job status and messages, querying job records through a JobQuery
 * filter, and purging jobs within a time window. JobQueryResponse starts Results as an empty list
 * and JobPurgeResponse starts JobsPurged at zero, while JobStatusResponse has no constructor, so
 * its lists start as null. DataContractSerializer does not run constructors when it rebuilds an
 * object, so a received response that lacks a member still holds null there.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SMCoreContracts;

namespace SnapMgrContracts
{
    /// <summary>
    /// Every filter here is nullable or a reference type, so an unset filter serializes as null
    /// rather than as a default such as 0 or false.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "")]
    public class JobStatusRequest : SmRequest
    {
        [DataMember]
        public long? JobId
        {
            get;
            set;
        }

        [DataMember]
        public string TaskLevel
        {
            get;
            set;
        }

        [DataMember]
        public bool? Error
        {
            get;
            set;
        }

        [DataMember]
        public int? JobType
        {
            get;
            set;
        }

        [DataMember]
        public int? JobStatus
        {
            get;
            set;
        }
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class JobStatusResponse : SmResponse
    {
        [DataMember]
        public List<SmJob> Jobs
        {
            get;
            set;
        }

        [DataMember]
        public List<SmJobMessage> Messages
        {
            get;
            set;
        }
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class JobQueryRequest : SmRequest
    {
        /// <summary>
        /// Setting false only restates the bool default, and deserialization bypasses this
        /// constructor anyway.
        /// </summary>
        public JobQueryRequest()
        {
            IsGetJobData = false;
        }

        [DataMember]
        public JobQuery Query
        {
            get;
            set;
        }

        [DataMember]
        public bool IsGetJobData
        {
            get;
            set;
        }

    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class JobPurgeRequest : SmRequest
    {
        [DataMember]
        public bool PurgeWarnings
        {
            get;
            set;
        }

        [DataMember]
        public bool PurgeFailures
        {
            get;
            set;
        }

        /// <summary>
        /// Both bounds of the purge window are nullable, so either end can be left unset in the
        /// request.
        /// </summary>
        [DataMember]
        public DateTime? StartTime
        {
            get;
            set;
        }

        [DataMember]
        public DateTime? EndTime
        {
            get;
            set;
        }
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class JobPurgeResponse : SmResponse
    {
        [DataMember]
        public int JobsPurged
        {
            get;
            set;
        }

        public JobPurgeResponse()
        {
            JobsPurged = 0;
        }

        /// <summary>
        /// Reports a purge count directly; for example, new JobPurgeResponse(5) sets JobsPurged to
        /// 5.
        /// </summary>
        public JobPurgeResponse(int count)
        {
            JobsPurged = count;
        }
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class JobQueryResponse : SmResponse
    {
        public JobQueryResponse()
        {
            Results = new List<JobInfo>();
        }

        [DataMember]
        public List<JobInfo> Results
        {
            get;
            set;
        }
    }
}
