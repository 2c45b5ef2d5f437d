// Stand-in for the ONTAP PowerShell toolkit (module DataONTAP): snapshots (create on several
// volumes, list, rename, label, delete, restore a volume or a file), file clones, and the
// files of a volume (read one, list a directory), acting on the in-memory storage systems.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Management.Automation;
using System.Xml.Linq;
using DataONTAP.C.Types.File;
using DataONTAP.C.Types.Snapshot;

namespace DataONTAP.StandIn.Commands
{
    internal static class SnapshotCommands
    {
        internal const int MaxSnapshotsPerVolume = 255;

        internal static Snapshot TakeSnapshot(Volume v, string name)
        {
            if (string.IsNullOrEmpty(name) || name.Length > 255 || name.IndexOfAny(new[] { '/', '\\', ' ' }) >= 0)
                throw NcCommand.Error(13115, "Invalid snapshot name \"{0}\".", name);
            if (v.State != "online")
                throw NcCommand.Error(13042, "Volume \"{0}\" is not online.", v.Name);
            if (v.FindSnapshot(name) != null)
                throw NcCommand.Error(13020, "Snapshot copy \"{0}\" already exists on volume \"{1}\".", name, v.Name);
            if (v.Snapshots.Count >= MaxSnapshotsPerVolume)
                throw NcCommand.Error(135, "Volume \"{0}\" already holds the maximum of {1} snapshot copies.", v.Name, MaxSnapshotsPerVolume);
            Snapshot s = new Snapshot { Name = name, Created = DateTime.Now, Files = v.CopyFiles(), Size = v.UsedBytes };
            v.Snapshots.Add(s);
            return s;
        }

        internal static SnapshotInfo ToInfo(StorageSystem system, Volume v, Snapshot s)
        {
            long total = Math.Max(1, v.Size / VolumeCommands.BlockSize);
            long used = Math.Max(1, v.UsedBytes / VolumeCommands.BlockSize);
            long blocks = s.Size / VolumeCommands.BlockSize;
            long cumulative = v.Snapshots.Where(x => x.Created <= s.Created).Sum(x => x.Size) / VolumeCommands.BlockSize;
            return new SnapshotInfo
            {
                Name = s.Name,
                Volume = v.Name,
                Vserver = system.Name,
                AccessTime = NcCommand.UnixTime(s.Created),
                AccessTimeDT = s.Created,
                Busy = s.Owners.Count > 0,
                ContainsLunClones = false,
                Dependency = string.Join(",", s.Owners.Select(o => o.StartsWith("volume clone", StringComparison.Ordinal) ? "vclone" : o).Distinct().ToArray()),
                Is7ModeSnapshot = false,
                Total = s.Size / 1024,
                TotalBlocks = blocks,
                CumulativeTotal = cumulative * VolumeCommands.BlockSize / 1024,
                CumulativeTotalBlocks = cumulative,
                PercentageOfTotalBlocks = blocks * 100 / total,
                PercentageOfUsedBlocks = Math.Min(100, blocks * 100 / used),
                CumulativePercentageOfTotalBlocks = cumulative * 100 / total,
                CumulativePercentageOfUsedBlocks = Math.Min(100, cumulative * 100 / used),
                SnapshotInstanceUuid = s.InstanceUuid,
                SnapshotVersionUuid = s.VersionUuid,
                SnapmirrorLabel = s.SnapmirrorLabel,
                SnapshotOwnersList = s.Owners.Select(o => new SnapshotOwner { Owner = o }).ToArray(),
            };
        }

        internal static Snapshot RequireSnapshot(Volume v, string name)
        {
            Snapshot s = v.FindSnapshot(name);
            if (s == null) throw NcCommand.Error(13023, "Snapshot copy \"{0}\" does not exist on volume \"{1}\".", name, v.Name);
            return s;
        }

