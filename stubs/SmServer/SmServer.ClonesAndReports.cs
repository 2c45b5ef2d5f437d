// Stand-in for the central management server that the Sm* commands call: the archived copies of the
// backups (New-SmClone, Add- and Set-SmCloneDataSet), answered from the backups that the hosts registered;
// clone lifecycles (New-SmClone -DatasetName), handed on to the clone dataset's hosts as clones are; the
// schedules (the hosts' scheduled tasks) and policies attached to datasets (Invoke-SmBackupVerification
// -ScheduleOnly); the restore, clone and plug-in reports, from the server's jobs, clones and backups.
using System;
using System.Collections.Generic;
using System.Linq;
using SMCoreContracts;
using SnapMgrContracts;

namespace SmServer
{
    public partial class SmServer
    {
        #region ISMBackupService: archived copies of the backups

        /// <summary>
        /// Whether a backup's component holds the resource named: its object's id or name, or an SQL database's
        /// instance\name.
        /// </summary>
        private static bool Holds(SmBackupComponentInfo component, string name)
        {
            SmObject o = component.ComponentObject;
            return o != null && (Same(o.Id, name) || Same(o.Name, name) || (o is SmSqlDb && Same(((SmSqlDb)o).SQLInstance + "\\" + o.Name, name)));
        }

        public SmGetArchivedDetailsResponse GetArchivedDetails(SmGetArchivedDetailsRequest request)
        {
            // For each resource (New-SmClone names the backup instead) the snapshots of its backups that their host
            // recorded as mirrored or vaulted when it took them (ReplicationActivity): each by its volume, snapshot
            // and the copy's version UUID.
            return Call<SmGetArchivedDetailsResponse>(request, response =>
            {
                foreach (SmObject asked in request.AppObjects)
                {
                    var detail = new SmArchivedDetail();
                    detail.Secondaries.AddRange(
                        from b in backups
                        from c in b.BackupComponents
                        where Same(b.BackupName, asked.Name) || Holds(c, asked.Name)
                        from s in c.SmSnapshots
                        from i in s.SnapshotLocator.SnapshotInfos
                        where i.HasArchive || i.HasMirror
                        select new SnapshotLocator { SnapshotName = s.SnapshotLocator.SnapshotName, StorageSystemName = i.Storage, StorageVolumeName = i.Volume, VersionUuid = i.VersionUuid });
                    response.ArchivedDetails.Add(detail);
                }
                return null;
            });
        }

        #endregion

        #region ISMCloneManagementService, IProtectionGroup: clone lifecycles, schedules, attached policies

