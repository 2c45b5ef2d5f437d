/*
 * Registers the module's cmdlets as a Windows PowerShell snap-in: RunInstaller(true) lets
 * InstallUtil run the PSSnapIn installer, which records the name, description and vendor returned
 * by the three overrides.
 */
using System.ComponentModel;
using System.Management.Automation;
using Microsoft.Win32;

namespace SnapDrive.Client.PSModule
{
    /// <summary>
    /// PowerShell Snapin
    /// </summary>
    [RunInstaller(true)]
    public class SDPowerShellSnapIn : PSSnapIn
    {
        #region Snapin Properties
        // Snapin properties
        private const string snapInName = "SnapDrive.PowerShell.SnapIn";
        private const string description = "SnapCenter Plug-in for Microsoft Windows Powershell SnapIn";
        private const string vendor = "GaldaLor Inc";

        /// <summary>
        /// Description
        /// </summary>
        public override string Description
        {
            get { return description; }
        }

        /// <summary>
        /// Name
        /// </summary>
        public override string Name
        {
            // This name is what Add-PSSnapin must be given to load the snap-in.
            get { return snapInName; }
        }

        /// <summary>
        /// Vendor
        /// </summary>
        public override string Vendor
        {
            get { return vendor; }
        }
        #endregion
    }
}
