using System;
using System.IO;
using System.Web.Services.Protocols;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using System.Management;

namespace VirtualizationAPI
{
    /// <summary>
    /// Defines different logging levels
    /// </summary>
    public enum LogTraceEventType
    {
        ///<summary>Logs non recoverable error</summary>
        Critical = 1,
        ///<summary>Logs error which are fatal</summary>
        Error,
        ///<summary>Logs warning information which can be recovered later</summary>
        Warning,
        ///<summary>Logs all details related to API</summary>
        Information,
        ///<summary>Logs verbose information related to API</summary>
        Verbose
    };

    /// <summary>
    /// Defines default values for log files
    /// </summary>
    public enum LogFile
    {
        ///<summary>Default log file size</summary>
        DEFAULTLOGFILESIZE = 20971779, //20MB  of log file plus retention info
        ///<summary>Default No of log files created</summary>
        DEFAULTLOGFILES    = 100,           // default log files
        ///<summary>Default Logging Level</summary>
        DEFAULTLOGGINGLEVEL = (int)LogTraceEventType.Warning,  // logging Warning and Critcal by default
    };

    /// <summary>
    /// Defines different Virtual server types
    /// </summary>
    public enum EVirtualServerType
    {
        ///<summary>ESX server type is unknown</summary>
        eUnknownServer = 0,
        ///<summary>VMware</summary>
        eEsxServer,
        ///<summary>Microsoft Hyper-V</summary>
        eMSVirtualServer
    };

    /// <summary>
    /// Defines VIM SDK APIs to be used by VirtualServer
    /// </summary>
    public enum VIMSDKAPI
    {
        /// <summary>
        /// CSharp API method for Rescan ALL HBA
        /// </summary>
        RESCANALLHBA = 0,

        /// <summary>
        /// CSharp API method for Rescan HBA
        /// </summary>
        RESCANHBA,

        /// <summary>
        /// CSharp API method for Recconfigure VM
        /// </summary>
        RECONFIGVM_TASK,

        /// <summary>
        /// CSharp API method for finding a VM
        /// </summary>
        FINDBYIP,

        /// <summary>
        /// CSharp API method for retrieving VM properties
        /// </summary>
        RETRIEVEPROPERTIES,

        /// <summary>
        /// CSharp API method for createing properties filter
        /// </summary>
        CREATEFILTER,

        /// <summary>
        /// CSharp API method for destroying property filters
        /// </summary>
        DESTORYPROPERTYFILTER,

        /// <summary>
        /// CSharp API method for searching a datastore
        /// </summary>
        SEARCHDATASTORE_TASK,

        /// <summary>
        /// CSharp API method for deleting a file
        /// </summary>
        DELETEFILE,

        /// <summary>
        /// CSharp API method for making directory on datastore
        /// </summary>
        MAKEDIRECTORY,

        /// <summary>
        /// CSharp API method for finding a VM using DNS
        /// </summary>
        FINDBYDNS
    };

    /// <summary>
    /// Represents the HBA port state.
    /// </summary>
    public enum HBA_PORTSTATE
    {
        ///<summary>Port state is unknown</summary>
        HBA_PORTSTATE_UNKNOWN = 1,
        ///<summary>Port is online</summary>
        HBA_PORTSTATE_ONLINE,
        ///<summary>Port is offline</summary>
        HBA_PORTSTATE_OFFLINE,
        ///<summary>Port is bypassed</summary>
        HBA_PORTSTATE_BYPASSED,
        ///<summary>Port is in diagnostics mode</summary>
        HBA_PORTSTATE_DIAGNOSTICS,
        ///<summary>Port link is down</summary>
        HBA_PORTSTATE_LINKDOWN,
        ///<summary>Port is in error state</summary>
        HBA_PORTSTATE_ERROR,
        ///<summary>Port is in loopback mode</summary>
        HBA_PORTSTATE_LOOPBACK
    }

    /// <summary>
    /// Represents SCSI controller type on LSI Logic controller.
    /// </summary>
    [
        Guid("2E196F95-DE29-46aa-85B4-D72FA0B34F56"),
        ComVisible(true)
    ]
    public enum EnumAdapterType
    {
        ///<summary>Unknown adapter type</summary>
        eUnknown = 0,
        ///<summary>FCP Adapter</summary>
        eFCP     = 1,
        ///<summary>iSCSI Adapter</summary>
        eISCSI   = 2
    }

    /// <summary>
    /// Represents SCSI controller type on LSI Logic controller.
    /// </summary>
    [
        Guid("F7F76323-D303-4a66-A300-5FC7D1392AC3"),
        ComVisible(true)
    ]
    public enum SCSIControllerType
    {
        ///<summary>Represents Unknow controller type.</summary>
        LSILOGIC_INVALID_CONTROLLER = 0,
        ///<summary>Represents Parallel SCSI Contoller type.SCSI Controller adapter with BUS address 0 and 2</summary>
        LSILOGIC_PARALLEL_SCSI_CNTROLLER,
        ///<summary>Represents SAS SCSI Controller Type.Represents SAS controller with BUS address 1 and 3</summary>
        LSILOGIC_SAS_CONTROLLER
    }

