// Stand-in for the central management server that the Sm* commands call: the operations of the
// RunAs, permission, maintenance, plug-in, discovery, backup, restore, clone, verification, report
// and job-purge commands, answered from the server's own state in memory. Host work (discovery,
// backup updates and removal, restore, clones, verification) is handed on to the SMCore service of
// the host concerned, as New-SmBackup is; the hosts' call-backs (RegisterClone, UnRegisterClone)
// come back here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrContracts.Contracts;

namespace SmServer
{
    public partial class SmServer
    {
        private class CloneRecord
        {
            public SmClone Clone;
            public string Dataset;
            public List<string> BackupIds;
            public long JobId;
        }

        private readonly List<Tuple<string, SmOperationAssignmentType, string>> resourceAssignments = new List<Tuple<string, SmOperationAssignmentType, string>>();
        private readonly List<CloneRecord> clones = new List<CloneRecord>();
        private readonly List<SmObject> discovered = new List<SmObject>();
        private string repository = AppDomain.CurrentDomain.BaseDirectory;

        #region IRbac: RunAs accounts, permissions, resources of users

        public SmModifyRunAsAccountResponse ModifyRunAsAccount(SmModifyRunAsAccountRequest request)
        {
            return Call<SmModifyRunAsAccountResponse>(request, response =>
            {
                int index = runAs.FindIndex(a => Same(a.RunAsName, request.Auth.RunAsName));
                if (index < 0)
                {
                    return string.Format("RunAs account {0} does not exist", request.Auth.RunAsName);
                }
                request.Auth.Id = runAs[index].Id;
                runAs[index] = request.Auth;
                return null;
            });
        }

        public SmGetPermissionResponse GetPermission(SmGetPermissionRequest request)
        {
            // The permissions this server knows: those its roles hold.
            return Call<SmGetPermissionResponse>(request, response =>
            {
                string name = request.RoleAttribute.Name;
                response.RoleAttributes = permissions.Values.SelectMany(p => p).Where(p => string.IsNullOrEmpty(name) || Same(p.Name, name))
                    .GroupBy(p => (p.Name + "," + p.AttribCode).ToLower()).Select(g => g.First()).ToList();
                return null;
            });
        }

        public SmAssignPermissionToRoleResponse AssignPermissionToRole(SmAssignPermissionToRoleRequest request)
        {
            return Call<SmAssignPermissionToRoleResponse>(request, response => ChangePermissions(request.RoleInfos, true));
        }

        public SmUnAssignPermissionFromRoleResponse UnAssignPermissionFromRole(SmUnAssignPermissionFromRoleRequest request)
        {
            return Call<SmUnAssignPermissionFromRoleResponse>(request, response => ChangePermissions(request.RoleInfos, false));
        }

        /// <summary>
        /// Gives each role named the permissions named (assign), or takes them from it (each must be held).
        /// </summary>
        private string ChangePermissions(List<SmRoleInfo> infos, bool assign)
        {
            foreach (SmRoleInfo info in infos)
            {
                SmRole role = FindRole(info.Role.Name);
                if (role == null)
                {
                    return string.Format("Role {0} does not exist", info.Role.Name);
                }
                List<SmRoleAttribute> held;
                if (!permissions.TryGetValue(role.Name, out held))
                {
                    permissions[role.Name] = held = new List<SmRoleAttribute>();
                }
                foreach (SmRoleAttribute attribute in info.RoleAttributes)
                {
                    Predicate<SmRoleAttribute> same = h => Same(h.Name, attribute.Name) && Same(h.AttribCode, attribute.AttribCode);
                    if (assign && !held.Exists(same))
                    {
                        held.Add(attribute);
                    }
                    else if (!assign && held.RemoveAll(same) == 0)
                    {
                        return string.Format("Role {0} does not hold permission {1}, {2}", role.Name, attribute.Name, attribute.AttribCode);
                    }
                }
            }
            return null;
        }

