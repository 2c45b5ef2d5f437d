// Stand-in for Windows PowerShell (System.Management.Automation): the engine. It runs a
// pipeline's commands (each found among the [Cmdlet] classes imported into the runspace),
// binds their parameters (name, alias, unique prefix, position, pipeline input, dynamic
// parameters) with type conversion, calls Begin/Process/EndProcessing, and collects output
// and errors. A command text is read by a small parser that knows commands, parameters,
// quoted strings, $variables, numbers, arrays (a,b and @(..)) and hashtables (@{k=v}).
// There is no script language beyond that.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management.Automation.Runspaces;
using System.Reflection;
using System.Text;

namespace System.Management.Automation
{
    internal static class Engine
    {
        internal static Collection<PSObject> Run(Pipeline pipeline)
        {
            var output = new Collection<PSObject>();
            var chain = new List<Command>();
            foreach (Command command in pipeline.Commands)
            {
                if (!command.IsScript)
                {
                    chain.Add(command);
                    continue;
                }
                // Each statement is read when the one before it has run, so its $variables
                // hold what that one set.
                var parser = new Parser(command.CommandText, pipeline.Runspace.SessionState);
                List<Command> statement;
                while ((statement = parser.NextStatement()) != null)
                    RunChain(pipeline, statement, output);
            }
            // Commands that are not script text form one chain that runs after all script text and
            // gets none of its output; in PowerShell all of a pipeline's commands, script text
            // included, form one chain in the order they were added.
            if (chain.Count > 0)
                RunChain(pipeline, chain, output);
            return output;
        }

        private static void RunChain(Pipeline pipeline, List<Command> chain, Collection<PSObject> output)
        {
            // Every command is found before any of them runs, as PowerShell does.
            var types = chain.Select(c => pipeline.Runspace.FindCommand(c.CommandText)).ToList();
            var runtimes = new List<CommandRuntime>();
            for (int i = 0; i < chain.Count; i++)
            {
                var attr = (CmdletAttribute)Attribute.GetCustomAttribute(types[i], typeof(CmdletAttribute), false);
                Cmdlet cmdlet;
                try { cmdlet = (Cmdlet)Activator.CreateInstance(types[i]); }
                catch (TargetInvocationException e)
                {
                    throw new CmdletInvocationException(new ErrorRecord(e.InnerException, e.InnerException.GetType().Name, ErrorCategory.NotSpecified, null));
                }
                var runtime = new CommandRuntime(pipeline, cmdlet, attr, output);
                cmdlet.Runtime = runtime;
                runtimes.Add(runtime);
            }
            for (int i = 0; i < runtimes.Count; i++)
            {
                if (i + 1 < runtimes.Count) runtimes[i].Downstream = runtimes[i + 1];
                runtimes[i].Bind(chain[i], i > 0);
            }
            foreach (CommandRuntime runtime in runtimes)
                runtime.Call(runtime.Cmdlet.DoBegin);
            runtimes[0].Call(runtimes[0].Cmdlet.DoProcess);
            foreach (CommandRuntime runtime in runtimes)
                runtime.Call(runtime.Cmdlet.DoEnd);
        }

        /// <summary>The elements of a collection, or the value itself (strings and dictionaries are single values).</summary>
        internal static IEnumerable Elements(object value)
        {
            value = Unwrap(value);
            if (value is IEnumerable && !(value is string) && !(value is IDictionary)) return (IEnumerable)value;
            return new[] { value };
        }

        internal static object Unwrap(object value)
        {
            var ps = value as PSObject;
            return ps != null ? ps.BaseObject : value;
        }
    }

    /// <summary>What a running command writes to, and its parameter binding.</summary>
    internal class CommandRuntime
    {
        private readonly Collection<PSObject> output;
        private readonly CmdletAttribute attribute;
        private List<ParamInfo> parameters;
        private string whatIfName;

        internal CommandRuntime(Pipeline pipeline, Cmdlet cmdlet, CmdletAttribute attribute, Collection<PSObject> output)
        {
            Pipeline = pipeline;
            Cmdlet = cmdlet;
            this.attribute = attribute;
            this.output = output;
            Invocation = new InvocationInfo(new CommandInfo(attribute.VerbName + "-" + attribute.NounName, cmdlet.GetType()));
        }

        internal Pipeline Pipeline { get; private set; }
        internal Cmdlet Cmdlet { get; private set; }
        internal InvocationInfo Invocation { get; private set; }
        internal string ParameterSetName { get; private set; }
        internal CommandRuntime Downstream { get; set; }

        internal void WriteObject(object sendToPipeline, bool enumerateCollection)
        {
            ThrowIfStopping();
            if (enumerateCollection)
            {
                foreach (object o in Engine.Elements(sendToPipeline)) Emit(o);
            }
            else
            {
                Emit(sendToPipeline);
            }
        }

        private void Emit(object o)
        {
            if (Downstream != null)
                Downstream.ProcessInput(o);
            else
            {
                output.Add(o == null ? null : PSObject.AsPSObject(o));
                if (Pipeline.Written != null) Pipeline.Written(output[output.Count - 1]);
            }
        }

