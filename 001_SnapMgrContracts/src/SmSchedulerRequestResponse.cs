using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using SMCoreContracts;

namespace SnapMgrContracts
{
    /// <summary>
    /// Represents the SnapManager scheduler's request.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "")]
    public class SmGetSchedulerRequest : SMCoreContracts.SmRequest
    {
        /// <summary>
        /// Specifies the Task Scheduler's job name.
        /// </summary>
        [DataMember]
        public string SchedulerName
        {
            get;
            set;
        }

        /// <summary>
        /// Specifies the QueryJobType (Backup | PurgeSchedule) that need to be
        /// returned in the response. 
        /// </summary>
        [DataMember]
        public SMCoreContracts.SmSchedulerType SchedulerType
        {
            get;
            set;
        }

        [DataMember]
        public string DatasetName
        {
            get;
            set;
        }

        [DataMember]
        public bool RequestForward
        {
            get;
            set;
        }

        [DataMember]
        public SMCoreContracts.SmObject SchedulerSQLInstance
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Represents scheduler(task) response.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "")]
    public class SmGetSchedulerResponse : SMCoreContracts.SmResponse
    {
        /// <summary>
        /// The list starts empty, so an empty response holds no jobs rather than null.
        /// </summary>
        public SmGetSchedulerResponse()
        {
            SchedulerInfo = new System.Collections.Generic.List<SmSchedulerInfo>();
        }
        /// <summary>
        /// Specifies Job detail for UI.
        /// </summary>
        [DataMember]
        public System.Collections.Generic.List<SmSchedulerInfo> SchedulerInfo
        {
            get;
            set;
        }
    }

    [DataContract]
    public class SmSetSchedulerTaskActionRequest : SmRequest
    {
        public SmSetSchedulerTaskActionRequest()
        {
            Scheduler = new List<SmSchedule>();
        }

        [DataMember]
        public List<SmSchedule> Scheduler
        {
            get;
            set;
        }

        [DataMember]
        public SmSchedulerAction TaskAction
        {
            get;
            set;
        }
    }

    [DataContract]
    public class SmSetSchedulerTaskActionResponse : SmResponse
    {

    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class SmSchedulerInfo
    {
        /// <summary>
        /// Host starts non-null so callers can set its members directly.
        /// </summary>
        public SmSchedulerInfo()
        {
            Host = new SMCoreContracts.SmHost();
        }

        /// <summary>
        /// The unique id used to identify the job for update purpose.
        /// </summary>
        [DataMember]
        public long Id
        {
            get;
            set;
        }

        /// <summary>
        /// Specifies the job name.
        /// </summary>
        [DataMember]
        public string SchedulerName
        {
            get;
            set;
        }

        /// <summary>
        /// Specifies the type of the job.
        /// </summary>
        [DataMember]
        public SmSchedulerType SchedulerType
        {
            get;
            set;
        }

        /// <summary>
        /// Specifies the Data Set name associated with the job.
        /// </summary>
        [DataMember]
        public string DataSetName
        {
            get;
            set;
        }

        /// <summary>
        /// Specifies the policy name associated with the job.
        /// </summary>
        [DataMember]
        public string PolicyName
        {
            get;
            set;
        }

        /// <summary>
        /// Specifies the job start time.
        /// </summary>
        [DataMember]
        public System.DateTime StartTime
        {
            get;
            set;
        }

        /// <summary>
        /// Specifies the job End time.
        /// </summary>
        [DataMember]
        public System.DateTime ExpireTime
        {
            get;
            set;
        }

        /// <summary>
        /// Specifies Job detail for UI.
        /// </summary>
        [DataMember]
        public SMCoreContracts.SmHost Host
        {
            get;
            set;
        }

        /// <summary>
        /// Specifies the job status, e.g. success, error etc...
        /// </summary>
        [DataMember]
        public string Status
        {
            get;
            set;
        }

        /// <summary>
        /// Specifies last run time of the job.
        /// </summary>
        [DataMember]
        public System.DateTime LastRunTime
        {
            get;
            set;
        }

        /// <summary>
        /// Specifies next run time of the job.
        /// </summary>
        [DataMember]
        public System.DateTime NextRunTime
        {
            get;
            set;
        }

        /// <summary>
        /// Specifies the job Status, i.e. Queued, Running
        /// </summary>
        [DataMember]
        public string State
        {
            get;
            set;
        }
    }

    /// <summary>
    /// the serializable key value pair class
    /// </summary>
    /// <typeparam name="K"></typeparam>
    /// <typeparam name="V"></typeparam>
    [Serializable]
    public class KeyValuePair<K, V>
    {
        /// <summary>
        /// the key of the pair
        /// </summary>
        public K Key { get; set; }
        /// <summary>
        /// the value of the pair
        /// </summary>
        public V Value { get; set; }
    }

}