        /// <summary>
        /// Owner and group ids, permissions, ACL type, link count and inode generation are fixed
        /// values in this stub, not the file's own attributes, which the toolkit reads from the
        /// system.
        /// </summary>
        internal static FileInfo ToFileInfo(string name, FileNode f)
        {
            return new FileInfo
            {
                Name = name,
                FileType = f.IsDirectory ? "directory" : "file",
                FileSize = f.Size,
                BytesUsed = f.Size,
                AccessedTimestamp = NcCommand.UnixTime(f.Accessed),
                AccessedTimestampDT = f.Accessed,
                ChangedTimestamp = NcCommand.UnixTime(f.Modified),
                ChangedTimestampDT = f.Modified,
                ModifiedTimestamp = NcCommand.UnixTime(f.Modified),
                ModifiedTimestampDT = f.Modified,
                CreationTimestamp = NcCommand.UnixTime(f.Created),
                CreationTimestampDT = f.Created,
                AclType = "unix",
                OwnerId = 0,
                GroupId = 0,
                HardLinksCount = 1,
                InodeGenNumber = 1,
                InodeNumber = f.Inode,
                IsEmpty = !f.IsDirectory && f.Size == 0,
                IsJunction = false,
                IsVmAligned = false,
                Perm = f.IsDirectory ? 493 : 420,
            };
        }

        internal static OntapException NoSuchFile(string path)
        {
            return NcCommand.Error(2, "No such file or directory: {0}", path);
        }

        /// <summary>clone-create: a copy of a file (from the active file system or a snapshot) under a new path of the volume.</summary>
        internal static void CreateFileClone(StorageSystem s, XElement request)
        {
            // The FlexClone licence is checked whatever the request's bypass-license-check says.
            s.RequireLicense("flexclone");
            Volume v = s.RequireVolume(InvokeNcSystemApi.Text(request, "volume"));
            string sourcePath = InvokeNcSystemApi.Text(request, "source-path");
            string destinationPath = InvokeNcSystemApi.Text(request, "destination-path");
            string srcRel, dstRel;
            Snapshot srcSnap, dstSnap;
            var srcFiles = v.Resolve(WithinVolume(v, sourcePath), out srcRel, out srcSnap);
            FileNode src;
            if (srcFiles == null || !srcFiles.TryGetValue(srcRel, out src) || src.IsDirectory) throw NoSuchFile(sourcePath);
            var dstFiles = v.Resolve(WithinVolume(v, destinationPath), out dstRel, out dstSnap);
            if (dstSnap != null || dstFiles == null) throw NcCommand.Error(30, "Read-only file system: {0}", destinationPath);
            FileNode existing;
            bool exists = v.Files.TryGetValue(dstRel, out existing);
            if (exists && !InvokeNcSystemApi.Flag(request, "destination-exists"))
                throw NcCommand.Error(17, "File exists: {0}", destinationPath);
            if (!exists && InvokeNcSystemApi.Flag(request, "destination-exists"))
                throw NoSuchFile(destinationPath);
            string parent = dstRel.Substring(0, Math.Max(1, dstRel.LastIndexOf('/')));
            FileNode dir;
            if (!v.Files.TryGetValue(parent, out dir) || !dir.IsDirectory) throw NoSuchFile(destinationPath);
            v.WriteFile(dstRel, src.Size);
        }

        /// <summary>cifs-shadowcopy-restore-dir: makes a directory of the active file system from a snapshot's one, with or without its contents.</summary>
        internal static void RestoreDirectory(StorageSystem s, XElement request)
        {
            Volume v = s.RequireVolume(InvokeNcSystemApi.Text(request, "volume"));
            string srcDir = InvokeNcSystemApi.Text(request, "src-dir");
            string dstDir = InvokeNcSystemApi.Text(request, "dst-dir");
            bool withContent = InvokeNcSystemApi.Flag(request, "with-content");
            string srcRel, dstRel;
            Snapshot srcSnap, dstSnap;
            var srcFiles = v.Resolve(srcDir, out srcRel, out srcSnap);
            FileNode src;
            if (srcFiles == null || !srcFiles.TryGetValue(srcRel, out src) || !src.IsDirectory) throw NoSuchFile(srcDir);
            v.Resolve(dstDir, out dstRel, out dstSnap);
            if (dstSnap != null) throw NcCommand.Error(30, "Read-only file system: {0}", dstDir);
            v.MakeDirectory(dstRel);
            if (!withContent) return;
            string prefix = srcRel == "/" ? "/" : srcRel + "/";
            foreach (var kv in srcFiles.Where(kv => kv.Key.StartsWith(prefix, StringComparison.Ordinal)).ToList())
            {
                string target = FileNode.Normalize(dstRel + "/" + kv.Key.Substring(prefix.Length));
                if (kv.Value.IsDirectory) v.MakeDirectory(target);
                else v.WriteFile(target, kv.Value.Size);
            }
        }