        /// <summary>As in PowerShell, nothing more is written once a terminating error stopped the run.</summary>
        private void ThrowIfStopping()
        {
            if (Pipeline.Failure != null) throw new PipelineStoppedException();
        }

        internal void WriteError(ErrorRecord errorRecord)
        {
            ThrowIfStopping();
            Pipeline.Error.Write(new PSObject(errorRecord));
            if (Pipeline.Written != null) Pipeline.Written(errorRecord);
        }

        // Verbose, debug and progress go to the host; a runspace here has none. A warning goes to
        // a console host that shows the run (Pipeline.Written).
        internal void WriteVerbose(string text) { }
        internal void WriteDebug(string text) { }
        internal void WriteWarning(string text) { ThrowIfStopping(); if (Pipeline.Written != null) Pipeline.Written(new WarningRecord(text)); }
        internal void WriteProgress(ProgressRecord progressRecord) { }

        internal bool ShouldProcess(string target)
        {
            object whatIf;
            if (whatIfName != null && Invocation.BoundParameters.TryGetValue(whatIfName, out whatIf) && ((SwitchParameter)whatIf).IsPresent)
                return false;
            return true;
        }

        internal bool ShouldContinue(string query, string caption)
        {
            Cmdlet.ThrowTerminatingError(new ErrorRecord(
                new InvalidOperationException("A command that prompts the user failed because the host program or the command type does not support user interaction. The host was attempting to request confirmation with the following message: " + query),
                "HostFunctionNotImplemented", ErrorCategory.NotSpecified, null));
            return false;
        }

        /// <summary>
        /// Runs one of the command's steps; failures become terminating errors of the pipeline. As in
        /// PowerShell, the first one ends the run, also when a command caught what it was shown of it.
        /// </summary>
        internal void Call(Action step)
        {
            try
            {
                step();
            }
            catch (Exception e)
            {
                if (Pipeline.Failure == null)
                    Pipeline.Failure = e is RuntimeException ? e : new CmdletInvocationException(new ErrorRecord(e, e.GetType().Name, ErrorCategory.NotSpecified, null));
                if (Pipeline.Failure == e) throw;
            }
            if (Pipeline.Failure != null) throw Pipeline.Failure;
        }

        private void ProcessInput(object input)
        {
            if (BindPipelineInput(input))
                Call(Cmdlet.DoProcess);
            else
                WriteError(new ErrorRecord(
                    new ParameterBindingException("The input object cannot be bound to any parameters for the command either because the command does not take pipeline input or the input and its properties do not match any of the parameters that take pipeline input.", "InputObjectNotBound"),
                    "InputObjectNotBound", ErrorCategory.InvalidArgument, input));
        }

        // ---------------------------------------------------------------- binding

        private sealed class Arg
        {
            public string Name;
            public object Value;
            public bool HasValue;
        }

        internal void Bind(Command command, bool takesPipelineInput)
        {
            parameters = ParamInfo.Collect(Cmdlet.GetType(), Cmdlet);
            // Only Verbose, Debug and, with ShouldProcess, WhatIf and Confirm are common
            // parameters here, and only WhatIf changes anything; PowerShell also has ErrorAction,
            // WarningAction, ErrorVariable, OutVariable, OutBuffer and others, and -Confirm there
            // asks before each change.
            parameters.Add(ParamInfo.Common("Verbose", "vb"));
            parameters.Add(ParamInfo.Common("Debug", "db"));
            if (attribute.SupportsShouldProcess)
            {
                parameters.Add(ParamInfo.Common("WhatIf", "wi"));
                parameters.Add(ParamInfo.Common("Confirm", "cf"));
                whatIfName = "WhatIf";
            }

            var args = command.Parameters.Select(p => new Arg { Name = p.Name, Value = p.Value, HasValue = p.HasValue }).ToList();
            var positional = new List<object>();
            var pending = new List<Arg>();

            // Named arguments first.
            for (int i = 0; i < args.Count; i++)
            {
                Arg a = args[i];
                if (a.Name == null)
                {
                    positional.Add(a.Value);
                    continue;
                }
                ParamInfo p = Match(parameters, a.Name);
                if (p == null || !p.IsSwitch)
                {
                    if (!a.HasValue && i + 1 < args.Count && args[i + 1].Name == null)
                    {
                        a.Value = args[i + 1].Value;
                        a.HasValue = true;
                        i++;
                    }
                }
                if (p == null) pending.Add(a);
                else BindNamed(p, a);
            }

            // Then positions, in the parameter sets still possible.
            BindPositional(parameters, positional);

            // Then the dynamic parameters, which may depend on what is bound already.
            var dynamicParameters = Cmdlet as IDynamicParameters;
            if (dynamicParameters != null)
            {
                object dyn = dynamicParameters.GetDynamicParameters();
                if (dyn != null)
                {
                    List<ParamInfo> more = ParamInfo.Collect(dyn.GetType(), dyn);
                    parameters.AddRange(more);
                    foreach (Arg a in pending.ToList())
                    {
                        ParamInfo p = Match(more, a.Name);
                        if (p == null) continue;
                        pending.Remove(a);
                        BindNamed(p, a);
                    }
                    BindPositional(more, positional);
                }
            }
            if (pending.Count > 0)
                throw new ParameterBindingException(string.Format("A parameter cannot be found that matches parameter name '{0}'.", pending[0].Name), "NamedParameterNotFound");
            if (positional.Count > 0)
                throw new ParameterBindingException(string.Format("A positional parameter cannot be found that accepts argument '{0}'.", Format(positional[0])), "PositionalParameterNotFound");

            ParameterSetName = ChooseSet(takesPipelineInput);
        }

