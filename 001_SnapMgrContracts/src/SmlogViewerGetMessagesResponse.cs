/*
 * Returns log entries as a list that starts empty. Each SmLogMessage compares by Timestamp alone,
 * so List.Sort orders entries oldest first.
 */
using System.Collections.Generic;
using SMCoreContracts;

#region Using Directives
using System.Runtime.Serialization;
#endregion

namespace SnapMgrContracts
{
    [DataContract]
    public class SmLogViewerGetMessagesResponse : SmResponse
    {
        public SmLogViewerGetMessagesResponse()
        {
            Messages = new List<SmLogMessage>();
        }

        [DataMember]
        public List<SmLogMessage> Messages { get; set; }
    }

    [DataContract]
    public class SmLogMessage : System.IComparable<SmLogMessage>
    {
        [DataMember]
        public string Source { get; set; }

        [DataMember]
        public SmLogLevel LogLevel { get; set; }

        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public System.DateTime Timestamp { get; set; }

        /// <summary>
        /// Entries with equal Timestamps compare as equal, and List.Sort is not stable, so their
        /// relative order after sorting is not fixed. Passing a null other throws.
        /// </summary>
        public int CompareTo(SmLogMessage other)
        {
            return Timestamp.CompareTo(other.Timestamp);
        }
    }
}
