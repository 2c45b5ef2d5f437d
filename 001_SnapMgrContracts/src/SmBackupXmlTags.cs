/*
 * Supplies fixed display strings, grouped as backup frequency labels and as option names covering
 * replication, policy, snapvault, scripts, timeout and job id.
 */
using System;

namespace SnapMgrContracts
{
    /// <summary>
    /// Frequency labels from Standard to Unlimited. Fields are static but neither const nor
    /// readonly, so any code may reassign them at run time and every reader sees the change.
    /// </summary>
    public static class SmBackupIdentificationTags
    {
        public static String _standard = "Standard";
        public static String _hourly = "Hourly";
        public static String _daily = "Daily";
        public static String _weekly = "Weekly";
        public static String _monthly = "Monthly";
        public static String _unlimited = "Unlimited";

    }
    public static class SmBackupOptionsTags
    {
        //Replication option for SQL Primary Verification processing.
        public static String _replication = "Replication Option";

        // Option for Retention behavior for SQL Primary Verification.
        public static String _backupIdentificationTag = "Backup Identification Tags";

        // We store all hosts as option in SmBackup, this will be useful for snap restore process.
        public static String _allHost = "All Hosts";


        /// <summary>
        /// Option names keep their spaces and mixed case, while the two policy names below use
        /// lower-case underscores; lookups must use each value exactly as written.
        /// </summary>
        public static String _allow_savedstate_backup = "Allow saved state backup";

        public static String _distributed_backup = "Supports distributed backup";

        public static String _policy_id = "policy_id";

        public static String _policy_name = "policy_name";

        public static String _include_snapvault_on_secondary = "Include snapvault on secondary";

        public static String _replication_snapvault = "Snapvault replication option";

        public static String _replication_snapvault_label = "Snapvault replication label";

        /// <summary>
        /// Pre and post script settings come as matching path, arguments and host triples.
        /// </summary>
        public static String _pre_script_path = "Pre Script Path";

        public static String _pre_script_arguments = "Pre Script Arguments";

        public static String _pre_script_host = "Pre Script Host";

        public static String _post_script_path = "Post Script Path";

        public static String _post_script_arguments = "Post Script Arguments";

        public static String _post_script_host = "Post Script Host";

        public static String _script_timeout = "Script Timeout";

        public static String _job_id = "Job Id";





    }
}
