/*
 * A data-contract record for a virtual disk as the host reports it. It covers storage-side names
 * and paths, optional feature flags, the SCSI address, size and signature, mount and IP address
 * lists, and virtual-machine and CSV details. It holds public fields only; GetDisksResponse
 * returns a list of these.
 */
using System;

using System.Runtime.Serialization;



using System.Collections.Generic;




namespace SMCoreContracts

{
    /// <summary>
    /// Provides details of virtual disk
    /// </summary>
    [DataContract, Serializable]

    public class VDInfo

    {

         #region data members

         /// <summary>
         /// Enum-typed fields are not nullable, so a field never assigned holds the enum's zero
         /// value.
         /// </summary>
         [DataMember]
            public SdEVirtualDiskType virtualDiskType;

         [DataMember]
            public SdELUNPartitionStyle eLUNPartitionStyle;

         [DataMember]
            public String szUNCDiskPath;

         [DataMember]
            public String szFilerName;

         [DataMember]
            public String szFilerDiskPath;

         [DataMember]
            public String szVolumeName;

         [DataMember]
            public String szDiskSerialNum;

         [DataMember]
            public String szDeviceName;

         /// <summary>
         /// Each Nullable&lt;bool&gt; flag separates unknown (null) from false; the numeric fields
         /// have no such marker.
         /// </summary>
         [DataMember]
            public Nullable<bool> bSnapShot;

         [DataMember]
            public Nullable<bool> bFlexCloneEnabled;

         [DataMember]
            public Nullable<bool> bSpaceReservation;

         [DataMember]
            public String szBackedBySnapPath;

         [DataMember]
            public Nullable<bool> bShared;

         [DataMember]
            public Nullable<bool> bSnapMirSrc;

         [DataMember]
            public Nullable<bool> bSnapVaultPrimary;

         [DataMember]
            public Nullable<bool> bBootOrSystemDisk;

         [DataMember]
            public Nullable<bool> bVolumeHasMountPoints;

         /// <summary>
         /// The four SCSI address parts are non-nullable UInt16, so an unset address reads as 0 and
         /// cannot be told apart from a real 0.
         /// </summary>
         [DataMember]
            public UInt16 SCSIPortNumber;

         [DataMember]
            public UInt16 BusNumber;

         [DataMember]
            public UInt16 TargetId;

         [DataMember]
            public UInt16 Lun;

         [DataMember]
            public Nullable<bool> bReadOnly;

         /// <summary>
         /// Unsigned 64-bit and not nullable, so an unknown size reads as 0.
         /// </summary>
         [DataMember]
            public UInt64 uiDiskSize;

         /// <summary>
         /// This value has no impact on host systems that support traditional disks,
         /// but it must be disk on parent whne this instance use
         /// </summary>
         [DataMember]
            public int DiskID;

         /// <summary>
         /// The signature is held in 64 bits here, wider than uint signature fields such as
         /// Disk.Signature.
         /// </summary>
         [DataMember]
            public UInt64 dwDiskSignature;

         /// <summary>
         /// MountInfoBuffer and IPAddressBuffer start null; the class has no constructor that
         /// creates them.
         /// </summary>
         [DataMember]
            public System.Collections.Generic.List<MountInfo> MountInfoBuffer;

         [DataMember]
            public System.Collections.Generic.List<FilerIPAddress> IPAddressBuffer;

         [DataMember]
            public int iLunRestoreStatus;

         [DataMember]
            public Nullable<bool> bHolePunchSupported;

         [DataMember]
            public String szLunDescription;

         [DataMember]
            public String szDiskIdGuid;

         [DataMember]
            public String szDataStoreName;

         [DataMember]
            public String szRdmFileName;

         /// <summary>
         /// bCSVDisk and szCSVReparsePoint are independent fields; nothing here requires a reparse
         /// point when the flag is true.
         /// </summary>
         [DataMember]
            public Nullable<bool> bCSVDisk;

         [DataMember]
            public String szCSVReparsePoint;

        #endregion data members

    }

}
