/*
 * Holds the fixed names and numbers used when writing event log entries: an event source and log
 * name, six category numbers, message identifiers for service, backup, restore, configuration,
 * dataset, host, snapshot-delete and report events, and a block of VSS error codes. Everything in
 * EventLogMsgConstants is a const, so callers embed these numbers when they are built and must be
 * rebuilt if one changes.
 */
namespace SnapMgrContracts 
{
    /// <summary>
    /// Source and log use the same name. These are static fields, not constants, so callers read
    /// them from this class at run time.
    /// </summary>
    public static class SMEventName
    {
        public static string EventSource = "SnapMgrServiceHost";
        public static string EventLogName = "SnapMgrServiceHost";
    }  
   

    public class EventLogMsgConstants
    {

        #region Task Manager Categories
        /// <summary>
        /// Category numbers run from 1 to 6 with no gaps, one per kind of event.
        /// </summary>
        public const uint CAT_SMHV_SVCEXECSTATUS = 1;
        public const uint CAT_SMHV_SVCEVENT_GENERIC = 2;
        public const uint CAT_SMHV_SVCEVENT_BACKUP = 3;
        public const uint CAT_SMHV_SVCEVENT_RESTORE = 4;
        public const uint CAT_SMHV_SVCEVENT_CONFIG = 5;
        public const uint CAT_SMHV_SVCEVENT_REPORTS = 6;
        #endregion


        #region Event log messages constants
        /// <summary>
        /// Message identifiers form one unbroken run from 100 to 122. They are grouped by
        /// operation, mostly as started, completed and failed, so a new message would take 123 or
        /// later.
        /// </summary>
        public const uint MSG_SNAPMANAGER_SVCSTART = 100;
        public const uint MSG_SNAPMANAGER_SVCSTART_FAIL = 101;
        public const uint MSG_SNAPMANAGER_SVCSTOP = 102;
        public const uint MSG_SNAPMANAGER_SVCSTOPPING = 103;

        /// <summary>
        /// Backup uses 104 to 106 and restore uses 107 to 109, each in started, completed, failed
        /// order.
        /// </summary>
        public const uint MSG_SNAPMANAGER_BACKUP_STARTED = 104;
        public const uint MSG_SNAPMANAGER_BACKUP_COMPLETED = 105;
        public const uint MSG_SNAPMANAGER_BACKUP_FAILED = 106;

        public const uint MSG_SNAPMANAGER_RESTORE_STARTED = 107;
        public const uint MSG_SNAPMANAGER_RESTORE_COMPLETED = 108;
        public const uint MSG_SNAPMANAGER_RESTORE_FAILED = 109;

        public const uint MSG_SNAPMANAGER_CONFIGURATION_STARTED = 110;
        public const uint MSG_SNAPMANAGER_CONFIGURATION_COMPLETED = 111;
        public const uint MSG_SNAPMANAGER_CONFIGURATION_FAILED = 112;

        public const uint MSG_SNAPMANAGER_DATA_SET_CREATED = 113;
        public const uint MSG_SNAPMANAGER_DATA_SET_MODIFIED = 114;
        public const uint MSG_SNAPMANAGER_DATA_SET_DELETED = 115;

        public const uint MSG_SNAPMANAGER_HOST_ADDED = 116;
        public const uint MSG_SNAPMANAGER_HOST_REMOVED = 117;

        /// <summary>
        /// In the snapshot-delete group the order differs: failed is 118, completed is 119 and
        /// started comes last at 120.
        /// </summary>
        public const uint MSG_SNAPMANAGER_SNAP_DELETE_FAILED = 118;
        public const uint MSG_SNAPMANAGER_SNAP_DELETE_COMPLETED = 119;
        public const uint MSG_SNAPMANAGER_SNAPDELETEP_STARTED = 120;

        public const uint MSG_SNAPMANAGER_REPORTDELETE_FAILED = 121;
        public const uint MSG_SNAPMANAGER_SDENUM_FAILED = 122;
        #endregion

