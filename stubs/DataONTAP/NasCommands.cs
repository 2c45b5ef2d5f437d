// Stand-in for the ONTAP PowerShell toolkit (module DataONTAP): NFS export policies and
// rules, the CIFS server and its shares, and CIFS shadow copy sets, acting on the in-memory
// storage systems of StorageSystems.cs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Management.Automation;
using DataONTAP.C.Types.Cifs;
using DataONTAP.C.Types.Exports;

namespace DataONTAP.StandIn.Commands
{
    internal static class NasCommands
    {
        internal static ExportPolicyInfo ToInfo(StorageSystem s, ExportPolicy p)
        {
            return new ExportPolicyInfo { PolicyId = (decimal)p.Id, PolicyName = p.Name, Vserver = s.Name };
        }

        internal static ExportRuleInfo ToInfo(StorageSystem s, ExportPolicy p, ExportRule r)
        {
            return new ExportRuleInfo
            {
                PolicyName = p.Name,
                VserverName = s.Name,
                RuleIndex = r.Index,
                ClientMatch = r.ClientMatch,
                Protocol = r.Protocol,
                RoRule = r.RoRule,
                RwRule = r.RwRule,
                SuperUserSecurity = r.SuperUser,
                AnonymousUserId = r.Anon,
                ExportChownMode = r.ChownMode,
                ExportNtfsUnixSecurityOps = r.NtfsUnixSecurityOps,
                IsAllowDevIsEnabled = r.AllowDev,
                IsAllowSetUidEnabled = r.AllowSetUid,
            };
        }

        internal static DataONTAP.C.Types.Cifs.CifsShare ToInfo(StorageSystem s, CifsShare share)
        {
            string rel;
            Volume v = s.VolumeOfNamespacePath(share.Path, out rel);
            // The Acl is always the single entry "Everyone / Full Control" in this stub, whatever
            // access the share was given; the real Get-NcCifsShare reports the access control list
            // configured on the share.
            return new DataONTAP.C.Types.Cifs.CifsShare
            {
                ShareName = share.Name,
                Path = share.Path,
                Volume = v == null ? null : v.Name,
                Vserver = s.Name,
                CifsServer = s.Cifs == null ? null : s.Cifs.Name,
                Comment = share.Comment,
                Acl = new[] { "Everyone / Full Control" },
                AttributeCacheTtl = share.AttributeCacheTtl,
                DirUmask = share.DirUmask,
                FileUmask = share.FileUmask,
                ShareProperties = share.ShareProperties,
                SymlinkProperties = share.SymlinkProperties,
            };
        }

        internal static ExportPolicy RequirePolicy(StorageSystem s, string name)
        {
            ExportPolicy p = s.ExportPolicies.FirstOrDefault(x => x.Name == name);
            if (p == null) throw NcCommand.Error(13040, "Export policy \"{0}\" does not exist in Vserver \"{1}\".", name, s.Name);
            return p;
        }

        internal static void RequireCifsServer(StorageSystem s)
        {
            if (s.Cifs == null) throw NcCommand.Error(15698, "The CIFS server does not exist on Vserver \"{0}\".", s.Name);
        }
    }

    [Cmdlet("Get", "NcExportPolicy")]
    public class GetNcExportPolicy : NcCommand
    {
        [Parameter(Position = 0)] public string[] Name { get; set; }
        [Parameter] public string[] Id { get; set; }
        /// <summary>Which attributes to return; the stand-in returns them all.</summary>
        [Parameter] public ExportPolicyInfo Attributes { get; set; }

        internal override void Run()
        {
            foreach (ExportPolicy p in Storage.ExportPolicies.Where(p => StorageSystems.InList(p.Name, Name)
                                                                      && (Id == null || Id.Contains(p.Id.ToString(CultureInfo.InvariantCulture)))).ToList())
                Emit(NasCommands.ToInfo(Storage, p));
        }
    }

    [Cmdlet("New", "NcExportPolicy")]
    public class NewNcExportPolicy : NcCommand
    {
        [Parameter(Mandatory = true, Position = 0)] public string Name { get; set; }

        internal override void Run()
        {
            if (string.IsNullOrEmpty(Name)) throw Error(13115, "Missing input: policy-name");
            if (Storage.ExportPolicies.Any(p => p.Name == Name))
                throw Error(17, "Export policy \"{0}\" already exists in Vserver \"{1}\".", Name, Storage.Name);
            ExportPolicy policy = new ExportPolicy { Name = Name, Id = Storage.NextExportPolicyId() };
            Storage.ExportPolicies.Add(policy);
            Emit(NasCommands.ToInfo(Storage, policy));
        }
    }

    [Cmdlet("Remove", "NcExportPolicy", SupportsShouldProcess = true)]
    public class RemoveNcExportPolicy : NcCommand
    {
        [Parameter(Mandatory = true, Position = 0)] public string Name { get; set; }

