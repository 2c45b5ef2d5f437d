// Stand-in for Windows PowerShell (System.Management.Automation): the cmdlet base classes
// and what a running command sees (invocation info, session variables, progress). A command
// runs inside the engine's CommandRuntime (Engine.cs), which collects what it writes.
using System.Collections.Generic;

namespace System.Management.Automation
{
    public enum ShouldProcessReason { None = 0, WhatIf = 1 }

    /// <summary>
    /// Only SilentlyContinue (0) is declared here, unlike PowerShell, whose ActionPreference also
    /// has Stop, Continue, Inquire and Ignore.
    /// </summary>
    public enum ActionPreference { SilentlyContinue = 0 }

    public interface IDynamicParameters
    {
        object GetDynamicParameters();
    }

    public abstract class Cmdlet
    {
        internal CommandRuntime Runtime;

        protected Cmdlet() { }

        protected virtual void BeginProcessing() { }
        protected virtual void ProcessRecord() { }
        protected virtual void EndProcessing() { }
        protected virtual void StopProcessing() { }

        internal void DoBegin() { BeginProcessing(); }
        internal void DoProcess() { ProcessRecord(); }
        internal void DoEnd() { EndProcessing(); }

        /// <summary>Nothing stops a running pipeline here.</summary>
        public bool Stopping { get { return false; } }

        public void WriteObject(object sendToPipeline)
        {
            RuntimeOrThrow().WriteObject(sendToPipeline, false);
        }

        public void WriteObject(object sendToPipeline, bool enumerateCollection)
        {
            RuntimeOrThrow().WriteObject(sendToPipeline, enumerateCollection);
        }

        public void WriteError(ErrorRecord errorRecord)
        {
            if (errorRecord == null) throw new ArgumentNullException("errorRecord");
            RuntimeOrThrow().WriteError(errorRecord);
        }

        public void WriteVerbose(string text) { RuntimeOrThrow().WriteVerbose(text); }
        public void WriteDebug(string text) { RuntimeOrThrow().WriteDebug(text); }
        public void WriteWarning(string text) { RuntimeOrThrow().WriteWarning(text); }
        public void WriteProgress(ProgressRecord progressRecord) { RuntimeOrThrow().WriteProgress(progressRecord); }

        /// <summary>
        /// Only a bound -WhatIf is read here, and it gives false with nothing shown; PowerShell
        /// also prints a What if message under -WhatIf and asks the user under -Confirm or when
        /// ConfirmImpact reaches the confirm preference.
        /// </summary>
        public bool ShouldProcess(string target)
        {
            return RuntimeOrThrow().ShouldProcess(target);
        }

        public bool ShouldProcess(string verboseDescription, string verboseWarning, string caption, out ShouldProcessReason shouldProcessReason)
        {
            bool go = RuntimeOrThrow().ShouldProcess(verboseDescription);
            shouldProcessReason = go ? ShouldProcessReason.None : ShouldProcessReason.WhatIf;
            return go;
        }

        public bool ShouldContinue(string query, string caption)
        {
            return RuntimeOrThrow().ShouldContinue(query, caption);
        }

        /// <summary>
        /// As in PowerShell, the error becomes the pipeline's terminating error (its first one stands
        /// for the run) and the command itself sees only that the pipeline stopped.
        /// </summary>
        public void ThrowTerminatingError(ErrorRecord errorRecord)
        {
            if (errorRecord == null) throw new ArgumentNullException("errorRecord");
            if (Runtime == null) throw new CmdletInvocationException(errorRecord);
            if (Runtime.Pipeline.Failure == null) Runtime.Pipeline.Failure = new CmdletInvocationException(errorRecord);
            throw new PipelineStoppedException();
        }

        private CommandRuntime RuntimeOrThrow()
        {
            if (Runtime == null)
                throw new NotImplementedException("This command is not running in a pipeline.");
            return Runtime;
        }
    }

    public abstract class PSCmdlet : Cmdlet
    {
        protected PSCmdlet() { }

        public InvocationInfo MyInvocation { get { return Runtime.Invocation; } }

        public string ParameterSetName { get { return Runtime.ParameterSetName; } }

        public SessionState SessionState { get { return Runtime.Pipeline.Runspace.SessionState; } }

        public object GetVariableValue(string name)
        {
            return SessionState.PSVariable.GetValue(name);
        }

        // A runspace here keeps no location of its own: a relative path is taken from the process's directory.
        public string GetUnresolvedProviderPathFromPSPath(string path)
        {
            return System.IO.Path.GetFullPath(path);
        }
    }