    /// <summary>
    /// Guid and ComVisible let COM clients identify this struct. Keep the Guid and field order
    /// fixed, because clients that already use them depend on that layout.
    /// </summary>
    [
        Guid("A6ADF60D-77D1-4df1-B968-94EDB1C10B37"),
        ComVisible(true)
    ]
    public struct V_STATIC_TARGET
    {
        /// <summary>
        /// The fields keep their default C# sequential order. Inserting or reordering fields
        /// changes what a COM caller reads at each offset.
        /// </summary>
        public string ipAddress;
        public string iSCSIName;
        /// <summary>
        /// This is unsigned, so a negative port cannot be represented. A value of zero is not
        /// rejected here.
        /// </summary>
        public uint port;
    }

    /// <summary>
    /// This is the send-target counterpart of V_STATIC_TARGET and carries no iSCSI name. Its Guid
    /// has to stay stable for the same reason.
    /// </summary>
    [
        Guid("C3084683-7AA2-4185-9AA0-CB3A60D58818"),
        ComVisible(true)
    ]
    public struct V_SEND_TARGET
    {
        public string ipAddress;
        public uint port;
    }

    /// <summary>
    /// This struct is returned through GetISCSIAdapterAttributes. In a default instance every
    /// string and both target arrays are null, so readers must check them before use.
    /// </summary>
    [
        Guid("A0E59FEC-09A3-47d4-8E33-CBE866DE0213"),
        ComVisible(true)
    ]
    public struct V_ISCSI_HBA_INFO
    {
        /// <summary>
        /// This is a plain numeric id, separate from the string key below.
        /// </summary>
        public uint Id;
        public string key;
        public string iScsiAlias;
        public string iScsiName;
        /// <summary>
        /// The two discovery flags below are independent. Both, either or neither may be true, and
        /// the struct itself does not tie them to whether staticTargets or sendTargets is filled.
        /// </summary>
        public bool isSoftwareBased;
        public string pci;
        public string model;
        public string device;
        public string driver;
        public bool sendTargetsDiscoveryEnabled;
        public bool staticTargetDiscoveryEnabled;
        public string ipAddress;
        /// <summary>
        /// Both arrays stay null unless the producer assigns them. An empty array and null are
        /// different values to a caller.
        /// </summary>
        public V_STATIC_TARGET[] staticTargets;
        public V_SEND_TARGET[] sendTargets;
    }


    /// <summary>
    /// This struct is filled by GetAdapterPortAttributes and GetPortAttributesByWWN.
    /// </summary>
    [
        Guid("1435B8A5-ED3C-49d7-AA1D-C36BA2F84C7F"),
        ComVisible(true)
    ]
    public struct v_hba_PortAttributes
    {
        /// <summary>
        /// The WWNs are wrapped in v_hba_wwn rather than held as raw strings. A default instance
        /// therefore holds a wrapper whose strwwn is null.
        /// </summary>
        public v_hba_wwn NodeWWN;
        public v_hba_wwn PortWWN;
        public v_hba_wwn FabricName;
        public uint nPortFcId;
        public uint nPortType;
        /// <summary>
        /// This state is a raw uint, not HBA_PORTSTATE. Nothing in the struct limits it to that
        /// enum's values, which start at 1, and a default instance holds 0.
        /// </summary>
        public uint nPortState;
        public uint nPortSupportedClassofService;
        /// <summary>
        /// Each v_hba_fc4types wraps a byte array that is null until assigned.
        /// </summary>
        public v_hba_fc4types PortSupportedFc4Types;
        public v_hba_fc4types PortActiveFc4Types;
        public string strPortSymbolicName;
        public string strOSDeviceName;
        public uint nPortSupportedSpeed;
        public uint nPortSpeed;
        public uint nPortMaxFrameSize;
        /// <summary>
        /// This count is stored separately from any port list, so nothing here keeps it consistent
        /// with the data.
        /// </summary>
        public uint nNumberofDiscoveredPorts;
    }

    /// <summary>
    /// This struct is returned by GetLSILogicAttributes. A default instance has
    /// enumSCSIControllerType equal to LSILOGIC_INVALID_CONTROLLER, because that member is 0.
    /// </summary>
    [
        Guid("E847456C-806E-45b3-BE65-DA5E9A02B236"),
        ComVisible(true)
    ]
    public struct HBA_LsiLogicAttributes
    {
        public uint nBus;
        public uint nKey;
        public uint nUnitNumber;
        /// <summary>
        /// The SCSIControllerType summaries tie parallel controllers to bus 0 and 2 and SAS
        /// controllers to bus 1 and 3. nBus and this field are set separately, so neither one
        /// enforces that pairing.
        /// </summary>
        public SCSIControllerType enumSCSIControllerType;
        /// <summary>
        /// This field has no access modifier, so it is private and code outside the struct cannot
        /// set it. It still takes space in the layout.
        /// </summary>
        bool bShared;
    }

    /// <summary>
    /// The WWN travels as a single string inside a struct, so it can be passed by value wherever a
    /// WWN is expected.
    /// </summary>
    [
        Guid("B7FFCD54-4FF8-4bd1-9685-7FC331018486"),
        ComVisible(true)
    ]
    public struct v_hba_wwn
    {
        public string strwwn;
    }