        public SmCloneLifeCycleResponse ExecuteCloneLifeCycle(SmCloneLifeCycleRequest request)
        {
            // A run of a clone dataset: its host clones the dataset's resources again from their newest backup (of the
            // clone policy's backup policy, when it names one), replacing the dataset's earlier clones, which it is
            // handed; on the schedule's last run (DeleteOnLastCloneResync) it deletes those clones instead.
            SmProtectionGroup group = null;
            SmPolicy policy = null;
            SmBackup backup = null;
            List<SmClone> earlier = null;
            List<SmHost> targets = null;
            var response = Call<SmCloneLifeCycleResponse>(request, r =>
            {
                group = groups.Find(g => Same(g.Name, request.ProtectionGroup.Name) && g.Configuration is SmCloneConfiguration);
                if (group == null)
                {
                    return string.Format("Clone dataset {0} does not exist", request.ProtectionGroup.Name);
                }
                policy = policies.Find(p => Same(p.Name, request.Policy.Name));
                string from = policy is SmClonePolicy ? ((SmClonePolicy)policy).BackupPolicyName : null;
                List<SmObject> resources = group.HostResourceMaping.SelectMany(m => m.AppObjects).ToList();
                backup = backups.LastOrDefault(b => (string.IsNullOrEmpty(from) || Same(b.PolicyName, from))
                    && resources.All(o => b.BackupComponents.Any(c => Holds(c, o.Name))));
                earlier = clones.Where(k => Same(k.Dataset, group.Name)).Select(k => Copy(k.Clone)).ToList();
                if (backup == null && !request.DeleteOnLastCloneResync)
                {
                    return string.Format("No backup holds the resources of clone dataset {0}", group.Name);
                }
                targets = HostsOf(group).Where(h => !request.DeleteOnLastCloneResync || earlier.Any(k => Same(k.CloneComponents.Host, h.HostName))).ToList();
                if (targets.Count == 0)
                {
                    return string.Format(request.DeleteOnLastCloneResync ? "Clone dataset {0} has no clone to delete" : "No host of clone dataset {0} is registered", group.Name);
                }
                group = ForHost(group);
                r.Job = StartJob(request, "Clone", string.Format("Clone lifecycle of dataset {0} with policy {1}", group.Name, policy.Name), group.Name, policy.Name);
                jobs.Find(j => j.Job == r.Job).Resources = resources;
                return null;
            });
            // The hosts answer as to a clone or its deletion; their failure fails the job, which the responses share.
            if (request.DeleteOnLastCloneResync)
            {
                HandOn(new SmDeleteCloneResponse { Result = response.Result, Job = response.Job }, targets, "SnapMgrCloneMgmtService", "DeleteClone", host => new SmDeleteCloneRequest
                {
                    clones = earlier.Where(k => Same(k.CloneComponents.Host, host.HostName)).ToList(),
                    IsLifeCycle = true,
                    Job = response.Job,
                    UserOperationContext = AsHost(host, request)
                });
                return response;
            }
            HandOn(new SmCreateCloneResponse { Result = response.Result, Job = response.Job }, targets, "SnapMgrCloneMgmtService", "CreateClone", host => new SmCreateCloneRequest
            {
                ProtectionGroup = group,
                Policy = policy,
                Backups = new List<SmBackupInfo> { new SmBackupInfo { PrimaryBackup = Copy(backup) } },
                CloneConfiguration = group.Configuration,
                Clones = earlier,
                IsLifeCycle = true,
                PluginCode = policy.PluginPolicyType,
                Job = response.Job,
                UserOperationContext = AsHost(host, request)
            });
            return response;
        }

        public SmGetSchedulerResponse GetSchedulers(SmGetSchedulerRequest request)
        {
            // The schedules are the hosts' scheduled tasks: one named <dataset>_<policy> is asked of that dataset's hosts,
            // with the type of the policy's schedule; all of them are asked of every host.
            SmProtectionGroup group = null;
            SmPolicy policy = null;
            List<SmHost> targets = null;
            var response = Call<SmGetSchedulerResponse>(request, r =>
            {
                group = groups.Find(g => g.Policies.Any(p => Same(g.Name + "_" + p.Name, request.SchedulerName)));
                policy = group == null ? null : Resolved(group).Policies.Find(p => Same(group.Name + "_" + p.Name, request.SchedulerName));
                targets = string.IsNullOrEmpty(request.SchedulerName) ? hosts.ToList() : HostsOf(group);
                return null;
            });
            foreach (SmHost host in response.Result.Failed() ? new List<SmHost>() : targets)
            {
                SmGetSchedulerResponse found;
                string error = Ask(host, "SMProtectionGroupService", "GetSchedulers",
                    new SmGetSchedulerRequest { SchedulerName = request.SchedulerName, UserOperationContext = request.UserOperationContext }, out found);
                if (error != null)
                {
                    response.Result = new SMResult(error);
                    break;
                }
                foreach (SmSchedulerInfo info in found.SchedulerInfo)
                {
                    info.Host = host;
                    info.DataSetName = group == null ? null : group.Name;
                    info.PolicyName = policy == null ? null : policy.Name;
                    info.SchedulerType = policy == null || policy.Schedule == null ? info.SchedulerType : policy.Schedule.SchedulerType;
                    response.SchedulerInfo.Add(info);
                }
            }
            return response;
        }

