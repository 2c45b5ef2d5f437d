using System;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    /// <summary>
    /// Result of a SnapDrive operation: an error code (0 is success), its message, and where it came from.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "")]
    public class SDMessage
    {
        [DataMember(Order = 0)]
        public int ID { get; set; }

        [DataMember(Order = 1)]
        public int LogLevel { get; set; }

        [DataMember(Order = 2)]
        public int SDError { get; set; }

        [DataMember(Order = 3)]
        public string Message { get; set; }

        [DataMember(Order = 4)]
        public string Source { get; set; }
    }
}
