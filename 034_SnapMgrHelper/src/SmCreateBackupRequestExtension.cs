/*
 * Builds a backup record from a create-backup request. It stamps the start and end times with the
 * current local time and adds one component entry, all sharing the given result, for each app
 * object in the protection group's host resource mapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SMCoreContracts;

namespace SnapMgrHelper
{
    public static class SmCreateBackupRequestExtension
    {
        public static SmBackupInfo GenerateBackupInfo(this SmCreateBackupRequest self, SMResult result)
        {
            var backupInfo= new SmBackupInfo();
            backupInfo.PrimaryBackup = new SmBackup();
            backupInfo.PrimaryBackup.BackupTime = DateTime.Now;
            backupInfo.PrimaryBackup.JobId = self.Job.Id;

            // BackupType is set only when the policy has an SmSqlPolicy among its app policies,
            // and the first such policy is used. Otherwise the type is left unset.
            var smSqlPolicy = self.Policy.AppPolicies.OfType<SmSqlPolicy>().FirstOrDefault();
            if (smSqlPolicy != null)
            {
                backupInfo.PrimaryBackup.BackupType = smSqlPolicy.SmSqlBackupType.ToString();
            }            

            backupInfo.PrimaryBackup.Endtime = DateTime.Now;
            backupInfo.PrimaryBackup.BackupName = self.BackupName;
            backupInfo.PrimaryBackup.PolicyName = self.Policy.Name;
            backupInfo.PrimaryBackup.ProtectionGroupName = self.ProtectionGroup.Name;
            // BackupComponents is not created here, so it must already be non-null after new
            // SmBackup().
            backupInfo.PrimaryBackup.BackupComponents.AddRange(from item in self.ProtectionGroup.HostResourceMaping
                                                               from appObject in item.AppObjects
                                                               select new SmBackupComponentInfo() { Result = result, ComponentObject = appObject });
            return backupInfo;
        }
    }

}
