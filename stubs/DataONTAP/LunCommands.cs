// Stand-in for the ONTAP PowerShell toolkit (module DataONTAP): LUNs (create, list, resize,
// delete), their maps to initiator groups, their attributes and reporting nodes, and the
// iSCSI sessions of the hosts, acting on the in-memory storage systems of StorageSystems.cs.
using System;
using System.Linq;
using System.Management.Automation;
using System.Text;
using DataONTAP.C.Types.Iscsi;
using DataONTAP.C.Types.Lun;

namespace DataONTAP.StandIn.Commands
{
    internal static class LunCommands
    {
        private const string SerialCharacters = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
        private static readonly Random random = new Random();

        internal static readonly string[] OsTypes =
            { "image", "windows", "windows_2008", "windows_gpt", "hyper_v", "linux", "vmware", "solaris", "solaris_efi", "hpux", "aix", "netware", "openvms", "xen" };

        /// <summary>The volume of a LUN path "/vol/volume/[qtree/]name" and the path within it ("/[qtree/]name").</summary>
        internal static Volume VolumeOf(StorageSystem s, string path, out string name)
        {
            if (string.IsNullOrEmpty(path) || !path.StartsWith("/vol/", StringComparison.Ordinal))
                throw NcCommand.Error(13115, "Invalid LUN path \"{0}\": a LUN path is /vol/<volume>/[<qtree>/]<lun>.", path);
            return s.VolumeOfPath(path, null, out name);
        }

        internal static Lun RequireLun(StorageSystem s, string path, out Volume volume)
        {
            string name;
            volume = VolumeOf(s, path, out name);
            Lun lun = volume.Luns.FirstOrDefault(l => l.Name == name);
            if (lun == null) throw NcCommand.Error(9017, "LUN \"{0}\" does not exist in Vserver \"{1}\".", path, s.Name);
            return lun;
        }

        internal static LunMap RequireMap(StorageSystem s, Lun lun, string path, string igroup)
        {
            Igroup g = SanCommands.RequireIgroup(s, igroup);
            LunMap map = lun.Maps.FirstOrDefault(m => m.Igroup == g);
            if (map == null) throw NcCommand.Error(9016, "LUN \"{0}\" is not mapped to initiator group \"{1}\".", path, igroup);
            return map;
        }

        internal static long Available(Volume v)
        {
            return v.Size - v.Size * v.SnapshotReserve / 100 - v.UsedBytes;
        }

        internal static string NewSerialNumber(StorageSystem s)
        {
            while (true)
            {
                var serial = new StringBuilder();
                lock (random)
                    for (int i = 0; i < 12; i++) serial.Append(SerialCharacters[random.Next(SerialCharacters.Length)]);
                string value = serial.ToString();
                if (!s.Volumes.SelectMany(v => v.Luns).Any(l => l.SerialNumber == value)) return value;
            }
        }

        internal static string PathOf(Volume v, Lun lun)
        {
            return "/vol/" + v.Name + lun.Name;
        }

        /// <summary>
        /// Online here follows the state of the volume that holds the LUN. The toolkit reports the
        /// LUN's own state, which can be offline while its volume is online.
        /// </summary>
        internal static LunInfo ToInfo(StorageSystem s, Volume v, Lun lun)
        {
            return new LunInfo
            {
                Path = PathOf(v, lun),
                Size = lun.Size,
                SerialNumber = lun.SerialNumber,
                Online = v.State == "online",
                Protocol = lun.OsType,
                Vserver = s.Name,
                Volume = v.Name,
                Qtree = lun.Qtree,
                Uuid = lun.Uuid,
            };
        }

        internal static LunMapInfo ToInfo(StorageSystem s, Volume v, Lun lun, LunMap map)
        {
            return new LunMapInfo
            {
                Path = PathOf(v, lun),
                Vserver = s.Name,
                InitiatorGroup = map.Igroup.Name,
                InitiatorGroupUuid = map.Igroup.Uuid,
                LunId = map.LunId,
                LunUuid = lun.Uuid,
            };
        }
    }

    [Cmdlet("Get", "NcLun")]
    public class GetNcLun : NcCommand
    {
        [Parameter(Position = 0)] public string[] Path { get; set; }

        internal override void Run()
        {
            foreach (Volume v in Storage.Volumes.ToList())
                foreach (Lun lun in v.Luns.Where(l => StorageSystems.InList(LunCommands.PathOf(v, l), Path)).ToList())
                    Emit(LunCommands.ToInfo(Storage, v, lun));
        }
    }

    [Cmdlet("New", "NcLun")]
    public class NewNcLun : NcCommand
    {
        [Parameter(Mandatory = true, Position = 0)] public string Path { get; set; }
        [Parameter(Mandatory = true, Position = 1)] public string Size { get; set; }
        [Parameter] public string OsType { get; set; }
        [Parameter] public SwitchParameter Unreserved { get; set; }
        [Parameter] public string Comment { get; set; }

