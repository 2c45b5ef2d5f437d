/*
 * Declares two types for a disk's ALUA path state: SDAluaDisk carries mount, path, igroup and
 * target port group values as a data contract, while MPIO_DSM_Path_V2 holds per-path MPIO fields.
 */
namespace SMCoreContracts
{
    using System;
    using System.Linq;
    using System.Runtime.Serialization;
    /// <summary>
    /// The contract namespace is empty, and the members have no Order, so DataContractSerializer
    /// writes them alphabetically.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "")]
    public class SDAluaDisk
    {
        [DataMember]
        public string Mount { get; set; }
        [DataMember]
        public string Path { get; set; }
        [DataMember]
        public string Igroup { get; set; }
        [DataMember]
        public int TargetPortGroupId { get; set; }
        [DataMember]
        public TargetPortGroupAsymmetricAccessState AsymmetricAccessState { get; set; }
    }

    /// <summary>
    /// Class taken from msdsm.tlh
    /// </summary>
    public class MPIO_DSM_Path_V2
    {
        ulong DsmPathId;
        ulong Reserved;
        UInt32 PathWeight;
        UInt32 PrimaryPath;
        UInt32 OptimizedPath;
        UInt32 PreferredPath;
        UInt32 FailedPath;
        /// <summary>
        /// Only these two fields are public; the rest are private with no accessors here.
        /// </summary>
        public TargetPortGroupAsymmetricAccessState TargetPortGroup_State;
        public ALUATransitionSupport ALUASupport;
        byte SymmetricLUA;
        byte TargetPortGroup_Preferred;
        UInt16 TargetPortGroup_Identifier;
        UInt32 TargetPort_Identifier;
        UInt32 Reserved32;
        UInt64 Reserved64;
    }

}