        public SmAttachPolicyResponse AttachPolicy(SmAttachPolicyRequest request)
        {
            // The policy joins the dataset; a scheduled one is scheduled on the dataset's hosts as a dataset's own are
            // (CreateProtectionGroup), to run as the RunAs account named.
            var schedules = new List<Tuple<SmHost, SmCreatePolicyRequest>>();
            var response = Call<SmAttachPolicyResponse>(request, r =>
            {
                SmProtectionGroup group = groups.Find(g => Same(g.Name, request.ProtectionGroupName));
                SmPolicy policy = policies.Find(p => Same(p.Name, request.PolicyName));
                SmAuth account = runAs.Find(a => Same(a.RunAsName, request.RunAsName));
                if (group == null || policy == null)
                {
                    return group == null ? string.Format("Dataset {0} does not exist", request.ProtectionGroupName) : string.Format("Policy {0} does not exist", request.PolicyName);
                }
                if (account == null && !string.IsNullOrEmpty(request.RunAsName))
                {
                    return string.Format("RunAs account {0} does not exist", request.RunAsName);
                }
                if (!group.Policies.Any(p => Same(p.Name, policy.Name)))
                {
                    group.Policies.Add(new SmPolicy { Name = policy.Name });
                }
                r.PolicyId = long.Parse(policy.Id);
                r.ProtectionGroupId = long.Parse(group.Id);
                if (policy.Schedule != null && policy.Schedule.SchedulerType != SmSchedulerType.None)
                {
                    SmPolicy scheduled = Copy(policy);
                    scheduled.Schedule.TaskName = string.Format("{0}_{1}", group.Name, policy.Name);
                    scheduled.Schedule.UserName = account == null ? null : account.UserName;
                    scheduled.Schedule.Password = account == null ? null : account.Passpharse;
                    SmUser session = Session(request);
                    var context = new SmUserOperationContext { User = new SmUser { Name = session.Name, RoleName = session.RoleName } };
                    HostsOf(group).ForEach(host => schedules.Add(Tuple.Create(host, new SmCreatePolicyRequest { Policy = scheduled, ProtectionGroupName = group.Name, UserOperationContext = context })));
                }
                return null;
            });
            foreach (var schedule in schedules)
            {
                SmCreatePolicyResponse hostResponse;
                string error = Ask(schedule.Item1, "SMCorePolicyService", "CreatePolicy", schedule.Item2, out hostResponse);
                if (error != null)
                {
                    response.Result = new SMResult(error);
                    break;
                }
            }
            return response;
        }

        #endregion

        #region ISMReportService: restore, clone and plug-in reports

        private static bool Within(JobRecord record, long? id, DateTime? from, DateTime? to)
        {
            return (id == null || record.Job.Id == id) && (from == null || record.Job.StartTime >= from) && (to == null || record.Job.StartTime <= to);
        }

        private static bool Concerns(List<SmObject> resources, string name)
        {
            return string.IsNullOrEmpty(name) || resources.Any(o => Same(o.Id, name) || Same(o.Name, name));
        }

        public SmRecoveryReportResponse CreateRecoveryReport(SmRecoveryReportRequest request)
        {
            return Call<SmRecoveryReportResponse>(request, response =>
            {
                response.Report = jobs.Where(j => j.Type == "Restore" && Within(j, request.JobId, request.FromDateTime, request.ToDateTime) && Concerns(j.Resources, request.ResourceName))
                    .Select(j => new SmRecoveryReport
                    {
                        SmJobId = j.Job.Id, StartDateTime = j.Job.StartTime, EndDateTime = j.Job.EndTime, Status = j.Job.Status.ToString(),
                        Resource = j.Resources.FirstOrDefault(), SmJobError = j.Job.Error
                    }).ToList();
                response.CreationDateTime = DateTime.Now;
                return null;
            });
        }

