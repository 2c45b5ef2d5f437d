/*
 * Retention text labels and the "delete_backups" key under which SmRetentionHelper stores the
 * retention flag.
 */
using SMCoreContracts;

namespace SnapMgrContracts
{
    public static class SmRetentionConstants
    {
        public static string _olderthan ="Older than (days)";
        public static string _inexcess ="In excess of ";
        public static string _delete_backups = "delete_backups";

    }
}