    /// <summary>
    /// This struct is returned by GetAdapterAttributes.
    /// </summary>
    [
        Guid("9F696541-6B3F-4681-A4A8-AFBF20B4E0A4"),
        ComVisible(true)
    ]
    public struct v_hba_AdapterAttributes
    {
        public string strManufacturer;
        public string strSerialNumber;
        public string strModel;
        public string strModelDescription;
        public v_hba_wwn NodeWWN;
        public string strNodeSymbolicName;
        public string strHardwareVersion;
        public string strDriverVersion;
        public string strOptionROMVersion;
        public string strFirmwareVersion;
        public uint nVendorSpecificID;
        /// <summary>
        /// This count is independent of any array. Port indexes passed to GetAdapterPortAttributes
        /// are separate arguments that this struct does not check.
        /// </summary>
        public uint nNumberOfPorts;
        public string strDriverName;
    }

    /// <summary>
    /// This type only wraps a byte array. Its length is not fixed by the type.
    /// </summary>
    [
        Guid("82B552A1-15DE-4704-A2CB-F2B075A73445"),
        ComVisible(true)
    ]
    public struct v_hba_fc4types
    {
        /// <summary>
        /// This is null in a default instance. Callers must test it before indexing.
        /// </summary>
        public byte[] bits;
    }

    /// <summary>
    /// This struct, v_hba_FcpId and v_hba_FcpScsiEntry carry no Guid or ComVisible attribute of
    /// their own. They are reached through v_hba_FCPTargetMapping.entry, so their field order still
    /// matters to callers of GetFcpTargetMapping.
    /// </summary>
    public struct v_hba_ScsiId
    {
        /// <summary>
        /// This names the OS device for the LUN. The numeric fields below give its SCSI bus, target
        /// and OS LUN.
        /// </summary>
        public string strOSDeviceName;
        public uint ncsiBusNumber;
        public uint nScsiTargetNumber;
        public uint nScsiOSLun;
    }


    /// <summary>
    /// This struct holds the FCP side of one mapping entry, paired with the SCSI side in
    /// v_hba_FcpScsiEntry.
    /// </summary>
    public struct v_hba_FcpId
    {
        public uint nFcId;
        public v_hba_wwn NodeWWN;
        public v_hba_wwn PortWWN;
        public uint nReserved;
        /// <summary>
        /// This is 64 bits wide, unlike the 32-bit OS LUN in v_hba_ScsiId, so the two LUN numbers
        /// are not interchangeable without a range check.
        /// </summary>
        public ulong nFcpLun;
    }

    /// <summary>
    /// Each entry pairs one SCSI address with one FCP address, and the SCSI part comes first.
    /// </summary>
    public struct v_hba_FcpScsiEntry
    {
        public v_hba_ScsiId ScsiId;
        /// <summary>
        /// This reserved field sits between the two addresses and keeps their relative position.
        /// Removing it shifts FcpId.
        /// </summary>
        public uint nReserved;
        public v_hba_FcpId FcpId;
    }


    /// <summary>
    /// This struct is returned by GetFcpTargetMapping.
    /// </summary>
    [
        Guid("F267E110-1B08-4ebd-B955-7716765220AD"),
        ComVisible(true)
    ]
    public struct v_hba_FCPTargetMapping
    {
        /// <summary>
        /// The count is stored apart from the entry array, and this struct never makes them agree.
        /// Iterate by entry.Length, or check both, since entry may be null even when the count is
        /// non-zero.
        /// </summary>
        public uint nNumberOfEntries;
        public uint nReserved;
        public v_hba_FcpScsiEntry[] entry;
    }

    /// <summary>
    /// Represents status codes for API Return status.
    /// </summary>
    [
        Guid("98A0387B-750D-43e9-ADDA-B3AF7D4D8983"),
        ComVisible(true)
    ]
    public enum VIR_API_STATUS
    {
        ///<summary>Represents Failure</summary>
        eError = -1,
        ///<summary>Represents Success</summary>
        eSuccess = 0,
        ///<summary>Represents VM Not Found</summary>
        eVmNotFound
    };

    /// <summary>
    /// Represents Status codes for LSI Logic API return codes
    /// </summary>
    [
        Guid("7D255BAE-59B9-42b7-B3B4-E46E3885890A"),
        ComVisible(true)
    ]
    public enum V_HBA_STATUS
    {
        ///<summary>Success.</summary>
        V_HBA_STATUS_OK = 0,
        ///<summary>Failure.</summary>
        V_HBA_STATUS_ERROR,
        ///<summary>Function not supported.</summary>
        V_HBA_STATUS_ERROR_NOT_SUPPORTED,
        ///<summary>Caller passed in an invalid HANDLE.</summary>
        V_HBA_STATUS_ERROR_INVALID_HANDLE,
        ///<summary>Caller passed in an invalid argument.</summary>
        V_HBA_STATUS_ERROR_ARG,
        ///<summary>Caller passed in an illegal WWN.</summary>
        V_HBA_STATUS_ERROR_ILLEGAL_WWN,
        ///<summary>Caller passed in an illegal index for an array from a previous call .</summary>
        V_HBA_STATUS_ERROR_ILLEGAL_INDEX,
        ///<summary>More data available to be retrieved.</summary>
        V_HBA_STATUS_ERROR_MORE_DATA,
        ///<summary>Handle is stale and adapter list needs to be refreshed.</summary>
        V_HBA_STATUS_ERROR_STALE_DATA,
        ///<summary>The status of the SCSI command is CHECK CONDITION.</summary>
        V_HBA_STATUS_SCSI_CHECK_CONDITION,
    };

