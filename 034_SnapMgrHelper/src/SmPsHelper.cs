namespace SnapMgrHelper
{
    using System;
    using System.Collections;
    using System.Collections.ObjectModel;
    using System.Management.Automation;
    using System.Management.Automation.Runspaces;

    /// <summary>
    /// Runs SnapManager command texts in a PowerShell runspace that has a snap-in loaded
    /// (by default SnapManager's own, whose commands the job launcher runs).
    /// </summary>
    public class SmPsHelper
    {
        /// <summary>
        /// The Name of SnapManager's snap-in (SnapManagerPSSnapIn in SmPSSnapin).
        /// </summary>
        private const string SmSnapInName = "GaldaLor.SnapManager.PowerShell.Centralized";

        private Runspace runspace;

        /// <summary>
        /// Opens the runspace and adds the snap-in; an empty name means SnapManager's snap-in.
        /// A snap-in that cannot be added throws.
        /// </summary>
        public void InitializeRunSpace(string snapInName)
        {
            runspace = RunspaceFactory.CreateRunspace();
            runspace.Open();

            Pipeline pipeline = runspace.CreatePipeline();
            Command addSnapIn = new Command("Add-PSSnapin");
            addSnapIn.Parameters.Add("Name", string.IsNullOrEmpty(snapInName) ? SmSnapInName : snapInName);
            pipeline.Commands.Add(addSnapIn);
            pipeline.Invoke();
            if (pipeline.Error.Count > 0)
            {
                throw new Exception(pipeline.Error.Read().ToString());
            }
        }

        /// <summary>
        /// Runs the command text. Its output comes back in results and its non-terminating
        /// errors in errors; a terminating error throws.
        /// </summary>
        public void InvokeCmdlet(string script, ref Collection<PSObject> results, ref IList errors)
        {
            Pipeline pipeline = runspace.CreatePipeline(script);
            results = pipeline.Invoke();
            errors = pipeline.Error.ReadToEnd();
        }
    }
}
