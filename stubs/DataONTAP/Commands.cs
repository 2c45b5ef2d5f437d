// Stand-in for the ONTAP PowerShell toolkit (module DataONTAP): what its *-Nc* commands share
// (the controller they act on, errors as the storage system gives them) and the connection,
// system and EMS commands. Each command acts on the in-memory storage system of StorageSystems.cs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Management.Automation;
using System.Runtime.InteropServices;
using System.Security;
using System.Xml;
using System.Xml.Linq;
using DataONTAP.C.Types;
using GaldaLor.Ontapi;

namespace DataONTAP.StandIn.Commands
{
    /// <summary>
    /// A toolkit command: it acts on the controller given with -Controller, else on the one the
    /// last Connect-NcController of this runspace connected to ($CurrentNcController).
    /// </summary>
    public abstract class NcCommand : PSCmdlet
    {
        internal const string CurrentControllerVariable = "CurrentNcController";

        [Parameter]
        public NcController Controller { get; set; }

        internal NcController ControllerInUse { get; private set; }
        internal StorageSystem Storage { get; private set; }

        /// <summary>Whether the command takes the storage system's lock itself (commands that reach two systems).</summary>
        internal virtual bool LocksItself { get { return false; } }

        protected override void ProcessRecord()
        {
            try
            {
                ControllerInUse = Controller ?? GetVariableValue(CurrentControllerVariable) as NcController;
                if (ControllerInUse == null)
                    throw new OntapException(13001, "Value cannot be null. There is no current controller: connect with Connect-NcController or give -Controller.");
                Storage = StorageSystems.Find(ControllerInUse.Name);
                if (Storage == null)
                    throw new OntapException(13001, string.Format("Could not connect to {0}: no such storage system.", ControllerInUse.Name));
                if (LocksItself) Run();
                else lock (Storage.Sync) Run();
            }
            catch (OntapException e)
            {
                ThrowTerminatingError(new ErrorRecord(e, "ApiException", ErrorCategory.InvalidOperation, ControllerInUse));
            }
        }

        internal abstract void Run();

        internal void Emit(NcObject o)
        {
            o.NcController = ControllerInUse;
            WriteObject(o);
        }

        internal static OntapException Error(int errno, string format, params object[] args)
        {
            return new OntapException(errno, string.Format(CultureInfo.InvariantCulture, format, args));
        }

        /// <summary>Names given as a list or as one comma separated string ("a,b").</summary>
        internal static string[] Names(string[] names)
        {
            if (names == null) return null;
            return names.SelectMany(n => (n ?? string.Empty).Split(',')).Select(n => n.Trim()).Where(n => n.Length > 0).ToArray();
        }

        internal static uint UnixTime(DateTime t)
        {
            return (uint)(t.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }

        /// <summary>Parses a size such as "20g", "500MB", "1t" or a plain number of bytes.</summary>
        internal static long ParseSize(string size)
        {
            if (string.IsNullOrEmpty(size)) throw Error(13115, "Invalid size \"{0}\".", size);
            string s = size.Trim().ToLowerInvariant();
            if (s.EndsWith("b") && s.Length > 1 && !char.IsDigit(s[s.Length - 2])) s = s.Substring(0, s.Length - 1);
            long factor = 1;
            char unit = s[s.Length - 1];
            string units = "kmgtp";
            int u = units.IndexOf(unit);
            if (u >= 0)
            {
                for (int i = 0; i <= u; i++) factor *= 1024;
                s = s.Substring(0, s.Length - 1);
            }
            decimal number;
            if (!decimal.TryParse(s, NumberStyles.Number, CultureInfo.InvariantCulture, out number) || number <= 0)
                throw Error(13115, "Invalid size \"{0}\".", size);
            return (long)(number * factor);
        }
    }

    [Cmdlet("Connect", "NcController")]
    public class ConnectNcController : PSCmdlet
    {
        [Parameter(Mandatory = true, Position = 0)]
        public string Name { get; set; }

        [Parameter]
        public PSCredential Credential { get; set; }

        /// <summary>
        /// HTTP, HTTPS, Port and Timeout are accepted but never read in this stub, whereas the
        /// toolkit's Connect-NcController uses them to choose the transport, the port and the time
        /// limit of the connection it opens.
        /// </summary>
        [Parameter]
        public SwitchParameter HTTP { get; set; }