        public SmCloneReportResponse CreateCloneReport(SmCloneReportRequest request)
        {
            // A row a clone job (on demand or of a clone dataset), with the clone that its host registered.
            return Call<SmCloneReportResponse>(request, response =>
            {
                string host = request.HostEx.HostName;
                foreach (JobRecord j in jobs.Where(j => j.Type == "Clone" && Within(j, request.JobId, request.FromDateTime, request.ToDateTime)))
                {
                    CloneRecord made = clones.Find(k => k.JobId == j.Job.Id);
                    string cloneHost = made == null ? null : made.Clone.CloneComponents.Host;
                    if ((!string.IsNullOrEmpty(request.DatasetName) && !Same(j.Dataset, request.DatasetName)) || !Concerns(j.Resources, request.ResourceName)
                        || (!string.IsNullOrEmpty(request.Status) && !Same(j.Job.Status.ToString(), request.Status)) || (!string.IsNullOrEmpty(host) && !Same(cloneHost, host)))
                    {
                        continue;
                    }
                    SmProtectionGroup group = groups.Find(g => Same(g.Name, j.Dataset));
                    SmPolicy policy = policies.Find(p => Same(p.Name, j.Policy));
                    string from = policy is SmClonePolicy ? ((SmClonePolicy)policy).BackupPolicyName : null;
                    SmPolicy backupPolicy = policies.Find(p => Same(p.Name, from));
                    SmHost onHost = hosts.Find(h => Same(h.HostName, cloneHost));
                    response.Report.Add(new SmCloneReport
                    {
                        SmCloneId = made == null ? (long?)null : long.Parse(made.Clone.CloneID),
                        SmJobId = j.Job.Id,
                        StartDateTime = j.Job.StartTime,
                        EndDateTime = j.Job.EndTime,
                        Status = j.Job.Status.ToString(),
                        ProtectionGroupName = j.Dataset,
                        SmProtectionGroupId = group == null ? (long?)null : long.Parse(group.Id),
                        PolicyName = j.Policy,
                        SmPolicyId = policy == null ? (long?)null : long.Parse(policy.Id),
                        BackupPolicyName = from,
                        SmBackupPolicyId = backupPolicy == null ? (long?)null : long.Parse(backupPolicy.Id),
                        CloneHostName = cloneHost,
                        CloneHostId = onHost == null ? (long?)null : onHost.HostId,
                        CloneName = made == null ? null : made.Clone.CloneName,
                        SourceResources = j.Resources,
                        ClonedResources = made == null ? null : made.Clone.CloneObjects.Select(o => o.CloneObject).ToList(),
                        SmJobError = j.Job.Error
                    });
                }
                response.CreationDateTime = DateTime.Now;
                return null;
            });
        }