        public SmValidateUserObjectResponse ValidateUserObject(SmValidateUserObjectRequest request)
        {
            // Asked before a session token is sent. This server has no directory to look the name up in: it
            // takes any named user or group.
            return Call<SmValidateUserObjectResponse>(request, response =>
                string.IsNullOrEmpty(request.Name) ? string.Format("A {0} name is required", request.UserObjectType) : null, true);
        }

        public SmAssignResourceToUserResponse AssignResourceToUser(SmAssignResourceToUserRequest request)
        {
            return Call<SmAssignResourceToUserResponse>(request, response =>
            {
                SmObject missing = request.Resources.Find(r => !Exists(request.AssignmentObjectType, r.Name));
                if (missing != null)
                {
                    return string.Format("{0} {1} does not exist", request.AssignmentObjectType, missing.Name);
                }
                foreach (SmUser u in request.Users)
                {
                    foreach (SmObject resource in request.Resources.Where(r => !resourceAssignments.Any(a => Same(a.Item1, Key(u)) && a.Item2 == request.AssignmentObjectType && Same(a.Item3, r.Name))))
                    {
                        resourceAssignments.Add(Tuple.Create(Key(u), request.AssignmentObjectType, resource.Name));
                    }
                }
                return null;
            });
        }

        public SmUnAssignResourceFromUserResponse UnAssignResourceFromUser(SmUnAssignResourceFromUserRequest request)
        {
            return Call<SmUnAssignResourceFromUserResponse>(request, response =>
            {
                foreach (SmUser u in request.Users)
                {
                    foreach (SmObject resource in request.Resources)
                    {
                        if (resourceAssignments.RemoveAll(a => Same(a.Item1, Key(u)) && a.Item2 == request.AssignmentObjectType && Same(a.Item3, resource.Name)) == 0)
                        {
                            return string.Format("{0} {1} is not assigned to {2}", request.AssignmentObjectType, resource.Name, Key(u));
                        }
                    }
                }
                return null;
            });
        }

        private bool Exists(SmOperationAssignmentType type, string name)
        {
            switch (type)
            {
                case SmOperationAssignmentType.Host: return hosts.Any(h => Same(h.HostName, name));
                case SmOperationAssignmentType.DataSet: return groups.Any(g => Same(g.Name, name));
                case SmOperationAssignmentType.Policy: return policies.Any(p => Same(p.Name, name));
                case SmOperationAssignmentType.StorageConnection: return storage.Any(s => Same(s.Name, name));
                case SmOperationAssignmentType.Plugin: return hosts.Any(h => h.HostPluginInfos.Any(p => Same(p.PluginCode.ToString(), name) || Same(p.PluginName, name)));
                default: return false;
            }
        }

        #endregion

        #region ISMHostService, IProtectionGroup: maintenance, this server's nodes, ESX facts

        public SmSetMaintenanceModeResponse SetMaintenanceMode(SmSetMaintenanceModeRequest request)
        {
            return Call<SmSetMaintenanceModeResponse>(request, response =>
            {
                SmHost unknown = request.ManagedHosts.Find(m => !hosts.Any(h => Same(h.HostName, m.HostName)));
                if (unknown != null)
                {
                    return string.Format("Host {0} is not registered", unknown.HostName);
                }
                response.ManagedHosts = hosts.Where(h => request.ManagedHosts.Any(m => Same(m.HostName, h.HostName))).ToList();
                response.ManagedHosts.ForEach(h => h.HostMaintenanceStatus = request.MaintenanceStatus);
                return null;
            });
        }

        public SmSetDatasetMaintenanceModeResponse SetDatasetMaintenanceMode(SmSetDatasetMaintenanceModeRequest request)
        {
            return Call<SmSetDatasetMaintenanceModeResponse>(request, response =>
            {
                SmProtectionGroup group = groups.Find(g => Same(g.Name, request.ProtectionGroupName));
                if (group == null)
                {
                    return string.Format("Dataset {0} does not exist", request.ProtectionGroupName);
                }
                group.MaintenanceStatus = request.MaintenanceStatus;
                return null;
            });
        }

