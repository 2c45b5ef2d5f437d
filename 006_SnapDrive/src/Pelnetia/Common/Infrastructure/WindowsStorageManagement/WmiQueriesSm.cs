/*
 * Holds the WMI query text and object-path templates for the Windows Storage Management classes
 * MSFT_Disk, MSFT_Partition, MSFT_Volume, MSFT_iSCSISession and MSFT_InitiatorPort. The templates
 * containing {0} are filled by string.Format, and the helper methods escape the value first so
 * that it can sit inside the double-quoted literal.
 */
namespace SnapDrive.Pelnetia.Common.Infrastructure.WindowsStorageManagement
{
    public class WmiQueriesSm
    {
        public static string disk_get_all = "select * from MSFT_Disk";
        public static string partition_get_all = "select * from MSFT_Partition";
        public static string volume_get_all = "select * from MSFT_Volume";
        public static string volume_get_NTFS = "select * from MSFT_Volume Where FileSystem = 'NTFS'";
        public static string volume_get_CSVFS = "select * from MSFT_Volume Where FileSystem = 'CSVFS'";
        /// <summary>
        /// The {0} here sits inside double quotes, so a caller formatting it directly must escape
        /// backslashes and quotes itself.
        /// </summary>
        public static string disk_get_serialnumber = "select * from MSFT_Disk Where SerialNumber = \"{0}\"";
        public static string volume_get_driveletter = "select * from MSFT_Volume Where DriveLetter = \"{0}\"";
        public static string iscsi_session = "select * from MSFT_iSCSISession Where SessionIdentifier = \"{0}\"";
        public static string initiators_get = "select * from MSFT_InitiatorPort";
        public static string partition_from_accesspath = "select * from MSFT_Partition where DriveLetter = \"{0}\"";
        public static string disk_get_diskid = "select * from MSFT_Disk Where ObjectId = \"{0}\"";
        /// <summary>
        /// This is an object path rather than a select query; volume_get_objectid builds the same
        /// shape with escaping.
        /// </summary>
        public static string volume_get = "MSFT_Volume.ObjectId=\"{0}\"";
        public static string disk_get_by_serialnumber = "MSFT_Disk.SerialNumber = \"{0}\"";
        public static string partition_get_diskid = "select * from MSFT_Partition Where DiskId = \"{0}\"";

        public static string disk_get_diskid_query(string disk)
        {
            // Backslashes are doubled before quotes are escaped, so the added escape backslash is
            // not doubled again: x\y"z becomes x\\y\"z, while the reverse order would give
            // x\\y\\"z.
            disk = disk.Replace(@"\", @"\\").Replace("\"", "\\\"");
            return string.Format(WmiQueriesSm.disk_get_diskid, disk);
        }

        public static string EscapeBackSlash(string value)
        {
            return value.Replace(@"\", @"\\");
        }

        public static string volume_get_objectid(string volumeGuid)
        {
            // Only backslashes are doubled here, so a\b becomes a\\b, and quotes in the value are
            // passed through unchanged.
            var volumeObjectId = string.Format("MSFT_Volume.ObjectId=\"{0}\"", EscapeBackSlash(volumeGuid));
            return volumeObjectId;
        }

        public static string partition_get_diskid_query(string disk)
        {
            // The escaping order is the same as in disk_get_diskid_query, applied to the DiskId
            // filter on MSFT_Partition.
            disk = disk.Replace(@"\",@"\\").Replace("\"", "\\\"");
            return string.Format(WmiQueriesSm.partition_get_diskid, disk);
        }
    }
}
