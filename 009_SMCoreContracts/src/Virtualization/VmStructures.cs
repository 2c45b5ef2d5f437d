namespace SMCoreContracts.Virtualization
{
    using System;
    using System.Xml.Serialization;

    using System.ServiceModel;
    using System.Runtime.Serialization;

    #region Service Contracts

    /// <summary>
    /// Virtual machine management methods.
    /// </summary>
    [ServiceContract]
    public interface IVirtualMachineManagement
    {
        /// <summary>
        /// Gets the virtual machines.
        /// </summary>
        /// <param name="request">The request.</param>
        [OperationContract]
        SDGetVirtualMachinesResponse SDGetVirtualMachines(SDGetVirtualMachinesRequest request);

        /// <summary>
        /// Determines whether [is hyper v role enabled] [the specified request].
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>
        /// 	<c>true</c> if [is hyper v role enabled] [the specified request]; otherwise, <c>false</c>.
        /// </returns>
        [OperationContract]
        SDIsHyperVRoleEnabledResponse SDIsHyperVRoleEnabled(SDIsHyperVRoleEnabledRequest request);

    } // IVirtualMachineManagement

    /// <summary>
    /// The values are sent as numbers, so they must stay fixed. The low range 0 to 10 and the block
    /// from 32768 upward are separate sets, and the gap between them is intentional, not room for
    /// new members.
    /// </summary>
    [Serializable]
    [DataContract]
    public enum VMState
    {

        /// <summary>
        /// An enumeration member for Unknown VM state.
        /// </summary>
        [EnumMember]
        Unknown = 0,

        /// <summary>
        /// An enumeration member for Other VM state.
        /// </summary>
        [EnumMember]
        Other = 1,

        ///<summary>
        ///(VM is) Enabled 
        ///</summary>
        [EnumMember]
        Enabled = 2,

        /// <summary>
        ///(VM is) Disabled 
        /// </summary>
        [EnumMember]
        Disabled = 3,
        ///<summary>
        ///(VM is) ShuttingDownV2
        /// </summary>
        [EnumMember]
        ShuttingDownV2 = 4,

        /// <summary>
        /// (VM is in) NotApplicableV2
        /// </summary>
        [EnumMember]
        NotApplicableV2 = 5,

        ///<summary>
        ///(VM is) EnabledButOfflineV2
        /// </summary>
        [EnumMember]
        EnabledButOfflineV2 = 6,

        /// <summary>
        /// (VM is) InTestV2
        ///</summary>
        [EnumMember]
        InTestV2 = 7,

        /// <summary>
        ///(VM is) DeferredV2 
        /// </summary>
        [EnumMember]
        DeferredV2 = 8,

        ///<summary>
        ///(VM is) QuiesceV2
        ///</summary>
        [EnumMember]
        QuiesceV2 = 9,

        /// <summary>
        ///(VM is) StartingV2 
        /// </summary>
        [EnumMember]
        StartingV2 = 10,

        /// <summary>
        ///(VM is) Paused
        /// </summary>
        [EnumMember]
        Paused = 32768,
        ///<summary>
        ///(VM is) Suspended 
        ///</summary>
        [EnumMember]
        Suspended = 32769,

        /// <summary>
        ///(VM is) Starting
        /// </summary>
        [EnumMember]
        Starting = 32770,

        ///<summary>
        ///(VM is) Snapshotting
        ///</summary>
        [EnumMember]
        Snapshotting = 32771,

        /// <summary>
        ///(VM is) Migrating 
        /// </summary>
        [EnumMember]
        Migrating = 32772,
        /// <summary>
        ///(VM is) Saving 
        ///</summary>
        [EnumMember]
        Saving = 32773,
        ///<summary>
        ///(VM is) Stopping
        ///</summary>
        [EnumMember]
        Stopping = 32774,
        /// <summary>
        ///(VM is) Deleted 
        /// </summary>
        [EnumMember]
        Deleted = 32775,

        /// <summary>
        ///(VM is) Pausing
        /// </summary>
        [EnumMember]
        Pausing = 32776

    }

    /// <summary>
    /// Without DataContract, the EnumMember attributes here have no effect. The implicit values are
    /// 0 for OfflineResource and 1 for FailResource.
    /// </summary>
    public enum ShutdownActionState
    {
        /// <summary>
        /// An enumeration member for OfflineResource.
        /// </summary>
        [EnumMember]
        OfflineResource,

        /// <summary>
        /// An enumeration member for FailResource - After resource failure of VM, the resource recovery-attempts fails, resource is marked as failed.
        /// </summary>
        [EnumMember]
        FailResource
    }

    /// <summary>
    /// The explicit values 0 to 5 are the serialized form, so existing numbers must not be
    /// reassigned.
    /// </summary>
    [DataContract]
    [Serializable]
    public enum SDVirtualResourceType
    {

        /// <summary>
        /// An enumeration member for SDHyperv Virtual Environment.
        /// </summary>
        [EnumMember]
        SDHyperv = 0,

        /// <summary>
        /// An enumeration member for SD VMWare Virtual Environment.
        /// </summary>
        [EnumMember]
        SDVmware = 1,

        /// <summary>
        /// An enumeration member for SD HyperV VHD Virtual Environment.
        /// </summary>
        [EnumMember]
        SDHypervVHD = 2,

        /// <summary>
        /// An enumeration member for SD Hyper V PassThroughDisk Virtual Environment.
        /// </summary>
        [EnumMember]
        SDHypervPT = 3,

        /// <summary>
        /// An enumeration member for SD VMWare VMDK Virtual Environment.
        /// </summary>
        [EnumMember]
        SDVmwareVMDK = 4,

        /// <summary>
        /// An enumeration member for SD VMWare RDM Virtual Environment.
        /// </summary>
        [EnumMember]
        SDVmwareRDM = 5
    }

    /// <summary>
    /// After Unknown, members take implicit values 1 to 9 in declaration order, so a new member
    /// belongs at the end.
    /// </summary>
    public enum VirtualDiskType
    {

        /// <summary>
        /// The Unknown type.
        /// </summary>
        [EnumMember]
        Unknown = 0,

        /// <summary>
        /// A Cifs share type.
        /// </summary>
        [EnumMember]
        CIFSShare,

        /// <summary>
        /// A physical drive letter.
        /// </summary>
        [EnumMember]
        PhysicalDriveLetter,

        /// <summary>
        ///  A Cluster shared volume.
        /// </summary>
        [EnumMember]
        ClusterSharedVolume,

        /// <summary>
        ///  A Physical volume mount point.
        /// </summary>
        [EnumMember]
        PhysicalVolumeMountPoint,

        /// <summary>
        ///  A volume name.
        /// </summary>
        [EnumMember]
        VolumeName,

        /// <summary>
        ///  A HyperV PassThroughDisk.
        /// </summary>
        [EnumMember]
        HyperVPassThroughDisk,

        /// <summary>
        ///  A VMware RDM.
        /// </summary>
        [EnumMember]
        VmwareRDM,

        /// <summary>
        ///  A VMware vmdk VMFS.
        /// </summary>
        [EnumMember]
        VmwareVMDK_VMFS,

        /// <summary>
        ///  A VMware vmdk NFS.
        /// </summary>
        [EnumMember]
        VmwareVMDK_NFS,
        [System.Runtime.Serialization.EnumMember]
        vdTypeSAN
    }
    
    /// <summary>
	/// Enum which specifies if the guest VM is stored on NAS or SAN
	/// </summary>    
	public enum VMStorageType
	{
		/// <summary>
		/// Unknown VM storage disk type
		/// </summary>
        [EnumMember]
        Unknown = 0,

		/// <summary>
		/// NAS VM storage disk type
		/// </summary>
        [EnumMember]
        NAS,

		/// <summary>
		/// SAN VM storage disk type
		/// </summary>
        [EnumMember]
        SAN,
		
		/// <summary>
		/// Mixed disk type
		/// </summary>
		[EnumMember]
		Mixed
	}

    /// <summary>
    /// Unknown is -1, so the zero default of this type is Inherited, not Unknown. The pending
    /// values 128 to 130 keep a separate block and must not be renumbered.
    /// </summary>
    public enum ClusterResourceState
    {
        /// <summary>
        /// Unknown state, cannot blindly map from integer value.
        /// Also, used for failure conditions.
        /// </summary>
        [EnumMember]
        Unknown = -1,

        /// <summary>
        /// Resource doesn't have a state because it's parent doesn't
        /// have a state.
        /// </summary>
        [EnumMember]
        Inherited = 0,

        /// <summary>
        /// Resource is initializing.
        /// </summary>
        [EnumMember]
        Initializing = 1,

        /// <summary>
        /// Resource is online and statable.
        /// </summary>
        [EnumMember]
        Online = 2,

        /// <summary>
        /// Resource is offline.
        /// </summary>
        [EnumMember]
        Offline = 3,

        /// <summary>
        /// Resource is in the failed state.
        /// </summary>
        [EnumMember]
        Failed = 4,

        /// <summary>
        /// Resource is ?? but an operation is pending.
    ///  Meaning, the caller should retry the state query.
        /// </summary>
        [EnumMember]
        Pending = 128,   // 0x0080

        /// <summary>
        /// Resource is initializing but the operation
    ///  is pending. Meaning, the caller should retry
    ///  the state query.
        /// </summary>
        [EnumMember]
        OnlinePending = 129, // 0x0081

        /// <summary>
        /// Resource is offline but the operation is
    ///  pending. Meaning, the caller should retry
    ///  the state query.
        /// </summary>
        [EnumMember]
        OfflinePending = 130 // 0x0082
    }

    #endregion

} // VmStructures
