/*
 * Flag sets that record which workflow options are in use: a base with script and schedule flags
 * shared by every workflow kind, plus a backup set and a clone set. Each member is an independent
 * settable boolean that defaults to false. Nothing here keeps the schedule-type or replica flags
 * mutually exclusive.
 */
namespace SnapMgrHelper.DataCollection
{
    /// <summary>
    /// Abstract, so it is only instantiated through a derived class such as BackupWorkflow,
    /// CloneWorkflow or VerificationWorkflow, each of which inherits these script and schedule
    /// flags.
    /// </summary>
    public abstract class ParentWorkflow
    {
            public bool PreScript { get; set; }

            public bool PreScriptVariables { get; set; }

            public bool PostScript { get; set; }

            public bool PostScriptVariables { get; set; }

            public bool WindowsSchedule { get; set; }

            public bool SqlSchedule { get; set; }

            public bool ScheduleTypeNone { get; set; }

            public bool ScheduleTypeOneTime { get; set; }

            public bool ScheduleTypeHourly { get; set; }

            public bool ScheduleTypeDaily { get; set; }

            public bool ScheduleTypeWeekly { get; set; }

            public bool ScheduleTypeMonthly { get; set; }
    }

    /// <summary>
    /// Adds flags for backup type, replication updates, retention, verification and
    /// availability-group replica choice to the shared base.
    /// </summary>
    public class BackupWorkflow : ParentWorkflow
    {
        public bool FullBackup { get; set; }

        public bool LogBackup { get; set; }

        public bool FullLogBackup { get; set; }

        public bool CopyBackup { get; set; }

        public bool SnapMirrorUpdate { get; set; }

        public bool SnapVaultUpdate { get; set; }

        public bool BackupWithVerification { get; set; }

        public bool BackupReplicationDays { get; set; }

        public bool BackupReplicationNumbers { get; set; }

        public bool AgReplicaPrimary { get; set; }

        public bool AgReplicaSecondary { get; set; }

        public bool AgReplicaAll { get; set; }

        public bool AgReplicaPreferred { get; set; }

        public bool CustomSnapshotName { get; set; }
    }

    public class CloneWorkflow : ParentWorkflow
    {
        public bool PrimaryClone { get; set; }

        public bool SecondaryClone { get; set; }

        public bool AlternateHostClone { get; set; }
    }
}
