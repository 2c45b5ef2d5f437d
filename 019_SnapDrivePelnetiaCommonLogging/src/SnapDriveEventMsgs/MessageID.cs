/*
 * Holds the numeric event categories, error ids and message ids for event-log entries as long
 * constants, grouped by prefix: CAT_ for categories, ERR_ for errors and MSG_ for messages. They
 * are long, matching the long eventCategory and eventId parameters of IPelnetiaLogger.LogEvent.
 * Being const, each value is copied into calling assemblies when they compile, so a change here
 * reaches them only after they are rebuilt.
 */
namespace SnapDriveEventMsgs
{
    /// <summary>
    /// Members are sorted by name, not by value, and the literals mix decimal and hexadecimal, so
    /// convert each value before looking for a free number or a clash; for example 0x1c in
    /// CAT_SDW_SVCEVENT_CIFS is 28. Within each prefix no value repeats.
    /// </summary>
    public class MessageID
    {
        /// <summary>
        /// The thirty CAT_ constants take every value from 1 to 30 exactly once, so the next unused
        /// category number is 31; this one is 24 and CAT_SDW_SVCEVENT_BESTPRACTICES is 30, the
        /// highest.
        /// </summary>
        public const long CAT_SDW_SVCEVENT_AUTOSUPPORT = (long)24L;
        public const long CAT_SDW_SVCEVENT_BESTPRACTICES = (long)30L;
        public const long CAT_SDW_SVCEVENT_CIFS = (long)0x1cL;
        public const long CAT_SDW_SVCEVENT_CLOUDUSAGE = (long)0x15L;
        public const long CAT_SDW_SVCEVENT_FCP = (long)0x1aL;
        public const long CAT_SDW_SVCEVENT_FLEXCLONE = (long)0x10L;
        public const long CAT_SDW_SVCEVENT_GENERIC = (long)2L;
        public const long CAT_SDW_SVCEVENT_HOLEPUNCH = (long)13L;
        public const long CAT_SDW_SVCEVENT_IGROUP_MGMT = (long)14L;
        public const long CAT_SDW_SVCEVENT_ISCSIFABRIC = (long)9L;
        public const long CAT_SDW_SVCEVENT_LICENSING = (long)0x19L;
        public const long CAT_SDW_SVCEVENT_LOCKMANAGER = (long)3L;
        public const long CAT_SDW_SVCEVENT_MANAGEMENT = (long)0x1bL;
        public const long CAT_SDW_SVCEVENT_PORTSET = (long)0x1dL;
        public const long CAT_SDW_SVCEVENT_PRODUCTUSAGE = (long)0x13L;
        public const long CAT_SDW_SVCEVENT_PROVISION = (long)20L;
        public const long CAT_SDW_SVCEVENT_RBAC = (long)15L;
        public const long CAT_SDW_SVCEVENT_REMOTEVSSSUPPORT = (long)0x12L;
        public const long CAT_SDW_SVCEVENT_SHADOWCOPY = (long)0x17L;
        public const long CAT_SDW_SVCEVENT_SMB = (long)0x11L;
        public const long CAT_SDW_SVCEVENT_SNAPBUSYDELETE = (long)7L;
        public const long CAT_SDW_SVCEVENT_SNAPMIRROR = (long)8L;
        public const long CAT_SDW_SVCEVENT_SNAPSHOT = (long)5L;
        public const long CAT_SDW_SVCEVENT_SNAPVAULT = (long)12L;
        public const long CAT_SDW_SVCEVENT_SPACEMONITOR = (long)4L;
        public const long CAT_SDW_SVCEVENT_SPACEMONITOR_SHORT = (long)11L;
        public const long CAT_SDW_SVCEVENT_VIRTUALDISK = (long)6L;
        public const long CAT_SDW_SVCEVENT_VSSSUPPORT = (long)10L;
        public const long CAT_SDW_SVCEXECSTATUS = (long)1L;
        /// <summary>
        /// 0x16 is 22, which sits between CAT_SDW_SVCEVENT_CLOUDUSAGE (0x15, 21) and
        /// CAT_SDW_SVCEVENT_SHADOWCOPY (0x17, 23) in value order.
        /// </summary>
        public const long CAT_SDW_TRACE = (long)0x16L;
        /// <summary>
        /// Every ERR_ value is above int.MaxValue (2147483647), so it fits a long but would
        /// overflow an int. Apart from ERR_SDW_ROOTVOL_NOT_SUPPORTED, the other 30 run without gaps
        /// from 3221488130 to 3221488159, so 3221488160 is the next number in that run.
        /// </summary>
        public const long ERR_SDW_CLUS_GRP_ALREADY_EXISTS = (long)3221488139L;
        public const long ERR_SDW_CLUS_GRP_NOT_FOUND = (long)3221488140L;
        public const long ERR_SDW_GETSTORAGE_CONNECTION = (long)3221488143L;
        public const long ERR_SDW_GETSTORAGE_FOOTPRT = (long)3221488145L;
        /// <summary>
        /// 3221488131 is one above ERR_SDW_QTREE_STYLE_NOT_CHANGED, which at 3221488130 is the
        /// lowest of the run.
        /// </summary>
        public const long ERR_SDW_INTERNALERROR = (long)3221488131L;
        public const long ERR_SDW_INVALID_CLUS_GRP = (long)3221488138L;
        public const long ERR_SDW_INVALID_LOCATION = (long)3221488132L;
        public const long ERR_SDW_LICENSE_NORESPONSE = (long)3221488156L;
        public const long ERR_SDW_LICENSING = (long)3221488158L;
        public const long ERR_SDW_NO_ROOT_ACCESS = (long)3221488137L;
        public const long ERR_SDW_NOT_LICENSED = (long)3221488157L;
        public const long ERR_SDW_OP_CANCEL = (long)3221488133L;
        public const long ERR_SDW_OP_IMPOSSIBLE = (long)3221488135L;
        public const long ERR_SDW_QTREE_STYLE_NOT_CHANGED = (long)3221488130L;
        public const long ERR_SDW_REMOVE_SNAPMIRROR_POLICYRULE = (long)3221488154L;
        /// <summary>
        /// This value, 3221225985, lies below and outside the 3221488130 to 3221488159 run that the
        /// other ERR_ constants share.
        /// </summary>
        public const long ERR_SDW_ROOTVOL_NOT_SUPPORTED = (long)3221225985L;
        public const long ERR_SDW_SET_SNAPMIRROR_POLICYRULE = (long)3221488153L;
        public const long ERR_SDW_SETSTORAGE_CONNECTION = (long)3221488144L;
        public const long ERR_SDW_SNAPSHOT_ALLFAIL = (long)3221488141L;
        public const long ERR_SDW_SNAPSHOT_CREATION = (long)3221488146L;
        public const long ERR_SDW_SNAPSHOT_CREATION_255SNAPS = (long)3221488147L;
        public const long ERR_SDW_SNAPSHOT_DELETION = (long)3221488148L;
        public const long ERR_SDW_SNAPSHOT_RENAME = (long)3221488149L;
        public const long ERR_SDW_SNAPSHOT_RESTORE = (long)3221488150L;
        public const long ERR_SDW_SPACE_EXCEED = (long)3221488136L;
        public const long ERR_SDW_SVCSTART_FAIL = (long)3221488142L;
        public const long ERR_SDW_UNKNOWN = (long)3221488134L;
        public const long ERR_SDW_UPDATE_MIRROR = (long)3221488151L;
        public const long ERR_SDW_UPDATE_SNAPVAULT = (long)3221488152L;
        public const long ERR_SDW_VOLUME_DELETION = (long)3221488155L;
        public const long ERR_SDW_VOLUME_STATE = (long)3221488159L;
        /// <summary>
        /// The MSG_ constants take every value from 100 to 172 exactly once, 73 in all, so they
        /// overlap neither the CAT_ range nor the ERR_ values; the next free message number is 173.
        /// </summary>
        public const long MSG_SDW_ADD_SHADOW = (long)129L;
        public const long MSG_SDW_BEST_PRACTICE_FAILED = (long)0xa4L;
        public const long MSG_SDW_CIF_DEBUG_PRACTICE = (long)0x8fL;
        public const long MSG_SDW_CIFS_ADDSHARE = (long)138L;
        public const long MSG_SDW_CIFS_REMOVESHARE = (long)139L;
        public const long MSG_SDW_CIFS_SHARE = (long)137L;
        public const long MSG_SDW_CLOUD_USAGE_INFO = (long)123L;
        public const long MSG_SDW_DISK_DELETE = (long)0xa5L;
        public const long MSG_SDW_DISK_DELETE_FAILED = (long)0xa7L;
        public const long MSG_SDW_DISK_RESIZE = (long)0xa6L;
        /// <summary>
        /// 0x95 is 149, the slot just below MSG_SDW_IGROUP_CREATE at 150.
        /// </summary>
        public const long MSG_SDW_DISKPROVISION = (long)0x95L;
        public const long MSG_SDW_FCP = (long)0x8eL;
        public const long MSG_SDW_FLUSH_VOLUME = (long)160L;
        public const long MSG_SDW_GET_SHADOW = (long)131L;
        public const long MSG_SDW_IGROUP_CREATE = (long)150L;
        public const long MSG_SDW_IGROUP_INITIATOR = (long)0x97L;
        public const long MSG_SDW_IGROUP_PORTSET = (long)0x98L;
        public const long MSG_SDW_IGROUP_REMOVE = (long)0x9bL;
        public const long MSG_SDW_IGROUP_REMOVEPORTSET = (long)0x99L;
        public const long MSG_SDW_IGROUP_RENAME = (long)0x9aL;
        public const long MSG_SDW_MANAGEMENT = (long)0x9cL;
        public const long MSG_SDW_METHOD = (long)132L;
        public const long MSG_SDW_PORTSET_ADD = (long)0x90L;
        public const long MSG_SDW_PORTSET_CREATE = (long)0x91L;
        public const long MSG_SDW_PORTSET_REMOVE = (long)0x92L;
        public const long MSG_SDW_PORTSET_REMOVE_PORT = (long)0x94L;
        public const long MSG_SDW_PORTSET_UPDATE = (long)0x93L;
        public const long MSG_SDW_PRODUCT_USAGE_INFO = (long)120L;
        /// <summary>
        /// MSG_ and ERR_ constants with the same suffix hold unrelated numbers: this one is 0x76
        /// (118), while ERR_SDW_REMOVE_SNAPMIRROR_POLICYRULE is 3221488154.
        /// </summary>
        public const long MSG_SDW_REMOVE_SNAPMIRROR_POLICYRULE = (long)0x76L;
        public const long MSG_SDW_REMOVE_SNAPMIRROR_POLICYRULE_COMPLETE = (long)0x77L;
        public const long MSG_SDW_RMVSTORAGE_CONNECTION = (long)128L;
        public const long MSG_SDW_SAVE_SHADOW = (long)130L;
        public const long MSG_SDW_SCSI_CONNECT = (long)0x8cL;
        public const long MSG_SDW_SCSI_DISCONNECT = (long)0x8dL;
        public const long MSG_SDW_SET_SNAPMIRROR_POLICYRULE = (long)0x74L;
        public const long MSG_SDW_SET_SNAPMIRROR_POLICYRULE_COMPLETE = (long)0x75L;
        public const long MSG_SDW_SETSTORAGE_CONNECTION = (long)127L;
        public const long MSG_SDW_SNAPSHOT_ATTRIB = (long)126L;
        public const long MSG_SDW_SNAPSHOT_CLONE = (long)0x9dL;
        public const long MSG_SDW_SNAPSHOT_CLONE_DIR = (long)0x9eL;
        public const long MSG_SDW_SNAPSHOT_CONNECT = (long)0x7cL;
        /// <summary>
        /// Operation and completion messages come in consecutive pairs: 0x68 is 104 and its
        /// _COMPLETE partner 0x69 is 105, as with the deletion pair 0x6a (106) and 0x6b (107).
        /// </summary>
        public const long MSG_SDW_SNAPSHOT_CREATION = (long)0x68L;
        public const long MSG_SDW_SNAPSHOT_CREATION_COMPLETE = (long)0x69L;
        public const long MSG_SDW_SNAPSHOT_DELETION = (long)0x6aL;
        public const long MSG_SDW_SNAPSHOT_DELETION_COMPLETE = (long)0x6bL;
        public const long MSG_SDW_SNAPSHOT_DISCONNECT = (long)125L;
        public const long MSG_SDW_SNAPSHOT_RENAME = (long)0x6cL;
        public const long MSG_SDW_SNAPSHOT_RENAME_COMPLETE = (long)0x6dL;
        public const long MSG_SDW_SNAPSHOT_RESTORE = (long)110L;
        public const long MSG_SDW_SNAPSHOT_RESTORE_COMPLETE = (long)0x6fL;
        public const long MSG_SDW_SNAPSHOT_SINGLE_FILE = (long)0xa1L;
        /// <summary>
        /// At 100 this is the lowest message id, followed by the start-failure, stop and stopping
        /// messages at 0x65 to 0x67, which are 101 to 103.
        /// </summary>
        public const long MSG_SDW_SVCSTART = (long)100L;
        public const long MSG_SDW_SVCSTART_FAIL = (long)0x65L;
        public const long MSG_SDW_SVCSTOP = (long)0x66L;
        public const long MSG_SDW_SVCSTOPPING = (long)0x67L;
        public const long MSG_SDW_UPDATE_MIRROR = (long)0x70L;
        public const long MSG_SDW_UPDATE_MIRROR_COMPLETE = (long)0x71L;
        public const long MSG_SDW_UPDATE_SNAPVAULT = (long)0x72L;
        public const long MSG_SDW_UPDATE_SNAPVAULT_COMPLETE = (long)0x73L;
        public const long MSG_SDW_VOLUME_AUTOSIZE = (long)134L;
        /// <summary>
        /// 0xac is 172, the highest message id in use.
        /// </summary>
        public const long MSG_SDW_VOLUME_CASCADEDELETE = (long)0xacL;
        public const long MSG_SDW_VOLUME_CLONE = (long)0x9fL;
        public const long MSG_SDW_VOLUME_CREATE = (long)135L;
        public const long MSG_SDW_VOLUME_DELETION = (long)0x79L;
        public const long MSG_SDW_VOLUME_DELETION_COMPLETE = (long)0x7aL;
        public const long MSG_SDW_VOLUME_DISMOUNT = (long)0xa3L;
        public const long MSG_SDW_VOLUME_OPTIONS = (long)133L;
        /// <summary>
        /// Decimal 170 among hex neighbours: it sits between MSG_SDW_VOLUME_SPLIT_STOP (0xa9, 169)
        /// and MSG_SDW_VOLUME_SPLIT_STATUS (0xab, 171).
        /// </summary>
        public const long MSG_SDW_VOLUME_SPLIT_ESTIMATE = (long)170L;
        public const long MSG_SDW_VOLUME_SPLIT_START = (long)0xa8L;
        public const long MSG_SDW_VOLUME_SPLIT_STATUS = (long)0xabL;
        public const long MSG_SDW_VOLUME_SPLIT_STOP = (long)0xa9L;
        public const long MSG_SDW_VOLUME_STATE = (long)0xa2L;
        public const long MSG_SDW_VOLUME_TOTALFILES = (long)136L;
    }
}