        public SmPluginBackupReportResponse CreatePluginBackupReport(SmPluginBackupReportRequest request)
        {
            // The plug-in's objects: those named in the datasets that have a policy of its type (protected), and those
            // discovered on its hosts that no dataset names (unprotected). Its backups are the backup report's rows of
            // its policies, aged after DayCount days. An object is backed up once a backup holds it, failed when the
            // newest backup job of its dataset failed, vaulted when a backup of it was archived, and failed to vault when
            // its dataset's policy vaults and no backup of it was.
            return Call<SmPluginBackupReportResponse>(request, response =>
            {
                Func<string, bool> ofPlugin = name => policies.Any(p => Same(p.Name, name) && p.PluginPolicyType == request.PluginType);
                Func<string, bool> onHost = name => string.IsNullOrEmpty(request.Host) || Same(name, request.Host);
                Func<SmObject, string, SmProtectionGroup, SmObjectInfo> info = (o, host, g) => new SmObjectInfo
                {
                    Id = o.Id, Name = o.Name, Type = o.Type, Host = host, HostId = hosts.Where(h => Same(h.HostName, host)).Select(h => (long?)h.HostId).FirstOrDefault(),
                    ProtectionGroupName = g == null ? null : g.Name, ProtectionGroupId = g == null ? (long?)null : long.Parse(g.Id)
                };
                var datasets = groups.Where(g => (string.IsNullOrEmpty(request.Dataset) || Same(g.Name, request.Dataset)) && g.Policies.Any(p => ofPlugin(p.Name))).ToList();
                var protectedObjects = (from g in datasets from m in g.HostResourceMaping where onHost(m.HostName) from o in m.AppObjects select info(o, m.HostName, g)).ToList();
                var unprotected = discovered.Where(d => string.IsNullOrEmpty(request.Dataset) && onHost(d.Host)
                    && hosts.Any(h => Same(h.HostName, d.Host) && h.HostPluginInfos.Any(p => p.PluginCode == request.PluginType))
                    && !groups.Any(g => g.HostResourceMaping.Any(m => m.AppObjects.Any(o => Same(o.Name, d.Name) || Same(o.Name, d.Id))))).Select(d => info(d, d.Host, null)).ToList();
                var backupReport = new SmCreateBackupReportRequest { UserOperationContext = request.UserOperationContext, DatasetName = request.Dataset, HostEx = { HostName = request.Host } };
                response.Backups = CreateBackupReport(backupReport).Report.Where(r => ofPlugin(r.PolicyName)).ToList();
                var held = backups.Where(b => ofPlugin(b.PolicyName)).SelectMany(b => b.BackupComponents).ToList();
                Func<SmObjectInfo, bool> backedUp = o => held.Any(c => Holds(c, o.Name));
                Func<SmObjectInfo, bool> vaulted = o => held.Any(c => Holds(c, o.Name) && c.SmSnapshots.Any(s => s.SnapshotLocator.SnapshotInfos.Any(i => i.HasArchive)));
                Func<SmObjectInfo, bool> failed = o =>
                {
                    JobRecord last = jobs.LastOrDefault(j => j.Type == "Backup" && Same(j.Dataset, o.ProtectionGroupName) && ofPlugin(j.Policy));
                    return last != null && last.Job.Status == SmJobStatus.Failed;
                };
                Func<SmObjectInfo, bool> vaults = o => Resolved(groups.Find(g => Same(g.Name, o.ProtectionGroupName))).Policies
                    .Any(p => ofPlugin(p.Name) && p is SmBackupPolicy && ((SmBackupPolicy)p).ApplySnapvaultUpdate);
                response.NotBackedUpObjects = protectedObjects.Where(o => !backedUp(o)).ToList();
                response.FailedBackupObjects = protectedObjects.Where(failed).ToList();
                response.SuccessfulSnapVaultObjects = protectedObjects.Where(vaulted).ToList();
                response.FailedSnapVaultObjects = protectedObjects.Where(o => vaults(o) && !vaulted(o)).ToList();
                response.UnprotectedObjects = unprotected;
                response.UnprotectedBackupObjects = unprotected.Where(backedUp).ToList();
                response.BackupCount = response.Backups.Count;
                response.AgedBackupCount = response.Backups.Count(r => r.CreatedDateTime < DateTime.Now.AddDays(-request.DayCount.Value));
                response.ProtectedObjectCount = protectedObjects.Count;
                response.NotBackedUpObjectCount = response.NotBackedUpObjects.Count;
                response.FailedBackupObjectCount = response.FailedBackupObjects.Count;
                response.SuccessfulSnapVaultObjectCount = response.SuccessfulSnapVaultObjects.Count;
                response.FailedSnapVaultObjectCount = response.FailedSnapVaultObjects.Count;
                response.UnprotectedObjectCount = unprotected.Count;
                response.UnprotectedBackupObjectCount = response.UnprotectedBackupObjects.Count;
                response.AllObjectCount = protectedObjects.Count + unprotected.Count;
                if (request.Terse == true)
                {
                    // Counts only.
                    response.Backups = null;
                    response.NotBackedUpObjects = response.FailedBackupObjects = response.SuccessfulSnapVaultObjects = response.FailedSnapVaultObjects = null;
                    response.UnprotectedObjects = response.UnprotectedBackupObjects = null;
                }
                return null;
            });
        }

        #endregion
    }
}
