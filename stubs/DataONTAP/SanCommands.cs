// Stand-in for the ONTAP PowerShell toolkit (module DataONTAP): initiator groups and port
// sets, acting on the in-memory storage systems of StorageSystems.cs.
using System;
using System.Linq;
using System.Management.Automation;
using DataONTAP.C.Types.Igroup;
using DataONTAP.C.Types.Portset;

namespace DataONTAP.StandIn.Commands
{
    internal static class SanCommands
    {
        internal static readonly string[] Protocols = { "iscsi", "fcp", "mixed" };

        internal static Igroup RequireIgroup(StorageSystem s, string name)
        {
            Igroup g = s.Igroups.FirstOrDefault(x => x.Name == name);
            if (g == null) throw NcCommand.Error(9004, "Initiator group \"{0}\" does not exist in Vserver \"{1}\".", name, s.Name);
            return g;
        }

        internal static Portset RequirePortset(StorageSystem s, string name)
        {
            Portset p = s.Portsets.FirstOrDefault(x => x.Name == name);
            if (p == null) throw NcCommand.Error(9004, "Port set \"{0}\" does not exist in Vserver \"{1}\".", name, s.Name);
            return p;
        }

        /// <summary>An igroup may use a port set of its own protocol (a mixed one suits both).</summary>
        internal static void CheckProtocols(Igroup g, Portset p)
        {
            if (p.Protocol != "mixed" && g.Protocol != "mixed" && p.Protocol != g.Protocol)
                throw NcCommand.Error(9018, "Port set \"{0}\" ({1}) cannot be bound to initiator group \"{2}\" ({3}): the protocols differ.", p.Name, p.Protocol, g.Name, g.Protocol);
        }

        internal static InitiatorGroupInfo ToInfo(Igroup g)
        {
            // ALUA, throttle borrow and reserve, use-partner and VSA fields get fixed values here
            // for every igroup; the real Get-NcIgroup reports each igroup's own settings.
            return new InitiatorGroupInfo
            {
                InitiatorGroupName = g.Name,
                InitiatorGroupOsType = g.OsType,
                InitiatorGroupType = g.Protocol,
                InitiatorGroupPortsetName = g.Portset,
                InitiatorGroupUuid = g.Uuid,
                InitiatorGroupAluaEnabled = true,
                InitiatorGroupThrottleBorrow = false,
                InitiatorGroupThrottleReserve = 0,
                InitiatorGroupUsePartner = true,
                InitiatorGroupVsaEnabled = false,
                Initiators = g.Initiators.Select(i => new InitiatorInfo { InitiatorName = i }).ToArray(),
            };
        }

        internal static PortsetInfo ToInfo(StorageSystem s, Portset p)
        {
            return new PortsetInfo
            {
                PortsetName = p.Name,
                PortsetType = p.Protocol,
                PortsetPortInfo = p.Ports.ToArray(),
                PortsetPortTotal = p.Ports.Count,
                InitiatorGroupInfo = s.Igroups.Where(g => g.Portset == p.Name).Select(g => g.Name).ToArray(),
            };
        }
    }

    [Cmdlet("Get", "NcIgroup")]
    public class GetNcIgroup : NcCommand
    {
        [Parameter(Position = 0)] public string[] Name { get; set; }
        [Parameter] public string[] Initiator { get; set; }

        internal override void Run()
        {
            foreach (Igroup g in Storage.Igroups.Where(g => StorageSystems.InList(g.Name, Name)
                                                         && (Initiator == null || g.Initiators.Any(i => Initiator.Any(n => string.Equals(i, n, StringComparison.OrdinalIgnoreCase))))).ToList())
                Emit(SanCommands.ToInfo(g));
        }
    }

    [Cmdlet("New", "NcIgroup")]
    public class NewNcIgroup : NcCommand
    {
        [Parameter(Mandatory = true, Position = 0)] public string Name { get; set; }
        [Parameter(Mandatory = true, Position = 1)] public string Protocol { get; set; }
        [Parameter(Position = 2)] public string Type { get; set; }
        [Parameter] public string PortSet { get; set; }

