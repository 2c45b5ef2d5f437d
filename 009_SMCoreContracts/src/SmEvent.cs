using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    /// <summary>
    /// The kind of an event with its severity and the id and category it gets in the Windows event
    /// log.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmEventTypeDetail
    {
        [DataMember(Order = 0)]
        public SmEventTypeEnum Type { get; set; }

        [DataMember(Order = 1)]
        public SmEventLevel Level { get; set; }

        [DataMember(Order = 2)]
        public int WindowsEventId { get; set; }

        [DataMember(Order = 3)]
        public short? WindowsCategoryId { get; set; }
    }

    /// <summary>
    /// An event raised by an operation (backup, restore, clone, ...) on a host.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmEvent
    {
        [DataMember(Order = 0)]
        public string Name { get; set; }

        [DataMember(Order = 1)]
        public string Message { get; set; }

        [DataMember(Order = 2)]
        public SmEventTypeDetail Type { get; set; }

        [DataMember(Order = 3)]
        public DateTime CreateTime { get; set; }

        [DataMember(Order = 4)]
        public SmHost Host { get; set; }

        [DataMember(Order = 5)]
        public SmUser Owner { get; set; }

        [DataMember(Order = 6)]
        public long? JobId { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmCreateEventRequest : SmRequest
    {
        [DataMember(Order = 0)]
        public SmEvent Event { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmCreateEventResponse : SmResponse
    {
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmCopySchedulesRequest : SmRequest
    {
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmCopySchedulesResponse : SmResponse
    {
    }

    /// <summary>
    /// Result codes of the SnapManager operations; 0 is success.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public enum SmResultEnum
    {
        [EnumMember]
        Succeeded = 0
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public enum SmResultError
    {
        [EnumMember]
        SM_E_SUCCESS = 0
    }

    /// <summary>
    /// A host initiator (iSCSI name or FC port name) a clone is mapped to.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmInitiator
    {
        public SmInitiator()
        {
        }

        public SmInitiator(string initiator)
        {
            Initiator = initiator;
        }

        [DataMember(Order = 0)]
        public string Initiator { get; set; }
    }
}
