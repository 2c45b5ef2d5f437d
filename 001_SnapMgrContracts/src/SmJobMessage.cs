/*
 * Describes one message recorded against a job. It is tied to the job by JobId and may also carry
 * a parent message id, a host id and a plugin info id. The empty contract namespace matches
 * JobInfo and the job status contracts.
 */
using System;
using System.Runtime.Serialization;

namespace SnapMgrContracts
{
    [Serializable]
    [DataContract(Namespace = "")]
    public class SmJobMessage
    {
        [DataMember]
        public long JobMessageId { get; set; }

        [DataMember]
        public string MessageName { get; set; }

        [DataMember]
        public int StatusId { get; set; }

        [DataMember]
        public string MessageDescription { get; set; }

        [DataMember]
        public long JobId { get; set; }

        /// <summary>
        /// Nullable, unlike JobId, so a message can be serialized without this reference.
        /// </summary>
        [DataMember]
        public long? JobMessageParentId { get; set; }

        [DataMember]
        public string MessageLevel { get; set; }

        /// <summary>
        /// A plain int, so an unset value serializes as 0 rather than null.
        /// </summary>
        [DataMember]
        public int MessagePercentageComplete { get; set; }

        /// <summary>
        /// Times here are DateTime?, whereas JobInfo carries its start and end times as strings.
        /// </summary>
        [DataMember]
        public DateTime? JobMessageEndTime { get; set; }

        [DataMember]
        //Nullable
        public DateTime? JobMessageStartTime { get; set; }

        [DataMember]
        public string JobMessageError { get; set; }

        [DataMember]
        //these will be null if empty
        public long? HostId { get; set; }

        [DataMember]
        public long? PlugininfoId { get; set; }

        /// <summary>
        /// Three-state flags: null stays distinct from false when serialized.
        /// </summary>
        [DataMember]
        public Nullable<bool> JobMessageVisible { get; set; }

        [DataMember]
        public Nullable<bool> AuditMessage { get; set; }
    }
}
