using System;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.ComponentModel;

namespace SnapManager.Client.PSModule
{
    /// <summary>
    /// This is the SnapManager PowerShell SnapIn class. This is the SnapIn Interface to which a PowerShell console connects to during invocation.
    /// <returns>GaldaLor.SnapManager.Powershell.Centralized is the snap-in which can be "added" to the PowerShell Console to use the cmdlet functionality defined in this module</returns>
    /// </summary>
    [RunInstaller(true)]
    public class SnapManagerPSSnapIn : PSSnapIn
    {
        /// <summary>
        /// This is the name passed to Add-PSSnapin, so changing it breaks scripts and profiles that
        /// load the snap-in by name.
        /// </summary>
        private const string snapInName = "GaldaLor.SnapManager.PowerShell.Centralized";
        private const string description = "This PowerShell snap-in contains cmdlets used to perform centrailized SnapManager operations.";
        /// <summary>
        /// Returned by the Vendor property; RunInstaller(true) lets installutil register the
        /// snap-in with these values.
        /// </summary>
        private const string vendor = "GaldaLor, Inc";
        /// <summary>
        /// Description
        /// </summary>
        public override string Description
        {
            get { return description; }
        }
        /// <summary>
        /// SnapIn name
        /// </summary>
        public override string Name
        {
            get { return snapInName; }
        }
        /// <summary>
        /// Vendor name
        /// </summary>
        public override string Vendor
        {
            get { return vendor; }
        }
    }
}