        public SmGetLoadBalanceNodeResponse GetLoadBalanceNode(SmGetLoadBalanceNodeRequest request)
        {
            // This server is one node, without request routing in front of it.
            return Call<SmGetLoadBalanceNodeResponse>(request, response =>
            {
                response.Nodes.Add(new SmLoadBalanceNode { Name = new Uri(baseUrl).Host });
                return null;
            });
        }

        public SmDiscoverAndUpdateEsxInfoResponse DiscoverAndUpdateEsxInfo(SmDiscoverAndUpdateEsxInfoRequest request)
        {
            // The host's SMCore service tells again what it runs on and its cluster (GetHostInfo, as at registration).
            SmHost host = null;
            var response = Call<SmDiscoverAndUpdateEsxInfoResponse>(request, r =>
            {
                host = hosts.Find(h => Same(h.HostName, request.HostEx.HostName));
                return host == null ? string.Format("Host {0} is not registered", request.HostEx.HostName) : null;
            });
            SmGetHostResponse info = null;
            string error = response.Result.Failed() ? null
                : Ask(host, "SMCoreHostManagementService", "GetHostInfo", new SmGetHostRequest { UserOperationContext = request.UserOperationContext }, out info);
            if (error != null)
            {
                response.Result = new SMResult(error);
            }
            else if (!response.Result.Failed())
            {
                SmHost facts = info.HostInfo.Hosts.FirstOrDefault();
                lock (sync)
                {
                    host.HostBIOSID = facts == null ? host.HostBIOSID : facts.HostBIOSID;
                    host.HypervisorType = facts == null ? host.HypervisorType : facts.HypervisorType;
                    host.ClusterHost = facts == null ? host.ClusterHost : facts.ClusterHost;
                    host.ClusterName = facts == null ? host.ClusterName : facts.ClusterName;
                    host.Members = facts == null ? host.Members : facts.Members;
                }
            }
            return response;
        }

        #endregion

        #region IPlugin: the hosts' plug-ins, the plug-in repository, the compatibility file

        public SmGetPluginInfoResponse GetPluginInfo(SmGetPluginInfoRequest request)
        {
            return Call<SmGetPluginInfoResponse>(request, response =>
            {
                foreach (SmPluginInfo asked in request.Plugins)
                {
                    SmHost host = hosts.Find(h => Same(h.HostName, asked.HostName));
                    if (host == null)
                    {
                        return string.Format("Host {0} is not registered", asked.HostName);
                    }
                    response.Plugins.AddRange(host.HostPluginInfos.Where(p => p.PluginCode == asked.PluginCode));
                }
                return null;
            });
        }

        public SmModifyPluginRepositoryResponse ModifyPluginRepository(SmModifyPluginRepositoryRequest request)
        {
            return Call<SmModifyPluginRepositoryResponse>(request, response =>
            {
                if (string.IsNullOrEmpty(request.RepPath.Path))
                {
                    return "A repository path is required";
                }
                response.Path = repository = request.RepPath.Path;
                return null;
            });
        }

        public SmGetPluginRepositoryResponse GetPluginRepository(SmGetPluginRepositoryRequest request)
        {
            // Until one is set, the repository is the server's own folder.
            return Call<SmGetPluginRepositoryResponse>(request, response => { response.Path = repository; return null; });
        }

        public SmUnInstallPluginOnHostsResponse UnInstallPluginOnHosts(SmUnInstallPluginOnHostsRequest request)
        {
            // The plug-ins named are taken off the hosts' records; no plug-in package is run on a host.
            return Call<SmUnInstallPluginOnHostsResponse>(request, response =>
            {
                SmHost unknown = request.UnInstallHosts.Find(u => !hosts.Any(h => Same(h.HostName, u.HostName)));
                if (unknown != null)
                {
                    return string.Format("Host {0} is not registered", unknown.HostName);
                }
                List<SmPluginInfo> named = request.HostEx.HostPluginInfos;
                foreach (SmHost host in hosts.Where(h => request.UnInstallHosts.Any(u => Same(u.HostName, h.HostName))))
                {
                    SmPluginInfo absent = named.Find(n => !host.HostPluginInfos.Any(p => p.PluginCode == n.PluginCode));
                    if (absent != null)
                    {
                        return string.Format("Plug-in {0} is not installed on host {1}", absent.PluginCode, host.HostName);
                    }
                    host.HostPluginInfos.RemoveAll(p => named.Any(n => n.PluginCode == p.PluginCode));
                }
                return null;
            });
        }