        internal override void Run()
        {
            string protocol = (Protocol ?? string.Empty).ToLowerInvariant();
            if (!SanCommands.Protocols.Contains(protocol))
                throw Error(13115, "Invalid value specified for \"initiator-group-type\": {0}", Protocol);
            if (string.IsNullOrEmpty(Name)) throw Error(13115, "Missing input: initiator-group-name");
            if (Storage.Igroups.Any(g => g.Name == Name))
                throw Error(9012, "Initiator group \"{0}\" already exists in Vserver \"{1}\".", Name, Storage.Name);
            Igroup igroup = new Igroup { Name = Name, Protocol = protocol, OsType = string.IsNullOrEmpty(Type) ? "windows" : Type.ToLowerInvariant() };
            if (!string.IsNullOrEmpty(PortSet))
            {
                Portset p = SanCommands.RequirePortset(Storage, PortSet);
                SanCommands.CheckProtocols(igroup, p);
                igroup.Portset = p.Name;
            }
            Storage.Igroups.Add(igroup);
            Emit(SanCommands.ToInfo(igroup));
        }
    }

    [Cmdlet("Add", "NcIgroupInitiator")]
    public class AddNcIgroupInitiator : NcCommand
    {
        [Parameter(Mandatory = true, Position = 0)] public string Name { get; set; }
        [Parameter(Mandatory = true, Position = 1)] public string Initiator { get; set; }

        internal override void Run()
        {
            Igroup g = SanCommands.RequireIgroup(Storage, Name);
            if (string.IsNullOrEmpty(Initiator)) throw Error(13115, "Missing input: initiator");
            if (g.Initiators.Any(i => string.Equals(i, Initiator, StringComparison.OrdinalIgnoreCase)))
                throw Error(9016, "Initiator group \"{0}\" already contains initiator \"{1}\".", Name, Initiator);
            g.Initiators.Add(Initiator);
            Emit(SanCommands.ToInfo(g));
        }
    }

    [Cmdlet("Add", "NcIgroupPortset")]
    public class AddNcIgroupPortset : NcCommand
    {
        [Parameter(Mandatory = true, Position = 0)] public string Name { get; set; }
        [Parameter(Mandatory = true, Position = 1)] public string PortSet { get; set; }

        internal override void Run()
        {
            Igroup g = SanCommands.RequireIgroup(Storage, Name);
            Portset p = SanCommands.RequirePortset(Storage, PortSet);
            if (g.Portset != null)
                throw Error(9029, "Port set is already bound to an igroup: initiator group \"{0}\" uses port set \"{1}\".", Name, g.Portset);
            SanCommands.CheckProtocols(g, p);
            g.Portset = p.Name;
            Emit(SanCommands.ToInfo(g));
        }
    }

    [Cmdlet("Remove", "NcIgroupPortset")]
    public class RemoveNcIgroupPortset : NcCommand
    {
        [Parameter(Mandatory = true, Position = 0)] public string Name { get; set; }

        internal override void Run()
        {
            Igroup g = SanCommands.RequireIgroup(Storage, Name);
            if (g.Portset == null)
                throw Error(9030, "Initiator group \"{0}\" is not bound to a port set.", Name);
            g.Portset = null;
            Emit(SanCommands.ToInfo(g));
        }
    }

    [Cmdlet("Rename", "NcIgroup")]
    public class RenameNcIgroup : NcCommand
    {
        [Parameter(Mandatory = true, Position = 0)] public string Name { get; set; }
        [Parameter(Mandatory = true, Position = 1)] public string NewName { get; set; }

        internal override void Run()
        {
            Igroup g = SanCommands.RequireIgroup(Storage, Name);
            if (string.IsNullOrEmpty(NewName)) throw Error(13115, "Missing input: initiator-group-new-name");
            if (Storage.Igroups.Any(x => x.Name == NewName))
                throw Error(9012, "Initiator group \"{0}\" already exists in Vserver \"{1}\".", NewName, Storage.Name);
            g.Name = NewName;
            Emit(SanCommands.ToInfo(g));
        }
    }

    [Cmdlet("Remove", "NcIgroup", SupportsShouldProcess = true)]
    public class RemoveNcIgroup : NcCommand
    {
        [Parameter(Mandatory = true, Position = 0)] public string Name { get; set; }

