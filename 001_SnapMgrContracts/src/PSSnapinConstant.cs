/*
 * Gathers fixed string names, most prefixed with Sm, in one class so other code refers to them
 * through named constants rather than repeating the literals.
 */
using System.Collections.Generic;

namespace SnapMgrContracts
{
    /// <summary>
    /// Every member is const, so its value is copied into each assembly that reads it at compile
    /// time; changing a value only reaches those callers once they are rebuilt.
    /// </summary>
    public class PSSnapinConstant
    {
        public const string Session = "SmConnection";
        public const string Role = "SmRole";
        public const string RolePermissions = "SmRolePermissions";
        /// <summary>
        /// PermissionToRole and PermissionFromRole, like the later To and From pairs for users,
        /// groups and resources, hold distinct values, so each direction keeps its own name.
        /// </summary>
        public const string PermissionToRole = "SmPermissionToRole";
        public const string PermissionFromRole = "SmPermissionFromRole";
        public const string GetRoleAssignedPermission = "SmRoleAssignedPermission";
        public const string GetUserAssignedPermission = "SmUserAssignedPermission";
        public const string Tenant = "SmTenant";
        public const string DownloadRepository = "SmDownloadRepository";
        public const string PluginFromNOW = "SmPluginFromNOW";
        public const string PluginEULAFromNOW = "SmPluginEULAFromNOW";
        public const string CF_file = "SmCompatibilityFile";
        public const string Downloads = "SmDownloads";
        public const string PluginPackage = "SmPluginPackage";
        public const string Plugin = "SmPlugin";
        public const string UserToRole = "SmUserToRole";
        public const string ResourceToUser = "SmResourceToUser";
        public const string ResourceFromUser = "SmResourceFromUser";        
        public const string GroupToRole = "SmGroupToRole";
        public const string UserToTenant = "SmUserToTenant";
        public const string RunAs = "SmRunAs";
        public const string ResourceRunAs = "SmResourceRunAs";
        public const string GetAssignedUsers= "SmAssignedUsers";
        public const string GetAssignedGroups = "SmAssignedGroups";
        public const string GetAssignedRoles = "SmAssignedRoles";
        public const string UserFromRole = "SmUserFromRole";
        public const string GroupFromRole = "SmGroupFromRole";
        /// <summary>
        /// The value spells Hostgroup with a lower-case g, unlike the member name, so comparisons
        /// that respect case must use the value as written.
        /// </summary>
        public const string HostGroup = "SmHostgroup";
        public const string Host = "SmHost";
        public const string LoadBalanceNode = "SmLoadBalanceNode";
        public const string MaintenanceMode = "SmMaintenanceMode";
        public const string Backup = "SmBackup";
        public const string Clone = "SmClone";
        public const string CloneDataSet = "SmCloneDataSet";
        /// <summary>
        /// Unlike its neighbours, this value carries no Sm prefix and reverses the word order of
        /// the constant name.
        /// </summary>
        public const string HostConfigure = "ConfigureHost";
        /// <summary>
        /// DataSet and GetDataSet hold different values, SmBackupDataset and SmDataset, so swapping
        /// the two members changes the name produced.
        /// </summary>
        public const string DataSet = "SmBackupDataset";
        public const string DataSetMaintenance = "SmDatasetMaintenance";
        public const string GetDataSet = "SmDataset";
        public const string Policy = "SmPolicy";
        public const string PolicyAttach = "SmAttachPolicy";
        public const string PolicyDetach = "SmDetachPolicy";
        public const string Storageconnection = "SmStorageConnection";
        public const string Resources = "SmResources";
        /// <summary>
        /// The five trigger names that follow share no prefix and differ only in their leading
        /// word.
        /// </summary>
        public const string RunOnceTrigger = "RunOnceTrigger";
        public const string DailyTrigger = "DailyTrigger";
        public const string WeeklyTrigger = "WeeklyTrigger";
        public const string MonthlyTrigger = "MonthlyTrigger";
        public const string UnlimitedTrigger = "UnlimitedTrigger";
        /// <summary>
        /// These plain verb values, with CloneLifeCycle, Protect and Update below, are the only
        /// members besides ConfigureHost and the triggers that lack the Sm prefix.
        /// </summary>
        public const string List = "List";
        public const string Delete = "Delete";
        public const string Restore = "Restore";
        public const string Invoke = "Invoke";
        public const string CloneLifeCycle = "CloneLifeCycle";
        public const string BackupVerification = "SmBackupVerification";
        public const string VerificationServer = "SmVerificationServer";
        public const string LicenseKeyStatus = "SmLicenseKeyStatus";
        public const string PluginConfiguration = "SmPluginConfiguration";
        public const string Protect = "Protect";
        public const string Repository = "SmRepository";
        public const string RepositoryBackup = "SmRepositoryBackup";
        public const string RepositoryBackups = "SmRepositoryBackups";
        /// <summary>
        /// ESXInfo is the last prefixed name; Update after it returns to the unprefixed form.
        /// </summary>
        public const string ESXInfo = "SmESXInfo"; 
        public const string Update = "Update";
    }
}