        /// <summary>A path given as "/vol/volume/x", "/x" or "x", as a path within the volume.</summary>
        internal static string WithinVolume(Volume v, string path)
        {
            string p = (path ?? string.Empty).Replace('\\', '/');
            string prefix = "/vol/" + v.Name;
            if (p == prefix || p.StartsWith(prefix + "/", StringComparison.Ordinal)) p = p.Substring(prefix.Length);
            return FileNode.Normalize(p);
        }
    }

    [Cmdlet("New", "NcSnapshotMulti")]
    public class NewNcSnapshotMulti : NcCommand
    {
        [Parameter(Mandatory = true, Position = 0)] public string[] Volumes { get; set; }
        [Parameter(Mandatory = true, Position = 1)] public string SnapName { get; set; }
        [Parameter] public SwitchParameter NoCleanup { get; set; }

        internal override void Run()
        {
            var created = new List<Tuple<Volume, Snapshot>>();
            var errors = new List<VolumeError>();
            foreach (string name in Volumes)
            {
                try
                {
                    Volume v = Storage.RequireVolume(name);
                    created.Add(Tuple.Create(v, SnapshotCommands.TakeSnapshot(v, SnapName)));
                }
                catch (OntapException e)
                {
                    errors.Add(new VolumeError { Name = name, Reason = e.Message, Errno = e.Errno, ErrnoSpecified = true });
                }
            }
            // Without -NoCleanup a partial result is undone: no volume keeps the snapshot.
            if (errors.Count > 0 && !NoCleanup)
            {
                foreach (var c in created) c.Item1.Snapshots.Remove(c.Item2);
                created.Clear();
            }
            Emit(new SnapshotMultiResult
            {
                Status = errors.Count == 0,
                VolumeIsSnapcreatedList = Volumes.Select(n => new VolumeIsSnapcreated { Name = n, IsSnapcreated = created.Any(c => c.Item1.Name == n) }).ToArray(),
                VolumeErrors = errors.ToArray(),
            });
        }
    }

    [Cmdlet("Get", "NcSnapshot")]
    public class GetNcSnapshot : NcCommand
    {
        [Parameter(Position = 0)] public string[] Volume { get; set; }
        [Parameter(Position = 1)] public string SnapName { get; set; }
        [Parameter] public SnapshotInfo Query { get; set; }

        internal override void Run()
        {
            foreach (Volume v in Storage.Volumes.Where(v => StorageSystems.InList(v.Name, Volume) && v.State == "online").ToList())
            {
                if (Query != null && Query.Volume != null && !StorageSystems.Like(v.Name, Query.Volume)) continue;
                foreach (Snapshot s in v.Snapshots.ToList())
                {
                    if (SnapName != null && !StorageSystems.Like(s.Name, SnapName)) continue;
                    // Only the Volume, Name, SnapshotVersionUuid and SnapshotInstanceUuid fields
                    // of Query filter the result here, and any other field set on the query is
                    // ignored. The toolkit instead matches on every attribute the query object
                    // sets.
                    if (Query != null)
                    {
                        if (Query.Name != null && !StorageSystems.Like(s.Name, Query.Name)) continue;
                        if (Query.SnapshotVersionUuid != null && !StorageSystems.Like(s.VersionUuid, Query.SnapshotVersionUuid)) continue;
                        if (Query.SnapshotInstanceUuid != null && !StorageSystems.Like(s.InstanceUuid, Query.SnapshotInstanceUuid)) continue;
                    }
                    Emit(SnapshotCommands.ToInfo(Storage, v, s));
                }
            }
        }
    }

    [Cmdlet("Remove", "NcSnapshot", SupportsShouldProcess = true)]
    public class RemoveNcSnapshot : NcCommand
    {
        [Parameter(Mandatory = true, Position = 0)] public string Volume { get; set; }
        [Parameter(Mandatory = true, Position = 1)] public string Snapshot { get; set; }

        internal override void Run()
        {
            Volume v = Storage.RequireVolume(Volume);
            Snapshot s = SnapshotCommands.RequireSnapshot(v, Snapshot);
            if (!ShouldProcess(Volume + ":" + Snapshot)) return;
            if (s.Owners.Count > 0)
                throw Error(16, "Snapshot copy \"{0}\" of volume \"{1}\" is busy: it is in use by {2}.", Snapshot, Volume, string.Join(", ", s.Owners.ToArray()));
            v.Snapshots.Remove(s);
        }
    }

