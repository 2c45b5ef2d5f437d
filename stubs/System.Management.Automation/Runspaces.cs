// Stand-in for Windows PowerShell (System.Management.Automation.Runspaces): runspaces,
// pipelines and commands as the project's code drives them. A runspace keeps its own
// variables and the commands of the assemblies imported into it; a pipeline runs its
// commands through the engine (Engine.cs). Remote (WSMan) runspaces cannot be opened here.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Management.Automation;
using System.Reflection;

namespace System.Management.Automation.Runspaces
{
    internal enum RunspaceState { BeforeOpen = 0, Opened = 2, Closed = 3, Broken = 5 }

    public enum PipelineState { NotStarted = 0, Running = 1, Stopping = 2, Stopped = 3, Completed = 4, Failed = 5 }

    public enum AuthenticationMechanism { Default = 0, Negotiate = 2, Kerberos = 6 }

    public abstract class RunspaceConnectionInfo
    {
        internal abstract string ComputerName { get; }
        public virtual AuthenticationMechanism AuthenticationMechanism { get; set; }
    }

    public sealed class WSManConnectionInfo : RunspaceConnectionInfo
    {
        public WSManConnectionInfo(Uri uri)
        {
            if (uri == null) throw new ArgumentNullException("uri");
            ConnectionUri = uri;
        }
        internal Uri ConnectionUri { get; private set; }
        internal override string ComputerName { get { return ConnectionUri.Host; } }
        public AuthenticationMechanism ProxyAuthentication { get; set; }
    }

    public static class RunspaceFactory
    {
        public static Runspace CreateRunspace()
        {
            return new Runspace(null);
        }

        public static Runspace CreateRunspace(RunspaceConnectionInfo connectionInfo)
        {
            if (connectionInfo == null) throw new ArgumentNullException("connectionInfo");
            return new Runspace(connectionInfo);
        }
    }

    public class Runspace : IDisposable
    {
        /// <summary>
        /// The host's prompt for the password of a user name given to a credential parameter; a
        /// host without user interaction leaves it unset, and such a binding then fails.
        /// </summary>
        public static Func<string, PSCredential> PromptForCredential { get; set; }

        private readonly Dictionary<string, Type> commands = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
        private readonly List<Assembly> imported = new List<Assembly>();

        internal Runspace(RunspaceConnectionInfo connectionInfo)
        {
            ConnectionInfo = connectionInfo;
            State = RunspaceState.BeforeOpen;
            SessionState = new SessionState();
            SessionState.PSVariable.Set("true", true);
            SessionState.PSVariable.Set("false", false);
            SessionState.PSVariable.Set("null", null);
            SessionState.PSVariable.Set("VerbosePreference", ActionPreference.SilentlyContinue);
            ImportAssembly(typeof(Runspace).Assembly);
        }

        internal RunspaceConnectionInfo ConnectionInfo { get; private set; }
        internal RunspaceState State { get; private set; }
        internal SessionState SessionState { get; private set; }

        public void Open()
        {
            if (State != RunspaceState.BeforeOpen)
                throw new InvalidOperationException("Cannot open the runspace because it is not in the BeforeOpen state.");
            if (ConnectionInfo != null)
            {
                State = RunspaceState.Broken;
                throw new RuntimeException(string.Format("Connecting to remote server {0} failed with the following error message : remote PowerShell (WSMan) is not available on this machine.", ConnectionInfo.ComputerName));
            }
            State = RunspaceState.Opened;
        }

        public void Close()
        {
            State = RunspaceState.Closed;
        }

        public void Dispose()
        {
            Close();
        }

        public Pipeline CreatePipeline()
        {
            return new Pipeline(this);
        }

        public Pipeline CreatePipeline(string command)
        {
            if (command == null) throw new ArgumentNullException("command");
            Pipeline pipeline = new Pipeline(this);
            pipeline.Commands.AddScript(command);
            return pipeline;
        }

        /// <summary>Makes the [Cmdlet] classes of an assembly callable in this runspace.</summary>
        internal void ImportAssembly(Assembly assembly)
        {
            lock (commands)
            {
                if (imported.Contains(assembly)) return;
                imported.Add(assembly);
                Type[] types;
                try { types = assembly.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (Type t in types)
                {
                    if (t.IsAbstract || !typeof(Cmdlet).IsAssignableFrom(t)) continue;
                    var attr = (CmdletAttribute)Attribute.GetCustomAttribute(t, typeof(CmdletAttribute), false);
                    if (attr == null) continue;
                    commands[attr.VerbName + "-" + attr.NounName] = t;
                }
            }
        }

        internal Type FindCommand(string name)
        {
            if (State != RunspaceState.Opened)
                throw new InvalidOperationException("The runspace is not open.");
            Type t;
            lock (commands)
                if (commands.TryGetValue(name, out t)) return t;
            throw new CommandNotFoundException(name);
        }
    }

