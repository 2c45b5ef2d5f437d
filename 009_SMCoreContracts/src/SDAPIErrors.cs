using System.Linq;

namespace SMCoreContracts
{
    /// <summary>
    /// Defines the API error codes
    /// </summary>
    public enum SDAPIErrors : int
    {
        #region Command Successes and no op
        /// <summary>
        /// Operation has succeeded
        /// </summary>
        SDAPI_SUCCESS = 0,

        /// <summary>
        /// Nothing to be done
        /// </summary>
        SDAPI_NO_OPERATION = 1,

        /// <summary>
        /// No operation
        /// </summary>
        SDAPI_NOP = 2,
        #endregion

        #region Generic errors
        /// <summary>
        /// User has no rights to perform the requested operation
        /// </summary>
        SDAPI_ACCESS_DENIED = 100,

        /// <summary>
        /// Operation cannot be performed
        /// Example:- Trying to Delete an invalid Initiator.
        /// </summary>
        SDAPI_INVALID_INPUT = 101,

        /// <summary>
        /// Unspecified Internal Error
        /// </summary>
        SDAPI_INTERNAL_ERROR = 102,

        /// <summary>
        /// Host entity does not exist on the specified host
        /// </summary>
        SDAPI_NO_HOST_ENTITY = 103,

        /// <summary>
        /// Storage entity does not exist on the specified storage
        /// </summary>
        SDAPI_OBJECT_DOES_NOT_EXIST = 104,

        /// <summary>
        /// Operation has only partially succeeded
        /// </summary>
        SDAPI_PARTIAL_SUCCESS = 105,

        /// <summary>
        /// Storage appliance is not configured with DFM / OC server
        /// </summary>
        SDAPI_DFM_NOT_CONFIGURED = 106,

        /// <summary>
        /// Operation has not performed as DFM is not configured on the appliance
        /// </summary>
        SDAPI_DFM_NOT_PRESENT = 107,

        /// <summary>
        /// Operation has not performed as the specified mount point is not valid
        /// </summary>
        SDAPI_MOUNTPOINT_DOES_NOT_EXISTS = 108,

        /// <summary>
        /// Operation cannot be performed as the cdot version is not supported
        /// </summary>
        SDAPI_UNSUPPORTED_ONTAP_VERSION = 109,

        /// <summary>
        /// The specified storage entity is invalid
        /// </summary> 
        SDAPI_INVALID_STORAGE_RESOURCE = 110,

        /// <summary>
        /// The host does not have any initiators
        /// For fetching storage information, the API requires to verify if the host is connected to the SAN. Such a close check may fail if the protocol is iSCSI and the target is not configured. Since Windows creates the initiator instance only after the target is logged in, the API cannot proceed to fetch the storage details leading to this error.
        /// </summary>
        SDAPI_NO_HOST_INITIATORS = 111,

        /// <summary>
        /// Operation has not performed as DFM is not supported on the appliance
        /// </summary>
        SDAPI_DFM_NOT_SUPPORTED = 112,

        /// <summary>
        /// Operation has timed out
        /// </summary>
        SDAPI_TIMEOUT = 113,
        #endregion
        #region Dataset errors
        /// <summary>
        /// Specified dataset does not exist
        /// </summary>
        SDAPI_DATASET_NOT_PRESENT = 300,

        /// <summary>
        /// Specified entity is already a member of the dataset
        /// </summary>
        SDAPI_DATASET_MEMBER_ALREADY_EXISTS = 301,

        /// <summary>
        /// The dataset and/or its objects are in an invalid state
        /// </summary>
        SDAPI_DATASET_ILLEGAL_OPERATION = 302,

        /// <summary>
        /// No DFM backup relationship exists between the two datasets
        /// </summary>
        SDAPI_DATASET_NO_BACKUP_RELATIONSHIP = 303,

        /// <summary>
        /// The specified DFM datset backup does not exist
        /// </summary>
        SDAPI_DATASET_BACKUP_DOES_NOT_EXIST = 304,

        /// <summary>
        /// Cannot access the contents of a backup of a readonly clone
        /// </summary>
        SDAPI_DATASET_READONLY_CLONE = 305,
        #endregion
        #region Storage Provisioning errors
        /// <summary>
        /// The specified Lun already exists on the volume
        /// </summary>
        SDAPI_PROVISION_LUN_ALREADY_EXIST = 400,

        /// <summary>
        /// The specified size of the LUN is invalid
        /// </summary>
        SDAPI_PROVISION_INVALID_LUN_SIZE = 401,
        #endregion

        #region Storage Backup/Restore errors
        /// <summary>
        /// The specified snapshot on the volume name already exists
        /// </summary>
        SDAPI_SNAP_NAME_ALREADY_EXISTS = 500,

        /// <summary>
        /// The specified snapshot name does not exists on the volume
        /// </summary>
        SDAPI_SNAP_NAME_DOES_NOT_EXIST = 501,

        /// <summary>
        /// Snapshot create operation has failed
        /// </summary>
        SDAPI_SNAP_CREATE_FAILED = 502,
        #endregion