    /// <summary>
    /// Represents Disk Type
    /// </summary>
    [
       Guid("BAA75B28-A8E2-4502-8656-2F9C8F3C0787"),
       ComVisible(true)
    ]
    public enum DiskType
    {
        ///<summary>Represents Unknown Disk Type</summary>
        DISK_TYPE_UNKNOWN = 1,
        ///<summary>Represents RDM Disk</summary>
        DISK_TYPE_RDM,
        ///<summary>Represnts FIle on local datastore</summary>
        DISK_TYPE_FILE,
    }

    /// <summary>
    /// Represents Disk modes 
    /// </summary>
    [
        Guid("C622955E-1EEA-4c8b-81EB-725E65220DC1"),
        ComVisible(true)
    ]
    public enum DiskMode
    {
        ///<summary>Represents Unknown disk modes</summary> 
        DISK_MODE_UNKNOWN = 0,
        ///<summary> RDM disk type may operate either as an ordinary virtual disk or as a raw device. 
        ///         The former, termed RDM/virtual, allows ESX server to treat the vDisk containing the 
        ///         RDM like any other virtual disk. You can snapshot the vDisk or clone it. 
        ///         The latter, termed RDM/physical, allows only limited functionality. 
        /// </summary>     
        DISK_MODE_PERSISTENT,
        ///<summary> NonPersistent Disk mode can be used to make sure that mappings can persist across VM reboots and do not appear </summary>      
        DISK_MODE_NONPERSISTENT,
        ///<summary> Virtual disks in independent persistent mode behave like conventional disks on your 
        ///          physical computer. All data written to a disk in persistent mode are written permanently to the disk.
        ///</summary> 
        DISK_MODE_INDEPENDENT_PERSISTENT,
        ///<summary>Disk modes for independent persistent</summary> 
        DISK_MODE_INDEPENDENT_NONPERSISTENT
    }

    /// <summary>
    /// Represents FileSystem Type
    /// </summary>
    [
        Guid("087193DE-5958-4dd0-9705-7A80A9C6B364"),
        ComVisible(true)
    ]
    public enum VM_FILESYSTEM_TYPE
    {
        ///<summary>Represents Unknown File system type</summary> 
        VM_FILESYSTEM_UNKNOWN = 0,
        ///<summary>Represents vmfs3 file system type</summary> 
        VM_FILESYSTEM_VMFS,
        ///<summary>Represents NFS file system type</summary> 
        VM_FILESYSTEM_NFS
    }

     /// <summary>
     /// This struct is returned per index by GetVSDataStores.
     /// </summary>
     [
        Guid("607F3804-5E46-4201-BA78-3745CAE19C9D"),
        ComVisible(true)
    ]
     public struct v_vs_DataStores
     {
         public string strDsName;
         public string strDsUrl;
         /// <summary>
         /// Both sizes are signed 64-bit values, and a default instance holds 0 for each. A zero
         /// capacity therefore cannot be told apart from an unset struct.
         /// </summary>
         public long nFreeSpace;
         public long nTotalCapacity;
         /// <summary>
         /// This defaults to VM_FILESYSTEM_UNKNOWN, which is 0.
         /// </summary>
         public VM_FILESYSTEM_TYPE eVMFileSystemType;
         public bool bTypeShared;
     }

     /// <summary>
     /// This struct is returned by GetVMDKDiskInfo.
     /// </summary>
     [
        Guid("05C71920-07A2-4c93-95F3-7629AD32FEBD"),
        ComVisible(true)
     ]
     public struct v_vs_DiskInfo
     {
        public string strDsName;
        public string strStoragePath;
        public VM_FILESYSTEM_TYPE eVMFileSystemType;
        /// <summary>
        /// DiskType starts at 1, so a default instance holds 0 here, which is not a named DiskType
        /// member. Code that switches on this field needs a default branch.
        /// </summary>
        public DiskType eDiskType;
        /// <summary>
        /// This defaults to DISK_MODE_UNKNOWN, which is 0, unlike eDiskType above.
        /// </summary>
        public DiskMode eDiskMode;
        /// <summary>
        /// This is null by default. It is the only field naming the vmdk file itself, while
        /// strStoragePath and strDsName locate it.
        /// </summary>
        public string strVMDKFileName;
     }

    /// <summary>
    /// Esx server user credentils
    /// </summary>
    [
        Guid("278DD253-97D4-48ad-A475-293FA7BF0F43"),
        ComVisible(true)
    ]
    public struct EsxServerUserCredentials
    {
        ///<summary> User Name </summary>
        public string userName;

        ///<summary> Url </summary>
        public string url;

        ///<summary> Password </summary>
        public string Password;
    }

    /// <summary>
    /// Represents a interface to communicate with Virtual Server (ESX/MS Virtual server)
    /// </summary>
    [
        Guid("23B2DA64-A640-4078-B5E6-7E555FCA48A0"),
        ComVisible(true)
    ]
    public interface IVirtualServer
    {
        /// <summary>
        /// Is called for initializing all parameters required through out SDK session
        /// </summary>
        /// <returns>Returns Success, If able to initialize properly</returns>
        VIR_API_STATUS Initialize();

