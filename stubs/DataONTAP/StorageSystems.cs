// Stand-in for the ONTAP storage systems that the toolkit's commands reach: one in-memory
// storage virtual machine (vserver) per controller name, with its aggregates, volumes (a
// small file tree each), snapshots, clones, qtrees, LUNs and their maps, igroups, port sets, export policies,
// CIFS server and shares, network interfaces, iSCSI target, licensed features, EMS log,
// SnapMirror relations and policies, and jobs.
//
// What a system holds at the start is set by whoever starts it:
//  - a test (or any program) calls StorageSystems.Define(name, user, password) and then the
//    StorageSystem methods (AddAggregate, SetFeature, AddNetInterface, ...);
//  - a starter points the environment variable DATAONTAP_STANDIN_CONFIG at an XML file
//    (see StorageSystems.Load), read on first use.
// Nothing is licensed, and no aggregate, interface or CIFS server exists, until it is set.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace DataONTAP.StandIn
{
    /// <summary>
    /// Keeps a process-wide registry of in-memory storage systems, each found by its name or by any
    /// of its interface addresses, compared without regard to case. The XML file named by the
    /// environment variable is read once, under the lock, on the first Define, Find or All; Clear
    /// marks it as read, so it is never loaded after a Clear. Each system guards its own
    /// collections with its Sync object. SnapMirror relations are kept on the destination system,
    /// so a transfer locks both systems in a fixed order. Unlike real ONTAP, every operation
    /// finishes in memory within the call that asks for it.
    /// </summary>
    public static class StorageSystems
    {
        public const string ConfigVariable = "DATAONTAP_STANDIN_CONFIG";

        private static readonly object sync = new object();
        private static readonly List<StorageSystem> systems = new List<StorageSystem>();
        private static bool configRead;

        /// <summary>Creates (or replaces) the storage system of that name, reachable with those credentials.</summary>
        public static StorageSystem Define(string name, string userName, string password)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentNullException("name");
            lock (sync)
            {
                ReadConfig();
                systems.RemoveAll(s => s.Answers(name));
                StorageSystem system = new StorageSystem(name, userName, password);
                systems.Add(system);
                return system;
            }
        }

        /// <summary>The storage system that answers to a name or one of its interface addresses, or null.</summary>
        public static StorageSystem Find(string nameOrAddress)
        {
            if (string.IsNullOrEmpty(nameOrAddress)) return null;
            lock (sync)
            {
                ReadConfig();
                return systems.FirstOrDefault(s => s.Answers(nameOrAddress));
            }
        }

        /// <summary>Forgets every storage system (and with them their SnapMirror relations).</summary>
        public static void Clear()
        {
            lock (sync)
            {
                configRead = true;
                systems.Clear();
            }
        }

        internal static IEnumerable<StorageSystem> All
        {
            get { lock (sync) { ReadConfig(); return systems.ToList(); } }
        }

        private static void ReadConfig()
        {
            if (configRead) return;
            configRead = true;
            string path = Environment.GetEnvironmentVariable(ConfigVariable);
            if (!string.IsNullOrEmpty(path)) Load(path);
        }

        /// <summary>
        /// Defines the storage systems an XML file describes:
        /// &lt;StorageSystems&gt;
        ///   &lt;StorageSystem Name="svm1" UserName="vsadmin" Password="..." [OntapiMajorVersion="1" OntapiMinorVersion="180" Version="..."]&gt;
        ///     &lt;Aggregate Name="aggr1" Size="1099511627776"/&gt;
        ///     &lt;Feature Name="flexclone" Status="on"/&gt;
        ///     &lt;NetInterface Name="lif1" Address="127.0.0.1" Protocols="iscsi,cifs,nfs"/&gt;
        ///     &lt;CifsServer Name="SVM1" Domain="example.local"/&gt;
        ///     &lt;Volume Name="vol1" Aggregate="aggr1" Size="10g" [JunctionPath="/vol1"]/&gt;
        ///     &lt;CifsShare Name="share1" Path="/vol1"/&gt;  (needs the CIFS server; Path is a namespace path)
        ///     &lt;IscsiNodeName Name="iqn.1992-08.com.example:sn.1"/&gt;
        ///     &lt;IscsiSession Initiator="iqn.1991-05.com.microsoft:host1"/&gt;
        ///     &lt;SnapmirrorPolicy Name="MirrorAllSnapshots"/&gt;
        ///     &lt;EmsMessage Name="cifs.shadowcopy.failure" Severity="error" Event="..."/&gt;
        ///     &lt;Snapmirror SourceVolume="vol1" [DestinationSystem="svm2"] DestinationVolume="vol1_dst" [Policy="MirrorAllSnapshots" Type="vault"]/&gt;
        ///       (a relation from a volume of this system, see CreateSnapmirror; the destination system defaults to this one)
        ///   &lt;/StorageSystem&gt;
        /// &lt;/StorageSystems&gt;
        /// </summary>
        public static void Load(string path)
        {
            XElement root = XElement.Load(path);
            foreach (XElement e in root.Elements("StorageSystem"))
            {
                StorageSystem s = new StorageSystem((string)e.Attribute("Name"), (string)e.Attribute("UserName"), (string)e.Attribute("Password"));
                if (e.Attribute("OntapiMajorVersion") != null) s.OntapiMajorVersion = (int)e.Attribute("OntapiMajorVersion");
                if (e.Attribute("OntapiMinorVersion") != null) s.OntapiMinorVersion = (int)e.Attribute("OntapiMinorVersion");
                if (e.Attribute("Version") != null) s.Version = (string)e.Attribute("Version");
                foreach (XElement a in e.Elements("Aggregate")) s.AddAggregate((string)a.Attribute("Name"), (long)a.Attribute("Size"));
                foreach (XElement f in e.Elements("Feature")) s.SetFeature((string)f.Attribute("Name"), (string)f.Attribute("Status"));
                foreach (XElement n in e.Elements("NetInterface"))
                    s.AddNetInterface((string)n.Attribute("Name"), (string)n.Attribute("Address"), ((string)n.Attribute("Protocols") ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                foreach (XElement c in e.Elements("CifsServer")) s.SetCifsServer((string)c.Attribute("Name"), (string)c.Attribute("Domain"));
                foreach (XElement v in e.Elements("Volume"))
                    s.AddVolume((string)v.Attribute("Name"), (string)v.Attribute("Aggregate"), Commands.NcCommand.ParseSize((string)v.Attribute("Size")), (string)v.Attribute("JunctionPath"));
                foreach (XElement c in e.Elements("CifsShare")) s.AddCifsShare((string)c.Attribute("Name"), (string)c.Attribute("Path"));
                foreach (XElement i in e.Elements("IscsiNodeName")) s.IscsiNodeName = (string)i.Attribute("Name");
                foreach (XElement i in e.Elements("IscsiSession")) s.AddIscsiSession((string)i.Attribute("Initiator"));
                foreach (XElement p in e.Elements("SnapmirrorPolicy")) s.AddSnapmirrorPolicy((string)p.Attribute("Name"));
                foreach (XElement m in e.Elements("EmsMessage")) s.AddEmsMessage((string)m.Attribute("Name"), (string)m.Attribute("Severity"), (string)m.Attribute("Event"));
                lock (sync)
                {
                    systems.RemoveAll(x => x.Answers(s.Name));
                    systems.Add(s);
                }
            }
            foreach (XElement e in root.Elements("StorageSystem"))
                foreach (XElement m in e.Elements("Snapmirror"))
                    CreateSnapmirror(Find((string)e.Attribute("Name")), (string)m.Attribute("SourceVolume"), Find((string)m.Attribute("DestinationSystem") ?? (string)e.Attribute("Name")),
                        (string)m.Attribute("DestinationVolume"), (string)m.Attribute("Policy"), (string)m.Attribute("Type"));
        }

        /// <summary>
        /// Starts a SnapMirror relation from a volume of one system to a volume of another (or the
        /// same), as the relation's creation and first transfer would leave it. The destination
        /// volume must exist; its contents become those of the source's newest snapshot.
        /// </summary>
        public static SnapmirrorRelation CreateSnapmirror(StorageSystem source, string sourceVolume, StorageSystem destination, string destinationVolume, string policy, string type)
        {
            Volume src = source.FindVolume(sourceVolume);
            Volume dst = destination.FindVolume(destinationVolume);
            if (src == null || dst == null) throw new ArgumentException("Both volumes must exist.");
            SnapmirrorRelation r = new SnapmirrorRelation
            {
                Source = source,
                SourceVolume = src.Name,
                Destination = destination,
                DestinationVolume = dst.Name,
                Policy = policy,
                Type = type ?? "data_protection",
                State = "snapmirrored",
                Status = "idle",
            };
            lock (destination.Sync) destination.Relations.Add(r);
            dst.IsDataProtection = true;
            // The first transfer runs synchronously inside this call, and each later Transfer does
            // the same, with the history entry's Start and End taken at the same moment; real
            // SnapMirror transfers run in the background and report progress while they copy.
            r.Transfer(null, "initialize");
            return r;
        }

        /// <summary>
        /// Only '|', '*' and '?' have a meaning here, and matching ignores case. ONTAP queries also
        /// accept operators such as '!', '&lt;', '&gt;' and '..' ranges, but this stub does not
        /// read them as operators. They stay literal characters, so a pattern like "!vol1" matches
        /// only a value spelled exactly that way.
        /// </summary>
        internal static bool Like(string value, string pattern)
        {
            // ONTAP query form: alternatives separated by '|', each may hold '*' and '?'.
            if (pattern == null) return true;
            foreach (string alt in pattern.Split('|'))
            {
                string p = alt.Trim();
                string regex = "^" + Regex.Escape(p).Replace("\\*", ".*").Replace("\\?", ".") + "$";
                if (Regex.IsMatch(value ?? string.Empty, regex, RegexOptions.IgnoreCase)) return true;
            }
            return false;
        }

        internal static bool InList(string value, IEnumerable<string> names)
        {
            return names == null || names.Any(n => Like(value, n));
        }
    }

    public class StorageSystem
    {
        internal readonly object Sync = new object();
        private static int nextId = 1;

        internal StorageSystem(string name, string userName, string password)
        {
            Name = name;
            UserName = userName;
            Password = password;
            Uuid = Guid.NewGuid().ToString();
            OntapiMajorVersion = 1;
            OntapiMinorVersion = 180;
            // A new system reports ONTAP 9.8 and ONTAPI 1.180 until a caller or the XML file sets
            // other values, whereas a real system reports the release it actually runs.
            Version = "9.8";
            CloneSplitBytesPerSecond = 64L * 1024 * 1024;
            SerialNumber = (4000000 + NextId()).ToString(CultureInfo.InvariantCulture);
            // Every vserver has a "default" export policy.
            ExportPolicies.Add(new ExportPolicy { Name = "default", Id = NextExportPolicyId() });
        }

        private int exportPolicyIds;
        internal int NextExportPolicyId() { return ++exportPolicyIds; }

        internal static int NextId() { return System.Threading.Interlocked.Increment(ref nextId); }

        public string Name { get; private set; }
        public string UserName { get; private set; }
        public string Password { get; private set; }
        public string Uuid { get; private set; }
        public int OntapiMajorVersion { get; set; }
        public int OntapiMinorVersion { get; set; }
        public string Version { get; set; }
        public string IscsiNodeName { get; set; }
        /// <summary>How fast a clone split copies the blocks a clone shares with its parent.</summary>
        public long CloneSplitBytesPerSecond { get; set; }
        internal string SerialNumber { get; private set; }

        internal readonly Dictionary<string, Aggregate> Aggregates = new Dictionary<string, Aggregate>(StringComparer.OrdinalIgnoreCase);
        internal readonly List<Volume> Volumes = new List<Volume>();
        internal readonly Dictionary<string, string> Features = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        internal readonly List<NetInterface> NetInterfaces = new List<NetInterface>();
        internal readonly List<IscsiConnection> IscsiConnections = new List<IscsiConnection>();
        /// <summary>The initiator node names of the hosts logged in to this system over iSCSI.</summary>
        internal readonly List<string> IscsiSessions = new List<string>();
        internal readonly List<Igroup> Igroups = new List<Igroup>();
        internal readonly List<Portset> Portsets = new List<Portset>();
        internal readonly List<ExportPolicy> ExportPolicies = new List<ExportPolicy>();
        internal readonly List<CifsShare> CifsShares = new List<CifsShare>();
        internal readonly List<EmsMessage> EmsLog = new List<EmsMessage>();
        internal readonly List<SnapmirrorRelation> Relations = new List<SnapmirrorRelation>();
        internal readonly List<SnapmirrorHistory> MirrorHistory = new List<SnapmirrorHistory>();
        internal readonly List<SnapmirrorPolicy> MirrorPolicies = new List<SnapmirrorPolicy>();
        internal readonly List<ShadowCopySet> ShadowCopySets = new List<ShadowCopySet>();
        internal readonly List<Job> Jobs = new List<Job>();
        internal CifsServer Cifs;

        internal bool Answers(string nameOrAddress)
        {
            return string.Equals(Name, nameOrAddress, StringComparison.OrdinalIgnoreCase)
                || NetInterfaces.Any(n => string.Equals(n.Address, nameOrAddress, StringComparison.OrdinalIgnoreCase));
        }

        public void AddAggregate(string name, long sizeBytes)
        {
            lock (Sync) Aggregates[name] = new Aggregate { Name = name, Size = sizeBytes };
        }

        /// <summary>Sets a feature's licence status as Get-NcFeatureStatus reports it ("on", "off", ...).</summary>
        public void SetFeature(string name, string status)
        {
            lock (Sync) Features[name] = status;
        }

        public void AddNetInterface(string name, string address, params string[] dataProtocols)
        {
            lock (Sync) NetInterfaces.Add(new NetInterface { Name = name, Address = address, Protocols = dataProtocols ?? new string[0] });
        }

        /// <summary>Records an iSCSI session that a host holds to one of this system's interfaces.</summary>
        public void AddIscsiConnection(string localAddress, int localPort, string tpgroupName, int tpgroupTag)
        {
            lock (Sync) IscsiConnections.Add(new IscsiConnection { LocalAddress = localAddress, LocalPort = localPort, TpgroupName = tpgroupName, TpgroupTag = tpgroupTag });
        }

        /// <summary>Records an iSCSI session that a host (initiator node name) holds with this system.</summary>
        public void AddIscsiSession(string initiatorNodeName)
        {
            lock (Sync) IscsiSessions.Add(initiatorNodeName);
        }

        public void SetCifsServer(string name, string domain)
        {
            lock (Sync) Cifs = new CifsServer { Name = name, Domain = domain };
        }

        public void AddSnapmirrorPolicy(string name)
        {
            lock (Sync)
                if (!MirrorPolicies.Any(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)))
                    MirrorPolicies.Add(new SnapmirrorPolicy { Name = name });
        }

        /// <summary>Adds an EMS event to the system's log, as the system itself would record it.</summary>
        public void AddEmsMessage(string messageName, string severity, string eventText)
        {
            lock (Sync) LogEms(messageName, severity, eventText, Name);
        }

        /// <summary>The system's EMS log, one "message-name: event" line per entry, oldest first.</summary>
        public IEnumerable<string> EmsEntries()
        {
            lock (Sync) return EmsLog.Select(m => m.MessageName + ": " + m.Event).ToList();
        }

        /// <summary>Creates a volume directly (as one made outside SnapDrive).</summary>
        public void AddVolume(string name, string aggregate, long sizeBytes, string junctionPath)
        {
            lock (Sync) CreateVolume(name, aggregate, sizeBytes, junctionPath);
        }

        /// <summary>Creates a CIFS share of a namespace path directly (as one made outside SnapDrive).</summary>
        public void AddCifsShare(string name, string path)
        {
            lock (Sync) CreateCifsShare(name, path);
        }

        /// <summary>Writes a file of the given size into a volume, making its directories.</summary>
        public void WriteFile(string volume, string path, long size)
        {
            lock (Sync)
            {
                Volume v = FindVolume(volume);
                if (v == null) throw new ArgumentException("No volume " + volume);
                v.WriteFile(path, size);
            }
        }

        public void AddQtree(string volume, string qtree, string securityStyle)
        {
            lock (Sync)
            {
                Volume v = FindVolume(volume);
                if (v == null) throw new ArgumentException("No volume " + volume);
                v.Qtrees.Add(new Qtree { Name = qtree, Id = v.Qtrees.Count, SecurityStyle = securityStyle, Status = "normal" });
                v.MakeDirectory("/" + qtree);
            }
        }

        public bool HasVolume(string name) { lock (Sync) return FindVolume(name) != null; }

        public bool HasSnapshot(string volume, string snapshot)
        {
            lock (Sync) { Volume v = FindVolume(volume); return v != null && v.FindSnapshot(snapshot) != null; }
        }

        public bool HasFile(string volume, string path)
        {
            lock (Sync) { Volume v = FindVolume(volume); return v != null && v.Files.ContainsKey(FileNode.Normalize(path)); }
        }

        public IEnumerable<string> SnapshotNames(string volume)
        {
            lock (Sync) { Volume v = FindVolume(volume); return v == null ? new List<string>() : v.Snapshots.Select(s => s.Name).ToList(); }
        }

        internal bool IsLicensed(string feature)
        {
            string status;
            return Features.TryGetValue(feature, out status) && (string.Equals(status, "on", StringComparison.OrdinalIgnoreCase) || string.Equals(status, "available", StringComparison.OrdinalIgnoreCase));
        }

        internal void RequireLicense(string feature)
        {
            if (!IsLicensed(feature))
                throw new OntapException(13001, string.Format("The {0} license is not enabled on {1}.", feature, Name));
        }

        internal Volume FindVolume(string name)
        {
            if (name == null) return null;
            if (name.StartsWith("/vol/", StringComparison.Ordinal)) name = name.Substring(5).TrimEnd('/');
            return Volumes.FirstOrDefault(v => string.Equals(v.Name, name, StringComparison.Ordinal));
        }

        internal Volume RequireVolume(string name)
        {
            Volume v = FindVolume(name);
            if (v == null) throw new OntapException(13040, string.Format("Volume \"{0}\" does not exist in Vserver \"{1}\".", name, Name));
            return v;
        }

        /// <summary>The volume and volume path of a path "/vol/name/rest" (or of "rest" in the given volume).</summary>
        internal Volume VolumeOfPath(string path, string volumeName, out string relative)
        {
            string p = (path ?? string.Empty).Replace('\\', '/');
            if (p.StartsWith("/vol/", StringComparison.Ordinal))
            {
                string rest = p.Substring(5);
                int slash = rest.IndexOf('/');
                string name = slash < 0 ? rest : rest.Substring(0, slash);
                relative = FileNode.Normalize(slash < 0 ? "/" : rest.Substring(slash));
                return RequireVolume(string.IsNullOrEmpty(volumeName) ? name : volumeName);
            }
            if (string.IsNullOrEmpty(volumeName))
                throw new OntapException(13115, string.Format("Invalid path \"{0}\": a path starts with /vol/<volume>.", path));
            relative = FileNode.Normalize(p);
            return RequireVolume(volumeName);
        }

        /// <summary>The volume a namespace path (junction path based, as CIFS shares use) lies in, and the path within it.</summary>
        internal Volume VolumeOfNamespacePath(string path, out string relative)
        {
            string p = FileNode.Normalize(path);
            Volume best = null;
            foreach (Volume v in Volumes.Where(x => !string.IsNullOrEmpty(x.JunctionPath)))
            {
                string j = FileNode.Normalize(v.JunctionPath);
                if ((p == j || p.StartsWith(j == "/" ? "/" : j + "/", StringComparison.Ordinal)) && (best == null || j.Length > best.JunctionPath.Length))
                    best = v;
            }
            relative = best == null ? null : FileNode.Normalize(p.Substring(FileNode.Normalize(best.JunctionPath).Length));
            return best;
        }

        internal Volume CreateVolume(string name, string aggregate, long size, string junctionPath)
        {
            if (string.IsNullOrEmpty(name)) throw new OntapException(13115, "Invalid volume name.");
            if (FindVolume(name) != null) throw new OntapException(17, string.Format("Volume \"{0}\" already exists in Vserver \"{1}\".", name, Name));
            if (aggregate == null || !Aggregates.ContainsKey(aggregate))
                throw new OntapException(14420, string.Format("Aggregate \"{0}\" does not exist or is not assigned to Vserver \"{1}\".", aggregate, Name));
            if (size > AggregateFree(aggregate))
                throw new OntapException(28, string.Format("Insufficient space in aggregate \"{0}\" to create volume \"{1}\".", aggregate, name));
            if (!string.IsNullOrEmpty(junctionPath) && Volumes.Any(v => string.Equals(v.JunctionPath, junctionPath, StringComparison.Ordinal)))
                throw new OntapException(13001, string.Format("Junction path \"{0}\" is already in use.", junctionPath));
            Volume vol = new Volume(this, name, aggregate, size) { JunctionPath = junctionPath };
            Volumes.Add(vol);
            return vol;
        }

        internal CifsShare CreateCifsShare(string name, string path)
        {
            Commands.NasCommands.RequireCifsServer(this);
            if (CifsShares.Any(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase)))
                throw new OntapException(17, string.Format("Share \"{0}\" already exists in Vserver \"{1}\".", name, Name));
            string rel;
            Volume v = VolumeOfNamespacePath(path, out rel);
            FileNode dir;
            if (v == null || !v.Files.TryGetValue(rel, out dir) || !dir.IsDirectory)
                throw Commands.SnapshotCommands.NoSuchFile(path);
            CifsShare share = new CifsShare
            {
                Name = name,
                Path = FileNode.Normalize(path),
                ShareProperties = new[] { "oplocks", "browsable", "changenotify" },
                SymlinkProperties = new[] { "enable" },
            };
            CifsShares.Add(share);
            return share;
        }

        internal long AggregateFree(string aggregate)
        {
            Aggregate a;
            if (!Aggregates.TryGetValue(aggregate, out a)) return 0;
            return a.Size - Volumes.Where(v => string.Equals(v.Aggregate, aggregate, StringComparison.OrdinalIgnoreCase) && v.ParentVolume == null).Sum(v => v.Size)
                            - Volumes.Where(v => string.Equals(v.Aggregate, aggregate, StringComparison.OrdinalIgnoreCase) && v.ParentVolume != null).Sum(v => v.OwnBytes);
        }

        internal EmsMessage LogEms(string messageName, string severity, string eventText, string source)
        {
            EmsMessage m = new EmsMessage
            {
                SeqNum = EmsLog.Count + 1,
                Time = DateTime.Now,
                MessageName = messageName,
                Severity = severity,
                Event = eventText,
                Source = source,
                Node = Name,
            };
            EmsLog.Add(m);
            return m;
        }

        internal Job StartJob(string name, string volume)
        {
            Job j = new Job { Id = Jobs.Count + 1, Name = name, Volume = volume, State = "running" };
            Jobs.Add(j);
            return j;
        }

        internal string NewOperationId()
        {
            return Guid.NewGuid().ToString();
        }
    }

    /// <summary>An error the storage system answers with (ONTAP errno and reason).</summary>
    public class OntapException : Exception
    {
        public OntapException(int errno, string reason) : base(reason) { Errno = errno; }
        public int Errno { get; private set; }
    }

    internal class Aggregate
    {
        public string Name;
        public long Size;
        public string Uuid = Guid.NewGuid().ToString();
    }

    internal class FileNode
    {
        public bool IsDirectory;
        public long Size;
        public long Inode;
        public DateTime Created;
        public DateTime Modified;
        public DateTime Accessed;
        public FileNode Copy() { return (FileNode)MemberwiseClone(); }

        internal static string Normalize(string path)
        {
            string p = "/" + (path ?? string.Empty).Replace('\\', '/').Trim('/');
            while (p.Contains("//")) p = p.Replace("//", "/");
            return p;
        }
    }

    internal class Volume
    {
        private static long nextInode = 100;

        public Volume(StorageSystem owner, string name, string aggregate, long size)
        {
            Owner = owner;
            Name = name;
            Aggregate = aggregate;
            Size = size;
            Uuid = Guid.NewGuid().ToString();
            State = "online";
            SecurityStyle = "unix";
            Type = "rw";
            SnapshotReserve = 5;
            Files["/"] = new FileNode { IsDirectory = true, Created = DateTime.Now, Modified = DateTime.Now, Accessed = DateTime.Now, Inode = 64 };
            Qtrees.Add(new Qtree { Name = string.Empty, Id = 0, SecurityStyle = SecurityStyle, Status = "normal" });
        }

        public StorageSystem Owner;
        public string Name;
        public string Aggregate;
        public long Size;
        public string Uuid;
        public string JunctionPath;
        public string State;
        public string SecurityStyle;
        public string ExportPolicy = "default";
        public string SnapshotPolicy = "default";
        public string Comment;
        public string Type;
        public string SpaceReserve = "volume";
        public int SnapshotReserve;
        public int? FractionalReserve;
        public bool IsDataProtection;
        public long? TotalFiles;
        public readonly Dictionary<string, string> Options = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public readonly Dictionary<string, object> Autosize = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        public readonly Dictionary<string, object> Settings = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        public readonly SortedDictionary<string, FileNode> Files = new SortedDictionary<string, FileNode>(StringComparer.Ordinal);
        public readonly List<Snapshot> Snapshots = new List<Snapshot>();
        public readonly List<Qtree> Qtrees = new List<Qtree>();
        public readonly List<Lun> Luns = new List<Lun>();
        public string ParentVolume;
        public string ParentSnapshot;
        /// <summary>Bytes a clone has written since it was made (what splitting it would copy is the rest).</summary>
        public long OwnBytes;
        public CloneSplit Split;

        public long UsedBytes
        {
            // A space-reserved LUN holds its whole size; a thin one holds nothing until written.
            get { return Files.Values.Where(f => !f.IsDirectory).Sum(f => f.Size) + Luns.Where(l => l.Reserved).Sum(l => l.Size); }
        }

        public Snapshot FindSnapshot(string name)
        {
            return Snapshots.FirstOrDefault(s => string.Equals(s.Name, name, StringComparison.Ordinal));
        }

        public void MakeDirectory(string path)
        {
            path = FileNode.Normalize(path);
            if (Files.ContainsKey(path)) return;
            int slash = path.LastIndexOf('/');
            if (slash > 0) MakeDirectory(path.Substring(0, slash));
            DateTime now = DateTime.Now;
            Files[path] = new FileNode { IsDirectory = true, Created = now, Modified = now, Accessed = now, Inode = System.Threading.Interlocked.Increment(ref nextInode) };
        }

        public void WriteFile(string path, long size)
        {
            path = FileNode.Normalize(path);
            int slash = path.LastIndexOf('/');
            if (slash > 0) MakeDirectory(path.Substring(0, slash));
            DateTime now = DateTime.Now;
            FileNode existing;
            if (Files.TryGetValue(path, out existing) && !existing.IsDirectory)
            {
                existing.Size = size;
                existing.Modified = now;
            }
            else
            {
                Files[path] = new FileNode { Size = size, Created = now, Modified = now, Accessed = now, Inode = System.Threading.Interlocked.Increment(ref nextInode) };
            }
            if (ParentVolume != null) OwnBytes += size;
        }

        /// <summary>
        /// The files a volume path names, and the path within them: "/a/b" is in the active file
        /// system, "/.snapshot/s/a/b" in snapshot s (snap is set then).
        /// </summary>
        public SortedDictionary<string, FileNode> Resolve(string path, out string relative, out Snapshot snap)
        {
            relative = FileNode.Normalize(path);
            snap = null;
            if (relative == "/.snapshot" || relative.StartsWith("/.snapshot/", StringComparison.Ordinal))
            {
                string rest = relative.Length > 11 ? relative.Substring(11) : string.Empty;
                int slash = rest.IndexOf('/');
                string name = slash < 0 ? rest : rest.Substring(0, slash);
                if (name.Length == 0) { relative = "/.snapshot"; return null; }
                snap = FindSnapshot(name);
                if (snap == null)
                    throw new OntapException(2, string.Format("No such file or directory: /vol/{0}{1}", Name, relative));
                relative = slash < 0 ? "/" : FileNode.Normalize(rest.Substring(slash));
                return snap.Files;
            }
            return Files;
        }

        public SortedDictionary<string, FileNode> CopyFiles()
        {
            var copy = new SortedDictionary<string, FileNode>(StringComparer.Ordinal);
            foreach (var kv in Files) copy[kv.Key] = kv.Value.Copy();
            return copy;
        }
    }

    internal class Snapshot
    {
        public string Name;
        public DateTime Created;
        public string InstanceUuid = Guid.NewGuid().ToString();
        public string VersionUuid = Guid.NewGuid().ToString();
        public string SnapmirrorLabel;
        public SortedDictionary<string, FileNode> Files;
        public long Size;
        /// <summary>What holds the snapshot (a clone volume, a SnapMirror relation); a held snapshot is busy.</summary>
        public readonly List<string> Owners = new List<string>();
    }

    internal class Lun
    {
        /// <summary>The LUN's path within its volume ("/name" or "/qtree/name").</summary>
        public string Name;
        public string Qtree;
        public long Size;
        public bool Reserved;
        public string OsType;
        public string Comment;
        public string SerialNumber;
        public string Uuid = Guid.NewGuid().ToString();
        public readonly List<LunMap> Maps = new List<LunMap>();
        public readonly Dictionary<string, string> Attributes = new Dictionary<string, string>(StringComparer.Ordinal);
    }

    internal class LunMap
    {
        public Igroup Igroup;
        public int LunId;
    }

    internal class Qtree
    {
        public string Name;
        public int Id;
        public string SecurityStyle;
        public string Status;
    }

    internal class CloneSplit
    {
        public Job Job;
        public DateTime Started;
        public long BlocksTotal;
        public long BlocksDone;
        public long InodesTotal;
    }

    internal class Job
    {
        public int Id;
        public string Name;
        public string Volume;
        /// <summary>running, paused, stopped, succeeded, error, idle, deleted</summary>
        public string State;
        public string Completion;
    }

    internal class NetInterface
    {
        public string Name;
        public string Address;
        public string[] Protocols;
    }

    internal class IscsiConnection
    {
        public string LocalAddress;
        public int LocalPort;
        public string TpgroupName;
        public int TpgroupTag;
    }

    internal class Igroup
    {
        public string Name;
        public string Protocol;
        public string OsType;
        public string Portset;
        public string Uuid = Guid.NewGuid().ToString();
        public readonly List<string> Initiators = new List<string>();
    }

    internal class Portset
    {
        public string Name;
        public string Protocol;
        public readonly List<string> Ports = new List<string>();
    }

    internal class ExportPolicy
    {
        public string Name;
        public int Id;
        public readonly List<ExportRule> Rules = new List<ExportRule>();
    }

    internal class ExportRule
    {
        public int Index;
        public string ClientMatch;
        public string[] Protocol;
        public string[] RoRule;
        public string[] RwRule;
        public string[] SuperUser;
        public string Anon;
        public string ChownMode;
        public string NtfsUnixSecurityOps;
        public bool? AllowDev;
        public bool? AllowSetUid;
    }

    internal class CifsServer
    {
        public string Name;
        public string Domain;
    }

    internal class CifsShare
    {
        public string Name;
        public string Path;
        public string Comment;
        public int? FileUmask;
        public int? DirUmask;
        public long? AttributeCacheTtl;
        public string[] ShareProperties;
        public string[] SymlinkProperties;
    }

    internal class EmsMessage
    {
        public long SeqNum;
        public DateTime Time;
        public string MessageName;
        public string Severity;
        public string Event;
        public string Source;
        public string Node;
    }

    internal class ShadowCopySet
    {
        public string ClientId;
        public string SetId;
        public string ShadowCopyId;
        public readonly List<string> Files = new List<string>();
        public bool Saved;
    }

    internal class SnapmirrorPolicy
    {
        public string Name;
        public readonly List<SnapmirrorPolicyRule> Rules = new List<SnapmirrorPolicyRule>();
    }

    internal class SnapmirrorPolicyRule
    {
        public string Label;
        public long Keep;
        public long? Warn;
        public bool Preserve;
    }

    internal class SnapmirrorHistory
    {
        public string OperationId;
        public string OperationType;
        public string Result;
        public string AdditionalInfo;
        public SnapmirrorRelation Relation;
        public string SourceVolume;
        public string SourceVserver;
        public string DestinationVolume;
        public string DestinationVserver;
        public DateTime Start;
        public DateTime End;
    }

    public class SnapmirrorRelation
    {
        internal StorageSystem Source;
        internal string SourceVolume;
        internal StorageSystem Destination;
        internal string DestinationVolume;
        internal string Policy;
        internal string Type;
        internal string State;
        internal string Status;
        internal string NewestSnapshot;
        internal DateTime? NewestSnapshotTime;
        internal long? MaxTransferRate;
        internal string RelationshipId = Guid.NewGuid().ToString();

        internal string SourceLocation { get { return Source.Name + ":" + SourceVolume; } }
        internal string DestinationLocation { get { return Destination.Name + ":" + DestinationVolume; } }

        /// <summary>
        /// One transfer: takes a snapshot of the source (or uses the named one), copies it with the
        /// source's snapshots the policy keeps to the destination, and makes the destination's
        /// contents those of the transferred snapshot.
        /// </summary>
        internal SnapmirrorHistory Transfer(string sourceSnapshot, string operation)
        {
            // Two systems are always locked in the same order, so transfers in opposite directions cannot deadlock.
            object first = string.CompareOrdinal(Source.Uuid, Destination.Uuid) <= 0 ? Source.Sync : Destination.Sync;
            object second = first == Source.Sync ? Destination.Sync : Source.Sync;
            lock (first)
            lock (second)
            {
                Volume src = Source.RequireVolume(SourceVolume);
                Volume dst = Destination.RequireVolume(DestinationVolume);
                Snapshot snap;
                if (string.IsNullOrEmpty(sourceSnapshot))
                {
                    string name = string.Format(CultureInfo.InvariantCulture, "snapmirror.{0}_{1}.{2:yyyy-MM-dd_HHmmss}", Source.Uuid, RelationshipId.Substring(0, 8), DateTime.Now);
                    for (int n = 1; src.FindSnapshot(name) != null || dst.FindSnapshot(name) != null; n++)
                        name = string.Format(CultureInfo.InvariantCulture, "snapmirror.{0}_{1}.{2:yyyy-MM-dd_HHmmss}_{3}", Source.Uuid, RelationshipId.Substring(0, 8), DateTime.Now, n);
                    snap = new Snapshot
                    {
                        Name = name,
                        Created = DateTime.Now,
                        Files = src.CopyFiles(),
                        Size = src.UsedBytes,
                    };
                    snap.Owners.Add("snapmirror");
                    foreach (Snapshot old in src.Snapshots.Where(s => s.Owners.Contains("snapmirror")).ToList())
                        old.Owners.Remove("snapmirror");
                    src.Snapshots.Add(snap);
                }
                else
                {
                    snap = src.FindSnapshot(sourceSnapshot);
                    if (snap == null) throw new OntapException(13023, string.Format("Snapshot copy \"{0}\" does not exist on volume \"{1}\".", sourceSnapshot, SourceVolume));
                }
                // Every source snapshot the destination does not hold yet comes across (a mirror
                // keeps the source's snapshots; labelled ones are what a vault keeps).
                foreach (Snapshot s in src.Snapshots.Where(s => s.Created <= snap.Created))
                {
                    if (dst.FindSnapshot(s.Name) != null) continue;
                    dst.Snapshots.Add(new Snapshot
                    {
                        Name = s.Name,
                        Created = s.Created,
                        InstanceUuid = Guid.NewGuid().ToString(),
                        VersionUuid = s.VersionUuid,
                        SnapmirrorLabel = s.SnapmirrorLabel,
                        Files = CopyOf(s.Files),
                        Size = s.Size,
                    });
                }
                dst.Files.Clear();
                foreach (var kv in snap.Files) dst.Files[kv.Key] = kv.Value.Copy();
                NewestSnapshot = snap.Name;
                NewestSnapshotTime = snap.Created;
                Status = "idle";
                var h = new SnapmirrorHistory
                {
                    OperationId = Destination.NewOperationId(),
                    OperationType = operation,
                    Result = "success",
                    Relation = this,
                    SourceVolume = SourceVolume,
                    SourceVserver = Source.Name,
                    DestinationVolume = DestinationVolume,
                    DestinationVserver = Destination.Name,
                    Start = DateTime.Now,
                    End = DateTime.Now,
                };
                Destination.MirrorHistory.Add(h);
                return h;
            }
        }

        internal static SortedDictionary<string, FileNode> CopyOf(SortedDictionary<string, FileNode> files)
        {
            var copy = new SortedDictionary<string, FileNode>(StringComparer.Ordinal);
            foreach (var kv in files) copy[kv.Key] = kv.Value.Copy();
            return copy;
        }
    }
}