        internal override void Run()
        {
            Igroup g = SanCommands.RequireIgroup(Storage, Name);
            if (!ShouldProcess(Name)) return;
            if (Storage.Volumes.SelectMany(v => v.Luns).Any(l => l.Maps.Any(m => m.Igroup == g)))
                throw Error(9015, "Initiator group \"{0}\" has LUNs mapped to it; unmap them first.", Name);
            Storage.Igroups.Remove(g);
        }
    }

    [Cmdlet("Get", "NcPortset")]
    public class GetNcPortset : NcCommand
    {
        [Parameter(Position = 0)] public string[] Name { get; set; }

        internal override void Run()
        {
            foreach (Portset p in Storage.Portsets.Where(p => StorageSystems.InList(p.Name, Name)).ToList())
                Emit(SanCommands.ToInfo(Storage, p));
        }
    }

    [Cmdlet("New", "NcPortset")]
    public class NewNcPortset : NcCommand
    {
        [Parameter(Mandatory = true, Position = 0)] public string Name { get; set; }
        [Parameter] public string Protocol { get; set; }

        internal override void Run()
        {
            string protocol = string.IsNullOrEmpty(Protocol) ? "mixed" : Protocol.ToLowerInvariant();
            if (!SanCommands.Protocols.Contains(protocol))
                throw Error(13115, "Invalid value specified for \"portset-type\": {0}", Protocol);
            if (string.IsNullOrEmpty(Name)) throw Error(13115, "Missing input: portset-name");
            if (Storage.Portsets.Any(p => p.Name == Name))
                throw Error(9012, "Port set \"{0}\" already exists in Vserver \"{1}\".", Name, Storage.Name);
            Portset portset = new Portset { Name = Name, Protocol = protocol };
            Storage.Portsets.Add(portset);
            Emit(SanCommands.ToInfo(Storage, portset));
        }
    }

    [Cmdlet("Add", "NcPortsetPort")]
    public class AddNcPortsetPort : NcCommand
    {
        [Parameter(Mandatory = true, Position = 0)] public string Name { get; set; }
        [Parameter(Mandatory = true, Position = 1)] public string Port { get; set; }

        internal override void Run()
        {
            Portset p = SanCommands.RequirePortset(Storage, Name);
            if (!Storage.NetInterfaces.Any(n => n.Name == Port))
                throw Error(9004, "Logical interface \"{0}\" does not exist in Vserver \"{1}\".", Port, Storage.Name);
            if (p.Ports.Contains(Port))
                throw Error(9016, "Port set \"{0}\" already contains port \"{1}\".", Name, Port);
            p.Ports.Add(Port);
            Emit(SanCommands.ToInfo(Storage, p));
        }
    }

    [Cmdlet("Remove", "NcPortsetPort")]
    public class RemoveNcPortsetPort : NcCommand
    {
        [Parameter(Mandatory = true, Position = 0)] public string Name { get; set; }
        [Parameter(Mandatory = true, Position = 1)] public string Port { get; set; }

        internal override void Run()
        {
            Portset p = SanCommands.RequirePortset(Storage, Name);
            if (!p.Ports.Remove(Port))
                throw Error(9004, "Port set \"{0}\" does not contain port \"{1}\".", Name, Port);
            Emit(SanCommands.ToInfo(Storage, p));
        }
    }

    [Cmdlet("Remove", "NcPortset")]
    public class RemoveNcPortset : NcCommand
    {
        [Parameter(Mandatory = true, Position = 0)] public string Name { get; set; }
        [Parameter] public SwitchParameter Force { get; set; }

        internal override void Run()
        {
            Portset p = SanCommands.RequirePortset(Storage, Name);
            var bound = Storage.Igroups.Where(g => g.Portset == p.Name).ToList();
            if (bound.Count > 0 && !Force)
                throw Error(9031, "Port set \"{0}\" is bound to initiator groups: {1}.", Name, string.Join(", ", bound.Select(g => g.Name).ToArray()));
            foreach (Igroup g in bound) g.Portset = null;
            Storage.Portsets.Remove(p);
        }
    }
}