        /// <summary>
        /// Uninitializes all resources aquired during initialization phase
        /// </summary>
        /// <returns>Returns Success, If able to unintialize properly</returns>
        VIR_API_STATUS Uninitialize();

        /// <summary>
        /// Maps the passed LUN (colleciton of vmdk files) to Milestone VM with LSI SCSI controller type
        /// Milestone VM might be ESX VM or MS Hyper-V virtualized VM
        /// </summary>
        /// <param name="strLunSerialNo">LUN serial no</param>
        /// <param name="nLunId">LUN ID of the LUN to be mapped</param>
        /// <param name="strDataStoreName">Name of the Datastore where LUN data is present</param>
        /// <param name="strFilerName">Filer Name whose LUN data is represented by strLunSerialNo</param>
        /// <param name="nSizeInKB">Total size in KB for the LUN to be mapped</param>
        /// <param name="bRDMFileSpecified">True if RDM file is specified.</param>
        /// <param name="strRDMFileName">RDM file name, if physical media is RDM/Physical </param>
        /// <param name="bShared">True if the controller needs to be shared </param>
        /// <param name="eAdapterType">Represents controllertype FCP or iSCSI. True if shared lun access Eg: DAG</param>
        /// <param name="strInitiatorName">iSCSI - iSCSI Initiato Name. FCP - FCP Initiator WWN</param>
        /// <param name="nControllerKey">Returns controller key</param>
        /// <returns> Success, If LUN is mapped successfully</returns>
        VIR_API_STATUS MapVirtualDisk(string strLunSerialNo,    // milestone defined serial no of LUN
                                      uint nLunId,
                                      string strDataStoreName,
                                      string strFilerName,
                                      ulong nSizeInKB,
                                      bool bRDMFileSpecified,
                                      string strRDMFileName,
                                      bool bShared,
                                      EnumAdapterType eAdapterType,
                                      string strInitiatorName,
                                      out uint nControllerKey);

        /// <summary>
        /// Unmaps the LUN corresponding to passed LUN serial no
        /// </summary>
        /// <param name="strLunSerialNo">LUN serial no</param>
        /// <param name="bOwner">
        /// True if the VM is owner for physical disk
        /// Physical disk is owned by one VM.If a VM does not own(No Read/Write permission) 
        /// a physical disk we can detach/delete the device but cannnot delete the .VMDK file which 
        /// is(or has been associated with Physical disk as it may be used by other VM on reboot
        /// </param>
        /// <param name="bEsxIscsi"> True if Asked to unmap Vdisk for ESX ISCSI</param>
        /// <returns>Success, If VM is found and RDM device was removed from VM</returns>
        VIR_API_STATUS UnmapVirtualDisk(string strLunSerialNo, bool bOwner, bool bEsxIscsi);

        /// <summary>
        /// Returns number of LSI Logic Adapters present in the Virtual Machine
        /// </summary>
        /// <param name="nLsiLogicAdapters"> Outparameter which returns Number of LSI Logic Adapter in the VM</param>
        /// <returns>Success, If VM is found and Number of LSI Adatper were gettign retrieved</returns>
        VIR_API_STATUS GetNumberOfLsiLogicAdapters(out uint nLsiLogicAdapters);

        /// <summary>
        /// Returns the attributes of a LSI Logic Adpater
        /// </summary>
        /// <param name="nAdapterIndex"> Ordinal number of the LSI LogicAdapter in the machine</param>
        /// <param name="hbaAttributes"> Out parameter, Refer to V_HBA_LSILOGIC_ATTRIBUTES
        /// Represents LSI Logic Attributes</param>
        /// <returns>Success, if able to retrieve HAB attributes</returns>
        V_HBA_STATUS GetLSILogicAttributes(uint nAdapterIndex, out HBA_LsiLogicAttributes hbaAttributes);

        /// <summary>
        /// Gets the Version information 
        /// !!ESX server does not return "-Refer WMware reliease bild display string! 
        /// </summary>
        /// <param name="strVersionInfo"> Out parameter, Represents Versionuingo in form of xml string</param>
        /// <returns>Error/Success</returns>
        VIR_API_STATUS GetVirServerVersionInfo(out string strVersionInfo);

        /// <summary>
        /// Deletes Vdisks of the list of LUN passed
        /// </summary>
        /// <param name="strDiskSerialNos"> List of Milestone LUN IDs for which .VMDK files has to be deleted </param>
        /// <returns>Retruns Sucess if list was processed  </returns>
        VIR_API_STATUS DeleteStaleEntry(String[] strDiskSerialNos);

        /// <summary>
        /// Rescan HBA with the given name- strHbaName
        /// </summary>
        /// <param name="strHbaName"> string, HBA name upon which rescan needs to be triggered</param>
        /// <returns>V_HBA_STATUS, Returns Success if rescan HBA was triggered on strHbaName</returns>
        V_HBA_STATUS RescanHBA(string strHbaName);

