/*
 * A data-contract description of one disk partition: its disk, number, drive letter, access paths,
 * offset and size, type and state flags, and the server it was read on. It holds public fields
 * only and has no behavior.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace SMCoreContracts
{
    /// <summary>
    /// The empty Namespace and the explicit Order values fix the serialized element names and
    /// order. Renumbering or renaming members changes the serialized form.
    /// </summary>
    [DataContract(Namespace = ""), Serializable]
    public class Partition
    {
        [DataMember(Order = 0)]
        public string DiskId;
        [DataMember(Order = 1)]
        public uint? DiskNumber;
        [DataMember(Order = 2)]
        public uint? PartitionNumber;
        /// <summary>
        /// A non-nullable char, so an unset drive letter serializes as the default character
        /// instead of being absent.
        /// </summary>
        [DataMember(Order = 3)]
        public char DriveLetter;
        /// <summary>
        /// AccessPaths is never created here; it stays null until assigned.
        /// </summary>
        [DataMember(Order = 4)]
        public List<string> AccessPaths;
        [DataMember(Order = 5)]
        public ushort? OperationalStatus;
        [DataMember(Order = 6)]
        public ushort? TransitionState;
        [DataMember(Order = 7)]
        public ulong? Offset;
        [DataMember(Order = 8)]
        public ulong? Size;
        [DataMember(Order = 9)]
        public ushort? MbrType;
        [DataMember(Order = 10)]
        public string GptType;
        [DataMember(Order = 11)]
        public string Guid;
        [DataMember(Order = 12)]
        public bool? IsReadOnly;
        [DataMember(Order = 13)]
        public bool? IsOffline;
        [DataMember(Order = 14)]
        public bool? IsSystem;
        [DataMember(Order = 15)]
        public bool? IsBoot;
        [DataMember(Order = 16)]
        public bool? IsActive;
        [DataMember(Order = 17)]
        public bool? IsHidden;
        [DataMember(Order = 18)]
        public bool? IsShadowCopy;
        [DataMember(Order = 19)]
        public bool? NoDefaultDriveLetter;
        [DataMember(Order = 20)]
        public string Server;
    }
}