    public class CommandInfo
    {
        internal CommandInfo(string name, Type implementingType)
        {
            Name = name;
            ImplementingType = implementingType;
        }
        public string Name { get; private set; }
        internal Type ImplementingType { get; private set; }
    }

    public class InvocationInfo
    {
        internal InvocationInfo(CommandInfo command)
        {
            MyCommand = command;
            BoundParameters = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        }
        public CommandInfo MyCommand { get; private set; }
        public Dictionary<string, object> BoundParameters { get; private set; }
    }

    public sealed class SessionState
    {
        internal SessionState()
        {
            PSVariable = new PSVariableIntrinsics();
        }
        public PSVariableIntrinsics PSVariable { get; private set; }
    }

    /// <summary>The variables of one runspace, by name, case-insensitive.</summary>
    public sealed class PSVariableIntrinsics
    {
        private readonly Dictionary<string, PSVariable> variables = new Dictionary<string, PSVariable>(StringComparer.OrdinalIgnoreCase);

        internal PSVariableIntrinsics() { }

        /// <summary>
        /// A name is looked up as written, so a scope-qualified name such as global:x finds nothing
        /// unless a variable has that whole name; PowerShell reads the scope prefix.
        /// </summary>
        public PSVariable Get(string name)
        {
            if (name == null) throw new ArgumentNullException("name");
            PSVariable v;
            lock (variables) return variables.TryGetValue(name, out v) ? v : null;
        }

        public object GetValue(string name)
        {
            PSVariable v = Get(name);
            return v == null ? null : v.Value;
        }

        public void Set(string name, object value)
        {
            if (name == null) throw new ArgumentNullException("name");
            lock (variables)
            {
                PSVariable v;
                if (variables.TryGetValue(name, out v)) v.Value = value;
                else variables[name] = new PSVariable(name, value);
            }
        }
    }

    public class PSVariable
    {
        public PSVariable(string name, object value)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentNullException("name");
            Name = name;
            Value = value;
        }
        public string Name { get; private set; }
        public virtual object Value { get; set; }
    }

    public class ProgressRecord
    {
        /// <summary>
        /// All three arguments are ignored and none is checked here, unlike PowerShell, which keeps
        /// them as properties and rejects a negative activity id or an empty activity or status.
        /// </summary>
        public ProgressRecord(int activityId, string activity, string statusDescription)
        {
            PercentComplete = -1;
        }
        public int PercentComplete { get; set; }
    }

    /// <summary>A warning as a console host is shown it (Pipeline.Written).</summary>
    public class WarningRecord
    {
        public WarningRecord(string message) { Message = message; }
        public string Message { get; private set; }
        public override string ToString() { return Message; }
    }

    public struct SwitchParameter
    {
        private readonly bool isPresent;
        public SwitchParameter(bool isPresent) { this.isPresent = isPresent; }
        public bool IsPresent { get { return isPresent; } }
        public bool ToBool() { return isPresent; }
        public static implicit operator bool(SwitchParameter switchParameter) { return switchParameter.isPresent; }
        public static implicit operator SwitchParameter(bool value) { return new SwitchParameter(value); }
        public static bool operator ==(SwitchParameter first, SwitchParameter second) { return first.isPresent == second.isPresent; }
        public static bool operator !=(SwitchParameter first, SwitchParameter second) { return first.isPresent != second.isPresent; }
        public static bool operator ==(SwitchParameter first, bool second) { return first.isPresent == second; }
        public static bool operator !=(SwitchParameter first, bool second) { return first.isPresent != second; }
        public static bool operator ==(bool first, SwitchParameter second) { return first == second.isPresent; }
        public static bool operator !=(bool first, SwitchParameter second) { return first != second.isPresent; }
        public override bool Equals(object obj)
        {
            if (obj is bool) return isPresent == (bool)obj;
            if (obj is SwitchParameter) return isPresent == ((SwitchParameter)obj).isPresent;
            return false;
        }
        public override int GetHashCode() { return isPresent.GetHashCode(); }
        public override string ToString() { return isPresent.ToString(); }
    }

    /// <summary>A snap-in; Add-PSSnapin finds it by Name and imports the commands of its assembly.</summary>
    public abstract class PSSnapIn
    {
        protected PSSnapIn() { }
        public abstract string Name { get; }
        public abstract string Vendor { get; }
        public abstract string Description { get; }
    }
}

namespace System.Management.Automation.Host
{
    /// <summary>The namespace that 025's MountSdSnapshot imports. Runspaces here have no host.</summary>
    public abstract class PSHost { }
}