        public SmGetCFResponse GetCFFromNOW(SmGetCFRequest request)
        {
            // The real server fetches the compatibility file from its maker's support site; this one calls out nowhere:
            // it takes the file that SMSERVER_COMPATIBILITY_FILE names, whose first line is its version.
            string file = Environment.GetEnvironmentVariable("SMSERVER_COMPATIBILITY_FILE");
            return Call<SmGetCFResponse>(request, response =>
            {
                if (string.IsNullOrEmpty(file) || !File.Exists(file))
                {
                    return "No compatibility file: SMSERVER_COMPATIBILITY_FILE names none";
                }
                response.CF_Version = File.ReadLines(file).FirstOrDefault();
                return null;
            });
        }

        #endregion

        #region ISMDiscoveryService: the host's resources

        SmDiscoverResourcesResponse ISMDiscoveryService.DiscoverResources(SmDiscoverResourcesRequest request)
        {
            SmHost host = null;
            SmUserOperationContext context = null;
            var response = Call<SmDiscoverResourcesResponse>(request, r =>
            {
                host = hosts.Find(h => Same(h.HostName, request.HostEx.HostName));
                context = host == null ? null : AsHost(host, request);
                return host == null ? string.Format("Host {0} is not registered", request.HostEx.HostName) : null;
            });
            if (response.Result.Failed())
            {
                return response;
            }
            request.UserOperationContext = context;
            SmDiscoverResourcesResponse found;
            string error = Ask(host, "SMCoreHostManagementService", "DiscoverResources", request, out found);
            if (error != null)
            {
                response.Result = new SMResult(error);
                return response;
            }
            lock (sync)
            {
                var targets = found.Resources.SelectMany(res => res.OperationResults).Select(o => o.Target).Where(t => t != null).ToList();
                discovered.RemoveAll(d => targets.Any(t => Same(t.Host ?? host.HostName, d.Host) && Same(t.Name, d.Name)));
                targets.ForEach(t => discovered.Add(new SmObject(t.Name, t.Type) { Id = t.Id, Host = t.Host ?? host.HostName }));
            }
            return found;
        }

        public SmGetResourceInfoResponse GetResourceInfo(SmGetResourceInfoRequest request)
        {
            // A resource this server knows: discovered on a host, named in a dataset, or the SQL instance of a database there.
            return Call<SmGetResourceInfoResponse>(request, response =>
            {
                string name = request.AppObject.Name;
                var named = groups.SelectMany(g => ForHost(g).HostResourceMaping.SelectMany(m => m.AppObjects)).ToList();
                bool known = discovered.Concat(named).Any(o => Same(o.Name, name) || Same(o.Id, name)) || named.OfType<SmSqlDb>().Any(db => Same(db.SQLInstance, name));
                return !known ? string.Format("Resource {0} is not known: name it in a dataset or discover it (Get-SmResources)", name) : null;
            });
        }

        #endregion

        #region ISMBackupService, ISMRestoreService, ISMVericationMgtService: backups' host work

        private SmBackup FindBackup(SmBackup asked)
        {
            return backups.Find(b => (!string.IsNullOrEmpty(asked.BackupId) && b.BackupId == asked.BackupId)
                || (string.IsNullOrEmpty(asked.BackupId) && !string.IsNullOrEmpty(asked.BackupName) && Same(b.BackupName, asked.BackupName)));
        }

        private static string Named(SmBackup asked)
        {
            return asked.BackupName ?? asked.BackupId;
        }