        /// <summary>
        /// Finds HBA using supplied name or Initiator WWN and Initiate HBA rescan
        /// </summary>
        /// <param name="eAdapter"> Type of the HBA i.e. FCP or ISCSI</param>
        /// <param name="strInitiatorName"> FCP HBA WWN Initiator Name in case of FCP.Name of the initiator name in case of Virtual ISCSI adapter /</param>
        /// <returns> V_HBA_SATUS_OK, Returns success if rescan of HBA was successfully requested </returns>
        V_HBA_STATUS FindAndRescanHBA(EnumAdapterType eAdapterType, string strInitiatorName);

        // <summary>
        // Calls the RescanHBA for all the HBAs in the machine either physical or virutal with an exception of ESX1000st
        /// </summary>
        V_HBA_STATUS RescanAllHBA();

        // <summary>
        /// Refreshes the adapter information in all the virtualized environment. It is mandatory to refresh adapter information if there is a 
        /// change in the device configuration. For example vmhba(0-2) refers to FCP adapter and vmhba(32-34) refers to ISCSI adapaters.Fr adding 
        /// new HBA device, it is user responsibilty to call SDK with the RefreshAdapterInformation to have the changed view of the device configuration.
        /// </summary>
        /// <returns> VIR_API_STATUS, E_FAIL otherwise S_OK.</returns>
        V_HBA_STATUS RefreshAdapterInformation();

        /// <summary>
        /// Returns number of VMFS datastores in the VM
        /// Gets the Number of VMFS data store in given VM / ESX, in case of ESX1000 gets data stores for root 
        /// </summary>
        /// <param name="nVmfsDataStores"> uint - Out Parameter, returns no of VMFS data stores in the given ESX/VM</param>
        /// <returns> Success, If able to retrieve </returns>
        VIR_API_STATUS GetNumberOfVmfsDataStores(string VMName, out uint nVmfsDataStores);

        /// <summary>
        /// Gets the VMFS data store name of the given LUN serial no
        /// </summary>
        /// <param name="strLunSerialNo"> uint, LUN serail No of the LUN whose data is stored in some VMFS data store</param>
        /// <param name="strVmfsDataStoreName">string, Out paramter, Name of the VMFS datastore whose which has LUN data corresponding to passed strLunSerailNo </param>
        /// <param name="rdmFileName">string, Out parameter, Represents RDM File name in case if the disk type is RDM</param>
        /// <returns>Returns Success if VMFS Datastore was found</returns>
        VIR_API_STATUS GetVmfsDataStoreName( string strLunSerialNo, out string vmfsDataStoreName, out string rdmFileName );

        /// <summary>
        /// Returns VMDataStore Info Structures
        /// </summary>
        /// <param name="index"> uint, index corresponds to index of VM data store object, Should be ( N-1 ) where N = No of datastores discovered through out the view</param>
        /// <param name="vmfsDataStore"> v_vs_DataStores_t, Out parameter, contains Datastore Name, url, Free space, Total capacity of datastore </param>
        /// <returns>VIR_API_STATUS,success if VMFS datastore objects were retrieved </returns>
        VIR_API_STATUS GetVSDataStores(int index, out v_vs_DataStores vmfsDataStore, string VMName);

        // <summary>
        // Gets intiator details over which LUN corresponding to the strLunSerialNo is accessed 
        // </summary>
        // <param name="strLunSerialNo">string, LUN serial no of the LUN for which initiator details needs to be retrieved</param>
        // <param name="initiatorName">string, out parameter, Initiator details(iSCSI initiator name/ FCP initiator WWN whather the LUN is accessed in shared mode</param>
        // <returns>VIR_API_STATUS, Sucess if comamnd is success in processing LUN paramter</returns>
        VIR_API_STATUS GetInitiatorForRDM(string strLunSerialNo, out string initiatorName);

        ///<summary>
        /// Gets the VM file sytem type in use, VMFS or NFS
        /// </summary>
        ///<param name="eVM_FileSystemType">VM_FILESYSTEM_TYPE, Out parameter, File system type (VMFS or NFS)</param>
        ///<returns>Returns success is able to get file syetem type</returns>
        VIR_API_STATUS GetVMFileSystemType(out VM_FILESYSTEM_TYPE eVM_FileSystemType);

        // <summary>
        // Checks whether the VM is connected to server or not
        // </summary>
        // <returns>VIR_API_STATUS, Sucess if the VM is connected to server </returns>
        VIR_API_STATUS IsConnected(out bool bConected);

        // <summary>
        // Returns the number of adapters ( FCP or ISCSI )
        // </summary>
        // <param name="eAdapterType">Type of the Adpater EnumAdapterType -  FCP/ISCSI</param>
        // <returns> V_HBA_STATUS family of returns( Refer V_HBA_STATUS ), V_HBA_STATUS_OK returns sucess</returns>
        V_HBA_STATUS GetNumberOfAdapters(EnumAdapterType eAdapterType, out uint uiAdapters);

        // <summary>
        // Returns the adapter list version
        // </summary>
        // <param name="eAdapterType">EnumAdapterType Type of the Adapter FCP/ISCSI</param>
        // <returns>V_HBA_STATUS returns V_HBA_STATUS_OK on success ( Refer V_HBA_STATUS definition)</returns>
        V_HBA_STATUS GetAdaptersListVersion(EnumAdapterType eAdapterType, out uint uiAdaptersVer);