        #region Vol Clone/Split errors

        /// <summary>
        /// Cannot estimate the time taken to split the volume (in case of ONTAP devices)
        /// </summary>
        SDAPI_CLONE_SPLIT_ESTIMATE_FAILED = 800,

        /// <summary>
        /// Failed to get Clone filespec (in case of ONTAP devices)
        /// </summary>
        SDAPI_CLONE_SPLIT_INVALID_FILESPEC = 801,

        /// <summary>
        /// Backing Snapshot not found
        /// </summary>
        SDAPI_CLONE_SPLIT_NO_BACKING_SNAPSHOT = 802,

        /// <summary>
        /// Backing snapshot was not taken by SnapDrive for Windows
        /// </summary>
        SDAPI_CLONE_SPLIT_BACKING_SNAPSHOT_NOT_BY_SDU = 803,

        /// <summary>
        /// Backing Snapshot is too old to be deleted
        /// </summary>
        SDAPI_CLONE_SPLIT_OLD_SNAPSHOT = 804,

        /// <summary>
        /// Device is not a valid clone for split
        /// </summary>
        SDAPI_CLONE_SPLIT_CLONE_NOT_VALID = 805,

        /// <summary>
        /// Failed to start the split operation (in case of ONTAP device)
        /// </summary>
        SDAPI_CLONE_SPLIT_START_FAILED = 806,

        /// <summary>
        /// Job with the given identifier is not known
        /// </summary>
        SDAPI_CLONE_SPLIT_INVALID_JOB = 807,

        /// <summary>
        /// Failed to abort split operation (in case of ONTAP device)
        /// </summary>
        SDAPI_CLONE_SPLIT_STOP_FAILED = 808,

        /// <summary>
        /// Failed to get the status of the split operation (in case of ONTAP device)
        /// </summary>
        SDAPI_CLONE_SPLIT_STATUS_FAILED = 809,

        /// <summary>
        /// Split operation already aborted
        /// </summary>
        SDAPI_CLONE_SPLIT_ALREADY_STOPPED = 810,

        /// <summary>
        /// Split operation already completed
        /// </summary>
        SDAPI_CLONE_SPLIT_ALREADY_COMPLETED = 811,

        /// <summary>
        /// ONTAP device is already running a split operation
        /// </summary>
        SDAPI_CLONE_SPLIT_IN_PROGRESS = 812,
        #endregion

        #region Legacy errors

        /// <summary>
        /// Transport protocol type mismatch
        /// </summary>
        SDAPI_LEGACY_SET_STORAGE_CONNECTION_FAILED = 900,

        /// <summary>
        /// The transport protocol type cannot be only iSCSI on mixed LIFs
        /// </summary>
        SDAPI_LEGACY_SET_STORAGE_CONNECTION_MIXED_LIF_FAILED = 901,

        /// <summary>
        /// Remove storage storage operation failed
        /// </summary>
        SDAPI_LEGACY_REMOVE_STORAGE_CONNECTION_FAILED = 902,

        /// <summary>
        ///  Get storage connection operation failed
        /// </summary>
        SDAPI_LEGACY_GET_STORAGE_CONNECTION_FAILED = 903,
        #endregion

        #region RBAC Errors
        /// <summary>
        /// Initiator cannot be deleted from igroup as host cannot be removed from the dataset
        /// </summary>
        SDAPI_INITIATORS_EXISTS_IN_IGROUP = 1000,
        #endregion

        #region Group Management Errors
        /// <summary>
        /// PortSet Already Bound
        /// </summary>
        SDAPI_PORTSET_ALREADYBOUND_TO_IGROUP = 1001,
        #endregion

        #region License Erros
        /// <summary>
        /// SnapDrive License Not Found
        /// </summary>
        SDAPI_SDW_NOT_LICENSED = 1002,
        #endregion

        #region Codes the callers use that have no SDAPI_ name
        NOT_IMPLEMENTED = 2000,
        OPERATION_PENDING = 2001,
        UNSUPPORTED_OPERATION = 2002,
        NOT_SUPPORTED = 2003,
        SD_WARNING_API_NOT_SUPPORTED = 2004,
        USER_SETTINGS_NOT_SUPPORTED = 2005,
        NoSettingsConfigured = 2006,
        SuccessRebootRequired = 2007,
        FILER_UP = 2008,
        SM_iSCSI_TARGET_ALREADY_CONNECTED = 2009,
        CloneFailed = 2010,
        CloneStartFailed = 2011,
        CifsServersStatus_GetStatus_Failed = 2012,
        GetStorageResourceInfoError = 2013,
        GetVolFailed = 2014,
        SessionExec_PostConnect_ScriptFailed = 2015,
        MountClonesFailed = 2016,
        DismountClonesFailed = 2017,
        RenameSnapshotFailed = 2018,
        SnapshotRemoveFailed = 2019,
        SnapshotRetrieveFailed = 2020,
        SnapshotSFSRFailed = 2021,
        QuiesceApplicationFailedNojobselected1006005 = 1006005
        #endregion
    }
}