        public SmUpdateBackupResponse UpdateBackup(SmUpdateBackupRequest request)
        {
            SmBackup backup = null;
            List<SmHost> targets = null;
            var response = Call<SmUpdateBackupResponse>(request, r =>
            {
                backup = FindBackup(request.Backup);
                if (backup == null)
                {
                    return string.Format("Backup {0} does not exist", Named(request.Backup));
                }
                if (!string.IsNullOrEmpty(request.NewBackupName) && backups.Any(b => b != backup && Same(b.BackupName, request.NewBackupName)))
                {
                    return string.Format("Backup {0} already exists", request.NewBackupName);
                }
                targets = HostsOf(groups.Find(g => Same(g.Name, backup.ProtectionGroupName)));
                return null;
            });
            if (response.Result.Failed())
            {
                return response;
            }
            string error = AskEach<SmUpdateBackupRequest, SmUpdateBackupResponse>(targets, "ProtectionService", "UpdateBackup", host => new SmUpdateBackupRequest
            {
                Backup = Copy(backup), NewBackupName = request.NewBackupName, RenameSnapShot = request.RenameSnapShot, AccessPath = request.AccessPath,
                DataStoreName = request.DataStoreName, RdmFileName = request.RdmFileName, UserOperationContext = AsHost(host, request)
            });
            if (error != null)
            {
                response.Result = new SMResult(error);
            }
            else if (!string.IsNullOrEmpty(request.NewBackupName))
            {
                lock (sync)
                {
                    backup.BackupName = request.NewBackupName;
                }
            }
            return response;
        }

        public SmDeleteBackupsResponse DeleteBackup(SmDeleteBackupsRequest request)
        {
            List<SmBackup> found = null;
            var response = Call<SmDeleteBackupsResponse>(request, r =>
            {
                SmBackup missing = request.Backups.Find(b => FindBackup(b) == null);
                if (missing != null)
                {
                    return string.Format("Backup {0} does not exist", Named(missing));
                }
                found = request.Backups.Select(FindBackup).Distinct().ToList();
                return null;
            });
            if (response.Result.Failed())
            {
                return response;
            }
            // Each host deletes its backups (SMCore's DeleteBackups); then they are no longer listed here.
            foreach (var byGroup in found.GroupBy(b => b.ProtectionGroupName))
            {
                List<SmHost> targets;
                lock (sync)
                {
                    targets = HostsOf(groups.Find(g => Same(g.Name, byGroup.Key)));
                }
                string error = AskEach<SmDeleteBackupsRequest, SmDeleteBackupsResponse>(targets, "ProtectionService", "DeleteBackups", host => new SmDeleteBackupsRequest
                {
                    Backups = byGroup.Select(Copy).ToList(), Policy = request.Policy, DeleteSecondaryMetadata = request.DeleteSecondaryMetadata,
                    CleanupSecondaryBackups = request.CleanupSecondaryBackups, UserOperationContext = AsHost(host, request)
                });
                if (error != null)
                {
                    response.Result = new SMResult(error);
                    return response;
                }
                lock (sync)
                {
                    backups.RemoveAll(b => byGroup.Contains(b));
                }
            }
            return response;
        }

        public SmRecoveryResponse RestoreBackup(SmRecoveryRequest request)
        {
            SmBackup backup = null;
            List<SmHost> targets = null;
            var response = Call<SmRecoveryResponse>(request, r =>
            {
                backup = FindBackup(request.BackupInfo.PrimaryBackup);
                if (backup == null)
                {
                    return string.Format("Backup {0} does not exist", Named(request.BackupInfo.PrimaryBackup));
                }
                targets = HostsOf(groups.Find(g => Same(g.Name, backup.ProtectionGroupName)));
                if (targets.Count == 0)
                {
                    return string.Format("No registered host holds the resources of backup {0}", backup.BackupName);
                }
                r.Job = StartJob(request, "Restore", string.Format("Restore of backup {0}", backup.BackupName), backup.ProtectionGroupName, backup.PolicyName);
                jobs.Find(j => j.Job == r.Job).Resources = new List<SmObject> { request.AppObject };
                return null;
            });
            return HandOn(response, targets, "RecoveryService", "RecoverAppObject", host =>
            {
                SmRecoveryRequest hostRequest = Copy(request);
                hostRequest.BackupInfo = new SmBackupInfo { PrimaryBackup = Copy(backup) };
                hostRequest.BackupInfo.PrimaryBackup.BackupComponents.ForEach(c => WithRunAs(host.HostName, c.ComponentObject));
                hostRequest.Job = response.Job;
                hostRequest.UserOperationContext = AsHost(host, request);
                return hostRequest;
            });
        }