        internal override void Run()
        {
            string osType = string.IsNullOrEmpty(OsType) ? "image" : OsType.ToLowerInvariant();
            if (!LunCommands.OsTypes.Contains(osType))
                throw Error(13115, "Invalid value specified for \"ostype\": {0}", OsType);
            long size = ParseSize(Size);
            string name;
            Volume v = LunCommands.VolumeOf(Storage, Path, out name);
            if (v.State != "online") throw Error(13042, "Volume \"{0}\" is not online.", v.Name);
            if (v.IsDataProtection) throw Error(30, "Read-only file system: volume \"{0}\" is a data protection volume.", v.Name);
            string[] parts = name.Trim('/').Split('/');
            if (parts.Length > 2 || parts[parts.Length - 1].Length == 0)
                throw Error(13115, "Invalid LUN path \"{0}\": a LUN path is /vol/<volume>/[<qtree>/]<lun>.", Path);
            string qtree = string.Empty;
            if (parts.Length == 2)
            {
                if (!v.Qtrees.Any(q => q.Name.Length > 0 && q.Name == parts[0]))
                    throw Error(13040, "Qtree \"{0}\" does not exist in volume \"{1}\".", parts[0], v.Name);
                qtree = parts[0];
            }
            if (v.Luns.Any(l => l.Name == name) || v.Files.ContainsKey(name))
                throw Error(9012, "LUN \"{0}\" already exists, or the path is in use.", Path);
            if (!Unreserved && size > LunCommands.Available(v))
                throw Error(28, "Not enough space in volume \"{0}\" for a space-reserved LUN of {1} bytes.", v.Name, size);
            Lun lun = new Lun
            {
                Name = name,
                Qtree = qtree,
                Size = size,
                Reserved = !Unreserved,
                OsType = osType,
                Comment = Comment,
                SerialNumber = LunCommands.NewSerialNumber(Storage),
            };
            v.Luns.Add(lun);
            Emit(LunCommands.ToInfo(Storage, v, lun));
        }
    }

    [Cmdlet("Remove", "NcLun", SupportsShouldProcess = true)]
    public class RemoveNcLun : NcCommand
    {
        [Parameter(Mandatory = true, Position = 0)] public string Path { get; set; }

        internal override void Run()
        {
            Volume v;
            Lun lun = LunCommands.RequireLun(Storage, Path, out v);
            if (!ShouldProcess(Path)) return;
            if (lun.Maps.Count > 0)
                throw Error(9015, "LUN \"{0}\" is mapped to initiator groups ({1}); unmap it first.", Path, string.Join(", ", lun.Maps.Select(m => m.Igroup.Name).ToArray()));
            v.Luns.Remove(lun);
        }
    }

    [Cmdlet("Resize", "NcLun", SupportsShouldProcess = true)]
    public class ResizeNcLun : NcCommand
    {
        [Parameter(Mandatory = true, Position = 0)] public string Path { get; set; }
        [Parameter(Mandatory = true, Position = 1)] public string NewSize { get; set; }

        internal override void Run()
        {
            Volume v;
            Lun lun = LunCommands.RequireLun(Storage, Path, out v);
            long size = ParseSize(NewSize);
            if (size < lun.Size)
                throw Error(9043, "Reducing the size of LUN \"{0}\" from {1} to {2} bytes can lose the data on it.", Path, lun.Size, size);
            if (lun.Reserved && size - lun.Size > LunCommands.Available(v))
                throw Error(28, "Not enough space in volume \"{0}\" to grow LUN \"{1}\" to {2} bytes.", v.Name, Path, size);
            if (!ShouldProcess(Path)) return;
            lun.Size = size;
            Emit(LunCommands.ToInfo(Storage, v, lun));
        }
    }

    [Cmdlet("Add", "NcLunMap")]
    public class AddNcLunMap : NcCommand
    {
        [Parameter(Mandatory = true, Position = 0)] public string Path { get; set; }
        [Parameter(Mandatory = true, Position = 1)] public string InitiatorGroup { get; set; }

        /// <summary>
        /// The toolkit's Add-NcLunMap also takes -Id so that the caller can choose the LUN id. This
        /// stub has no such parameter, so the id is always picked for the caller.
        /// </summary>
        internal override void Run()
        {
            Volume v;
            Lun lun = LunCommands.RequireLun(Storage, Path, out v);
            Igroup g = SanCommands.RequireIgroup(Storage, InitiatorGroup);
            if (lun.Maps.Any(m => m.Igroup == g))
                throw Error(9029, "LUN \"{0}\" is already mapped to initiator group \"{1}\".", Path, InitiatorGroup);
            // The LUN takes the lowest id that no other LUN of the initiator group holds.
            var taken = Storage.Volumes.SelectMany(x => x.Luns).SelectMany(l => l.Maps).Where(m => m.Igroup == g).Select(m => m.LunId).ToList();
            int id = 0;
            while (taken.Contains(id)) id++;
            lun.Maps.Add(new LunMap { Igroup = g, LunId = id });
            Emit(LunCommands.ToInfo(Storage, v, lun));
        }
    }

