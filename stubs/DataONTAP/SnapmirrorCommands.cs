// Stand-in for the ONTAP PowerShell toolkit (module DataONTAP): SnapMirror relations (list,
// update, restore from the secondary, history) and SnapMirror policy rules, acting on the
// in-memory storage systems of StorageSystems.cs. A relation lives on its destination system.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Management.Automation;
using DataONTAP.C.PowerShell.SDK.Cmdlets;
using DataONTAP.C.Types.Snapmirror;
using DataONTAP.C.Types.SnapmirrorPolicy;

namespace DataONTAP.StandIn.Commands
{
    internal static class SnapmirrorCommands
    {
        internal const long MaxRetention = 251;

        internal static SnapmirrorInfo ToInfo(SnapmirrorRelation r)
        {
            DateTime? newest = r.NewestSnapshotTime;
            return new SnapmirrorInfo
            {
                SourceLocation = r.SourceLocation,
                SourceCluster = r.Source.Name,
                SourceVserver = r.Source.Name,
                SourceVolume = r.SourceVolume,
                DestinationLocation = r.DestinationLocation,
                DestinationCluster = r.Destination.Name,
                DestinationVserver = r.Destination.Name,
                DestinationVolume = r.DestinationVolume,
                Vserver = r.Destination.Name,
                MirrorState = r.State,
                RelationshipStatus = r.Status,
                RelationshipType = r.Type,
                Policy = r.Policy,
                IsHealthy = r.State != "broken-off",
                MaxTransferRate = r.MaxTransferRate,
                NewestSnapshot = r.NewestSnapshot,
                NewestSnapshotTimestamp = newest == null ? (int?)null : (int)NcCommand.UnixTime(newest.Value),
                NewestSnapshotTimestampDT = newest,
                ExportedSnapshot = r.NewestSnapshot,
                ExportedSnapshotTimestamp = newest == null ? (int?)null : (int)NcCommand.UnixTime(newest.Value),
                ExportedSnapshotTimestampDT = newest,
                LagTime = newest == null ? (long?)null : (long)(DateTime.Now - newest.Value).TotalSeconds,
                Tries = 8,
            };
        }

        internal static SnapmirrorHistoryInfo ToInfo(SnapmirrorHistory h)
        {
            return new SnapmirrorHistoryInfo
            {
                OperationId = h.OperationId,
                OperationType = h.OperationType,
                Result = h.Result,
                AdditionalInfo = h.AdditionalInfo,
                RelationshipGroupType = "none",
                RelationshipId = h.Relation == null ? null : h.Relation.RelationshipId,
                SourceLocation = h.SourceVserver + ":" + h.SourceVolume,
                SourceVolume = h.SourceVolume,
                SourceVserver = h.SourceVserver,
                DestinationLocation = h.DestinationVserver + ":" + h.DestinationVolume,
                DestinationVolume = h.DestinationVolume,
                DestinationVserver = h.DestinationVserver,
                StartTime = h.Start,
                EndTime = h.End,
            };
        }

        internal static SnapmirrorPolicyInfo ToInfo(SnapmirrorPolicy p)
        {
            return new SnapmirrorPolicyInfo
            {
                PolicyName = p.Name,
                SnapmirrorPolicyRules = p.Rules.Select(r => new SnapmirrorPolicyRuleInfo
                {
                    SnapmirrorLabel = r.Label,
                    Keep = r.Keep.ToString(CultureInfo.InvariantCulture),
                    Warn = r.Warn,
                    Preserve = r.Preserve,
                }).ToArray(),
            };
        }

        internal static SnapmirrorPolicy RequirePolicy(StorageSystem s, string name)
        {
            SnapmirrorPolicy p = s.MirrorPolicies.FirstOrDefault(x => x.Name == name);
            if (p == null) throw NcCommand.Error(13001, "SnapMirror policy \"{0}\" does not exist in Vserver \"{1}\".", name, s.Name);
            return p;
        }