        private static string Format(object value)
        {
            value = Engine.Unwrap(value);
            if (value is Array) return string.Join(" ", ((Array)value).Cast<object>().Select(o => o == null ? "" : o.ToString()).ToArray());
            return value == null ? "" : value.ToString();
        }

        private ParamInfo Match(List<ParamInfo> candidates, string name)
        {
            if (name.StartsWith("-")) name = name.Substring(1);
            foreach (ParamInfo p in candidates)
                if (p.Names.Any(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase))) return p;
            var prefixed = candidates.Where(p => p.Names.Any(n => n.StartsWith(name, StringComparison.OrdinalIgnoreCase))).ToList();
            if (prefixed.Count == 1) return prefixed[0];
            if (prefixed.Count > 1)
                throw new ParameterBindingException(string.Format("Parameter cannot be processed because the parameter name '{0}' is ambiguous. Possible matches include: {1}.",
                    name, string.Join(" ", prefixed.Select(p => "-" + p.Name).ToArray())), "AmbiguousParameter");
            return null;
        }

        private void BindNamed(ParamInfo p, Arg a)
        {
            if (Invocation.BoundParameters.ContainsKey(p.Name))
                throw new ParameterBindingException(string.Format("Cannot bind parameter because parameter '{0}' is specified more than once. To provide multiple values to parameters that can accept multiple values, use the array syntax. For example, \"-parameter value1,value2,value3\".", p.Name), "ParameterAlreadyBound");
            if (!a.HasValue)
            {
                if (!p.IsSwitch)
                    throw new ParameterBindingException(string.Format("Missing an argument for parameter '{0}'. Specify a parameter of type '{1}' and try again.", p.Name, p.Type), "MissingArgument");
                SetValue(p, new SwitchParameter(true));
                return;
            }
            SetValue(p, a.Value);
        }

        /// <summary>
        /// ValueFromRemainingArguments is not read here, so arguments left after every position is
        /// filled end binding with PositionalParameterNotFound; PowerShell gathers them into the
        /// parameter that has that flag.
        /// </summary>
        private void BindPositional(List<ParamInfo> candidates, List<object> positional)
        {
            if (positional.Count == 0) return;
            HashSet<string> sets = PossibleSets();
            var byPosition = candidates
                .Where(p => !Invocation.BoundParameters.ContainsKey(p.Name))
                .Select(p => new { p, pos = p.PositionIn(sets) })
                .Where(x => x.pos >= 0)
                .OrderBy(x => x.pos)
                .ToList();
            foreach (var x in byPosition)
            {
                if (positional.Count == 0) break;
                SetValue(x.p, positional[0]);
                positional.RemoveAt(0);
            }
        }

        private void SetValue(ParamInfo p, object value)
        {
            object converted;
            try
            {
                converted = Converter.ConvertTo(value, p.Type);
            }
            catch (Exception e)
            {
                throw new ParameterBindingException(string.Format("Cannot bind parameter '{0}'. {1}", p.Name, e.Message), "CannotConvertArgument");
            }
            if (p.IsMandatoryAnywhere && !p.AllowNull && converted == null)
                throw new ParameterBindingException(string.Format("Cannot bind argument to parameter '{0}' because it is null.", p.Name), "ParameterArgumentValidationErrorNullNotAllowed");
            // A mandatory parameter accepts an empty array here, unlike PowerShell, which rejects
            // it unless the parameter carries AllowEmptyCollection, an attribute not declared in
            // this stub.
            if (p.IsMandatoryAnywhere && !p.AllowEmptyString && converted is string && ((string)converted).Length == 0)
                throw new ParameterBindingException(string.Format("Cannot bind argument to parameter '{0}' because it is an empty string.", p.Name), "ParameterArgumentValidationErrorEmptyStringNotAllowed");
            foreach (ValidateArgumentsAttribute v in p.Validators)
            {
                try { v.Validate(converted); }
                catch (ValidationMetadataException e)
                {
                    throw new ParameterBindingException(string.Format("Cannot validate argument on parameter '{0}'. {1}", p.Name, e.Message), "ParameterArgumentValidationError");
                }
            }
            p.Set(converted);
            Invocation.BoundParameters[p.Name] = converted;
        }

