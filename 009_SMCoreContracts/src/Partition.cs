using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace SMCoreContracts
{
    /// <summary>
    /// Namespace is set to empty, so serialized elements carry no contract namespace.
    /// </summary>
    [DataContract(Namespace = ""), Serializable]
    public class Partition
    {
        public string DiskId;
        public uint? DiskNumber;
        public uint? PartitionNumber;
        /// <summary>
        /// DriveLetter is a non-nullable char, so a partition with no letter holds '\0'.
        /// </summary>
        public char DriveLetter;
        public List<string> AccessPaths;
        public ushort? OperationalStatus;
        public ushort? TransitionState;
        public ulong? Offset;
        public ulong? Size;
        public ushort? MbrType;
        public string GptType;
        public string Guid;
        public bool? IsReadOnly;
        public bool? IsOffline;
        public bool? IsSystem;
        public bool? IsBoot;
        public bool? IsActive;
        public bool? IsHidden;
        public bool? IsShadowCopy;
        public bool? NoDefaultDriveLetter;
        public string Server;
    }
}