        public SmVerifyBackupResponse VerifyBackup(SmVerifyBackupRequest request)
        {
            SmProtectionGroup group = null;
            SmPolicy policy = null;
            List<SmBackup> chosen = null;
            List<SmHost> targets = null;
            var response = Call<SmVerifyBackupResponse>(request, r =>
            {
                group = groups.Find(g => Same(g.Name, request.ProtectionGroup.Name));
                policy = policies.Find(p => Same(p.Name, request.Policy.Name));
                if (group == null || policy == null)
                {
                    return group == null ? string.Format("Dataset {0} does not exist", request.ProtectionGroup.Name)
                        : string.Format("Policy {0} does not exist", request.Policy.Name);
                }
                // The backup named, else the dataset's latest ones (of the backup policies named): as many as asked, or as
                // the verification policy says.
                string id = request.Backups == null || request.Backups.Count == 0 ? null : request.Backups[0].PrimaryBackup.BackupId;
                int count = request.NumBackups > 0 ? request.NumBackups : (policy is SmVerificationPolicy ? ((SmVerificationPolicy)policy).NumBackups : null) ?? 1;
                chosen = backups.Where(b => id != null ? b.BackupId == id : Same(b.ProtectionGroupName, group.Name)
                    && (request.BackupPolicyNames == null || request.BackupPolicyNames.Count == 0 || request.BackupPolicyNames.Any(n => Same(n, b.PolicyName))))
                    .Reverse().Take(id != null ? 1 : count).ToList();
                if (chosen.Count == 0)
                {
                    return id != null ? string.Format("Backup {0} does not exist", id) : string.Format("Dataset {0} has no backup to verify", group.Name);
                }
                targets = HostsOf(group);
                if (targets.Count == 0)
                {
                    return string.Format("No host of dataset {0} is registered", group.Name);
                }
                group = ForHost(group);
                r.Job = StartJob(request, "Verification", string.Format("Verification of dataset {0} with policy {1}", group.Name, policy.Name), group.Name, policy.Name);
                r.Backups = chosen.Select(b => new SmBackupInfo { PrimaryBackup = Copy(b) }).ToList();
                return null;
            });
            return HandOn(response, targets, "ProtectionService", "VerifyBackup", host => new SmVerifyBackupRequest
            {
                ProtectionGroup = group,
                Policy = policy,
                Backups = response.Backups,
                NumBackups = response.Backups.Count,
                BackupPolicyNames = request.BackupPolicyNames,
                PluginCode = policy.PluginPolicyType,
                Job = response.Job,
                UserOperationContext = AsHost(host, request)
            });
        }

        #endregion

        #region ISMCloneManagementService: clones made by the hosts, registered back here

        SmCreateCloneResponse ISMCloneManagementService.CreateClone(SmCreateCloneRequest request)
        {
            SmBackup backup = null;
            SmPolicy policy = null;
            SmProtectionGroup group = null;
            List<SmHost> targets = null;
            var response = Call<SmCreateCloneResponse>(request, r =>
            {
                SmBackup asked = request.Backups[0].PrimaryBackup;
                backup = FindBackup(asked);
                policy = policies.Find(p => Same(p.Name, request.Policy.Name));
                if (backup == null || policy == null)
                {
                    return backup == null ? string.Format("Backup {0} does not exist", Named(asked))
                        : string.Format("Policy {0} does not exist", request.Policy.Name);
                }
                group = groups.Find(g => Same(g.Name, backup.ProtectionGroupName));
                targets = HostsOf(group);
                if (targets.Count == 0)
                {
                    return string.Format("No registered host holds the resources of backup {0}", backup.BackupName);
                }
                group = ForHost(group);
                r.Job = StartJob(request, "Clone", string.Format("Clone of backup {0} with policy {1}", backup.BackupName, policy.Name), group.Name, policy.Name);
                jobs.Find(j => j.Job == r.Job).Resources = ((SmCloneConfiguration)request.CloneConfiguration).CloneConfigurationApplication.Resources.SelectMany(m => m.AppObjects).ToList();
                return null;
            });
            return HandOn(response, targets, "SnapMgrCloneMgmtService", "CreateClone", host => new SmCreateCloneRequest
            {
                ProtectionGroup = group,
                Policy = policy,
                Backups = new List<SmBackupInfo> { new SmBackupInfo { PrimaryBackup = Copy(backup) } },
                CloneConfiguration = request.CloneConfiguration,
                PluginCode = policy.PluginPolicyType,
                Job = response.Job,
                UserOperationContext = AsHost(host, request)
            });
        }

