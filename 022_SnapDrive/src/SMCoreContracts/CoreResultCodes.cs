/*
 * Declares only numeric codes; there is no logic here. Many types give the same meaning different
 * names, chiefly 0 and 102, so each part of the core can compare against its own type. Numbers are
 * not unique across types: 103, 105 and 106 mean different things in different enums, so a stored
 * int can be read only when its type is known. The event constants and long-based enums take their
 * values from MessageID at compile time.
 */
using SnapDriveEventMsgs;

// The result codes and event log numbers that the SnapDrive core writes into its responses and
// its event log entries. Success is 0 everywhere (as SDMessage.SDError); the event numbers are
// those of the SnapDrive event message file (SnapDriveEventMsgs.MessageID).
namespace SMCoreContracts
{
    /// <summary>
    /// Three names share 0, and Enum.ToString on 0 may return any of them, so compare values rather
    /// than names.
    /// </summary>
    public enum SDErrors
    {
        Success = 0,
        SUCCESS = 0,
        SDFS_ERR_OK = 0,
        /// <summary>
        /// The generic failure number 102 is reused by SDFault, FaultBoundaries, SDErrorCodes,
        /// SDCommonErrorCode, MESSAGE_DEF and ResultCodes.SnapDriveError.
        /// </summary>
        Failure = 102,
        SnapRestoreError = 103,
        RestoreWithDestAlreadyExists = 104,
        /// <summary>
        /// Here 105 and 106 are feature-status failures, while SDErrorCodes uses the same numbers
        /// for PartialSuccess and EncounteredRPCFailures.
        /// </summary>
        GET_STORAGE_FEATURE_STATUS_FAILED = 105,
        INVALID_REQ_FEATURE_STATUS = 106
    }

    /// <summary>
    /// The enum is nested in a static class, so it is written SDFault.FaultCode.
    /// </summary>
    public static class SDFault
    {
        public enum FaultCode
        {
            Success = 0,
            Failure = 102,
            /// <summary>
            /// Here 103 means the storage system was not found, while in SDErrors 103 is a snap
            /// restore error.
            /// </summary>
            StorageSystemNotFoundError = 103,
            SnapmirrorHistoryNotFoundError = 104
        }
    }

    public enum FaultBoundaries
    {
        SUCCESS = 0,
        SDK_REST_FAILED = 102
    }

    public enum ErrorCodes
    {
        LicenseNotValid = 110,
        ECONTROLLERCONNECTIONFAILED = 111,
        EINVALIDRESPONSE = 112,
        ESPLITINPROGRESS = 113,
        ESPLITSTATUSFAILED = 114,
        ESPLITSTOPFAILED = 115,
        ESTARTVOLUMESPLITFAILED = 116,
        EVOLUMESPLITFAILED = 117
    }

    public enum SDCIFSErrors
    {
        INVALID_IGROUP = 120,
        PORTSET_ALREADY_BINDED = 121
    }

    /// <summary>
    /// These are plain int constants rather than enum members, so they compare with an int SDError
    /// without a cast.
    /// </summary>
    public static class SDErrorCodes
    {
        public const int NoError = 0;
        public const int SD_RESULT_SUCCESS = 0;
        public const int SD_ERR_GENERIC_FAILURE = 102;
        public const int PartialSuccess = 105;
        public const int EncounteredRPCFailures = 106;

        public enum SDCommonRetCode
        {
            CRED_ERROR = 130,
            NASAPI_DL_EXCEPTION = 131
        }
    }

    public enum SDErrorCode
    {
        SUCCESS = 0,
        PELNETIA_SUCCESS = 0,
        SDCONFIG_SUCCESSFUL = 0
    }

    public enum SDCommonErrorCode
    {
        S_OK = 0,
        E_FAIL = 102
    }

    public static class MESSAGE_DEF
    {
        public const int MD_OK = 0;
        public const int MD_ERROR = 102;
        /// <summary>
        /// MD_UNKNOWN, 140, is the only value here other than 0 and 102.
        /// </summary>
        public const int MD_UNKNOWN = 140;
    }

    public enum SDResultCode
    {
        SD_SUCCESS = 0,
        SD_SNAPCONNECT_ERR_VOLCLONE = 150
    }

