// Stand-in for the ONTAP PowerShell toolkit (module DataONTAP): the volume commands (create,
// list, modify, state, junction, options, autosize, files, qtrees), FlexClone volumes and
// their split jobs, acting on the in-memory storage systems of StorageSystems.cs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Management.Automation;
using System.Xml.Linq;
using DataONTAP.C.PowerShell.SDK.Cmdlets;
using DataONTAP.C.Types.Job;
using DataONTAP.C.Types.Qtree;
using DataONTAP.C.Types.Volume;

namespace DataONTAP.StandIn.Commands
{
    internal static class VolumeCommands
    {
        internal const int BlockSize = 4096;

        internal static VolumeAttributes ToAttributes(StorageSystem s, Volume v)
        {
            Aggregate aggr;
            s.Aggregates.TryGetValue(v.Aggregate, out aggr);
            int children = s.Volumes.Count(c => c.ParentVolume == v.Name);
            Volume junctionParent = string.IsNullOrEmpty(v.JunctionPath) ? null : s.Volumes
                .Where(p => p != v && !string.IsNullOrEmpty(p.JunctionPath) && v.JunctionPath.StartsWith(p.JunctionPath == "/" ? "/" : p.JunctionPath + "/", StringComparison.Ordinal))
                .OrderByDescending(p => p.JunctionPath.Length).FirstOrDefault();
            object value;
            return new VolumeAttributes
            {
                Name = v.Name,
                VolumeIdAttributes = new VolumeIdAttributes
                {
                    Name = v.Name,
                    JunctionPath = v.JunctionPath,
                    JunctionParentName = junctionParent == null ? null : junctionParent.Name,
                    OwningVserverName = s.Name,
                    Uuid = v.Uuid,
                    ContainingAggregateName = v.Aggregate,
                    ContainingAggregateUuid = aggr == null ? null : aggr.Uuid,
                },
                VolumeCloneAttributes = v.ParentVolume == null && children == 0 ? null : new VolumeCloneAttributes
                {
                    VolumeCloneParentAttributes = v.ParentVolume == null ? null : new VolumeCloneParentAttributes { Name = v.ParentVolume, SnapshotName = v.ParentSnapshot },
                    CloneChildCount = children == 0 ? (int?)null : children,
                },
                VolumeStateAttributes = new VolumeStateAttributes { State = v.State },
                VolumeSpaceAttributes = new VolumeSpaceAttributes
                {
                    SizeTotal = v.Size - v.Size * v.SnapshotReserve / 100,
                    SizeUsed = v.UsedBytes,
                    PercentageSnapshotReserve = v.SnapshotReserve,
                    PercentageFractionalReserve = v.FractionalReserve,
                    SpaceMgmtOptionTryFirst = v.Settings.TryGetValue("space-mgmt-try-first", out value) ? (string)value : null,
                },
                VolumeMirrorAttributes = new VolumeMirrorAttributes { IsDataProtectionMirror = v.IsDataProtection },
                VolumeSecurityAttributes = new VolumeSecurityAttributes { Style = v.SecurityStyle },
                VolumeExportAttributes = new VolumeExportAttributes { Policy = v.ExportPolicy },
                VolumeSnapshotAttributes = new VolumeSnapshotAttributes
                {
                    SnapshotCloneDependencyEnabled = v.Settings.TryGetValue("snapshot-clone-dependency", out value) ? (bool?)value : false,
                },
            };
        }

        internal static string SecurityStyle(object style)
        {
            string s = style == null ? null : style.ToString().ToLowerInvariant();
            if (s != "unix" && s != "ntfs" && s != "mixed" && s != "unified")
                throw NcCommand.Error(13115, "Invalid value specified for \"security-style\": {0}", style);
            return s;
        }

        internal static void RequireExportPolicy(StorageSystem s, string policy)
        {
            if (!s.ExportPolicies.Any(p => p.Name == policy))
                throw NcCommand.Error(13040, "Export policy \"{0}\" does not exist in Vserver \"{1}\".", policy, s.Name);
        }