        public SmGetCloneResponse GetClone(SmGetCloneRequest request)
        {
            return Call<SmGetCloneResponse>(request, response =>
            {
                SmClone c = request.Clone;
                SmBackup b = request.Backup ?? new SmBackup();
                string app = request.AppObject == null ? null : request.AppObject.Name;
                response.Clones = clones.Where(r => (string.IsNullOrEmpty(c.CloneID) || r.Clone.CloneID == c.CloneID)
                    && (string.IsNullOrEmpty(c.CloneName) || Same(r.Clone.CloneName, c.CloneName))
                    && (string.IsNullOrEmpty(request.datasetName) || Same(r.Dataset, request.datasetName))
                    && (string.IsNullOrEmpty(b.BackupId) || r.BackupIds.Contains(b.BackupId))
                    && (string.IsNullOrEmpty(b.BackupName) || backups.Any(k => Same(k.BackupName, b.BackupName) && r.BackupIds.Contains(k.BackupId)))
                    && (string.IsNullOrEmpty(app) || r.Clone.CloneObjects.Any(o => o.SourceObject != null && Same(o.SourceObject.Name, app))))
                    .Select(r => r.Clone).ToList();
                return null;
            });
        }

        SmDeleteCloneResponse ISMCloneManagementService.DeleteClone(SmDeleteCloneRequest request)
        {
            // Each clone is deleted by the host it was made on, which then unregisters it here (UnRegisterClone).
            var found = new List<SmClone>();
            var targets = new List<SmHost>();
            var response = Call<SmDeleteCloneResponse>(request, r =>
            {
                foreach (SmClone asked in request.clones)
                {
                    CloneRecord record = clones.Find(k => Same(k.Clone.CloneName, asked.CloneName));
                    SmHost host = record == null ? null : hosts.Find(h => Same(h.HostName, record.Clone.CloneComponents.Host));
                    if (record == null || host == null)
                    {
                        return record == null ? string.Format("Clone {0} does not exist", asked.CloneName)
                            : string.Format("Host {0} of clone {1} is not registered", record.Clone.CloneComponents.Host, record.Clone.CloneName);
                    }
                    found.Add(Copy(record.Clone));
                    targets.Add(host);
                }
                r.Job = StartJob(request, "Delete clone", "Delete clone " + string.Join(", ", found.Select(k => k.CloneName)), null, null);
                return null;
            });
            return HandOn(response, targets.Distinct().ToList(), "SnapMgrCloneMgmtService", "DeleteClone", host => new SmDeleteCloneRequest
            {
                clones = found.Where(k => Same(k.CloneComponents.Host, host.HostName)).ToList(),
                Job = response.Job,
                UserOperationContext = AsHost(host, request)
            });
        }

        public SmRegisterCloneResponse RegisterClone(SmRegisterCloneRequest request)
        {
            // A host's call-back once its clone is made.
            return Call<SmRegisterCloneResponse>(request, response =>
            {
                JobRecord job = jobs.Find(j => j.Job.Id == request.JobID);
                request.clone.CloneID = NextId();
                clones.Add(new CloneRecord { Clone = request.clone, Dataset = job == null ? null : job.Dataset, BackupIds = request.BackupIDs.Select(i => i.ToString()).ToList(), JobId = request.JobID });
                return null;
            }, true);
        }