    public enum SDErrorMessages
    {
        NO_ERROR = 0,
        ENUMERATION_SNAPMIRROR_RELATIONSHIP_FAILED = 160,
        SD_ERROR_UNRECOGNIZED = 161
    }

    public enum SnapDriveErrorCode
    {
        /// <summary>
        /// Takes its value from SDErrorMessages, so both names stand for 160.
        /// </summary>
        ENUMERATION_SNAPMIRROR_RELATIONSHIP_FAILED = SDErrorMessages.ENUMERATION_SNAPMIRROR_RELATIONSHIP_FAILED
    }

    public enum OntapErrors
    {
        SUCCESS = 0
    }

    public enum MsgID
    {
        MSG_ID_SDW_GET_STORAGE_CONNECTION_FAILED = 170,
        MSG_ID_SDW_INVALID_STORAGE_CONNECTION_SETTINGS = 171,
        MSG_ID_SDW_FAILED_CONFIGURE_STORAGE_CONNECTION = 172,
        MSG_ID_SDW_WRONG_STORAGE_CONNECTION_CREDENTIALS = 173,
        MSG_ID_SDW_REMOVE_STORAGE_CONNECTION_FAILED = 174
    }

    public static class SnapshotModuleErrors
    {
        public const int SUCCESS = 0;
    }

    /// <summary>
    /// This enum is backed by uint rather than int, so comparing it with the int-based codes needs
    /// a conversion.
    /// </summary>
    public enum SdkUnmanagedCreateErrors : uint
    {
        ERR_SUCCESS = 0
    }

    public enum MessageCodes
    {
        Success = 0
    }

    /// <summary>
    /// These are the two values the Windows API and WMI strategies write into
    /// SetPartitionAttributeResponse.Result.SDError.
    /// </summary>
    public enum HostErrorCodes
    {
        Success = 0,
        FailedSetPartitionAttributes = 180
    }

    public enum SMErrorCodes
    {
        SUCCESS = 0
    }

    public enum ResultCodes
    {
        Success = 0,
        /// <summary>
        /// INPUT_ERROR, 190, appears nowhere else, while SnapDriveError takes the shared generic
        /// 102.
        /// </summary>
        INPUT_ERROR = 190,
        SnapDriveError = 102
    }

    public enum PelnetiaErrorCode
    {
        NO_ERROR = 0
    }

    public enum PelnetiaSDErrors
    {
        ERROR_SUCCESS = 0
    }

    public enum OperationStatusConstants
    {
        SDDEVICEMGMNT_SUCCESS = 0,
        SDCONNECT_VBSR_MAX_CLONELEVEL = 200
    }

    public enum Code
    {
        OK = 0,
        NoError = 0
    }

    public static class SMErr
    {
        public const int Success = 0;
    }

    public static class EventCategory
    {
        /// <summary>
        /// These are const values, so each MessageID member they read must itself be a compile-time
        /// constant.
        /// </summary>
        public const long Replication = MessageID.CAT_SDW_SVCEVENT_SNAPMIRROR;
    }

    public static class EventSnapMirrorPolicy
    {
        /// <summary>
        /// Each action has a start, a success and a failure event: the MSG_ member for the start,
        /// the _COMPLETE member for success and the ERR_ member for failure.
        /// </summary>
        public const long SDEventSnapMirrorPolicyRuleSet = MessageID.MSG_SDW_SET_SNAPMIRROR_POLICYRULE;
        public const long SDEventSnapMirrorPolicyRuleSetSuccess = MessageID.MSG_SDW_SET_SNAPMIRROR_POLICYRULE_COMPLETE;
        public const long SDEventSnapMirrorPolicyRuleSetFailure = MessageID.ERR_SDW_SET_SNAPMIRROR_POLICYRULE;
        public const long SDEventSnapMirrorPolicyRuleRemove = MessageID.MSG_SDW_REMOVE_SNAPMIRROR_POLICYRULE;
        public const long SDEventSnapMirrorPolicyRuleRemoveSuccess = MessageID.MSG_SDW_REMOVE_SNAPMIRROR_POLICYRULE_COMPLETE;
        public const long SDEventSnapMirrorPolicyRuleRemoveFailure = MessageID.ERR_SDW_REMOVE_SNAPMIRROR_POLICYRULE;
    }