        private List<string> DeclaredSets()
        {
            var sets = parameters.SelectMany(p => p.Attributes.Select(a => a.ParameterSetName))
                .Where(s => s != ParameterAttribute.AllParameterSets).Distinct().ToList();
            if (sets.Count == 0) sets.Add(ParameterAttribute.AllParameterSets);
            return sets;
        }

        private HashSet<string> PossibleSets()
        {
            var bound = parameters.Where(p => !p.IsCommon && Invocation.BoundParameters.ContainsKey(p.Name)).ToList();
            return new HashSet<string>(DeclaredSets().Where(s => bound.All(p => p.InSet(s))));
        }

        private string ChooseSet(bool takesPipelineInput)
        {
            var candidates = PossibleSets().ToList();
            if (candidates.Count == 0)
                throw new ParameterBindingException("Parameter set cannot be resolved using the specified named parameters.", "AmbiguousParameterSet");
            string defaultSet = attribute.DefaultParameterSetName;
            var satisfied = candidates.Where(s => MissingMandatory(s, takesPipelineInput).Count == 0).ToList();
            string chosen;
            if (satisfied.Count == 1) chosen = satisfied[0];
            else if (defaultSet != null && (satisfied.Count > 0 ? satisfied : candidates).Contains(defaultSet)) chosen = defaultSet;
            else if (satisfied.Count > 1)
                throw new ParameterBindingException("Parameter set cannot be resolved using the specified named parameters.", "AmbiguousParameterSet");
            else chosen = candidates[0];

            List<string> missing = MissingMandatory(chosen, takesPipelineInput);
            if (missing.Count > 0)
                throw new ParameterBindingException(string.Format("Cannot process command because of one or more missing mandatory parameters: {0}.", string.Join(" ", missing.ToArray())), "MissingMandatoryParameter");
            return chosen;
        }

        private List<string> MissingMandatory(string set, bool takesPipelineInput)
        {
            return parameters
                .Where(p => p.IsMandatoryIn(set) && !Invocation.BoundParameters.ContainsKey(p.Name))
                .Where(p => !(takesPipelineInput && p.TakesPipelineInputIn(set)))
                .Select(p => p.Name).ToList();
        }

