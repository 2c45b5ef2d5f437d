/*
 * Aggregates SQL-related statistics: the three workflow flag sets, counts of databases, instances,
 * availability groups and backups, and a list of version strings.
 */
using System.Collections.Generic;

namespace SnapMgrHelper.DataCollection
{
    public class ScSqlInfo
    {
        public BackupWorkflow BackupWorkflow { get; set; }

        public VerificationWorkflow VerificationWorkflow { get; set; }

        public CloneWorkflow CloneWorkflow { get; set; }

        public long NumDatabases { get; set; }

        public long ClonedDatabases { get; set; }

        public long ProtectedDatabases { get; set; }

        public long NumInstances { get; set; }

        public List<string> SqlVersions { get; set; }

        public long NumAGs { get; set; }

        public long Backups { get; set; }

        public ScSqlInfo()
        {
            // Initialised here so callers can add versions without a null check.
            SqlVersions = new List<string>();
        }
    }
}