        [Parameter]
        public SwitchParameter HTTPS { get; set; }

        [Parameter]
        public int? Port { get; set; }

        [Parameter]
        public int? Timeout { get; set; }

        protected override void ProcessRecord()
        {
            // The name is only looked up among the in-memory storage systems, where the toolkit
            // resolves it on the network and opens a connection to that system.
            StorageSystem system = StorageSystems.Find(Name);
            if (system == null)
            {
                ThrowTerminatingError(new ErrorRecord(new System.Net.WebException(string.Format("The remote name could not be resolved: '{0}'", Name)),
                    "ConnectionFailed", ErrorCategory.ConnectionError, Name));
                return;
            }
            // The stub fails at once when -Credential is missing, unlike the toolkit, which also
            // looks for credentials saved for the controller with Add-NcCredential. The stub's
            // check is a local comparison with the stored user name and password, where the
            // toolkit's check is done by the storage system it reaches.
            if (Credential == null
                || !string.Equals(Credential.UserName, system.UserName, StringComparison.OrdinalIgnoreCase)
                || PlainText(Credential.Password) != system.Password)
            {
                ThrowTerminatingError(new ErrorRecord(new UnauthorizedAccessException(string.Format("Incorrect credentials for {0}.", Name)),
                    "AuthenticationFailed", ErrorCategory.AuthenticationError, Name));
                return;
            }
            // Mode is always "Cluster" and Vserver is always the system's own name in this stub.
            // The toolkit reads the mode from the system it reaches and leaves Vserver empty
            // unless -Vserver is given, a parameter this stub does not have.
            NcController controller = new NcController(Name)
            {
                Vserver = system.Name,
                OntapiMajorVersion = system.OntapiMajorVersion,
                OntapiMinorVersion = system.OntapiMinorVersion,
                Version = system.Version,
                Mode = "Cluster",
            };
            SessionState.PSVariable.Set(NcCommand.CurrentControllerVariable, controller);
            WriteObject(controller);
        }

        private static string PlainText(SecureString s)
        {
            if (s == null) return null;
            IntPtr p = Marshal.SecureStringToGlobalAllocUnicode(s);
            try { return Marshal.PtrToStringUni(p); }
            finally { Marshal.ZeroFreeGlobalAllocUnicode(p); }
        }
    }

    [Cmdlet("Get", "NcSystemOntapiVersion")]
    public class GetNcSystemOntapiVersion : NcCommand
    {
        internal override void Run()
        {
            Emit(new OntapiVersionInfo { MajorVersion = Storage.OntapiMajorVersion, MinorVersion = Storage.OntapiMinorVersion });
        }
    }

    [Cmdlet("Get", "NcFeatureStatus")]
    public class GetNcFeatureStatus : NcCommand
    {
        internal override void Run()
        {
            foreach (var f in Storage.Features)
                Emit(new DataONTAP.C.Types.Feature.ManagedFeatureStatusInfo { FeatureName = f.Key, Status = f.Value });
        }
    }

    [Cmdlet("Get", "NcVserver")]
    public class GetNcVserver : NcCommand
    {
        internal override void Run()
        {
            // Only one Vserver is emitted here, with its type fixed at "data" and its state at
            // "running". The toolkit's Get-NcVserver lists every Vserver of the cluster, admin and
            // node ones included, each with its actual type and state.
            Emit(new DataONTAP.C.Types.Vserver.VserverInfo
            {
                VserverName = Storage.Name,
                VserverType = "data",
                State = "running",
                Uuid = Storage.Uuid,
                AggrList = Storage.Aggregates.Keys.ToArray(),
                VserverAggrInfoList = Storage.Aggregates.Values.Select(a => new DataONTAP.C.Types.Vserver.VserverAggrInfo
                {
                    AggrName = a.Name,
                    AggrAvailsize = Storage.AggregateFree(a.Name),
                    NcController = ControllerInUse,
                }).ToArray(),
            });
        }
    }

    [Cmdlet("Get", "NcNetInterface")]
    public class GetNcNetInterface : NcCommand
    {
        [Parameter(Position = 0)]
        public string[] Name { get; set; }

        internal override void Run()
        {
            string[] names = Names(Name);
            foreach (NetInterface n in Storage.NetInterfaces.Where(n => StorageSystems.InList(n.Name, names)))
                Emit(new NetInterfaceInfo { Vserver = Storage.Name, InterfaceName = n.Name, Address = n.Address, DataProtocols = n.Protocols });
        }
    }