        internal override void Run()
        {
            ExportPolicy p = NasCommands.RequirePolicy(Storage, Name);
            if (p.Name == "default") throw Error(13001, "The default export policy cannot be deleted.");
            string[] users = Storage.Volumes.Where(v => v.ExportPolicy == p.Name).Select(v => v.Name).ToArray();
            if (users.Length > 0)
                throw Error(13001, "Export policy \"{0}\" is in use by volumes: {1}.", Name, string.Join(", ", users));
            if (!ShouldProcess(Name)) return;
            Storage.ExportPolicies.Remove(p);
        }
    }

    [Cmdlet("Get", "NcExportRule")]
    public class GetNcExportRule : NcCommand
    {
        [Parameter(Position = 0)] public string[] Policy { get; set; }

        internal override void Run()
        {
            foreach (ExportPolicy p in Storage.ExportPolicies.Where(p => StorageSystems.InList(p.Name, Policy)).ToList())
                foreach (ExportRule r in p.Rules)
                    Emit(NasCommands.ToInfo(Storage, p, r));
        }
    }

    [Cmdlet("New", "NcExportRule")]
    public class NewNcExportRule : NcCommand
    {
        private static readonly string[] Flavors = { "any", "none", "never", "krb5", "krb5i", "krb5p", "ntlm", "sys" };

        [Parameter(Mandatory = true, Position = 0)] public string Policy { get; set; }
        [Parameter(Mandatory = true, Position = 1)] public string ClientMatch { get; set; }
        [Parameter] public string[] ReadOnlySecurityFlavor { get; set; }
        [Parameter] public string[] ReadWriteSecurityFlavor { get; set; }
        [Parameter] public string[] Protocol { get; set; }
        [Parameter] public string[] SuperUserSecurityFlavor { get; set; }
        [Parameter] public string Anon { get; set; }
        [Parameter] public string ChownMode { get; set; }
        [Parameter] public string NtfsUnixSecurityOps { get; set; }
        [Parameter] public bool? EnableDev { get; set; }
        [Parameter] public bool? EnableSetUid { get; set; }

        internal override void Run()
        {
            ExportPolicy p = NasCommands.RequirePolicy(Storage, Policy);
            if (string.IsNullOrEmpty(ClientMatch)) throw Error(13115, "Missing input: client-match");
            if (ReadOnlySecurityFlavor == null || ReadOnlySecurityFlavor.Length == 0) throw Error(13115, "Missing input: ro-rule");
            if (ReadWriteSecurityFlavor == null || ReadWriteSecurityFlavor.Length == 0) throw Error(13115, "Missing input: rw-rule");
            foreach (string flavor in ReadOnlySecurityFlavor.Concat(ReadWriteSecurityFlavor).Concat(SuperUserSecurityFlavor ?? new string[0]))
                if (!Flavors.Contains((flavor ?? string.Empty).ToLowerInvariant()))
                    throw Error(13115, "Invalid security flavor \"{0}\".", flavor);
            ExportRule rule = new ExportRule
            {
                Index = p.Rules.Count == 0 ? 1 : p.Rules.Max(r => r.Index) + 1,
                ClientMatch = ClientMatch,
                Protocol = Protocol == null || Protocol.Length == 0 ? new[] { "any" } : Protocol,
                RoRule = ReadOnlySecurityFlavor,
                RwRule = ReadWriteSecurityFlavor,
                SuperUser = SuperUserSecurityFlavor ?? new[] { "none" },
                Anon = Anon ?? "65534",
                ChownMode = ChownMode ?? "restricted",
                NtfsUnixSecurityOps = NtfsUnixSecurityOps ?? "fail",
                AllowDev = EnableDev ?? true,
                AllowSetUid = EnableSetUid ?? true,
            };
            p.Rules.Add(rule);
            Emit(NasCommands.ToInfo(Storage, p, rule));
        }
    }

    [Cmdlet("Get", "NcCifsServer")]
    public class GetNcCifsServer : NcCommand
    {
        internal override void Run()
        {
            if (Storage.Cifs == null) return;
            Emit(new CifsServerInfo
            {
                CifsServer = Storage.Cifs.Name,
                Domain = Storage.Cifs.Domain,
                DomainWorkGroup = Storage.Cifs.Domain == null ? "WORKGROUP" : Storage.Cifs.Domain.Split('.')[0].ToUpperInvariant(),
                AuthStyle = Storage.Cifs.Domain == null ? "workgroup" : "domain",
                Vserver = Storage.Name,
            });
        }
    }

    [Cmdlet("Get", "NcCifsShare")]
    public class GetNcCifsShare : NcCommand
    {
        [Parameter(Position = 0)] public string[] Name { get; set; }

        internal override void Run()
        {
            string[] names = Names(Name);
            foreach (CifsShare share in Storage.CifsShares.Where(s => StorageSystems.InList(s.Name, names)).ToList())
                Emit(NasCommands.ToInfo(Storage, share));
        }
    }