        internal static void CheckRetention(SnapmirrorPolicy p, SnapmirrorPolicyRule rule, long keep, long? warn)
        {
            if (keep < 1 || keep > MaxRetention)
                throw NcCommand.Error(13115, "Invalid value specified for \"keep\": {0}. It must be between 1 and {1}.", keep, MaxRetention);
            if (warn != null && (warn < 0 || warn >= keep))
                throw NcCommand.Error(13115, "Invalid value specified for \"warn\": {0}. It must be less than keep ({1}).", warn, keep);
            long total = p.Rules.Where(r => r != rule).Sum(r => r.Keep) + keep;
            if (total > MaxRetention)
                throw NcCommand.Error(13001, "The rules of policy \"{0}\" would keep {1} snapshot copies; at most {2} can be kept.", p.Name, total, MaxRetention);
        }

        /// <summary>Splits a location "vserver:volume".</summary>
        internal static bool Location(string location, out string vserver, out string volume)
        {
            vserver = volume = null;
            if (string.IsNullOrEmpty(location)) return false;
            int colon = location.IndexOf(':');
            if (colon < 0) return false;
            vserver = location.Substring(0, colon);
            volume = location.Substring(colon + 1).TrimStart('/');
            return true;
        }
    }

    public abstract class SnapmirrorCommand : NcCommand
    {
        internal override bool LocksItself { get { return true; } }
    }

    [Cmdlet("Get", "NcSnapmirror")]
    public class GetNcSnapmirror : SnapmirrorCommand
    {
        /// <summary>
        /// This stub takes no filter parameters and emits every relation held by the connected
        /// system, unlike the toolkit's Get-NcSnapmirror, which can narrow the list by query or by
        /// source and destination.
        /// </summary>
        internal override void Run()
        {
            List<SnapmirrorRelation> relations;
            lock (Storage.Sync) relations = Storage.Relations.ToList();
            foreach (SnapmirrorRelation r in relations)
                Emit(SnapmirrorCommands.ToInfo(r));
        }
    }

    [Cmdlet("Invoke", "NcSnapmirrorUpdate")]
    public class InvokeNcSnapmirrorUpdate : SnapmirrorCommand
    {
        [Parameter] public string Destination { get; set; }
        [Parameter] public string Source { get; set; }
        [Parameter] public string DestinationCluster { get; set; }
        [Parameter] public string DestinationVolume { get; set; }
        [Parameter] public string DestinationVserver { get; set; }
        [Parameter] public string SourceCluster { get; set; }
        [Parameter] public string SourceVolume { get; set; }
        [Parameter] public string SourceVserver { get; set; }
        /// <summary>
        /// DestinationCluster and SourceCluster are accepted but never used to pick the relation;
        /// only the vserver and volume values select it here, whereas the toolkit sends the cluster
        /// names to the storage system with the update request.
        /// </summary>
        [Parameter] public long? MaxTransferRate { get; set; }
        [Parameter] public string SourceSnapshot { get; set; }
        [Parameter] public SwitchParameter Passthru { get; set; }