        /// <summary>volume-clone-create: a FlexClone volume of a parent volume's snapshot (made now when none is named).</summary>
        internal static void CreateVolumeClone(StorageSystem s, XElement request)
        {
            string name = InvokeNcSystemApi.Text(request, "volume");
            string parentName = InvokeNcSystemApi.Text(request, "parent-volume");
            string parentSnapshot = InvokeNcSystemApi.Text(request, "parent-snapshot");
            if (InvokeNcSystemApi.Flag(request, "use-snaprestore-license")) s.RequireLicense("snaprestore");
            else s.RequireLicense("flexclone");
            Volume parent = s.RequireVolume(parentName);
            if (parent.State != "online")
                throw NcCommand.Error(13042, "Volume \"{0}\" is not online.", parentName);
            Snapshot snap;
            if (string.IsNullOrEmpty(parentSnapshot))
            {
                snap = SnapshotCommands.TakeSnapshot(parent, string.Format(CultureInfo.InvariantCulture, "clone_{0}.{1:yyyy-MM-dd_HHmmss}.0", name, DateTime.Now));
            }
            else
            {
                snap = parent.FindSnapshot(parentSnapshot);
                if (snap == null) throw NcCommand.Error(13023, "Snapshot copy \"{0}\" does not exist on volume \"{1}\".", parentSnapshot, parentName);
            }
            string junction = InvokeNcSystemApi.Text(request, "junction-path");
            if (s.FindVolume(name) != null) throw NcCommand.Error(17, "Volume \"{0}\" already exists in Vserver \"{1}\".", name, s.Name);
            if (!string.IsNullOrEmpty(junction) && s.Volumes.Any(v => v.JunctionPath == junction))
                throw NcCommand.Error(13001, "Junction path \"{0}\" is already in use.", junction);
            Volume clone = new Volume(s, name, parent.Aggregate, parent.Size)
            {
                JunctionPath = junction,
                SecurityStyle = parent.SecurityStyle,
                ExportPolicy = parent.ExportPolicy,
                SnapshotReserve = parent.SnapshotReserve,
                ParentVolume = parent.Name,
                ParentSnapshot = snap.Name,
                SpaceReserve = InvokeNcSystemApi.Text(request, "space-reserve") ?? parent.SpaceReserve,
            };
            clone.Files.Clear();
            foreach (var kv in snap.Files) clone.Files[kv.Key] = kv.Value.Copy();
            snap.Owners.Add("volume clone " + name);
            s.Volumes.Add(clone);
        }

        /// <summary>Moves a clone split on by the time gone since it started; a split that is through makes the clone a volume of its own.</summary>
        internal static void AdvanceSplit(StorageSystem s, Volume v)
        {
            CloneSplit split = v.Split;
            if (split == null || split.Job.State != "running") return;
            double seconds = (DateTime.Now - split.Started).TotalSeconds;
            // Split progress is computed here only from the time since the split started, at the
            // storage system's CloneSplitBytesPerSecond, and only when a command looks at the
            // volume. On a real controller the split runs on its own as a background job.
            split.BlocksDone = Math.Min(split.BlocksTotal, (long)(seconds * s.CloneSplitBytesPerSecond / BlockSize));
            if (split.BlocksDone < split.BlocksTotal) return;
            Volume parent = s.FindVolume(v.ParentVolume);
            Snapshot snap = parent == null ? null : parent.FindSnapshot(v.ParentSnapshot);
            if (snap != null) snap.Owners.Remove("volume clone " + v.Name);
            v.ParentVolume = null;
            v.ParentSnapshot = null;
            v.OwnBytes = 0;
            v.Split = null;
            split.Job.State = "succeeded";
            split.Job.Completion = "Clone split complete.";
        }

        internal static Volume RequireClone(StorageSystem s, string name)
        {
            Volume v = s.RequireVolume(name);
            AdvanceSplit(s, v);
            if (v.ParentVolume == null) throw NcCommand.Error(13001, "Volume \"{0}\" is not a clone.", v.Name);
            return v;
        }