    [Cmdlet("Add", "NcCifsShare")]
    public class AddNcCifsShare : NcCommand
    {
        [Parameter(Mandatory = true, Position = 0)] public string Name { get; set; }
        [Parameter(Mandatory = true, Position = 1)] public string Path { get; set; }
        [Parameter] public int? FileUmask { get; set; }
        [Parameter] public int? DirUmask { get; set; }
        [Parameter] public string[] ShareProperties { get; set; }
        [Parameter] public string[] SymlinkProperties { get; set; }
        [Parameter] public string Comment { get; set; }
        [Parameter] public long? AttributeCacheTtl { get; set; }

        internal override void Run()
        {
            CifsShare share = Storage.CreateCifsShare(Name, Path);
            share.Comment = Comment;
            share.FileUmask = FileUmask;
            share.DirUmask = DirUmask;
            share.AttributeCacheTtl = AttributeCacheTtl;
            share.ShareProperties = ShareProperties ?? share.ShareProperties;
            share.SymlinkProperties = SymlinkProperties ?? share.SymlinkProperties;
            Emit(NasCommands.ToInfo(Storage, share));
        }
    }

    [Cmdlet("Remove", "NcCifsShare", SupportsShouldProcess = true)]
    public class RemoveNcCifsShare : NcCommand
    {
        [Parameter(Mandatory = true, Position = 0)] public string Name { get; set; }

        internal override void Run()
        {
            CifsShare share = Storage.CifsShares.FirstOrDefault(s => string.Equals(s.Name, Name, StringComparison.OrdinalIgnoreCase));
            if (share == null) throw Error(15661, "Share \"{0}\" does not exist in Vserver \"{1}\".", Name, Storage.Name);
            if (!ShouldProcess(Name)) return;
            Storage.CifsShares.Remove(share);
        }
    }

    /// <summary>
    /// Adds files (paths below a share, or namespace paths) to a shadow copy set of the CIFS
    /// remote VSS agent; the set is identified by the client's shadow copy id.
    /// </summary>
    [Cmdlet("Add", "NcCifsShadowCopyFile")]
    public class AddNcCifsShadowCopyFile : NcCommand
    {
        [Parameter(Mandatory = true, Position = 0)] public string Id { get; set; }
        [Parameter(Mandatory = true, Position = 1)] public string[] File { get; set; }

        internal override void Run()
        {
            NasCommands.RequireCifsServer(Storage);
            foreach (string file in File)
            {
                if (Locate(file) == null)
                {
                    Storage.LogEms("cifs.shadowcopy.failure", "error", string.Format(CultureInfo.InvariantCulture, "Shadow copy set for client {0}: file {1} not found.", Id, file), Storage.Name);
                    throw SnapshotCommands.NoSuchFile(file);
                }
            }
            ShadowCopySet set = Storage.ShadowCopySets.FirstOrDefault(x => x.ClientId == Id && !x.Saved);
            if (set == null)
            {
                set = new ShadowCopySet { ClientId = Id, SetId = Guid.NewGuid().ToString(), ShadowCopyId = Guid.NewGuid().ToString() };
                Storage.ShadowCopySets.Add(set);
            }
            set.Files.AddRange(File);
            Emit(new CifsShadowCopyAddFilesResult { FilerShadowCopySetId = set.SetId, FilerShadowCopyId = set.ShadowCopyId });
        }

        /// <summary>The volume a file lies in: its path as a namespace path, else below one of the shares.</summary>
        internal static Volume Locate(StorageSystem s, string file)
        {
            string rel;
            Volume v = s.VolumeOfNamespacePath(file, out rel);
            if (v != null && v.Files.ContainsKey(rel)) return v;
            foreach (CifsShare share in s.CifsShares)
            {
                v = s.VolumeOfNamespacePath(share.Path + "/" + file, out rel);
                if (v != null && v.Files.ContainsKey(rel)) return v;
            }
            return null;
        }

        private Volume Locate(string file) { return Locate(Storage, file); }
    }

    [Cmdlet("Save", "NcCifsShadowCopySnapshot")]
    public class SaveNcCifsShadowCopySnapshot : NcCommand
    {
        [Parameter(Mandatory = true, Position = 0)] public string Id { get; set; }

        internal override void Run()
        {
            ShadowCopySet set = Storage.ShadowCopySets.FirstOrDefault(x => x.SetId == Id);
            if (set == null) throw Error(15661, "Shadow copy set \"{0}\" does not exist.", Id);
            if (set.Saved) throw Error(17, "Shadow copy set \"{0}\" has already been saved.", Id);
            var volumes = set.Files.Select(f => AddNcCifsShadowCopyFile.Locate(Storage, f)).Where(v => v != null).Distinct().ToList();
            foreach (Volume v in volumes)
            {
                try
                {
                    SnapshotCommands.TakeSnapshot(v, "shadowcopy." + set.ShadowCopyId);
                }
                catch (OntapException e)
                {
                    Storage.LogEms("cifs.shadowcopy.failure", "error", string.Format(CultureInfo.InvariantCulture, "Shadow copy set {0}: snapshot of volume {1} failed: {2}", Id, v.Name, e.Message), Storage.Name);
                    throw;
                }
            }
            set.Saved = true;
        }
    }
}