        // <summary>
        // Returns the Adapters name which can confirm ordinal value uiAdapterIndex
        // </summary>
        // <param name="eAdapterType">EnumAdapterType, Type of the Adapter ( FCP/ISCSI )</param>
        // <param name="uiAdapterIndex">uint, Ordinal value whose name needs to be retrieved</param>
        // <param name="strAdapterName">Out parameter, Adapter Name for the Ordinal value uiAdapterIndex</param>
        // <returns>VIR_API_STATUS, V_STATUS_OK on success, other are the error codes</returns>
        V_HBA_STATUS GetAdapterName(EnumAdapterType eAdapterType, uint nAdapterIndex, out string strAdapterName);

        // <summary>
        // Returns the Adapter attributes
        // </summary>
        // <param name="eAdapterType">EnumAdapterType Type of Adapter FCP/iSCSI</param>
        // <param name="uiAdapterIndex">uint, Ordinal value whose attributes needs to be retrieved </param>
        // <param name="hbatAdaptersAttributes">v_hba_AdapterAttributes, Out parameter Returns Adapter attributes ( Refer defintion of v_hba_AdapterAttributes)</param>
        // <returns>VIR_API_STATUS, V_HBA_STATUS_OK on success, other are the error codes</returns>
        V_HBA_STATUS GetAdapterAttributes(EnumAdapterType eAdapterType, uint nAdapterIndex, out v_hba_AdapterAttributes hbaAttributes);

        // <summary>
        // Returns the Adapter port attributes
        // </summary>
        // <param name="eAdapterType">EnumAdapterType Type of Adapter FCP/iSCSI</param>
        // <param name="uiAdapterIndex">uint, Ordinal value whose attributes needs to be retrieved </param>
        // <param name="nPortindex">uint, Port index on the adapter </param>
        // <returns>V_HBA_STATUS_OK on success, other are the error codes</returns>
        V_HBA_STATUS GetAdapterPortAttributes(EnumAdapterType eAdapterType, uint nAdapterIndex, uint nPortindex, out v_hba_PortAttributes portAttributes);

        // <summary>
        // Gives the OSDevicename(presented by the LUN), SCSI-I Bus address, target and LUN-ID mapping over FCP adapter
        // </summary>
        // <param name="eAdapterType">EnumAdapterType Type of Adapter FCP/iSCSI</param>
        // <param name="uiAdapterIndex">uint, Ordinal value whose attributes needs to be retrieved </param>
        // <param name="mapping">v_hba_FCPTargetMapping, Out parameter, List of FCP target maaping of SCSI -OSDevicename and FCP-(WWN/LUN)</param>
        // <returns>V_HBA_STATUS_OK on success, other are the error codes</returns>
        V_HBA_STATUS GetFcpTargetMapping(EnumAdapterType eAdapterType, uint nAdapterIndex, out v_hba_FCPTargetMapping mapping);

        // <summary>
        // Gives the ISCSI HBA properties 
        // </summary>
        // <param name="uiAdapterIndex">uint, Ordinal value whose attributes needs to be retrieved </param>
        // <param name="hbaAttributes">V_ISCSI_HBA_INFO, Out parmater - ISCSI HBA attributes</param>
        // <returns>V_HBA_STATUS_OK on success, other are the error codes</returns>
        V_HBA_STATUS GetISCSIAdapterAttributes(uint nAdapterIndex, out V_ISCSI_HBA_INFO hbaAttributes);

        // <summary>
        // The method returns the port properties for the WWN passed.
        // </summary>
        // <param name="uiAdapterIndex">uint, Ordinal value whose attributes needs to be retrieved </param>
        // <param name="strPortWWN">string WWN whose port attributes needs to be retrieved</param>
        // <param name="portAttributes">Out parameter v_hba_PortAttributes attributes of the WWN passed</param>
        // <returns>V_HBA_STATUS_OK on success,V_HBA_STATUS_ERROR_ILLEGAL_WWN if passed WWN does not in the device configuration, other are the error codes</returns>
        V_HBA_STATUS GetPortAttributesByWWN(uint nAdapterIndex, string strPortWWN, out v_hba_PortAttributes portAttributes);

        // <summary>
        // The method returns to the inqiary data for the port WWN passed.
        // </summary>
        // <param name="uiAdapterIndex">uint, Ordinal value whose attributes needs to be retrieved </param>
        // <param name="strPortWWN">string, FCP WWN </param>
        // <param name="fcLUN"> ulonglong, LUN</param>
        // <param name="byteEVPD">byte, Out parameter, response buffer</param>
        // <param name="rspBuffer">Out parameter, Response buffer</param>
        // <param name="nRspBufferSize">Out parameter, Size of Response buffer</param>
        // <param name="senseBuffer">Out parameter , SenseBuffer</param>
        // <param name="nSenseBufferSize">uint, Size of the sense buffer</param>
        // <returns>V_HBA_STATUS_OK on success or V_HBA_STATUS_SCSI_CHECK_CONDITION, other are the error codes</returns>
        V_HBA_STATUS SendScsiInquiry(uint nAdapterIndex, string strPortWWN, ulong fcLUN, Byte byteEVPD, uint nPageCode, out Byte[] rspBuffer, out uint nRspBufferSize, out Byte[] senseBuffer, out uint nSenseBufferSize);

