using System.Collections.Generic;

namespace GaldaLor.SnapManager.SmSqlVdiCore
{
    /// <summary>
    /// Settings for one backup or restore; bBackup decides which command is built from the rest.
    /// </summary>
    public class VdiParms
    {
        public string Database;         // For backup, this is database name. For restore, this can be of form instancename..dbname
        public string TargetDb;
        public string SqlInstance;      // Target instance name to restore database under
        public string StandbyFile;      // Standby file for Standby Restore 
        public string UserName;         // Username to impersonate
        public string Passpharse;       // Password for user name
        public int AuthMode;            // Unused
        public bool bBackup;            // True if for backup, else for restore
        public bool bCopyOnlyBackup;    // True if for backup, this will be  COPY ONLY backup that does not invalidate existing backups. False for regular.
        public bool bRecovery;          // Recovery/No-Recovery restore operation
        public bool bKeepReplication;   // Whether or not to keep replication
        public bool bSystemDbRestore;   // Whether or not restore of system database
        public List<DbFileMap> DbFileList;
        public string SqlCommand;       // If caller has already prepared SQL backup / restore command, the command will be stored here, else null.
        public string ErrMsg;           // Error message

        public VdiParms()
        {
            Database = null;
            TargetDb = null;
            SqlInstance = null;

            // Defaults to a regular backup; restore callers must clear bBackup.
            bBackup = true;
            bCopyOnlyBackup = false;
            bRecovery = false;
            bKeepReplication = false;
            bSystemDbRestore = false;

            StandbyFile = null;
            DbFileList = null;
            UserName = null;
            Passpharse = null;
            
            // Empty rather than null, so a caller check for a prepared command must test for empty
            // too.
            SqlCommand = string.Empty;
            ErrMsg = string.Empty;
        }
    }
}