    public static class EventIdentifier
    {
        /// <summary>
        /// These identifiers are MessageID category values, and EventSubIdentifier below holds the
        /// matching message values.
        /// </summary>
        public const long DELVOL = MessageID.CAT_SDW_SVCEVENT_PROVISION;
        public const long PROVISIONCIFS = MessageID.CAT_SDW_SVCEVENT_CIFS;
    }

    public static class EventSubIdentifier
    {
        /// <summary>
        /// NONE takes the volume deletion start message; DELVOL_SUCCESS and DELVOL_FAIL take the
        /// completion and error messages.
        /// </summary>
        public const long NONE = MessageID.MSG_SDW_VOLUME_DELETION;
        public const long DELVOL_SUCCESS = MessageID.MSG_SDW_VOLUME_DELETION_COMPLETE;
        public const long DELVOL_FAIL = MessageID.ERR_SDW_VOLUME_DELETION;
    }

    public enum SmMessages : long
    {
        /// <summary>
        /// CATEGORY is a category value, while every other member here is a message value.
        /// </summary>
        CATEGORY = MessageID.CAT_SDW_SVCEVENT_SNAPSHOT,
        SNAPSHOT_CREATE_BEGIN = MessageID.MSG_SDW_SNAPSHOT_CREATION,
        SNAPSHOT_CREATE_FAIL = MessageID.ERR_SDW_SNAPSHOT_CREATION,
        SNAPSHOT_REMOVE_BEGIN = MessageID.MSG_SDW_SNAPSHOT_DELETION,
        SNAPSHOT_RENAME_BEGIN = MessageID.MSG_SDW_SNAPSHOT_RENAME,
        CLONE_CREATE_BEGIN = MessageID.MSG_SDW_SNAPSHOT_CLONE,
        CLONE_CREATEDIR_BEGIN = MessageID.MSG_SDW_SNAPSHOT_CLONE_DIR,
        FILE_RESTORE_MULTIVOLUME_BEGIN = MessageID.MSG_SDW_SNAPSHOT_SINGLE_FILE
    }

    public enum SDEventLogCategories : long
    {
        /// <summary>
        /// This CIFS-named member is the igroup management category, matching the igroup messages
        /// in SDCIFSEvents below.
        /// </summary>
        CIFS_PROTOCOL_MANAGEMENT = MessageID.CAT_SDW_SVCEVENT_IGROUP_MGMT
    }

    public enum SDCIFSEvents : long
    {
        NEW_IGROUP = MessageID.MSG_SDW_IGROUP_CREATE,
        INITIATOR_ADDED_TO_IGROUP = MessageID.MSG_SDW_IGROUP_INITIATOR,
        IGROUP_BIND_FROM_PORTSET = MessageID.MSG_SDW_IGROUP_PORTSET,
        IGROUP_UNBIND_FROM_PORTSET = MessageID.MSG_SDW_IGROUP_REMOVEPORTSET,
        IGROUP_RENAMED = MessageID.MSG_SDW_IGROUP_RENAME,
        IGROUP_REMOVED = MessageID.MSG_SDW_IGROUP_REMOVE
    }

    public enum VSS_BACKUP_APP_ID : long
    {
        REMOVE_BACKUP = MessageID.CAT_SDW_SVCEVENT_VSSSUPPORT
    }

    public enum VSS_BACKUP_APP_MSGID : long
    {
        /// <summary>
        /// REMOVEBA_DELETING_SNAPSHOT_INFO has the same value as SmMessages.SNAPSHOT_REMOVE_BEGIN.
        /// </summary>
        REMOVEBA_DELETING_SNAPSHOT_INFO = MessageID.MSG_SDW_SNAPSHOT_DELETION,
        REMOVEBA_SUCCESS_INFO = MessageID.MSG_SDW_SNAPSHOT_DELETION_COMPLETE,
        REMOVEBA_FAILED_WITH_EXCEPTION = MessageID.ERR_SDW_SNAPSHOT_DELETION
    }

    public enum PelnetiaEventId : long
    {
        /// <summary>
        /// PelnetiaEventId and SdPelnetiaTaskCategory both hold the autosupport category under the
        /// same member name.
        /// </summary>
        EmsAutosupport = MessageID.CAT_SDW_SVCEVENT_AUTOSUPPORT
    }

    public enum SdPelnetiaTaskCategory : long
    {
        EmsAutosupport = MessageID.CAT_SDW_SVCEVENT_AUTOSUPPORT
    }
}