        ///<summary>Checks whether the VM is a Guest OS or not</summary>
        ///<param name="bGuestOS">bool, True if the VM is guest OS</param>
        ///<returns>VIR_API_STATUS, Returns Success, if able to check Guest OS information without any error</returns>
        VIR_API_STATUS IsGuestOS(out bool bGuestOS);

        ///<summary>
        ///Checks Whether the VM is Virtualized(ESX or MS-HyperVirtualized) or not?
        ///</summary>
        ///<param name="bEsxEnabled">bool, True if the VM is virtualized</param>
        ///<returns>VIR_API_STATUS , Success if able to check virtualized OS information undergone without any error</returns>
        VIR_API_STATUS IsEsxEnabled(out bool bEsxEnabled);

        ///<summary>
        ///Validates user Credentails 
        ///</summary>
        ///<param name="strUrl">string, Url of the ESX server</param>
        ///<param name="strUserName">string, User name</param>
        ///<param name="strPassword"> string,User Password</param>
        ///<param name="strConnect">string, Out parameter, True if the able to connect</param>
        /// <returns>VIR_API_STATUS, success if able to retrieve use credentials or throws exception in case of error</returns>
        VIR_API_STATUS ValidateUserCredentials(string strUrl, string strUserName, string strPassword, out string strConnect);

        /// <summary>
        /// Encrypts the password and stores the encrypted password in the cache
        /// </summary>
        /// <param name="strPassword">string, User password</param>
        /// <returns>VIR_API_STATUS, Sucess if REG close key is success full</returns>
        VIR_API_STATUS EncryptPassword(string strPassword);

        ///<summary>
        ///Gets the User credentials Url, User Name and Password
        ///</summary>
        ///<param name="usrCrd">EsxServerUserCredentials, Out parameter, User Credentials</param>
        /// <returns>VIR_API_STATUS, success if able to retrieve use credentials or throws exception in case of error</returns>
        VIR_API_STATUS GetUserCredentials(out EsxServerUserCredentials usrCrd);

        // <summary>
        // Stores the user credentails in the given registry key.On success it also stores the encyrpted password for sub sequent use.
        // If b_frmInstaller is true, the stored password is not encrypted
        // </summary>
        // <returns>VIR_API_STATUS, sucess if able to store user credentials</returns>
        VIR_API_STATUS StoreUserCredentials(string strRegKey, string strUrl, string strUserName, string strPassword, bool b_frmInstaller);

        ///<summary>
        ///Valdiate VirtualServer credentails 
        ///</summary>
        ///<param name="strIp">string, Ip address for the Virtual server</param>
        ///<param name="strUserName">string, User name of the Virtual server </param>
        ///<param name="strPassword"> string,Password name of the Virtual server</param>
        /// <returns>VIR_API_STATUS, success if able to validate virutal credentials or throws exception in case of error</returns>
        VIR_API_STATUS ValidateVSCredentials(string strIp, string strUserName, string strPassword);

        // <summary>
        // Validates the VM configuration for the Ip and port passed
        // </summary>
        // <param name="strIp">string, IP address of the VM</param>
        // <param name="iPort">port, Port address fo th eVM</param>
        // <returns>VIR_API_STATUS, Sucess</returns>
        VIR_API_STATUS ValidateSMVIConfigDetails(string strIp, uint iPort);

        // <summary>
        // Delete the VS credentails
        // </summary>
        // <returns>VIR_API_STATUS, sucess</returns>
        VIR_API_STATUS DeleteVSCredentials();

        // <summary>
        // Returns the VMDK disk info for the passed disk UUID
        // </summary>
        // <param name="diskUUID">string, disk UUID of the vmdk </param>
        // <returns>VIR_API_STATUS, sucess</returns>
        VIR_API_STATUS GetVMDKDiskInfo(string diskUUID, out v_vs_DiskInfo diskInfo);

        // <summary>
        // Returns whether the VM has Snapshot taken.
        // </summary>
        // <param name="bVMHasSnapshots">Out parameter -boolean, TRUE if the VM has snapshot /Fasle if the VM does not have snapshot</param>
        // <returns>VIR_API_STATUS, sucess</returns>
        VIR_API_STATUS IsVMHavingSnapshots(out bool bVMHasSnapshots);

        /// <summary>
        /// Returns whether DAG is enabled.
        /// </summary>
        /// <param name="bDAGEnable">Out parameter -boolean, TRUE if the DAG is enabled/FALSE if DAG is not enable</param>
        /// <returns>VIR_API_STATUS, sucess if able to get DAG status</returns>
        VIR_API_STATUS IsDAGEnable(out bool bDAGEnable);

        /// <summary>
        /// The interface is COM visible, so its method order sets the slot order that COM clients
        /// bind to. Add new methods after this point rather than between existing ones.
        /// </summary>
        VIR_API_STATUS GetVMDataStore(out string strDataStore);

        /// <summary>
        /// This takes no arguments and reports its outcome only through the returned status.
        /// </summary>
        VIR_API_STATUS RemoteHostRescanHBAFromRegistry();

        /// <summary>
        /// The bool is an out parameter, so it is always assigned. Read it only when the returned
        /// status is eSuccess.
        /// </summary>
        VIR_API_STATUS isLunExistsOnVMFS3DS(string strLunSerialNo, out bool bIsExitsOnVMFS3);
    };
}