    [Cmdlet("Get", "NcIscsiNodeName")]
    public class GetNcIscsiNodeName : NcCommand
    {
        internal override void Run()
        {
            if (string.IsNullOrEmpty(Storage.IscsiNodeName))
                throw Error(15698, "The iSCSI service does not exist on Vserver \"{0}\".", Storage.Name);
            Emit(new IscsiNodeNameInfo { Name = Storage.IscsiNodeName, Vserver = Storage.Name });
        }
    }

    [Cmdlet("Get", "NcIscsiConnection")]
    public class GetNcIscsiConnection : NcCommand
    {
        internal override void Run()
        {
            foreach (IscsiConnection c in Storage.IscsiConnections)
                Emit(new IscsiConnectionInfo { Vserver = Storage.Name, LocalIpAddress = c.LocalAddress, LocalIpPort = c.LocalPort, TpgroupName = c.TpgroupName, TpgroupTag = c.TpgroupTag });
        }
    }

    [Cmdlet("Invoke", "NcEmsAutosupportLog")]
    public class InvokeNcEmsAutosupportLog : NcCommand
    {
        private static readonly string[] Levels = { "emerg", "alert", "crit", "err", "warn", "notice", "info", "debug" };

        [Parameter] public string AppVersion { get; set; }
        [Parameter] public string ComputerName { get; set; }
        [Parameter] public string Category { get; set; }
        [Parameter] public int? EventId { get; set; }
        [Parameter] public string EventSource { get; set; }
        [Parameter] public string EventDescription { get; set; }
        [Parameter] public int? LogLevel { get; set; }
        [Parameter] public SwitchParameter GenerateAutosupport { get; set; }

        internal override void Run()
        {
            foreach (var input in new[] { Tuple.Create("computer-name", (object)ComputerName), Tuple.Create("event-source", (object)EventSource),
                Tuple.Create("app-version", (object)AppVersion), Tuple.Create("category", (object)Category), Tuple.Create("event-description", (object)EventDescription),
                Tuple.Create("event-id", (object)EventId), Tuple.Create("log-level", (object)LogLevel) })
            {
                if (input.Item2 == null || input.Item2 as string == string.Empty)
                    throw Error(13115, "Missing input: {0}", input.Item1);
            }
            if (LogLevel < 0 || LogLevel >= Levels.Length)
                throw Error(13115, "Invalid value specified for \"log-level\": {0}", LogLevel);
            string level = Levels[LogLevel.Value];
            Storage.LogEms("app.log." + level, level,
                string.Format(CultureInfo.InvariantCulture, "{0}: {1}: {2} ({3}) {4}: {5}", ComputerName, EventSource, AppVersion, EventId, Category, EventDescription),
                EventSource);
            if (GenerateAutosupport)
                Storage.LogEms("callhome.client.app." + level, level, string.Format(CultureInfo.InvariantCulture, "{0}: {1}", ComputerName, Category), EventSource);
        }
    }

    [Cmdlet("Get", "NcCifsShadowCopyEmsMessage")]
    public class GetNcCifsShadowCopyEmsMessage : NcCommand
    {
        /// <summary>Pattern the event text must match ('*' and '?' allowed; without them, a part of the text).</summary>
        [Parameter]
        public string Event { get; set; }

        internal override void Run()
        {
            string pattern = string.IsNullOrEmpty(Event) ? "*" : (Event.IndexOfAny(new[] { '*', '?' }) < 0 ? "*" + Event + "*" : Event);
            foreach (EmsMessage m in Storage.EmsLog.Where(m => m.MessageName.StartsWith("cifs.shadowcopy.", StringComparison.OrdinalIgnoreCase) && StorageSystems.Like(m.Event, pattern)))
            {
                Emit(new DataONTAP.C.Types.Ems.EmsMessageInfo
                {
                    EmsSeverity = m.Severity,
                    Severity = m.Severity,
                    Event = m.Event,
                    EventXmlLen = m.Event.Length,
                    KernelGen = 0,
                    KernelSeqNum = m.SeqNum,
                    MessageName = m.MessageName,
                    Node = m.Node,
                    NumSuppressedSinceLast = 0,
                    SeqNum = m.SeqNum,
                    Source = m.Source,
                    TimeDT = m.Time,
                });
            }
        }
    }