    public class Pipeline : IDisposable
    {
        internal Pipeline(Runspace runspace)
        {
            Runspace = runspace;
            Commands = new CommandCollection();
            Error = new PipelineReader<object>();
            PipelineStateInfo = new PipelineStateInfo(PipelineState.NotStarted, null);
        }

        internal Runspace Runspace { get; private set; }
        public CommandCollection Commands { get; private set; }
        public PipelineReader<object> Error { get; private set; }
        public PipelineStateInfo PipelineStateInfo { get; private set; }

        /// <summary>
        /// What a console host shows of the run as it goes: each object that leaves the pipeline,
        /// each error written (an ErrorRecord) and each warning (a WarningRecord), in the order they
        /// come. Unset, objects are only returned, errors only queued and warnings dropped.
        /// </summary>
        public Action<object> Written { get; set; }

        /// <summary>The first terminating error of the run; it ends the run, whatever the commands make of it.</summary>
        internal Exception Failure { get; set; }

        /// <summary>
        /// Runs the commands. Output comes back; non-terminating errors go to Error (each an
        /// ErrorRecord wrapped in a PSObject); a terminating error ends the run and is thrown.
        /// </summary>
        public Collection<PSObject> Invoke()
        {
            if (PipelineStateInfo.State != PipelineState.NotStarted)
                throw new InvalidOperationException("The pipeline was already invoked.");
            PipelineStateInfo = new PipelineStateInfo(PipelineState.Running, null);
            try
            {
                Collection<PSObject> output = Engine.Run(this);
                PipelineStateInfo = new PipelineStateInfo(PipelineState.Completed, null);
                return output;
            }
            catch (Exception e)
            {
                PipelineStateInfo = new PipelineStateInfo(PipelineState.Failed, e);
                throw;
            }
        }

        public void Dispose() { }
    }

    public sealed class PipelineStateInfo
    {
        internal PipelineStateInfo(PipelineState state, Exception reason)
        {
            State = state;
            Reason = reason;
        }
        public PipelineState State { get; private set; }
        public Exception Reason { get; private set; }
    }

    public class PipelineReader<T>
    {
        private readonly Queue<T> items = new Queue<T>();

        internal PipelineReader() { }

        internal void Write(T item) { lock (items) items.Enqueue(item); }

        public int Count { get { lock (items) return items.Count; } }

        /// <summary>The next item, or the default value when none is left.</summary>
        public T Read()
        {
            lock (items) return items.Count > 0 ? items.Dequeue() : default(T);
        }

        public Collection<T> ReadToEnd()
        {
            lock (items)
            {
                var all = new Collection<T>(items.ToList());
                items.Clear();
                return all;
            }
        }
    }

    public sealed class CommandCollection : Collection<Command>
    {
        internal CommandCollection() { }

        internal void AddScript(string scriptContents)
        {
            Add(new Command(scriptContents, true));
        }
    }

    public sealed class Command
    {
        public Command(string command) : this(command, false) { }

        internal Command(string command, bool isScript)
        {
            if (command == null) throw new ArgumentNullException("command");
            CommandText = command;
            IsScript = isScript;
            Parameters = new CommandParameterCollection();
        }

        public string CommandText { get; private set; }
        internal bool IsScript { get; private set; }
        public CommandParameterCollection Parameters { get; private set; }

        public override string ToString() { return CommandText; }
    }

    public sealed class CommandParameterCollection : Collection<CommandParameter>
    {
        internal CommandParameterCollection() { }

        /// <summary>A parameter given without a value (a switch).</summary>
        public void Add(string name)
        {
            Add(new CommandParameter(name));
        }

        public void Add(string name, object value)
        {
            Add(new CommandParameter(name, value));
        }
    }

    public sealed class CommandParameter
    {
        public CommandParameter(string name)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentNullException("name");
            Name = name;
            HasValue = false;
        }

        public CommandParameter(string name, object value)
        {
            Name = name;
            Value = value;
            HasValue = true;
        }

        public string Name { get; private set; }
        public object Value { get; private set; }

        /// <summary>False for "-Name" given with no argument.</summary>
        internal bool HasValue { get; private set; }
    }
}