        internal override void Run()
        {
            string dstVserver = DestinationVserver, dstVolume = DestinationVolume, srcVserver = SourceVserver, srcVolume = SourceVolume;
            if (!string.IsNullOrEmpty(Destination) && !SnapmirrorCommands.Location(Destination, out dstVserver, out dstVolume))
                throw Error(13115, "Invalid destination location \"{0}\": a location is vserver:volume.", Destination);
            if (!string.IsNullOrEmpty(Source) && !SnapmirrorCommands.Location(Source, out srcVserver, out srcVolume))
                throw Error(13115, "Invalid source location \"{0}\": a location is vserver:volume.", Source);
            if (string.IsNullOrEmpty(dstVolume)) throw Error(13115, "Missing input: destination-location or destination-volume");
            SnapmirrorRelation relation;
            lock (Storage.Sync)
            {
                Storage.RequireLicense("snapmirror");
                relation = Storage.Relations.FirstOrDefault(r => r.DestinationVolume == dstVolume
                                                              && (string.IsNullOrEmpty(dstVserver) || r.Destination.Answers(dstVserver))
                                                              && (string.IsNullOrEmpty(srcVolume) || r.SourceVolume == srcVolume)
                                                              && (string.IsNullOrEmpty(srcVserver) || r.Source.Answers(srcVserver)));
                if (relation == null)
                    throw Error(13102, "No SnapMirror relationship with destination \"{0}:{1}\" exists.", dstVserver ?? Storage.Name, dstVolume);
                if (relation.State == "broken-off")
                    throw Error(13001, "The SnapMirror relationship with destination \"{0}\" is broken off.", relation.DestinationLocation);
                if (MaxTransferRate != null) relation.MaxTransferRate = MaxTransferRate;
            }
            relation.Transfer(SourceSnapshot, "manual_update");
            if (Passthru) Emit(SnapmirrorCommands.ToInfo(relation));
        }
    }

    /// <summary>Restores a volume (or some of its files) from a snapshot of the SnapMirror secondary that holds its copies.</summary>
    [Cmdlet("Invoke", "NcSnapmirrorRestore")]
    public class InvokeNcSnapmirrorRestore : SnapmirrorCommand
    {
        [Parameter] public string DestinationCluster { get; set; }
        [Parameter] public string DestinationVserver { get; set; }
        [Parameter(Mandatory = true)] public string DestinationVolume { get; set; }
        [Parameter] public string SourceCluster { get; set; }
        [Parameter] public string SourceVserver { get; set; }
        [Parameter(Mandatory = true)] public string SourceVolume { get; set; }
        [Parameter] public string SourceSnapshot { get; set; }
        [Parameter] public long? MaxTransferRate { get; set; }
        [Parameter] public string TransferPriority { get; set; }
        [Parameter] public int? Tries { get; set; }
        [Parameter] public SwitchParameter UnlimitedTries { get; set; }
        [Parameter] public SwitchParameter DisableStorageEfficiency { get; set; }
        [Parameter] public SwitchParameter CleanUpFailure { get; set; }
        [Parameter] public SwitchParameter Passthru { get; set; }
        [Parameter] public string[] RestoreFileList { get; set; }
        [Parameter] public SwitchParameter CreateCheckSnapshot { get; set; }