    /// <summary>
    /// Sends one ONTAP API request given as XML. The storage system here answers
    /// volume-clone-create, clone-create and cifs-shadowcopy-restore-dir; the reply is the
    /// API's results element.
    /// </summary>
    [Cmdlet("Invoke", "NcSystemApi")]
    public class InvokeNcSystemApi : NcCommand
    {
        [Parameter(Mandatory = true, Position = 0)]
        public string RequestXML { get; set; }

        internal override void Run()
        {
            XElement request;
            try { request = XElement.Parse(RequestXML); }
            catch (XmlException e) { throw Error(13001, "Invalid API request: {0}", e.Message); }
            switch (request.Name.LocalName)
            {
                case "volume-clone-create": VolumeCommands.CreateVolumeClone(Storage, request); break;
                case "clone-create": SnapshotCommands.CreateFileClone(Storage, request); break;
                case "cifs-shadowcopy-restore-dir": SnapshotCommands.RestoreDirectory(Storage, request); break;
                default: throw Error(13005, "Unable to find API: {0}", request.Name.LocalName);
            }
            // The reply is an empty results element marked passed, with no output values. The
            // toolkit returns the results element that the storage system sends back, with the
            // API's output inside it.
            XmlDocument doc = new XmlDocument();
            XmlElement results = doc.CreateElement("results");
            results.SetAttribute("status", "passed");
            doc.AppendChild(results);
            WriteObject(results);
        }

        internal static string Text(XElement request, string name)
        {
            XElement e = request.Element(name);
            return e == null ? null : e.Value;
        }

        internal static bool Flag(XElement request, string name)
        {
            return string.Equals(Text(request, name), "true", StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>The ONTAPI version Get-NcSystemOntapiVersion reports.</summary>
    public class OntapiVersionInfo : NcObject
    {
        public int MajorVersion { get; set; }
        public int MinorVersion { get; set; }
    }

    public class NetInterfaceInfo : NcObject
    {
        public string Vserver { get; set; }
        public string InterfaceName { get; set; }
        public string Address { get; set; }
        public string[] DataProtocols { get; set; }
    }

    public class IscsiNodeNameInfo : NcObject
    {
        public string Name { get; set; }
        public string Vserver { get; set; }
    }

    public class IscsiConnectionInfo : NcObject
    {
        public string Vserver { get; set; }
        public string LocalIpAddress { get; set; }
        public int? LocalIpPort { get; set; }
        public string TpgroupName { get; set; }
        public int? TpgroupTag { get; set; }
    }
}

namespace GaldaLor.Ontapi.Filer.C.Snapmirror820
{
    using System.Linq;
    using DataONTAP.StandIn;

    /// <summary>The snapmirror-get-volume-status API: whether a volume takes part in SnapMirror, and how.</summary>
    public class SnapmirrorGetVolumeStatus
    {
        public string Volume { get; set; }

        public SnapmirrorGetVolumeStatusResult Invoke(NcController controller)
        {
            var result = new SnapmirrorGetVolumeStatusResult { APIStatus = "passed" };
            StorageSystem system = controller == null ? null : StorageSystems.Find(controller.Name);
            if (system == null)
            {
                result.Errno = 13001;
                result.APIStatus = "failed";
                result.FailureReason = string.Format("Could not connect to {0}: no such storage system.", controller == null ? null : controller.Name);
                return result;
            }
            lock (system.Sync)
            {
                if (system.FindVolume(Volume) == null)
                {
                    result.Errno = 13040;
                    result.APIStatus = "failed";
                    result.FailureReason = string.Format("Volume \"{0}\" does not exist in Vserver \"{1}\".", Volume, system.Name);
                    return result;
                }
            }
            var relations = StorageSystems.All.SelectMany(s => { lock (s.Sync) return s.Relations.ToList(); }).ToList();
            var asSource = relations.Where(r => r.Source == system && r.SourceVolume == Volume).ToList();
            var asDestination = relations.Where(r => r.Destination == system && r.DestinationVolume == Volume).ToList();
            result.IsSource = asSource.Count > 0;
            result.IsDestination = asDestination.Count > 0;
            result.IsTransferInProgress = asSource.Concat(asDestination).Any(r => r.Status == "transferring");
            result.IsTransferBroken = asSource.Concat(asDestination).Any(r => r.State == "broken-off");
            return result;
        }
    }
}