        public SmDeleteCloneResponse UnRegisterClone(SmDeleteCloneRequest request)
        {
            // A host's call-back once its clone is deleted.
            return Call<SmDeleteCloneResponse>(request, response =>
            {
                clones.RemoveAll(r => request.clones.Any(k => Same(k.CloneName, r.Clone.CloneName) || (!string.IsNullOrEmpty(k.CloneID) && k.CloneID == r.Clone.CloneID)));
                return null;
            }, true);
        }

        #endregion

        #region ISMReportService, IJobManagement: backup reports, purging jobs

        public SmCreateBackupReportResponse CreateBackupReport(SmCreateBackupReportRequest request)
        {
            return Call<SmCreateBackupReportResponse>(request, response =>
            {
                string host = request.HostEx.HostName;
                foreach (SmBackup b in backups)
                {
                    JobRecord job = jobs.Find(j => j.Job.Id == b.JobId);
                    DateTime? time = b.BackupTime ?? b.Startime ?? (job == null ? null : job.Job.StartTime);
                    string status = job == null ? null : job.Job.Status.ToString();
                    SmProtectionGroup group = groups.Find(g => Same(g.Name, b.ProtectionGroupName));
                    if ((request.BackupId == null || b.BackupId == request.BackupId.ToString()) && (request.JobId == null || b.JobId == request.JobId)
                        && (string.IsNullOrEmpty(request.BackupName) || Same(b.BackupName, request.BackupName))
                        && (string.IsNullOrEmpty(request.PolicyName) || Same(b.PolicyName, request.PolicyName))
                        && (string.IsNullOrEmpty(request.DatasetName) || Same(b.ProtectionGroupName, request.DatasetName))
                        && (string.IsNullOrEmpty(request.Status) || Same(status, request.Status))
                        && (string.IsNullOrEmpty(request.ResourceName) || b.BackupComponents.Any(c => c.ComponentObject != null && Same(c.ComponentObject.Name, request.ResourceName)))
                        && (string.IsNullOrEmpty(host) || (group != null && group.HostResourceMaping.Any(m => Same(m.HostName, host))))
                        && (time == null || ((request.FromDateTime == null || time >= request.FromDateTime) && (request.ToDateTime == null || time <= request.ToDateTime))))
                    {
                        long id;
                        response.Report.Add(new SmBackupReport
                        {
                            SmBackupId = long.TryParse(b.BackupId, out id) ? id : (long?)null,
                            SmJobId = b.JobId,
                            StartDateTime = b.Startime ?? (job == null ? null : job.Job.StartTime),
                            EndDateTime = b.Endtime ?? (job == null ? null : job.Job.EndTime),
                            CreatedDateTime = time,
                            Status = status,
                            ProtectionGroupName = b.ProtectionGroupName,
                            SmProtectionGroupId = group == null || !long.TryParse(group.Id, out id) ? (long?)null : id,
                            PolicyName = b.PolicyName,
                            BackupName = b.BackupName,
                            SmJobError = job == null ? null : job.Job.Error
                        });
                    }
                }
                response.CreationDateTime = DateTime.Now;
                return null;
            });
        }

        public JobPurgeResponse PurgeJobs(JobPurgeRequest request)
        {
            // Ended jobs go: the one named, else those ended in the range given (all when none is).
            return Call<JobPurgeResponse>(request, response =>
            {
                long id = request.Job.Id;
                if (id != 0 && !jobs.Any(j => j.Job.Id == id))
                {
                    return string.Format("Job {0} does not exist", id);
                }
                response.JobsPurged = jobs.RemoveAll(j => (id == 0 || j.Job.Id == id) && j.Job.EndTime != null
                    && (request.StartTime == null || j.Job.EndTime >= request.StartTime) && (request.EndTime == null || j.Job.EndTime <= request.EndTime));
                return id != 0 && response.JobsPurged == 0 ? string.Format("Job {0} has not ended", id) : null;
            });
        }

        #endregion
    }
}