        internal static long SharedBytes(StorageSystem s, Volume clone)
        {
            Volume parent = s.FindVolume(clone.ParentVolume);
            Snapshot snap = parent == null ? null : parent.FindSnapshot(clone.ParentSnapshot);
            return snap == null ? 0 : snap.Size;
        }

        internal static Job FindJob(StorageSystem s, string jobId)
        {
            int id;
            if (!int.TryParse(jobId, NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
                throw NcCommand.Error(13115, "Invalid value specified for \"job-id\": {0}", jobId);
            Job job = s.Jobs.FirstOrDefault(j => j.Id == id);
            if (job == null) throw NcCommand.Error(15661, "Job {0} does not exist.", id);
            Volume v = s.FindVolume(job.Volume);
            if (v != null) AdvanceSplit(s, v);
            return job;
        }
    }

    [Cmdlet("Get", "NcVol")]
    public class GetNcVol : NcCommand
    {
        [Parameter(Position = 0)]
        public string[] Name { get; set; }

        [Parameter]
        public VolumeAttributes Query { get; set; }

        internal override void Run()
        {
            foreach (Volume v in Storage.Volumes.ToList())
            {
                if (!StorageSystems.InList(v.Name, Name)) continue;
                // Of a query, only the name and the junction path are matched in this stub. The
                // real Get-NcVol sends the whole query template to the controller, which filters
                // on any field it holds.
                if (Query != null)
                {
                    if (Query.Name != null && !StorageSystems.Like(v.Name, Query.Name)) continue;
                    if (Query.VolumeIdAttributes != null)
                    {
                        if (Query.VolumeIdAttributes.Name != null && !StorageSystems.Like(v.Name, Query.VolumeIdAttributes.Name)) continue;
                        if (Query.VolumeIdAttributes.JunctionPath != null && !StorageSystems.Like(v.JunctionPath, Query.VolumeIdAttributes.JunctionPath)) continue;
                    }
                }
                VolumeCommands.AdvanceSplit(Storage, v);
                Emit(VolumeCommands.ToAttributes(Storage, v));
            }
        }
    }

    [Cmdlet("New", "NcVol")]
    public class NewNcVol : NcCommand
    {
        [Parameter(Mandatory = true, Position = 0)] public string Name { get; set; }
        [Parameter(Mandatory = true, Position = 1)] public string Aggregate { get; set; }
        [Parameter(Mandatory = true, Position = 2)] public string Size { get; set; }
        [Parameter] public string JunctionPath { get; set; }
        [Parameter] public string VserverContext { get; set; }
        [Parameter] public string AntivirusOnAccessPolicy { get; set; }
        [Parameter] public string Comment { get; set; }
        [Parameter] public string ExportPolicy { get; set; }
        [Parameter] public string FlexCacheCachePolicy { get; set; }
        [Parameter] public string FlexCacheFillPolicy { get; set; }
        [Parameter] public string FlexCacheOriginVolume { get; set; }
        [Parameter] public int? GroupId { get; set; }
        [Parameter] public bool? IndexDirectoryFormat { get; set; }
        [Parameter] public bool? JunctionActive { get; set; }
        [Parameter] public decimal? MaxDirectorySize { get; set; }
        [Parameter] public bool? NvFailEnabled { get; set; }
        [Parameter] public string SecurityStyle { get; set; }
        [Parameter] public string SnapshotPolicy { get; set; }
        [Parameter] public string SpaceReserve { get; set; }
        [Parameter] public string State { get; set; }
        [Parameter] public string Type { get; set; }
        [Parameter] public string UnixPermissions { get; set; }
        [Parameter] public int? UserId { get; set; }
        [Parameter] public bool? VserverRoot { get; set; }
        [Parameter] public string QosPolicyGroup { get; set; }
        [Parameter] public int? VmAlignSector { get; set; }
        [Parameter] public string VmAlignSuffix { get; set; }

        internal override void Run()
        {
            if (!string.IsNullOrEmpty(VserverContext) && !Storage.Answers(VserverContext))
                throw Error(15698, "Vserver \"{0}\" does not exist.", VserverContext);
            string style = SecurityStyle == null ? null : VolumeCommands.SecurityStyle(SecurityStyle);
            if (ExportPolicy != null) VolumeCommands.RequireExportPolicy(Storage, ExportPolicy);
            if (State != null && State != "online" && State != "offline" && State != "restricted")
                throw Error(13115, "Invalid value specified for \"state\": {0}", State);
            if (Type != null && Type != "rw" && Type != "dp")
                throw Error(13115, "Invalid value specified for \"type\": {0}", Type);
            if (SpaceReserve != null && SpaceReserve != "none" && SpaceReserve != "volume")
                throw Error(13115, "Invalid value specified for \"space-reserve\": {0}", SpaceReserve);
            // Only JunctionPath, SecurityStyle, ExportPolicy, SnapshotPolicy, SpaceReserve, State,
            // Type and Comment shape the new volume here. VserverContext is only checked to exist.
            // The other parameters, such as GroupId, UnixPermissions, QosPolicyGroup and the
            // FlexCache ones, are accepted and ignored, whereas the real New-NcVol passes them to
            // the controller's volume create call.
            Volume v = Storage.CreateVolume(Name, Aggregate, ParseSize(Size), JunctionPath);
            if (style != null) v.SecurityStyle = style;
            if (ExportPolicy != null) v.ExportPolicy = ExportPolicy;
            if (SnapshotPolicy != null) v.SnapshotPolicy = SnapshotPolicy;
            if (SpaceReserve != null) v.SpaceReserve = SpaceReserve;
            if (State != null) v.State = State;
            if (Type == "dp") { v.Type = "dp"; v.IsDataProtection = true; }
            v.Comment = Comment;
            Emit(VolumeCommands.ToAttributes(Storage, v));
        }
    }

    [Cmdlet("Update", "NcVol")]
    public class UpdateNcVol : NcCommand
    {
        [Parameter(Mandatory = true)] public VolumeAttributes Query { get; set; }
        [Parameter(Mandatory = true)] public VolumeAttributes Attributes { get; set; }
        /// <summary>
        /// VserverRoot is accepted but never read in this stub.
        /// </summary>
        [Parameter] public bool? VserverRoot { get; set; }

        internal override void Run()
        {
            VolumeAttributes a = Attributes;
            string style = a.VolumeSecurityAttributes != null && a.VolumeSecurityAttributes.Style != null ? VolumeCommands.SecurityStyle(a.VolumeSecurityAttributes.Style) : null;
            string policy = a.VolumeExportAttributes != null ? a.VolumeExportAttributes.Policy : null;
            if (policy != null) VolumeCommands.RequireExportPolicy(Storage, policy);
            VolumeSpaceAttributes space = a.VolumeSpaceAttributes;
            if (space != null && space.PercentageSnapshotReserve != null && (space.PercentageSnapshotReserve < 0 || space.PercentageSnapshotReserve > 90))
                throw Error(13115, "Invalid value specified for \"percentage-snapshot-reserve\": {0}", space.PercentageSnapshotReserve);
            if (space != null && space.PercentageFractionalReserve != null && space.PercentageFractionalReserve != 0 && space.PercentageFractionalReserve != 100)
                throw Error(13115, "Invalid value specified for \"percentage-fractional-reserve\": {0}. Valid values are 0 and 100.", space.PercentageFractionalReserve);
            foreach (Volume v in Storage.Volumes.Where(v => Matches(v)).ToList())
            {
                if (style != null) v.SecurityStyle = style;
                if (policy != null) v.ExportPolicy = policy;
                if (space != null)
                {
                    if (space.PercentageSnapshotReserve != null) v.SnapshotReserve = space.PercentageSnapshotReserve.Value;
                    if (space.PercentageFractionalReserve != null) v.FractionalReserve = space.PercentageFractionalReserve;
                    if (space.SpaceMgmtOptionTryFirst != null) v.Settings["space-mgmt-try-first"] = space.SpaceMgmtOptionTryFirst;
                    if (space.SpaceNearlyFullThresholdPercentSpecified) v.Settings["space-nearly-full-threshold-percent"] = space.SpaceNearlyFullThresholdPercent;
                    if (space.SpaceFullThresholdPercentSpecified) v.Settings["space-full-threshold-percent"] = space.SpaceFullThresholdPercent;
                    if (space.IsFilesysSizeFixed != null) v.Settings["is-filesys-size-fixed"] = space.IsFilesysSizeFixed;
                }
                if (a.VolumeSnapshotAttributes != null && a.VolumeSnapshotAttributes.SnapshotCloneDependencyEnabled != null)
                    v.Settings["snapshot-clone-dependency"] = a.VolumeSnapshotAttributes.SnapshotCloneDependencyEnabled;
                if (a.VolumeInfinitevolAttributes != null && a.VolumeInfinitevolAttributes.EnableSnapdiffSpecified)
                    v.Settings["enable-snapdiff"] = a.VolumeInfinitevolAttributes.EnableSnapdiff;
                VolumeSnapshotAutodeleteAttributes ad = a.VolumeSnapshotAutodeleteAttributes;
                if (ad != null)
                {
                    if (ad.IsAutodeleteEnabled != null) v.Settings["autodelete-enabled"] = ad.IsAutodeleteEnabled;
                    if (ad.Commitment != null) v.Settings["autodelete-commitment"] = ad.Commitment;
                    if (ad.DeferDelete != null) v.Settings["autodelete-defer-delete"] = ad.DeferDelete;
                    if (ad.DeleteOrder != null) v.Settings["autodelete-delete-order"] = ad.DeleteOrder;
                    if (ad.Prefix != null) v.Settings["autodelete-prefix"] = ad.Prefix;
                    if (ad.TargetFreeSpace != null) v.Settings["autodelete-target-free-space"] = ad.TargetFreeSpace;
                    if (ad.Trigger != null) v.Settings["autodelete-trigger"] = ad.Trigger;
                    if (ad.DestroyList != null) v.Settings["autodelete-destroy-list"] = ad.DestroyList;
                }
                Emit(VolumeCommands.ToAttributes(Storage, v));
            }
        }

        /// <summary>
        /// Only the two name fields of Query select volumes here, and any other field is ignored.
        /// The real Update-NcVol hands the whole query to the controller.
        /// </summary>
        private bool Matches(Volume v)
        {
            if (Query.Name != null && !StorageSystems.Like(v.Name, Query.Name)) return false;
            if (Query.VolumeIdAttributes != null && Query.VolumeIdAttributes.Name != null && !StorageSystems.Like(v.Name, Query.VolumeIdAttributes.Name)) return false;
            return true;
        }
    }

    [Cmdlet("Remove", "NcVol", SupportsShouldProcess = true)]
    public class RemoveNcVol : NcCommand
    {
        [Parameter(Mandatory = true, Position = 0)] public string Name { get; set; }
        /// <summary>
        /// VserverContext is accepted but never read here. The real cmdlet uses it to direct the
        /// call to that Vserver. The same holds for Set-NcVol and Dismount-NcVol below.
        /// </summary>
        [Parameter] public string VserverContext { get; set; }

        internal override void Run()
        {
            Volume v = Storage.RequireVolume(Name);
            if (!ShouldProcess(Name)) return;
            if (v.State != "offline")
                throw Error(13001, "Unable to delete volume \"{0}\": the volume must be offline first.", Name);
            string[] clones = Storage.Volumes.Where(c => c.ParentVolume == v.Name).Select(c => c.Name).ToArray();
            if (clones.Length > 0)
                throw Error(13001, "Unable to delete volume \"{0}\": it has FlexClone volumes: {1}.", Name, string.Join(", ", clones));
            if (v.ParentVolume != null)
            {
                Volume parent = Storage.FindVolume(v.ParentVolume);
                Snapshot snap = parent == null ? null : parent.FindSnapshot(v.ParentSnapshot);
                if (snap != null) snap.Owners.Remove("volume clone " + v.Name);
            }
            Storage.Volumes.Remove(v);
        }
    }

    [Cmdlet("Set", "NcVol")]
    public class SetNcVol : NcCommand
    {
        [Parameter(Mandatory = true, Position = 0)] public string Name { get; set; }
        [Parameter] public SwitchParameter Online { get; set; }
        [Parameter] public SwitchParameter Offline { get; set; }
        [Parameter] public SwitchParameter Restricted { get; set; }
        [Parameter] public string VserverContext { get; set; }

        internal override void Run()
        {
            Volume v = Storage.RequireVolume(Name);
            if (Online) v.State = "online";
            else if (Offline) v.State = "offline";
            else if (Restricted) v.State = "restricted";
            Emit(VolumeCommands.ToAttributes(Storage, v));
        }
    }

    [Cmdlet("Dismount", "NcVol")]
    public class DismountNcVol : NcCommand
    {
        [Parameter(Mandatory = true, Position = 0)] public string Name { get; set; }
        [Parameter] public SwitchParameter Force { get; set; }
        [Parameter] public string VserverContext { get; set; }

        internal override void Run()
        {
            Volume v = Storage.RequireVolume(Name);
            if (!Force && Storage.Volumes.Any(c => c != v && !string.IsNullOrEmpty(v.JunctionPath) && !string.IsNullOrEmpty(c.JunctionPath)
                                                    && c.JunctionPath.StartsWith(v.JunctionPath + "/", StringComparison.Ordinal)))
                throw Error(13001, "Unable to unmount volume \"{0}\": other volumes are mounted below its junction path.", Name);
            v.JunctionPath = null;
            Emit(VolumeCommands.ToAttributes(Storage, v));
        }
    }

    [Cmdlet("Set", "NcVolOption")]
    public class SetNcVolOption : NcCommand
    {
        [Parameter(Mandatory = true, Position = 0)] public string Name { get; set; }
        [Parameter] public VolumeOptionInfo[] Options { get; set; }

        protected override void BeginProcessing()
        {
            // The options carry the controller they are meant for.
            if (Controller == null && Options != null)
                Controller = Options.Select(o => o.NcController).FirstOrDefault(c => c != null);
        }

        internal override void Run()
        {
            Volume v = Storage.RequireVolume(Name);
            foreach (VolumeOptionInfo o in Options ?? new VolumeOptionInfo[0])
            {
                if (string.IsNullOrEmpty(o.Name)) throw Error(13115, "Missing input: option-name");
                v.Options[o.Name] = o.Value;
                Emit(new VolumeOptionInfo { Name = o.Name, Value = o.Value });
            }
        }
    }

    [Cmdlet("Set", "NcVolAutosize")]
    public class SetNcVolAutosize : NcCommand
    {
        [Parameter(Mandatory = true, Position = 0)] public string Name { get; set; }
        [Parameter] public string Mode { get; set; }
        [Parameter] public int? GrowThresholdPercent { get; set; }
        [Parameter] public int? ShrinkThresholdPercent { get; set; }
        [Parameter] public string IncrementSize { get; set; }
        [Parameter] public string MaximumSize { get; set; }
        [Parameter] public SwitchParameter Enabled { get; set; }

        internal override void Run()
        {
            Volume v = Storage.RequireVolume(Name);
            if (Mode != null && Mode != "off" && Mode != "grow" && Mode != "grow_shrink")
                throw Error(13115, "Invalid value specified for \"mode\": {0}", Mode);
            if (GrowThresholdPercent != null && (GrowThresholdPercent < 1 || GrowThresholdPercent > 100))
                throw Error(13115, "Invalid value specified for \"grow-threshold-percent\": {0}", GrowThresholdPercent);
            if (ShrinkThresholdPercent != null && (ShrinkThresholdPercent < 1 || ShrinkThresholdPercent > 100))
                throw Error(13115, "Invalid value specified for \"shrink-threshold-percent\": {0}", ShrinkThresholdPercent);
            long? increment = IncrementSize == null ? (long?)null : ParseSize(IncrementSize);
            long? maximum = MaximumSize == null ? (long?)null : ParseSize(MaximumSize);
            if (maximum != null && maximum < v.Size)
                throw Error(13115, "The maximum autosize {0} is smaller than the current size of volume \"{1}\".", MaximumSize, Name);
            if (Mode != null) v.Autosize["mode"] = Mode;
            if (GrowThresholdPercent != null) v.Autosize["grow-threshold-percent"] = GrowThresholdPercent;
            if (ShrinkThresholdPercent != null) v.Autosize["shrink-threshold-percent"] = ShrinkThresholdPercent;
            if (increment != null) v.Autosize["increment-size"] = increment;
            if (maximum != null) v.Autosize["maximum-size"] = maximum;
            if (Enabled) v.Autosize["is-enabled"] = true;
            Emit(VolumeCommands.ToAttributes(Storage, v));
        }
    }

    [Cmdlet("Set", "NcVolTotalFiles")]
    public class SetNcVolTotalFiles : NcCommand
    {
        [Parameter(Mandatory = true, Position = 0)] public string Name { get; set; }
        [Parameter(Mandatory = true, Position = 1)] public long? TotalFiles { get; set; }
        [Parameter] public SwitchParameter Force { get; set; }

        internal override void Run()
        {
            Volume v = Storage.RequireVolume(Name);
            if (TotalFiles < v.Files.Count)
                throw Error(13115, "The number of files {0} is less than the {1} files volume \"{2}\" holds.", TotalFiles, v.Files.Count, Name);
            v.TotalFiles = TotalFiles;
            Emit(VolumeCommands.ToAttributes(Storage, v));
        }
    }

    [Cmdlet("Get", "NcVolClone")]
    public class GetNcVolClone : NcCommand
    {
        [Parameter(Position = 0)] public string Name { get; set; }

        internal override void Run()
        {
            IEnumerable<Volume> volumes = Name == null ? Storage.Volumes.Where(v => v.ParentVolume != null).ToArray()
                                                       : new[] { VolumeCommands.RequireClone(Storage, Name) };
            foreach (Volume v in volumes)
                Emit(new VolumeCloneInfo { Volume = v.Name, ParentVolume = v.ParentVolume, ParentSnapshot = v.ParentSnapshot });
        }
    }

    [Cmdlet("Get", "NcQtree")]
    public class GetNcQtree : NcCommand
    {
        [Parameter(Position = 0)] public string[] Volume { get; set; }

        internal override void Run()
        {
            foreach (Volume v in Storage.Volumes.Where(v => StorageSystems.InList(v.Name, Volume) && v.State == "online"))
                foreach (Qtree q in v.Qtrees)
                    Emit(new QtreeInfo { Qtree = q.Name, Id = q.Id, SecurityStyle = q.SecurityStyle, Status = q.Status, Volume = v.Name });
        }
    }

    [Cmdlet("Get", "NcVolCloneSplitEstimate")]
    public class GetNcVolCloneSplitEstimate : NcCommand
    {
        [Parameter(Mandatory = true, Position = 0)] public string Name { get; set; }

        internal override void Run()
        {
            Volume v = VolumeCommands.RequireClone(Storage, Name);
            long bytes = VolumeCommands.SharedBytes(Storage, v);
            Emit(new CloneSplitEstimateInfo { EstimateBytes = bytes, EstimateBlocks = (bytes + VolumeCommands.BlockSize - 1) / VolumeCommands.BlockSize });
        }
    }

    [Cmdlet("Start", "NcVolCloneSplit")]
    public class StartNcVolCloneSplit : NcCommand
    {
        [Parameter(Mandatory = true, Position = 0)] public string Name { get; set; }

        internal override void Run()
        {
            Volume v = VolumeCommands.RequireClone(Storage, Name);
            if (v.Split != null)
                throw Error(13001, "A clone split is already in progress on volume \"{0}\" (job {1}).", Name, v.Split.Job.Id);
            long bytes = VolumeCommands.SharedBytes(Storage, v);
            if (bytes > Storage.AggregateFree(v.Aggregate))
                throw Error(28, "Insufficient space in aggregate \"{0}\" to split volume \"{1}\".", v.Aggregate, Name);
            Job job = Storage.StartJob("Clone split of " + Name, Name);
            v.Split = new CloneSplit
            {
                Job = job,
                Started = DateTime.Now,
                BlocksTotal = (bytes + VolumeCommands.BlockSize - 1) / VolumeCommands.BlockSize,
                InodesTotal = v.Files.Count,
            };
            VolumeCommands.AdvanceSplit(Storage, v);
            Emit(new JobStartResult { JobId = job.Id, Status = "in_progress" });
        }
    }

    [Cmdlet("Stop", "NcVolCloneSplit")]
    public class StopNcVolCloneSplit : NcCommand
    {
        [Parameter(Mandatory = true, Position = 0)] public string Name { get; set; }

        internal override void Run()
        {
            Volume v = VolumeCommands.RequireClone(Storage, Name);
            if (v.Split == null)
                throw Error(13001, "No clone split is in progress on volume \"{0}\".", Name);
            v.Split.Job.State = "stopped";
            v.Split.Job.Completion = "Clone split stopped.";
            v.Split = null;
        }
    }

    [Cmdlet("Get", "NcVolCloneSplit")]
    public class GetNcVolCloneSplit : NcCommand
    {
        [Parameter(Position = 0)] public string Name { get; set; }

        internal override void Run()
        {
            Volume v = VolumeCommands.RequireClone(Storage, Name);
            CloneSplit split = v.Split;
            if (split == null)
                throw Error(13001, "No clone split is in progress on volume \"{0}\".", Name);
            long inodes = split.BlocksTotal == 0 ? split.InodesTotal : split.InodesTotal * split.BlocksDone / split.BlocksTotal;
            Emit(new CloneSplitDetailInfo
            {
                BlocksScanned = split.BlocksDone,
                BlocksUpdated = split.BlocksDone,
                BytesScanned = split.BlocksDone * VolumeCommands.BlockSize,
                BytesUpdated = split.BlocksDone * VolumeCommands.BlockSize,
                InodesProcessed = inodes,
                InodesTotal = split.InodesTotal,
                InodePercentageComplete = split.InodesTotal == 0 ? 100 : (int)(inodes * 100 / split.InodesTotal),
            });
        }
    }

    [Cmdlet("Get", "NcJobHistory")]
    public class GetNcJobHistory : NcCommand
    {
        [Parameter(Position = 0)] public string JobId { get; set; }

        internal override void Run()
        {
            IEnumerable<Job> jobs = JobId == null ? Storage.Jobs.ToArray() : new[] { VolumeCommands.FindJob(Storage, JobId) };
            foreach (Job job in jobs)
                Emit(new JobHistoryInfo { JobEventType = job.State });
        }
    }

    [Cmdlet("Stop", "NcJob")]
    public class StopNcJob : NcCommand
    {
        [Parameter(Mandatory = true, Position = 0)] public string JobId { get; set; }

        internal override void Run()
        {
            Job job = VolumeCommands.FindJob(Storage, JobId);
            if (job.State != "running" && job.State != "paused")
                throw Error(15662, "Job {0} is not running (state: {1}).", job.Id, job.State);
            Volume v = Storage.FindVolume(job.Volume);
            if (v != null && v.Split != null && v.Split.Job == job) v.Split = null;
            job.State = "stopped";
            job.Completion = "Stopped by request.";
            Emit(new JobInfo { JobStatusCode = "0", JobCompletion = job.Completion });
        }
    }
}