        private bool BindPipelineInput(object input)
        {
            string set = ParameterSetName;
            object value = Engine.Unwrap(input);
            // Input bound by value skips the null, empty-string and Validate checks that SetValue
            // makes; PowerShell validates pipeline input as it does any other argument.
            foreach (ParamInfo p in parameters.Where(p => p.ByValueIn(set)))
            {
                try
                {
                    p.Set(Converter.ConvertTo(value, p.Type));
                    Invocation.BoundParameters[p.Name] = value;
                    return true;
                }
                catch (Exception) { }
            }
            bool any = false;
            var wrapped = PSObject.AsPSObject(input);
            foreach (ParamInfo p in parameters.Where(p => p.ByPropertyNameIn(set)))
            {
                PSPropertyInfo prop = p.Names.Select(n => wrapped.Properties[n]).FirstOrDefault(x => x != null);
                if (prop == null) continue;
                try
                {
                    SetValue(p, prop.Value);
                    any = true;
                }
                catch (ParameterBindingException) { }
            }
            return any;
        }
    }

    /// <summary>One parameter of a command (a property or field with [Parameter]).</summary>
    internal sealed class ParamInfo
    {
        private MemberInfo member;
        private object target;
        private object commonValue;

        public string Name;
        public string[] Names;
        public Type Type;
        public List<ParameterAttribute> Attributes = new List<ParameterAttribute>();
        public List<ValidateArgumentsAttribute> Validators = new List<ValidateArgumentsAttribute>();
        public bool AllowNull;
        public bool AllowEmptyString;
        public bool IsCommon;

        public bool IsSwitch { get { return Type == typeof(SwitchParameter) || Type == typeof(SwitchParameter?); } }

        public static ParamInfo Common(string name, string alias)
        {
            var p = new ParamInfo { Name = name, Names = new[] { name, alias }, Type = typeof(SwitchParameter), IsCommon = true };
            p.Attributes.Add(new ParameterAttribute());
            return p;
        }

        public static List<ParamInfo> Collect(Type type, object target)
        {
            var result = new List<ParamInfo>();
            var members = type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Cast<MemberInfo>()
                .Concat(type.GetFields(BindingFlags.Public | BindingFlags.Instance))
                .OrderByDescending(m => Depth(m.DeclaringType));
            foreach (MemberInfo m in members)
            {
                var attrs = Attribute.GetCustomAttributes(m, typeof(ParameterAttribute), true).Cast<ParameterAttribute>().ToList();
                if (attrs.Count == 0 || result.Any(r => string.Equals(r.Name, m.Name, StringComparison.OrdinalIgnoreCase))) continue;
                var p = new ParamInfo { member = m, target = target, Name = m.Name, Attributes = attrs };
                p.Type = m is PropertyInfo ? ((PropertyInfo)m).PropertyType : ((FieldInfo)m).FieldType;
                var alias = (AliasAttribute)Attribute.GetCustomAttribute(m, typeof(AliasAttribute), true);
                p.Names = new[] { m.Name }.Concat(alias != null ? alias.AliasNames : new string[0]).ToArray();
                p.Validators = Attribute.GetCustomAttributes(m, typeof(ValidateArgumentsAttribute), true).Cast<ValidateArgumentsAttribute>().ToList();
                p.AllowNull = Attribute.IsDefined(m, typeof(AllowNullAttribute), true);
                p.AllowEmptyString = Attribute.IsDefined(m, typeof(AllowEmptyStringAttribute), true);
                result.Add(p);
            }
            return result;
        }

        private static int Depth(Type t)
        {
            int d = 0;
            for (; t != null; t = t.BaseType) d++;
            return d;
        }

        public void Set(object value)
        {
            if (member == null) { commonValue = value; return; }
            if (member is PropertyInfo) ((PropertyInfo)member).SetValue(target, value, null);
            else ((FieldInfo)member).SetValue(target, value);
        }

        private IEnumerable<ParameterAttribute> In(string set)
        {
            var own = Attributes.Where(a => a.ParameterSetName == set).ToList();
            return own.Count > 0 ? own : Attributes.Where(a => a.ParameterSetName == ParameterAttribute.AllParameterSets);
        }

        public bool InSet(string set) { return IsCommon || In(set).Any(); }
        public bool IsMandatoryIn(string set) { return In(set).Any(a => a.Mandatory); }
        public bool IsMandatoryAnywhere { get { return Attributes.Any(a => a.Mandatory); } }
        public bool ByValueIn(string set) { return In(set).Any(a => a.ValueFromPipeline); }
        public bool ByPropertyNameIn(string set) { return In(set).Any(a => a.ValueFromPipelineByPropertyName); }
        public bool TakesPipelineInputIn(string set) { return ByValueIn(set) || ByPropertyNameIn(set); }

        /// <summary>The position in the first of the given sets that declares one, or -1.</summary>
        public int PositionIn(HashSet<string> sets)
        {
            foreach (string set in sets)
                foreach (ParameterAttribute a in In(set))
                    if (a.Position >= 0) return a.Position;
            return -1;
        }
    }

    /// <summary>The argument conversions PowerShell applies when it binds a parameter.</summary>
    internal static class Converter
    {
        internal static object ConvertTo(object value, Type type)
        {
            value = Engine.Unwrap(value);
            if (value == null)
            {
                if (type == typeof(SwitchParameter)) return new SwitchParameter(false);
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            }
            if (type == typeof(object) || type.IsInstanceOfType(value)) return value;
            Type underlying = Nullable.GetUnderlyingType(type);
            if (underlying != null) return ConvertTo(value, underlying);

            if (type == typeof(SwitchParameter) || type == typeof(bool))
            {
                bool b;
                if (value is bool) b = (bool)value;
                else if (value is SwitchParameter) b = ((SwitchParameter)value).IsPresent;
                else if (IsNumber(value)) b = Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0;
                else throw Fail(value, type, string.Format("{0} parameters accept only Boolean values and numbers, such as $True, $False, 1 or 0.", type == typeof(bool) ? "Boolean" : "Switch"));
                return type == typeof(bool) ? (object)b : new SwitchParameter(b);
            }
            // ToString runs in the thread's current culture, so under a culture with a decimal
            // comma 1.5 becomes 1,5; PowerShell converts numbers to text in the invariant culture.
            if (type == typeof(string) && !(value is Array)) return value.ToString();
            if (type == typeof(PSCredential) && value is string)
            {
                if (Runspace.PromptForCredential == null)
                    throw Fail(value, type, "A command that prompts the user failed because the host program or the command type does not support user interaction.");
                return Runspace.PromptForCredential((string)value);
            }
            if (type.IsArray)
            {
                Type element = type.GetElementType();
                var items = Engine.Elements(value).Cast<object>().Select(o => ConvertTo(o, element)).ToList();
                Array array = Array.CreateInstance(element, items.Count);
                for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                return array;
            }
            if (value is Array && ((Array)value).Length == 1 && (type == typeof(string) || !typeof(IEnumerable).IsAssignableFrom(type)))
                return ConvertTo(((Array)value).GetValue(0), type);
            Type listElement = ListElement(type);
            if (listElement != null)
            {
                IList list = (IList)Activator.CreateInstance(type.IsInterface ? typeof(List<>).MakeGenericType(listElement) : type);
                foreach (object o in Engine.Elements(value)) list.Add(ConvertTo(o, listElement));
                return list;
            }
            if (type.IsEnum)
            {
                // A number becomes the enum value even when no member has it; for an enum that is
                // not a flags enum, PowerShell rejects such a number.
                if (IsNumber(value)) return Enum.ToObject(type, value);
                string text = value.ToString();
                try { return Enum.Parse(type, text, true); }
                catch (ArgumentException)
                {
                    throw Fail(value, type, string.Format("Unable to match the identifier name {0} to a valid enumerator name. Specify one of the following enumerator names and try again:\r\n{1}", text, string.Join(", ", Enum.GetNames(type))));
                }
            }
            var table = value as IDictionary;
            if (table != null && type.GetConstructor(Type.EmptyTypes) != null)
            {
                object result = Activator.CreateInstance(type);
                foreach (DictionaryEntry e in table)
                {
                    PropertyInfo prop = type.GetProperty(e.Key.ToString(), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                    if (prop == null) throw Fail(value, type, string.Format("The {0} property was not found for the {1} object.", e.Key, type.FullName));
                    prop.SetValue(result, ConvertTo(e.Value, prop.PropertyType), null);
                }
                return result;
            }
            try
            {
                if (value is string)
                {
                    string s = (string)value;
                    if (type == typeof(DateTime)) return DateTime.Parse(s, CultureInfo.InvariantCulture);
                    if (type == typeof(Guid)) return new Guid(s);
                    if (type == typeof(TimeSpan)) return TimeSpan.Parse(s, CultureInfo.InvariantCulture);
                    if (type == typeof(Uri)) return new Uri(s, UriKind.RelativeOrAbsolute);
                    // Only a constructor taking one string is tried here; PowerShell also uses a
                    // static Parse method of the type, so a type such as IPAddress converts there
                    // but fails here.
                    ConstructorInfo fromText = type.GetConstructor(new[] { typeof(string) });
                    if (fromText != null) return fromText.Invoke(new object[] { s });
                }
                // A string in hex form such as 0x10 fails to convert to a number here, unlike
                // PowerShell, where it gives 16.
                if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
                    return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                throw Fail(value, type, e.Message);
            }
            throw Fail(value, type, null);
        }

        private static Type ListElement(Type type)
        {
            if (!type.IsGenericType) return null;
            Type def = type.GetGenericTypeDefinition();
            if (def == typeof(List<>) || def == typeof(IList<>) || def == typeof(ICollection<>) || def == typeof(IEnumerable<>) || def == typeof(Collection<>))
                return type.GetGenericArguments()[0];
            return null;
        }

        internal static bool IsNumber(object value)
        {
            return value is int || value is long || value is double || value is decimal || value is short || value is byte
                || value is uint || value is ulong || value is ushort || value is float || value is sbyte;
        }

        private static Exception Fail(object value, Type type, string reason)
        {
            string text = string.Format("Cannot convert value \"{0}\" to type \"{1}\".", value, type);
            if (reason == null && !(value is string))
                text = string.Format("Cannot convert the \"{0}\" value of type \"{1}\" to type \"{2}\".", value, value.GetType(), type);
            return new InvalidCastException(reason == null ? text : text + " Error: \"" + reason + "\"");
        }
    }

    /// <summary>
    /// Reads a command text statement by statement (split by ';' or new lines), each a chain
    /// of commands (split by '|'), each a name with named and positional arguments.
    /// </summary>
    internal sealed class Parser
    {
        private readonly string text;
        private readonly SessionState session;
        private int pos;

        internal Parser(string text, SessionState session)
        {
            this.text = text;
            this.session = session;
        }

        private char Peek(int ahead = 0) { return pos + ahead < text.Length ? text[pos + ahead] : '\0'; }
        private bool End { get { return pos >= text.Length; } }

        private RuntimeException Error(string message)
        {
            return new RuntimeException(string.Format("At char:{0} {1}", pos + 1, message));
        }

        /// <summary>
        /// Only # line comments are skipped; a block comment &lt;# ... #&gt; is not read as one
        /// here, unlike PowerShell.
        /// </summary>
        private void SkipSpaces()
        {
            while (!End)
            {
                char c = Peek();
                if (c == ' ' || c == '\t' || c == '\r') pos++;
                else if (c == '`' && Peek(1) == '\n') pos += 2;
                else if (c == '#') { while (!End && Peek() != '\n') pos++; }
                else break;
            }
        }

        private void SkipSpacesAndLines()
        {
            while (true)
            {
                SkipSpaces();
                if (Peek() == '\n') pos++;
                else break;
            }
        }

        /// <summary>The next statement's chain of commands, or null at the end of the text.</summary>
        internal List<Command> NextStatement()
        {
            while (true)
            {
                SkipSpaces();
                if (End) return null;
                char c = Peek();
                if (c == ';' || c == '\n') { pos++; continue; }
                var chain = new List<Command>();
                while (true)
                {
                    chain.Add(CommandElement());
                    SkipSpaces();
                    if (Peek() == '|') { pos++; SkipSpacesAndLines(); continue; }
                    break;
                }
                return chain;
            }
        }

        private static bool EndsWord(char c)
        {
            return c == '\0' || c == ' ' || c == '\t' || c == '\r' || c == '\n' || c == ';' || c == '|';
        }

        private Command CommandElement()
        {
            SkipSpaces();
            if (Peek() == '&') { pos++; SkipSpaces(); }
            string name;
            if (Peek() == '\'' || Peek() == '"') name = Convert.ToString(Primary(false), CultureInfo.InvariantCulture);
            else
            {
                int start = pos;
                while (!EndsWord(Peek())) pos++;
                name = text.Substring(start, pos - start);
            }
            if (name.Length == 0) throw Error("An empty pipe element is not allowed.");
            var command = new Command(name);
            while (true)
            {
                SkipSpaces();
                char c = Peek();
                if (EndsWord(c) || c == ')' || c == '}') break;
                if (c == '-' && (char.IsLetter(Peek(1)) || Peek(1) == '_' || Peek(1) == '?'))
                {
                    pos++;
                    int start = pos;
                    while (!EndsWord(Peek()) && Peek() != ':' && Peek() != ',' && Peek() != '(') pos++;
                    string parameterName = text.Substring(start, pos - start);
                    if (Peek() == ':')
                    {
                        pos++;
                        SkipSpaces();
                        command.Parameters.Add(new CommandParameter(parameterName, Value(true)));
                    }
                    else
                    {
                        command.Parameters.Add(new CommandParameter(parameterName));
                    }
                    continue;
                }
                command.Parameters.Add(new CommandParameter(null, Value(true)));
            }
            return command;
        }

        /// <summary>A value, or several separated by commas (an array).</summary>
        private object Value(bool argumentMode)
        {
            object first = Primary(argumentMode);
            SkipSpaces();
            if (Peek() != ',') return first;
            var items = new List<object> { first };
            while (Peek() == ',')
            {
                pos++;
                SkipSpacesAndLines();
                items.Add(Primary(argumentMode));
                SkipSpaces();
            }
            return items.ToArray();
        }

        private object Primary(bool argumentMode)
        {
            char c = Peek();
            if (c == '\'') return SingleQuoted();
            if (c == '"') return DoubleQuoted();
            if (c == '$') return Variable();
            if (c == '@' && Peek(1) == '{') { pos += 2; return Hashtable(); }
            if (c == '@' && Peek(1) == '(') { pos += 2; return SubArray(); }
            // Parentheses hold only values here, so (Get-Item x) fails with a missing ')' error,
            // where PowerShell runs the command and uses its output.
            if (c == '(')
            {
                pos++;
                SkipSpacesAndLines();
                object inner = Value(false);
                SkipSpacesAndLines();
                if (Peek() != ')') throw Error("Missing closing ')' in expression.");
                pos++;
                return inner;
            }
            int start = pos;
            while (!EndsWord(Peek()) && Peek() != ',' && Peek() != ')' && Peek() != '}' && (argumentMode || (Peek() != '=')))
                pos++;
            string word = text.Substring(start, pos - start);
            if (word.Length == 0) throw Error(string.Format("Unexpected token '{0}'.", Peek()));
            return Number(word) ?? word;
        }

        /// <summary>
        /// Number suffixes are not read here, so 1kb stays the text 1kb; PowerShell reads it as the
        /// number 1024, and L or d suffixes as long or decimal.
        /// </summary>
        private static object Number(string word)
        {
            int i;
            long l;
            double d;
            if (word.StartsWith("0x", StringComparison.OrdinalIgnoreCase) &&
                int.TryParse(word.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out i)) return i;
            if (int.TryParse(word, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out i)) return i;
            if (long.TryParse(word, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out l)) return l;
            if (word.Any(char.IsDigit) && (char.IsDigit(word[0]) || word[0] == '-' || word[0] == '.') &&
                double.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return d;
            return null;
        }

        private string SingleQuoted()
        {
            pos++;
            var sb = new StringBuilder();
            while (true)
            {
                if (End) throw Error("The string is missing the terminator: '.");
                char c = text[pos++];
                if (c == '\'')
                {
                    if (Peek() == '\'') { sb.Append('\''); pos++; continue; }
                    return sb.ToString();
                }
                sb.Append(c);
            }
        }

        private string DoubleQuoted()
        {
            pos++;
            var sb = new StringBuilder();
            while (true)
            {
                if (End) throw Error("The string is missing the terminator: \".");
                char c = text[pos++];
                if (c == '"')
                {
                    if (Peek() == '"') { sb.Append('"'); pos++; continue; }
                    return sb.ToString();
                }
                if (c == '`' && !End)
                {
                    char e = text[pos++];
                    // Only `n, `t, `r and `0 are escapes here and any other character after a
                    // backtick stands for itself, so `a gives a, where PowerShell turns `a, `b, `f
                    // and `v into alert, backspace, form feed and vertical tab.
                    sb.Append(e == 'n' ? '\n' : e == 't' ? '\t' : e == 'r' ? '\r' : e == '0' ? '\0' : e);
                    continue;
                }
                // A subexpression such as $(...) is kept as written here, since only a letter, _
                // or { after $ starts a variable; PowerShell runs it and puts its output into the
                // string.
                if (c == '$' && (char.IsLetter(Peek()) || Peek() == '_' || Peek() == '{'))
                {
                    pos--;
                    object v = Variable();
                    if (v != null) sb.Append(Convert.ToString(v, CultureInfo.InvariantCulture));
                    continue;
                }
                sb.Append(c);
            }
        }

        private object Variable()
        {
            pos++;
            string name;
            if (Peek() == '{')
            {
                int close = text.IndexOf('}', pos);
                if (close < 0) throw Error("Missing closing '}' in variable name.");
                name = text.Substring(pos + 1, close - pos - 1);
                pos = close + 1;
            }
            else
            {
                int start = pos;
                while (char.IsLetterOrDigit(Peek()) || Peek() == '_' || Peek() == ':') pos++;
                name = text.Substring(start, pos - start);
            }
            if (name.Length == 0) return "$";
            int colon = name.IndexOf(':');
            if (colon >= 0)
            {
                string scope = name.Substring(0, colon);
                name = name.Substring(colon + 1);
                if (string.Equals(scope, "env", StringComparison.OrdinalIgnoreCase))
                    return Environment.GetEnvironmentVariable(name);
            }
            return session.PSVariable.GetValue(name);
        }

        private Hashtable Hashtable()
        {
            var table = new Hashtable(StringComparer.OrdinalIgnoreCase);
            while (true)
            {
                SkipSpacesAndLines();
                if (Peek() == ';') { pos++; continue; }
                if (Peek() == '}') { pos++; return table; }
                if (End) throw Error("Missing closing '}' in statement block or type definition.");
                object key = Primary(false);
                SkipSpaces();
                if (Peek() != '=') throw Error("Missing '=' operator after key in hash literal.");
                pos++;
                SkipSpacesAndLines();
                table[key] = Value(false);
            }
        }

        private object[] SubArray()
        {
            var items = new List<object>();
            while (true)
            {
                SkipSpacesAndLines();
                if (Peek() == ';' || Peek() == ',') { pos++; continue; }
                if (Peek() == ')') { pos++; return items.ToArray(); }
                if (End) throw Error("Missing closing ')' in subexpression.");
                object v = Value(false);
                if (v is object[]) items.AddRange((object[])v);
                else items.Add(v);
            }
        }
    }

    /// <summary>
    /// Finds the assembly behind a module or snap-in name: a path to an assembly file; else an
    /// assembly of that simple name among those loaded or beside the program (or in a folder
    /// of that name there, or in a folder of PSModulePath); for a snap-in, the assembly that
    /// holds a PSSnapIn whose Name is that name.
    /// </summary>
    internal static class ModuleLocator
    {
        private static IEnumerable<string> Folders()
        {
            yield return AppDomain.CurrentDomain.BaseDirectory;
            string paths = Environment.GetEnvironmentVariable("PSModulePath");
            if (!string.IsNullOrEmpty(paths))
                foreach (string p in paths.Split(Path.PathSeparator))
                    if (p.Length > 0) yield return p;
        }

        internal static Assembly FindModule(string name)
        {
            string ext = Path.GetExtension(name).ToLowerInvariant();
            if (ext == ".dll" || ext == ".exe" || name.IndexOf(Path.DirectorySeparatorChar) >= 0 || name.IndexOf('/') >= 0)
            {
                string path = Path.IsPathRooted(name) ? name : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name);
                if (Directory.Exists(path)) path = Path.Combine(path, Path.GetFileName(path.TrimEnd('/', '\\')) + ".dll");
                return File.Exists(path) ? Assembly.LoadFrom(path) : null;
            }
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                if (string.Equals(a.GetName().Name, name, StringComparison.OrdinalIgnoreCase)) return a;
            foreach (string folder in Folders())
                foreach (string candidate in new[] { Path.Combine(folder, name + ".dll"), Path.Combine(Path.Combine(folder, name), name + ".dll") })
                    if (File.Exists(candidate)) return Assembly.LoadFrom(candidate);
            return null;
        }

        internal static Assembly FindSnapIn(string name)
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                if (HoldsSnapIn(a, name)) return a;
            foreach (string folder in Folders())
            {
                if (!Directory.Exists(folder)) continue;
                foreach (string file in Directory.GetFiles(folder).Where(f => f.EndsWith(".dll", StringComparison.OrdinalIgnoreCase) || f.EndsWith(".exe", StringComparison.OrdinalIgnoreCase)))
                {
                    Assembly a;
                    try { a = Assembly.LoadFrom(file); }
                    catch (Exception) { continue; }
                    if (HoldsSnapIn(a, name)) return a;
                }
            }
            return null;
        }

        private static bool HoldsSnapIn(Assembly assembly, string name)
        {
            if (assembly.IsDynamic || assembly == typeof(PSSnapIn).Assembly) return false;
            Type[] types;
            try { types = assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
            catch (Exception) { return false; }
            foreach (Type t in types)
            {
                if (t.IsAbstract || !typeof(PSSnapIn).IsAssignableFrom(t) || t.GetConstructor(Type.EmptyTypes) == null) continue;
                try
                {
                    var snapIn = (PSSnapIn)Activator.CreateInstance(t);
                    if (string.Equals(snapIn.Name, name, StringComparison.OrdinalIgnoreCase)) return true;
                }
                catch (Exception) { }
            }
            return false;
        }
    }
}