        internal override void Run()
        {
            StorageSystem destination = string.IsNullOrEmpty(DestinationVserver) ? Storage : StorageSystems.Find(DestinationVserver);
            StorageSystem source = string.IsNullOrEmpty(SourceVserver) ? Storage : StorageSystems.Find(SourceVserver);
            if (destination == null) throw Error(15698, "Vserver \"{0}\" does not exist.", DestinationVserver);
            if (source == null) throw Error(15698, "Vserver \"{0}\" does not exist.", SourceVserver);
            // TransferPriority is only checked here. It, UnlimitedTries, DisableStorageEfficiency,
            // CleanUpFailure, CreateCheckSnapshot and the cluster names have no effect on the
            // restore in this stub. Tries and MaxTransferRate are only echoed back in the Passthru
            // output. The toolkit instead sends these values to the system as part of the restore
            // request.
            if (TransferPriority != null && TransferPriority != "normal" && TransferPriority != "low")
                throw Error(13115, "Invalid value specified for \"transfer-priority\": {0}", TransferPriority);
            SnapmirrorHistory history;
            lock (destination.Sync) destination.RequireLicense("snapmirror");
            object first = string.CompareOrdinal(source.Uuid, destination.Uuid) <= 0 ? source.Sync : destination.Sync;
            object second = first == source.Sync ? destination.Sync : source.Sync;
            lock (first)
            lock (second)
            {
                Volume src = source.RequireVolume(SourceVolume);
                Volume dst = destination.RequireVolume(DestinationVolume);
                Snapshot snap = string.IsNullOrEmpty(SourceSnapshot) ? src.Snapshots.OrderBy(s => s.Created).LastOrDefault() : src.FindSnapshot(SourceSnapshot);
                if (snap == null)
                    throw Error(13023, "Snapshot copy \"{0}\" does not exist on volume \"{1}\".", SourceSnapshot, SourceVolume);
                if (dst.State != "online") throw Error(13042, "Volume \"{0}\" is not online.", DestinationVolume);
                if (RestoreFileList == null || RestoreFileList.Length == 0)
                {
                    dst.Files.Clear();
                    foreach (var kv in snap.Files) dst.Files[kv.Key] = kv.Value.Copy();
                }
                else
                {
                    foreach (string file in RestoreFileList)
                    {
                        string rel = SnapshotCommands.WithinVolume(src, file);
                        FileNode f;
                        if (!snap.Files.TryGetValue(rel, out f)) throw SnapshotCommands.NoSuchFile(file);
                        string target = SnapshotCommands.WithinVolume(dst, file);
                        if (f.IsDirectory) dst.MakeDirectory(target);
                        else dst.WriteFile(target, f.Size);
                    }
                }
                history = new SnapmirrorHistory
                {
                    OperationId = destination.NewOperationId(),
                    OperationType = "restore",
                    Result = "success",
                    SourceVolume = src.Name,
                    SourceVserver = source.Name,
                    DestinationVolume = dst.Name,
                    DestinationVserver = destination.Name,
                    Start = DateTime.Now,
                    End = DateTime.Now,
                };
                destination.MirrorHistory.Add(history);
            }
            if (Passthru)
            {
                Emit(new SnapmirrorInfo
                {
                    SourceLocation = history.SourceVserver + ":" + history.SourceVolume,
                    SourceCluster = source.Name,
                    SourceVserver = source.Name,
                    SourceVolume = history.SourceVolume,
                    DestinationLocation = history.DestinationVserver + ":" + history.DestinationVolume,
                    DestinationCluster = destination.Name,
                    DestinationVserver = destination.Name,
                    DestinationVolume = history.DestinationVolume,
                    Vserver = destination.Name,
                    RelationshipType = "restore",
                    RelationshipStatus = "idle",
                    MirrorState = "snapmirrored",
                    IsHealthy = true,
                    MaxTransferRate = MaxTransferRate,
                    TransferSnapshot = SourceSnapshot,
                    Tries = Tries,
                });
            }
            else
            {
                // The destination files were already replaced above, before any job exists, so the
                // job is marked succeeded at once and the result reports status succeeded. On a
                // real system the toolkit returns while the restore transfer is still running as a
                // background job.
                Job job;
                lock (destination.Sync)
                {
                    job = destination.StartJob("SnapMirror restore " + history.DestinationVserver + ":" + history.DestinationVolume, history.DestinationVolume);
                    job.State = "succeeded";
                }
                Emit(new JobStartResult { JobId = job.Id, ResultOperationId = history.OperationId, Status = "succeeded", ErrorCode = 0 });
            }
        }
    }

    [Cmdlet("Get", "NcSnapmirrorHistory")]
    public class GetNcSnapmirrorHistory : SnapmirrorCommand
    {
        [Parameter] public string[] OperationId { get; set; }
        [Parameter] public string[] Destination { get; set; }
        [Parameter] public string[] Source { get; set; }

        internal override void Run()
        {
            List<SnapmirrorHistory> all;
            lock (Storage.Sync) all = Storage.MirrorHistory.ToList();
            foreach (SnapmirrorHistory h in all)
            {
                if (OperationId != null && !OperationId.Contains(h.OperationId)) continue;
                if (!StorageSystems.InList(h.DestinationVserver + ":" + h.DestinationVolume, Destination)) continue;
                if (!StorageSystems.InList(h.SourceVserver + ":" + h.SourceVolume, Source)) continue;
                Emit(SnapmirrorCommands.ToInfo(h));
            }
        }
    }

    [Cmdlet("Get", "NcSnapmirrorPolicy")]
    public class GetNcSnapmirrorPolicy : NcCommand
    {
        [Parameter(Position = 0)] public string[] Name { get; set; }

