/*
 * Declares the nested iSCSIManagement namespace with two serializable records. One holds an iSCSI
 * connection's endpoint addresses and ports, and the other holds a device's interface, number and
 * target node address.
 */
namespace SMCoreContracts
{
    using System;
    using System.Runtime.Serialization;

    namespace iSCSIManagement
    {
        [Serializable]
        [DataContract]
        public class ConnectionInformation
        {
            [DataMember]
            public string ConnectionID { get; set; }

            [DataMember]
            public string InitiatorAddress { get; set; }

            /// <summary>
            /// The ports and DeviceNumber are nullable, so a value that was not reported stays null
            /// rather than reading as 0.
            /// </summary>
            [DataMember]
            public ushort? InitiatorPort { get; set; }

            [DataMember]
            public string TargetAddress { get; set; }

            [DataMember]
            public ushort? TargetPort { get; set; }
        }

        [Serializable]
        [DataContract]
        public class Device
        {
            [DataMember]
            public string DeviceInterfaceGuid { get; set; }

            [DataMember]
            public string DeviceInterfaceName { get; set; }

            [DataMember]
            public uint? DeviceNumber { get; set; }

            [DataMember]
            public string LegacyName { get; set; }

            [DataMember]
            public string TargetNodeAddress { get; set; }
        }
    }
}
