using System;
using System.Collections.Generic;
using SMCoreContracts;

namespace SnapMgrCoreService
{
    /// <summary>
    /// The roles that the server has pushed to this host, kept by role name for the life of the
    /// service.
    /// </summary>
    public static class SmCacheOperation
    {
        private static readonly Dictionary<string, SmRoleInfo> Roles = new Dictionary<string, SmRoleInfo>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Saves each role, replacing one of the same name, or removes it when remove is set.
        /// Entries without a role name are skipped.
        /// </summary>
        public static void UpdateHostCache(List<SmRoleInfo> roleInfos, SmUserOperationContext userOperationContext, bool remove)
        {
            lock (Roles)
            {
                foreach (SmRoleInfo roleInfo in roleInfos)
                {
                    if (roleInfo == null || roleInfo.Role == null || string.IsNullOrEmpty(roleInfo.Role.Name))
                    {
                        continue;
                    }
                    if (remove)
                    {
                        Roles.Remove(roleInfo.Role.Name);
                    }
                    else
                    {
                        Roles[roleInfo.Role.Name] = roleInfo;
                    }
                }
            }
        }
    }
}