    [Cmdlet("Rename", "NcSnapshot", SupportsShouldProcess = true)]
    public class RenameNcSnapshot : NcCommand
    {
        [Parameter(Mandatory = true, Position = 0)] public string Volume { get; set; }
        [Parameter(Mandatory = true, Position = 1)] public string Snapshot { get; set; }
        [Parameter(Mandatory = true, Position = 2)] public string NewName { get; set; }

        internal override void Run()
        {
            Volume v = Storage.RequireVolume(Volume);
            Snapshot s = SnapshotCommands.RequireSnapshot(v, Snapshot);
            if (string.IsNullOrEmpty(NewName) || NewName.IndexOfAny(new[] { '/', '\\', ' ' }) >= 0)
                throw Error(13115, "Invalid snapshot name \"{0}\".", NewName);
            if (v.FindSnapshot(NewName) != null)
                throw Error(13020, "Snapshot copy \"{0}\" already exists on volume \"{1}\".", NewName, Volume);
            if (!ShouldProcess(Volume + ":" + Snapshot)) return;
            foreach (Volume clone in Storage.Volumes.Where(c => c.ParentVolume == v.Name && c.ParentSnapshot == s.Name))
                clone.ParentSnapshot = NewName;
            s.Name = NewName;
            Emit(SnapshotCommands.ToInfo(Storage, v, s));
        }
    }

    [Cmdlet("Set", "NcSnapshot")]
    public class SetNcSnapshot : NcCommand
    {
        [Parameter] public string Vserver { get; set; }
        [Parameter(Mandatory = true, Position = 0)] public string Volume { get; set; }
        [Parameter(Mandatory = true, Position = 1)] public string Snapshot { get; set; }
        [Parameter] [AllowEmptyString] public string SnapmirrorLabel { get; set; }

        internal override void Run()
        {
            if (!string.IsNullOrEmpty(Vserver) && !Storage.Answers(Vserver))
                throw Error(15698, "Vserver \"{0}\" does not exist.", Vserver);
            Volume v = Storage.RequireVolume(Volume);
            Snapshot s = SnapshotCommands.RequireSnapshot(v, Snapshot);
            if (SnapmirrorLabel != null) s.SnapmirrorLabel = SnapmirrorLabel.Length == 0 ? null : SnapmirrorLabel;
            Emit(SnapshotCommands.ToInfo(Storage, v, s));
        }
    }

    [Cmdlet("Restore", "NcSnapshotVolume", SupportsShouldProcess = true)]
    public class RestoreNcSnapshotVolume : NcCommand
    {
        [Parameter(Mandatory = true, Position = 0)] public string Volume { get; set; }
        [Parameter(Mandatory = true, Position = 1)] public string SnapName { get; set; }

        internal override void Run()
        {
            Storage.RequireLicense("snaprestore");
            Volume v = Storage.RequireVolume(Volume);
            if (v.State != "online") throw Error(13042, "Volume \"{0}\" is not online.", Volume);
            Snapshot s = SnapshotCommands.RequireSnapshot(v, SnapName);
            List<Snapshot> newer = v.Snapshots.Where(x => x.Created > s.Created).ToList();
            Snapshot busy = newer.FirstOrDefault(x => x.Owners.Count > 0);
            if (busy != null)
                throw Error(16, "Unable to restore volume \"{0}\" to snapshot copy \"{1}\": the newer snapshot copy \"{2}\" is busy.", Volume, SnapName, busy.Name);
            if (!ShouldProcess(Volume + ":" + SnapName)) return;
            // Restoring a volume to a snapshot drops the snapshots taken after it.
            foreach (Snapshot x in newer) v.Snapshots.Remove(x);
            v.Files.Clear();
            foreach (var kv in s.Files) v.Files[kv.Key] = kv.Value.Copy();
        }
    }

