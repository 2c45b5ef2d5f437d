/*
 * Defines the Vsc data contracts. A backup is made of NFS and VMFS datastores, a datastore holds
 * virtual machines, a machine holds disks and files, and VMFS extents are backed by LUN records on
 * volumes; a backup filter, mount and policy complete the set. All of these types use the empty
 * namespace with explicit Order values. Constructors pre-create nested objects and lists so that
 * code building these graphs can add children at once. DataContractSerializer does not run those
 * constructors, so deserialized objects hold only what the message carried.
 */
namespace SMCoreContracts
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    #region Vsc Lun

    /// <summary>
    /// The constructor creates an empty Vsc_Volume, so Volume.StorageSystem can be set without a
    /// null check.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class Vsc_Lun : SmObject
    {
        public Vsc_Lun()
        {
            this.Volume = new Vsc_Volume();
        }

        /// <summary>
        /// With no Name on DataMember, the property name becomes the element name. Lower-case names
        /// such as serialVersionUID and lunId are therefore part of the wire format, and renaming
        /// one changes the contract.
        /// </summary>
        [DataMember(Order = 0)]
        public long serialVersionUID { get; set; }

        [DataMember(Order = 1)]
        public long lunId { get; set; }

        [DataMember(Order = 2)]
        public string filename { get; set; }

        [DataMember(Order = 3)]
        public string filenameForClonedLun { get; set; }

        [DataMember(Order = 4)]
        public string qtree { get; set; }

        [DataMember(Order = 5)]
        public Vsc_Volume Volume { get; set; }

    }
    #endregion

    #region Vsc Datastore

    /// <summary>
    /// Base for both datastore kinds; the constructor starts VirtualMachines as an empty list.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class Vsc_Datastore : SmObject
    {
        public Vsc_Datastore()
        {
            VirtualMachines = new List<Vsc_VirtualMachine>();
        }

        [DataMember(Order = 0)]
        public string AccessMode { get; set; }

        [DataMember(Order = 1)]
        public Nullable<bool> PartialBackup { get; set; }

        [DataMember(Order = 2)]
        public string LocalVMWareUuid { get; set; }

        [DataMember(Order = 3)]
        public string Moref { get; set; }

        [DataMember(Order = 4)]
        public List<Vsc_VirtualMachine> VirtualMachines { get; set; }

        [DataMember(Order = 5)]
        public string location { get; set; }

        [DataMember(Order = 6)]
        public string DsControllerIpAddress { get; set; }

        [DataMember(Order = 7)]
        public string DsControllerName { get; set; }

        [DataMember(Order = 8)]
        public string DsName { get; set; }

        [DataMember(Order = 9)]
        public string DsVolumeName { get; set; }
    }
    #endregion

    #region Vsc NFs Datastore
    /// <summary>
    /// Data contract ordering writes base-class members first. So exportPath, despite Order 0, is
    /// written after the inherited members, including all ten declared in Vsc_Datastore.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class Vsc_NfsDatastore : Vsc_Datastore
    {
        [DataMember(Order = 0)]
        public string exportPath { get; set; }
    }
    #endregion
    
    #region Vsc Virtual Machine File
    /// <summary>
    /// A file belonging to a virtual machine, typed by Vsc_VirtualMachineFileType, that names its
    /// datastore as a string rather than holding a reference to it.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class Vsc_VirtualMachineFile : SmObject
    {
        [DataMember(Order = 0)]
        public string Path { get; set; }

        [DataMember(Order = 1)]
        public Vsc_VirtualMachineFileType VirtualMachineFileType { get; set; }

        [DataMember(Order = 2)]
        public string Datastore { get; set; }
        
    }

    #endregion

    #region Vsc VMDK Extent
    /// <summary>
    /// Links a disk extent to a datastore by name and tags it with its extent type.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class Vsc_VmdkExtent : SmObject
    {
        [DataMember(Order = 0)]
        public Vsc_VmdkExtentType ExtentType { get; set; }

        [DataMember(Order = 1)]
        public string Datastore { get; set; }
    }
    #endregion

    #region Vsc Vmfs Datastore

    /// <summary>
    /// Creates Extents empty. The constructor chain also runs the Vsc_Datastore constructor, so
    /// VirtualMachines starts empty too.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class Vsc_VmfsDatastore : Vsc_Datastore
    {
        public Vsc_VmfsDatastore()
        {
            Extents = new List<Vsc_VmfsExtent>();
        }

        [DataMember(Order = 0)]
        public List<Vsc_VmfsExtent> Extents { get; set; }

        [DataMember(Order = 1)]
        public string HBAAdapterType { get; set; }
    }
    #endregion

    #region Vsc Vmfs Extent
    [DataContract(Namespace = "")]
    [Serializable]
    public class Vsc_VmfsExtent : SmObject
    {
        /// <summary>
        /// Creating an extent creates its Lun, whose constructor in turn creates a Volume, so new
        /// Vsc_VmfsExtent().Lun.Volume is already non-null.
        /// </summary>
        public Vsc_VmfsExtent()
        {
            Lun = new Vsc_Lun();
        }

        [DataMember(Order = 0)]
        public Int32 partitionNumber { get; set; }

        [DataMember(Order = 1)]
        public Vsc_Lun Lun { get; set; }
    }
    #endregion

    #region Vsc Volume

    /// <summary>
    /// Carries only the storage system name; a LUN record reaches it through Lun.Volume.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class Vsc_Volume : SmObject
    {
        [DataMember(Order = 0)]
        public string StorageSystem { get; set; }
    }
    #endregion

    #region Vsc Backup

    /// <summary>
    /// A backup groups its datastores by kind in two separate lists, both started empty here. Its
    /// nullable flags keep unset distinct from false.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class Vsc_Backup : SmBackup
    {
        public Vsc_Backup()
        {
            NfsDatastores = new List<Vsc_NfsDatastore>();
            VmfsDatastores = new List<Vsc_VmfsDatastore>();
        }

        [DataMember(Order = 0)]
        public long serialVersionUID { get; set; }

        [DataMember(Order = 1)]
        public String Status { get; set; }

        [DataMember(Order = 2)]
        public Nullable<bool> Mounted { get; set; }

        [DataMember(Order = 3)]
        public Nullable<bool> HasVMwareSnapshot { get; set; }

        [DataMember(Order = 4)]
        public Nullable<bool> VmConsistent { get; set; }

        [DataMember(Order = 5)]
        public List<Vsc_NfsDatastore> NfsDatastores { get; set; }

        [DataMember(Order = 6)]
        public List<Vsc_VmfsDatastore> VmfsDatastores { get; set; }

        [DataMember(Order = 7)]
        public Nullable<bool> IncludedIndependentDisks { get; set; }
    }
    #endregion

    #region Vsc Backup Filter
    [DataContract(Namespace = "")]
    [Serializable]
    public class Vsc_BackupFilter : SmBackupFilter
    {
        /// <summary>
        /// base() runs first, so setting PluginCode to SmPluginCode.VSC afterwards replaces any
        /// value the base constructor assigned.
        /// </summary>
        public Vsc_BackupFilter()
            : base()
        {
            PluginCode = SmPluginCode.VSC;
        }

        [DataMember(Order = 0)]
        public string moref { get; set; }

        /// <summary>
        /// The nullable flags keep a criterion that is left unset distinct from one set to false.
        /// </summary>
        [DataMember(Order = 1)]
        public Nullable<bool> Mounted { get; set; }

        [DataMember(Order = 2)]
        public Nullable<bool> HasVMwareSnapshot { get; set; }

        [DataMember(Order = 3)]
        public Nullable<bool> VmConsistent { get; set; }

        [DataMember(Order = 4)]
        public string EntityName { get; set; }

        [DataMember(Order = 5)]
        public string LocalVMwareUUID { get; set; }

        [DataMember(Order = 6)]
        public string BackupName { get; set; }
    }
    #endregion

    #region Vsc Mount

    /// <summary>
    /// Adds vmdkFlag and EsxHostMoref to the members inherited from SmMount.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class Vsc_Mount : SmMount
    {
        [DataMember(Order = 0)]
        public Nullable<bool> vmdkFlag { get; set; }

        [DataMember(Order = 1)]
        public string EsxHostMoref { get; set; }

    }

    #endregion Vsc_Mount

    #region Vsc Virtual Machine

    [DataContract(Namespace = "")]
    [Serializable]
    public class Vsc_VirtualMachine : SmObject
    {
        /// <summary>
        /// Starts all three lists empty, so directories, configuration files and disks can be
        /// appended straight away.
        /// </summary>
        public Vsc_VirtualMachine()
        {
            Directories = new List<string>();
            VirtualMachineConfigurationFiles = new List<Vsc_VirtualMachineFile>();
            VirtualMachineDisk = new List<Vsc_VirtualMachineDisk>();
        }
        [DataMember(Order = 0)]
        public string Path { get; set; }

        [DataMember(Order = 1)]
        public string OwnerEsx { get; set; }

        [DataMember(Order = 2)]
        public Nullable<bool> IsTemplate { get; set; }

        [DataMember(Order = 3)]
        public Nullable<bool> Quiesced { get; set; }

        /// <summary>
        /// The two location flags are separate nullable values, so each can be true, false or unset
        /// independently of the other.
        /// </summary>
        [DataMember(Order = 4)]
        public Nullable<bool> IsLocatedOnVmfsDatastore { get; set; }

        [DataMember(Order = 5)]
        public Nullable<bool> IsLocatedOnNfsDatastore { get; set; }

        [DataMember(Order = 6)]
        public Nullable<bool> VmwareSnapshotTaken { get; set; }

        [DataMember(Order = 7)]
        public string LocalVMWareUuid { get; set; }

        [DataMember(Order = 8)]
        public String Location { get; set; }

        [DataMember(Order = 9)]
        public Nullable<bool> PartialBackup { get; set; }

        [DataMember(Order = 10)]
        public string Moref { get; set; }

        [DataMember(Order = 11)]
        public List<String> Directories { get; set; }

        [DataMember(Order = 12)]
        public List<Vsc_VirtualMachineFile> VirtualMachineConfigurationFiles { get; set; }

        [DataMember(Order = 13)]
        public List<Vsc_VirtualMachineDisk> VirtualMachineDisk { get; set; }

        [DataMember(Order = 14)]
        public Nullable<bool> PoweredOn { get; set; }
    }
    #endregion

    #region Vsc VM Disk

    [DataContract(Namespace = "")]
    [Serializable]
    public class Vsc_VirtualMachineDisk : SmObject
    {
        /// <summary>
        /// Starts Extents and VirtualMachineDiskFiles as empty lists.
        /// </summary>
        public Vsc_VirtualMachineDisk()
        {
            Extents = new List<Vsc_VmdkExtent>();
            VirtualMachineDiskFiles = new List<Vsc_VirtualMachineFile>();
        }

        [DataMember(Order=0)]
        public string ContentId { get; set; }

        [DataMember(Order=1)]
        public string ParentContentId { get; set; }

        [DataMember(Order=2)]
        public string CreateType { get; set; }

        [DataMember(Order=3)]
        public string LocalVMWareUuid { get; set; }
        
        [DataMember(Order=4)]
        public List<Vsc_VmdkExtent> Extents { get; set; }

        /// <summary>
        /// Unlike the matching members of Vsc_VirtualMachine, these are plain bool, so an unset
        /// value serializes as false.
        /// </summary>
        [DataMember(Order = 5)]
        public bool IsLocatedOnVmfsDatastore { get; set; }

        [DataMember(Order = 6)]
        public bool IsLocatedOnNfsDatastore { get; set; }

        [DataMember(Order = 7)]
        public bool VmwareSnapshotTaken { get; set; }

        [DataMember(Order=8)]
        public List<Vsc_VirtualMachineFile> VirtualMachineDiskFiles { get; set; }
        
        [DataMember(Order=9)]
        public Nullable<bool> PartialFileList { get; set; }

    }
    #endregion

    #region Vsc Policy

    /// <summary>
    /// Adds two nullable options to the members inherited from SmAppPolicy; null leaves an option
    /// unset.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class Vsc_Policy : SmAppPolicy
    {
        [DataMember(Order = 0)]
        public Nullable<bool> VmConsistency { get; set; }

        [DataMember(Order = 1)]
        public Nullable<bool> IncludeIndependentDisk { get; set; }
    }

    #endregion

}