        #region VSS Error Message constants
        /// <summary>
        /// Thirty-six VSS requester codes run one by one from 3238068481 to 3238068516. They are
        /// uint because every one exceeds int.MaxValue (2147483647), so an unchecked cast to int
        /// would make them negative.
        /// </summary>
        public const uint ELSATRA_VSS_REQ_NO_WRITERS = 3238068481;
        public const uint ELSATRA_VSS_REQ_COMPONENT_NOT_FOUND = 3238068482;
        public const uint ELSATRA_VSS_REQ_INAVLID_COMPONENT_SELECTION = 3238068483;
        public const uint ELSATRA_VSS_REQ_INVALID_VOLUME_NAME = 3238068484;
        public const uint ELSATRA_VSS_REQ_WRITER_EXCLUDED = 3238068485;
        public const uint ELSATRA_VSS_REQ_COMPONENT_EXCLUDED = 3238068486;
        public const uint ELSATRA_VSS_REQ_WRITER_NOT_FOUND = 3238068487;
        public const uint ELSATRA_VSS_REQ_INVALID_METADATA = 3238068488;
        public const uint ELSATRA_VSS_REQ_READ_FILE_FAILED = 3238068489;
        public const uint ELSATRA_VSS_REQ_WRITER_FAILED = 3238068490;
        public const uint ELSATRA_VSS_REQ_WRITER_NOT_IN_METADATA = 3238068491;
        public const uint ELSATRA_VSS_REQ_COMPONENT_NOT_IN_METADATA = 3238068492;
        public const uint ELSATRA_VSS_REQ_COMP_NOT_BACKED_UP = 3238068493;
        public const uint ELSATRA_VSS_REQ_COMP_NOT_SELECTABLE_FOR_RESTORE = 3238068494;
        public const uint ELSATRA_VSS_REQ_INVALID_WRITER_METADATA = 3238068495;
        public const uint ELSATRA_VSS_REQ_FAILED_TO_GET_UNIQUE_VOL_NAME = 3238068496;
        public const uint ELSATRA_VSS_REQ_EMPTY_BACKUP_VOL_LIST = 3238068497;
        public const uint ELSATRA_VSS_REQ_VOLUME_NOT_BACKED_UP = 3238068498;
        public const uint ELSATRA_VSS_REQ_ERR_OUT_OF_MEMORY = 3238068499;
        public const uint ELSATRA_VSS_REQ_READ_METADATA_FAILED = 3238068500;
        public const uint ELSATRA_VSS_REQ_SAVE_METADATA_FAILED = 3238068501;
        public const uint ELSATRA_VSS_REQ_ERR_UNEXPECTED = 3238068502;
        public const uint ELSATRA_VSS_REQ_FAILED_TO_GET_MNTPT = 3238068503;
        public const uint ELSATRA_VSS_REQ_RESTORE_FAILED = 3238068504;
        public const uint ELSATRA_VSS_REQ_VSS_ERROR = 3238068505;
        public const uint ELSATRA_VSS_REQ_NO_ERROR_DESC = 3238068506;
        public const uint ELSATRA_VSS_REQ_MSG_DLL_LOAD_FAILED = 3238068507;
        public const uint ELSATRA_VSS_REQ_VSS_MSG_DLL_LOAD_FAILED = 3238068508;
        public const uint ELSATRA_VSS_REQ_RETRYABLE_WRITER_ERROR = 3238068509;
        public const uint ELSATRA_VSS_REQ_FAILED_TO_OFFLINE_COMPONENT = 3238068510;
        public const uint ELSATRA_VSS_REQ_WRITER_METADATA_NOT_FOUND = 3238068511;
        public const uint ELSATRA_VSS_REQ_WRITER_FAILED_DETAIL = 3238068512;
        public const uint ELSATRA_VSS_REQ_WRITER_COMP_FAILURE_INFO = 3238068513;
        public const uint ELSATRA_VSS_REQ_SYSTEM_INIT_FAILED = 3238068514;
        public const uint ELSATRA_VSS_REQ_RESTORE_COMP_FAILURE_INFO = 3238068515;
        public const uint ELSATRA_VSS_REQ_WRITER_PARTIAL_FAILURE = 3238068516;
        #endregion

        #region DataMining Data Cmd Message constants
        /// <summary>
        /// Shares the number 100 with MSG_SNAPMANAGER_SVCSTART, so only its region, not its value,
        /// marks it as a data-mining message.
        /// </summary>
        public const uint MSG_SNAPMANAGER_DATA_MINING_EMS = 100;
        #endregion
    }
}
