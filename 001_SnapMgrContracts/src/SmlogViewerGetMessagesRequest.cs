/*
 * Log message request contracts. A base carries an optional Refresh flag and an SmFilter, and
 * three variants add a job id, a host id with a plug-in code, or nothing.
 */
using SMCoreContracts;

#region Using Directives
using System.Runtime.Serialization;
#endregion

namespace SnapMgrContracts
{
    /// <summary>
    /// KnownType lists each subclass so a data contract serializer accepts it wherever the base
    /// type is declared. A new subclass must be added here too.
    /// </summary>
    [KnownType(typeof(SmLogViewerGetPluginMessagesRequest))]
    [KnownType(typeof(SmLogViewerGetJobMessagesRequest))]
    [KnownType(typeof(SmLogViewerGetServerMessagesRequest))]
    [DataContract]
    public class SmLogViewerGetMessagesRequest : SmRequest
    {
        [DataMember]
        public bool? Refresh { get; set; }

        [DataMember]
        public SmFilter Filter { get; set; }
    }

    [DataContract]
    public class SmLogViewerGetJobMessagesRequest : SmLogViewerGetMessagesRequest
    {
        [DataMember]
        public long JobId { get; set; }
    }

    [DataContract]
    public class SmLogViewerGetPluginMessagesRequest : SmLogViewerGetMessagesRequest
    {
        [DataMember]
        public long HostId { get; set; }

        [DataMember]
        public SmPluginCode PluginCode { get; set; }
    }

    [DataContract]
    public class SmLogViewerGetServerMessagesRequest : SmLogViewerGetMessagesRequest {}
}