        internal override void Run()
        {
            foreach (SnapmirrorPolicy p in Storage.MirrorPolicies.Where(p => StorageSystems.InList(p.Name, Name)).ToList())
                Emit(SnapmirrorCommands.ToInfo(p));
        }
    }

    [Cmdlet("Add", "NcSnapmirrorPolicyRule")]
    public class AddNcSnapmirrorPolicyRule : NcCommand
    {
        [Parameter(Mandatory = true, Position = 0)] public string Name { get; set; }
        [Parameter(Mandatory = true, Position = 1)] public string SnapmirrorLabel { get; set; }
        [Parameter] public long? RetentionCount { get; set; }
        [Parameter] public SwitchParameter Preserve { get; set; }
        [Parameter] public long? WarnThreshold { get; set; }

        internal override void Run()
        {
            SnapmirrorPolicy p = SnapmirrorCommands.RequirePolicy(Storage, Name);
            if (RetentionCount == null) throw Error(13115, "Missing input: keep");
            if (p.Rules.Any(r => r.Label == SnapmirrorLabel))
                throw Error(13001, "Policy \"{0}\" already has a rule for SnapMirror label \"{1}\".", Name, SnapmirrorLabel);
            SnapmirrorCommands.CheckRetention(p, null, RetentionCount.Value, WarnThreshold);
            p.Rules.Add(new SnapmirrorPolicyRule { Label = SnapmirrorLabel, Keep = RetentionCount.Value, Warn = WarnThreshold, Preserve = Preserve });
            Emit(SnapmirrorCommands.ToInfo(p));
        }
    }

    [Cmdlet("Set", "NcSnapmirrorPolicyRule")]
    public class SetNcSnapmirrorPolicyRule : NcCommand
    {
        [Parameter(Mandatory = true, Position = 0)] public string Name { get; set; }
        [Parameter(Mandatory = true, Position = 1)] public string SnapmirrorLabel { get; set; }
        [Parameter] public long? RetentionCount { get; set; }
        [Parameter] public SwitchParameter Preserve { get; set; }
        [Parameter] public long? WarnThreshold { get; set; }

        internal override void Run()
        {
            SnapmirrorPolicy p = SnapmirrorCommands.RequirePolicy(Storage, Name);
            SnapmirrorPolicyRule rule = p.Rules.FirstOrDefault(r => r.Label == SnapmirrorLabel);
            if (rule == null) throw Error(13001, "Policy \"{0}\" has no rule for SnapMirror label \"{1}\".", Name, SnapmirrorLabel);
            long keep = RetentionCount ?? rule.Keep;
            long? warn = WarnThreshold ?? rule.Warn;
            SnapmirrorCommands.CheckRetention(p, rule, keep, warn);
            rule.Keep = keep;
            rule.Warn = warn;
            if (MyInvocation.BoundParameters.ContainsKey("Preserve")) rule.Preserve = Preserve;
            Emit(SnapmirrorCommands.ToInfo(p));
        }
    }

    [Cmdlet("Remove", "NcSnapmirrorPolicyRule")]
    public class RemoveNcSnapmirrorPolicyRule : NcCommand
    {
        [Parameter(Mandatory = true, Position = 0)] public string Name { get; set; }
        [Parameter(Mandatory = true, Position = 1)] public string SnapmirrorLabel { get; set; }

        internal override void Run()
        {
            SnapmirrorPolicy p = SnapmirrorCommands.RequirePolicy(Storage, Name);
            SnapmirrorPolicyRule rule = p.Rules.FirstOrDefault(r => r.Label == SnapmirrorLabel);
            if (rule == null) throw Error(13001, "Policy \"{0}\" has no rule for SnapMirror label \"{1}\".", Name, SnapmirrorLabel);
            p.Rules.Remove(rule);
            Emit(SnapmirrorCommands.ToInfo(p));
        }
    }
}
