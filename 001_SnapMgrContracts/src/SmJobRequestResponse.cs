/*
 * WCF data contracts for scheduling: requests to create, modify or delete a scheduled job and to
 * modify a dataset job, each deriving from SmRequest. The matching responses derive from
 * SmResponse and add no members. Most request constructors preallocate the group, policy or
 * schedule, so a caller can fill them in place. DataContractSerializer does not run constructors
 * or field initializers when it deserializes, so on the receiving side any member missing from the
 * message is null despite those defaults.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using SMCoreContracts;

namespace SnapMgrContracts
{
    [DataContract]
    public class SmCreateScheduleJobRequest : SMCoreContracts.SmRequest
    {

        public SmCreateScheduleJobRequest()
        {
            Group = new SMCoreContracts.SmProtectionGroup();
            Policy = new SMCoreContracts.SmPolicy();
        }

        [DataMember]
        public SMCoreContracts.SmProtectionGroup Group { get; set; }
        /// <summary>
        /// Policy updated by UI
        /// </summary>
        [DataMember]
        public SMCoreContracts.SmPolicy Policy { get; set; }
        /// <summary>
        /// A plain bool, so it is false unless the caller sets it or the message carries it.
        /// </summary>
        [DataMember]
        public bool ReplaceJobIfExist { get; set; }
    }

    /// <summary>
    /// Represents the Jobschedular's response.
    /// </summary>
    [DataContract]
    public class SmCreateScheduleJobResponse : SMCoreContracts.SmResponse
    {
       
    }

    /// <summary>
    /// Represents the Jobschedular's request for modifying the policy based on the user request.
    /// </summary>
    [DataContract]
    public class SmModifyScheduleJobRequest : SMCoreContracts.SmRequest
    {

        public SmModifyScheduleJobRequest()
        {
            Group = new SMCoreContracts.SmProtectionGroup();
            Policy = new SMCoreContracts.SmPolicy();
        }

        [DataMember]
        public SMCoreContracts.SmProtectionGroup Group { get; set; }
        /// <summary>
        /// Policy updated by UI
        /// </summary>
        [DataMember]
        public SMCoreContracts.SmPolicy Policy { get; set; }
    }

    /// <summary>
    /// Represents the Jobschedular's response.
    /// </summary>
    [DataContract]
    public class SmModifyScheduleJobResponse : SMCoreContracts.SmResponse
    {
       
        
    }

    /// <summary>
    /// Represents the Jobschedular's request to delete a scheduled job
    /// </summary>
    [DataContract]
    public class SmDeleteScheduleJobRequest : SMCoreContracts.SmRequest
    {
        public SmDeleteScheduleJobRequest()
        {
            Schedule = new SmSchedule();
        }

        [DataMember]
        public SmSchedule Schedule { get; set; }
    }

    /// <summary>
    /// Represents the Jobschedular's response.
    /// </summary>
    [DataContract]
    public class SmDeleteScheduleJobResponse : SMCoreContracts.SmResponse
    {
       
    }

    /// <summary>
    /// Represents the Jobschedular's response.
    /// </summary>
    [DataContract]
    public class SmModifyDatasetJobResponse : SMCoreContracts.SmResponse
    {
        
    }

    /// <summary>
    /// Unlike the other requests, this class has no constructor, so both groups and the credentials
    /// dictionary start null. Its data members are the protected and private fields themselves, so
    /// the wire names are the field names, such as m_currentGroup and m_bForceUpdatePolicy.
    /// Renaming a field changes the contract.
    /// </summary>
    [DataContract]
    public class SmModifyDatasetJobRequest : SMCoreContracts.SmRequest
    {
        [DataMember]
        protected SMCoreContracts.SmProtectionGroup m_currentGroup;
        [DataMember]
        protected SMCoreContracts.SmProtectionGroup m_previousGroup;
        /// <summary>
        /// used to reconcile group's policy
        /// </summary>
        [DataMember]
        protected Dictionary<string, SchedulerCredententials> m_schedulerCredentials;
        /// <summary>
        /// This field is private rather than protected, so a derived class reaches it only through
        /// ForceUpdatePolicy.
        /// </summary>
        [DataMember]
        private bool m_bForceUpdatePolicy;

        public SMCoreContracts.SmProtectionGroup CurrentGroup
        {
            get { return m_currentGroup; }
            set { m_currentGroup = value; }
        }

        public bool ForceUpdatePolicy
        {
            get { return m_bForceUpdatePolicy; }
            set { m_bForceUpdatePolicy = value; }
        }

        public SMCoreContracts.SmProtectionGroup PreviousGroup
        {
            get { return m_previousGroup; }
            set { m_previousGroup = value; }
        }

        /// <summary>
        /// key:hostname
        /// </summary>
        public Dictionary<string, SchedulerCredententials> SchedulerCredentials
        {
            get { return m_schedulerCredentials; }
            set { m_schedulerCredentials = value; }
        }
    }

    /// <summary>
    /// Namespace = "" places this contract in the empty XML namespace. Its element names are
    /// unqualified, and both ends must use the same empty namespace to match.
    /// </summary>
    [DataContract(Namespace = "")]
    public class SmSyncCfScheduleSettings
    {
        /// <summary>
        /// Auto-properties with no initializers: RunAsId is 0 and SyncTime holds the enum's zero
        /// value until set.
        /// </summary>
        [DataMember]
        public long RunAsId
        {
            get;
            set;
        }

        [DataMember]
        public SMCoreContracts.CFShcheduleChoice SyncTime
        {
            get;
            set;
        }
    }
}
