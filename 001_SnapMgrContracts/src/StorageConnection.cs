/*
 * Data contract for a storage connection: role, name, port, protocol and user credentials, each
 * serialized as a data member.
 */
using System.Runtime.Serialization;

namespace SnapMgrContracts
{
    [DataContractAttribute]
    public class StorageConnection
    {
        [DataMemberAttribute]
        public string RoleName { get; set; }

        [DataMemberAttribute]
        public string Name { get; set; }

        /// <summary>
        /// Unsigned, so a negative port cannot be set.
        /// </summary>
        [DataMemberAttribute]
        public uint Port { get; set; }

        [DataMemberAttribute]
        public string Protocol { get; set; }

        [DataMemberAttribute]
        public string UserName { get; set; }

        [DataMemberAttribute]
        public string Password { get; set; }
    }
}