    [Cmdlet("Remove", "NcLunMap", SupportsShouldProcess = true)]
    public class RemoveNcLunMap : NcCommand
    {
        [Parameter(Mandatory = true, Position = 0)] public string Path { get; set; }
        [Parameter(Mandatory = true, Position = 1)] public string InitiatorGroup { get; set; }

        internal override void Run()
        {
            Volume v;
            Lun lun = LunCommands.RequireLun(Storage, Path, out v);
            LunMap map = LunCommands.RequireMap(Storage, lun, Path, InitiatorGroup);
            if (!ShouldProcess(Path)) return;
            lun.Maps.Remove(map);
            Emit(LunCommands.ToInfo(Storage, v, lun));
        }
    }

    [Cmdlet("Get", "NcLunMap")]
    public class GetNcLunMap : NcCommand
    {
        [Parameter(Position = 0)] public string[] Path { get; set; }

        internal override void Run()
        {
            foreach (Volume v in Storage.Volumes.ToList())
                foreach (Lun lun in v.Luns.Where(l => StorageSystems.InList(LunCommands.PathOf(v, l), Path)).ToList())
                    foreach (LunMap map in lun.Maps)
                        Emit(LunCommands.ToInfo(Storage, v, lun, map));
        }
    }

    [Cmdlet("Get", "NcLunAttribute")]
    public class GetNcLunAttribute : NcCommand
    {
        [Parameter(Mandatory = true, Position = 0)] public string Path { get; set; }
        [Parameter(Position = 1)] public string Name { get; set; }

        internal override void Run()
        {
            Volume v;
            Lun lun = LunCommands.RequireLun(Storage, Path, out v);
            foreach (var a in lun.Attributes.Where(a => Name == null || a.Key == Name).ToList())
                Emit(new LunAttributeInfo { Name = a.Key, Value = a.Value });
        }
    }

    [Cmdlet("Set", "NcLunAttribute")]
    public class SetNcLunAttribute : NcCommand
    {
        [Parameter(Mandatory = true, Position = 0)] public string Path { get; set; }
        [Parameter(Mandatory = true, Position = 1)] public string Name { get; set; }
        [Parameter(Position = 2)] [AllowEmptyString] public string Value { get; set; }

        internal override void Run()
        {
            Volume v;
            Lun lun = LunCommands.RequireLun(Storage, Path, out v);
            if (string.IsNullOrEmpty(Name)) throw Error(13115, "Missing input: name");
            if (Value == null) lun.Attributes.Remove(Name);
            else lun.Attributes[Name] = Value;
        }
    }

    /// <summary>
    /// Adds the system's nodes to those that report the paths of a LUN map. This storage system
    /// is one node, which reports every map already: the command checks the map and leaves it so.
    /// </summary>
    [Cmdlet("Add", "NcLunMapReportingNodes")]
    public class AddNcLunMapReportingNodes : NcCommand
    {
        [Parameter(Mandatory = true, Position = 0)] public string Path { get; set; }
        [Parameter(Mandatory = true, Position = 1)] public string InitiatorGroup { get; set; }

        internal override void Run()
        {
            Volume v;
            Lun lun = LunCommands.RequireLun(Storage, Path, out v);
            LunCommands.RequireMap(Storage, lun, Path, InitiatorGroup);
        }
    }

    /// <summary>
    /// Removes from a LUN map the reporting nodes other than the LUN's own; on this one-node
    /// storage system that node is the only one, so the command checks the map and leaves it so.
    /// </summary>
    [Cmdlet("Remove", "NcLunMapReportingNodes")]
    public class RemoveNcLunMapReportingNodes : NcCommand
    {
        [Parameter(Mandatory = true, Position = 0)] public string Path { get; set; }
        [Parameter(Mandatory = true, Position = 1)] public string InitiatorGroup { get; set; }

        internal override void Run()
        {
            Volume v;
            Lun lun = LunCommands.RequireLun(Storage, Path, out v);
            LunCommands.RequireMap(Storage, lun, Path, InitiatorGroup);
        }
    }

    [Cmdlet("Get", "NcIscsiSession")]
    public class GetNcIscsiSession : NcCommand
    {
        internal override void Run()
        {
            // Each session gives only its Vserver and initiator node name. The toolkit's session
            // entries also carry the session identifiers and the target portal group of the
            // session.
            foreach (string initiator in Storage.IscsiSessions)
                Emit(new IscsiSessionListEntryInfo { Vserver = Storage.Name, InitiatorNodename = initiator });
        }
    }
}