    [Cmdlet("Restore", "NcSnapshotFile", SupportsShouldProcess = true)]
    public class RestoreNcSnapshotFile : NcCommand
    {
        [Parameter(Mandatory = true, Position = 0)] public string Path { get; set; }
        [Parameter(Mandatory = true, Position = 1)] public string SnapName { get; set; }
        [Parameter] public string RestorePath { get; set; }
        [Parameter] public string Uuid { get; set; }
        [Parameter] public string Volume { get; set; }
        [Parameter] public SwitchParameter SpaceEfficientSplitDisabled { get; set; }

        internal override void Run()
        {
            // SpaceEfficientSplitDisabled has no effect in this stub, whereas the toolkit passes
            // it on with the file restore request.
            Storage.RequireLicense("snaprestore");
            string rel;
            Volume v = Storage.VolumeOfPath(Path, Volume, out rel);
            Snapshot s = SnapshotCommands.RequireSnapshot(v, SnapName);
            if (!string.IsNullOrEmpty(Uuid) && !string.Equals(Uuid, s.InstanceUuid, StringComparison.OrdinalIgnoreCase))
                throw Error(13023, "Snapshot copy \"{0}\" of volume \"{1}\" does not have the instance UUID {2}.", SnapName, v.Name, Uuid);
            FileNode f;
            if (!s.Files.TryGetValue(rel, out f)) throw SnapshotCommands.NoSuchFile(Path);
            if (f.IsDirectory) throw Error(21, "Is a directory: {0}", Path);
            string target = rel;
            if (!string.IsNullOrEmpty(RestorePath))
            {
                string targetRel;
                Volume tv = Storage.VolumeOfPath(RestorePath, RestorePath.StartsWith("/vol/", StringComparison.Ordinal) ? null : v.Name, out targetRel);
                if (tv != v) throw Error(18, "The restore path {0} is not in volume \"{1}\".", RestorePath, v.Name);
                target = targetRel;
            }
            string parent = target.Substring(0, Math.Max(1, target.LastIndexOf('/')));
            FileNode dir;
            if (!v.Files.TryGetValue(parent, out dir) || !dir.IsDirectory) throw SnapshotCommands.NoSuchFile(RestorePath ?? Path);
            if (!ShouldProcess(Path)) return;
            v.WriteFile(target, f.Size);
        }
    }

    [Cmdlet("Get", "NcFile")]
    public class GetNcFile : NcCommand
    {
        [Parameter(Mandatory = true, Position = 0)] public string Path { get; set; }

        internal override void Run()
        {
            string rel, inner;
            Snapshot snap;
            Volume v = Storage.VolumeOfPath(Path, null, out rel);
            var files = v.Resolve(rel, out inner, out snap);
            FileNode f;
            if (files == null)
                f = new FileNode { IsDirectory = true, Created = DateTime.Now, Modified = DateTime.Now, Accessed = DateTime.Now };
            else if (!files.TryGetValue(inner, out f)) throw SnapshotCommands.NoSuchFile(Path);
            string name = rel == "/" ? v.Name : rel.Substring(rel.LastIndexOf('/') + 1);
            Emit(SnapshotCommands.ToFileInfo(name, f));
        }
    }

    [Cmdlet("Read", "NcDirectory")]
    public class ReadNcDirectory : NcCommand
    {
        [Parameter(Mandatory = true, Position = 0)] public string Path { get; set; }

        internal override void Run()
        {
            string rel, inner;
            Snapshot snap;
            Volume v = Storage.VolumeOfPath(Path, null, out rel);
            var files = v.Resolve(rel, out inner, out snap);
            if (files == null)
            {
                // The .snapshot directory lists one directory per snapshot.
                foreach (Snapshot s in v.Snapshots)
                    Emit(SnapshotCommands.ToFileInfo(s.Name, new FileNode { IsDirectory = true, Created = s.Created, Modified = s.Created, Accessed = s.Created }));
                return;
            }
            FileNode dir;
            if (!files.TryGetValue(inner, out dir)) throw SnapshotCommands.NoSuchFile(Path);
            if (!dir.IsDirectory) throw Error(20, "Not a directory: {0}", Path);
            string prefix = inner == "/" ? "/" : inner + "/";
            foreach (var kv in files.Where(kv => kv.Key.StartsWith(prefix, StringComparison.Ordinal) && kv.Key.Length > prefix.Length && kv.Key.IndexOf('/', prefix.Length) < 0).ToList())
                Emit(SnapshotCommands.ToFileInfo(kv.Key.Substring(prefix.Length), kv.Value));
        }
    }
}
