/*
 * Holds key names as public static string fields. They are not readonly, so any code can reassign
 * them at run time, and every later reader sees the new value. Most values repeat the member name
 * without its leading underscore; the exceptions are noted at their lines.
 */
namespace SnapMgrContracts
{
    public static class SmKeys
    {
        /// <summary>
        /// _report has the value 'report', the same string as ApplicationTypeConstants.REPORT, so
        /// the two compare equal.
        /// </summary>
        public static string _report = "report";
        public static string _vm_id = "vm_id";
        public static string _op_type = "op_type";
        public static string _host_name = "host_name";
        public static string _restore_host = "restore_host";
        public static string _restore_to_alternate_host = "restore_to_alternate_host";
        /// <summary>
        /// _internal_req is 'internal_request', longer than its name. _scheduled_req below likewise
        /// maps to 'scheduled_request'.
        /// </summary>
        public static string _internal_req = "internal_request";
        public static string _redirected_to_owner = "redirected_to_owner";
        public static string _redirected_to_snapinfo_owner = "redirected_to_snapinfo_owner";
        public static string _verify_snapshots = "verify_snapshots";

        public static string backup_request = "backup_request";
        public static string policy_data = "policy_data";
        public static string vm_data = "vm_data";
        public static string cluster = "cluster";
        public static string repository = "repository";
        public static string context = "context";
        public static string crash_consistent_backup = "crash_consistent_backup";
        public static string repository_owner = "repository_owner";
        public static string backup_snapshots = "backup_snapshots";
        public static string delete_metadata_only = "delete_metadata_only";
        public static string delete_request = "delete_request";
        public static string backup_id = "backup_id";
        public static string backup_name = "backup_name";
        public static string id = "id";

        public static string process_pre_script = "process_pre_script";
        public static string process_post_script = "process_post_script";

        /// <summary>
        /// host is lowercase 'host', while ApplicationTypeConstants.HOST is 'Host', so an ordinal
        /// comparison treats them as different.
        /// </summary>
        public static string host = "host";
        public static string pgidfilter = "pgidfilter";
        public static string _scheduled_req = "scheduled_request";

        public static string _SnapInfoName_var_value = "SnapInfoName_var_value";
        public static string _VMSnapshot_var_value = "VMSnapshot_var_value";
        public static string _SnapInfoSnapshot_var_value = "SnapInfoSnapshot_var_value";
        /// <summary>
        /// From here through _Snapinfo_SnapVaultEnabled the values keep the leading underscore,
        /// unlike the three entries above, whose values drop it.
        /// </summary>
        public static string _SnapInfo_update_for_snapmirror = "_SnapInfo_update_for_snapmirror";
        public static string _SnapInfo_update_for_snapvault = "_SnapInfo_update_for_snapvault";
        public static string _SnapInfo_label_for_snapvault = "_SnapInfo_label_for_snapvault";
        public static string _SnapInfo_VersionUUID = "_SnapInfo_VersionUUID";
        public static string _Snapinfo_SnapVaultEnabled = "_Snapinfo_SnapVaultEnabled";

        public static string sibackup_request = "sibackup_request";
    }

}
