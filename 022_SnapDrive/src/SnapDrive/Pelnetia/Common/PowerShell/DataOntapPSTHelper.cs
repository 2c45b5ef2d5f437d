using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Logging;

namespace SnapDrive.Pelnetia.Common.PowerShell
{
    /// <summary>
    /// One runspace with the ONTAP PowerShell toolkit (module DataONTAP) loaded; the commands of
    /// one storage connection run in it.
    /// </summary>
    public class DataOntapPSTHelper : PSHelper
    {
        private const string ToolkitModuleName = "DataONTAP";

        public DataOntapPSTHelper()
            : base(ToolkitModuleName)
        {
        }
    }

    /// <summary>
    /// One runspace with the given modules imported; its commands run one pipeline at a time.
    /// </summary>
    public class PSHelper : PelnetiaDisposableBase
    {
        private readonly Runspace runspace;
        private readonly object runLock = new object();

        public PSHelper(params string[] modules)
        {
            runspace = RunspaceFactory.CreateRunspace();
            runspace.Open();

            foreach (string module in modules)
            {
                Command importModule = new Command("Import-Module");
                importModule.Parameters.Add("Name", module);
                RunCommand(importModule);
            }
        }

        /// <summary>
        /// A pipeline of the runspace holding the given command; the caller invokes it.
        /// </summary>
        public Pipeline NewPipeline(Command command)
        {
            Pipeline pipeline = runspace.CreatePipeline();
            pipeline.Commands.Add(command);
            return pipeline;
        }

        public Collection<PSObject> RunCommand(Command command)
        {
            return RunCommand(command, null);
        }

        /// <summary>
        /// Runs the command and returns its output. A terminating error, or the first error the
        /// command writes, is thrown as PSHelperException around the command's own exception.
        /// </summary>
        public Collection<PSObject> RunCommand(Command command, IEnumerable input)
        {
            lock (runLock)
            {
                using (Pipeline pipeline = NewPipeline(command))
                {
                    Collection<PSObject> output;
                    try
                    {
                        output = pipeline.Invoke();
                    }
                    catch (Exception ex)
                    {
                        throw new PSHelperException(string.Format("Command {0} failed: {1}", command.CommandText, ex.Message), ex);
                    }

                    if (pipeline.Error.Count > 0)
                    {
                        Exception error = null;
                        foreach (object item in pipeline.Error.ReadToEnd())
                        {
                            object record = item is PSObject ? ((PSObject)item).BaseObject : item;
                            ErrorRecord errorRecord = record as ErrorRecord;
                            Exception ex = errorRecord != null ? errorRecord.Exception : new Exception(Convert.ToString(record));
                            PelnetiaLogger.LogError(string.Format("Command {0}: {1}", command.CommandText, ex.Message));
                            if (error == null)
                            {
                                error = ex;
                            }
                        }
                        throw new PSHelperException(string.Format("Command {0} failed: {1}", command.CommandText, error.Message), error);
                    }
                    return output;
                }
            }
        }

        public IEnumerable<T> RunCommand<T>(Command command)
        {
            return RunCommand<T>(command, null);
        }

        /// <summary>
        /// Runs the command and returns those of its output objects that are a T.
        /// </summary>
        public IEnumerable<T> RunCommand<T>(Command command, IEnumerable input)
        {
            return RunCommand(command, input).Where(o => o != null && o.BaseObject is T).Select(o => (T)o.BaseObject).ToList();
        }

        protected override void DisposeManaged()
        {
            runspace.Dispose();
        }
    }
}
