/*
 * Implements a PowerShell cmdlet that writes the EnableUnsupportedCommands switch into an XML
 * configuration file beside the assembly as the EnableStandAloneCommand value: "1" when the switch
 * is present and "0" otherwise. ProcessRecord asks ShouldProcess first and returns without writing
 * if the request is declined. Otherwise SetXMLElementValue performs the write and reports failure
 * by returning false instead of throwing. A false result becomes a terminating PermissionDenied
 * error, and every exception in ProcessRecord is logged and rethrown.
 */
using Microsoft.Win32;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Common.Configuration;
using SnapDrive.Pelnetia.Common.Infrastructure;
using System;
using System.IO;
using System.Management.Automation;
using System.Security.Principal;
using resources = SnapDrive.Resources.SDResources;


namespace SnapDrive.Client.PSModule
{
    [Cmdlet(VerbsCommon.Set, "SdSettings", SupportsShouldProcess = true)]
    public class SetStandaloneCommand : SdCmdlet
    {
        /// <summary>
        /// Backing field for EnableUnsupportedCommands. It is false when the switch is omitted, so
        /// running the cmdlet without the switch writes "0".
        /// </summary>
        bool enable;

        [Parameter(Position = 0)]
        public SwitchParameter EnableUnsupportedCommands
        {
            get { return enable; }
            set { enable = value; }
        }

        protected override void ProcessRecord()
        {
            try
            {
                string cmdletName = this.MyInvocation.MyCommand.Name;
                WriteDebug($"Starting process {cmdletName}");
                PelnetiaLogger.LogTrace($"Starting process", default(Exception));

                // Confirmation prompt , if user select "Yes" only the setting change will continue.
                string query = $"You are about to change the SDW - Snap Center command visibility setting. ";
                ShouldProcessReason shouldProcessReason;
                // This overload takes the verbose description, the confirmation query, the caption
                // and an out reason. Under -WhatIf it returns false with the reason set to WhatIf.
                if (!ShouldProcess(query, query + resources.REMOVESD_DOYOUWANTT_56, cmdletName, out shouldProcessReason))
                {
                    WriteDebug($"Should process returned false for reason: {shouldProcessReason}");
                    return;
                }

                //setting value to the SnapDriveConfiguration.xml file
                bool retValue = SetXMLElementValue();

                if (retValue == false)
                {
                    // ThrowTerminatingError raises an exception, which the catch below logs and
                    // rethrows, so the caller sees this failure.
                    ThrowTerminatingError(new ErrorRecord(new Exception(resources.CMDLET_SMS_ENABLE_STANDALONE_REGISTRY_VALUE_FAIL), "Failed to enable standalone commands", ErrorCategory.PermissionDenied, this));
                }

                // Reached only when the file write returned true.
                WriteDebug(String.Format($"Process ended successfully", cmdletName));
                PelnetiaLogger.LogTrace($"Process ended successfully", default(Exception));
            }
            catch (Exception ex)
            {
                // Every failure, including the terminating error above, ends here, is written to
                // the log and is rethrown.
                PelnetiaLogger.LogTrace(resources.CMDLET_SMS_ENABLE_STANDALONE_REGISTRY_VALUE_FAIL, ex);
                throw;
            }
        }
        /// <summary>
        /// Funtion to Set the XML element value.
        /// </summary>
        private bool SetXMLElementValue()
        {
            PelnetiaLogger.LogBeginFunction();
            try
            {
                // The file name is fixed and resolved against the assembly directory, not the
                // current working directory.
                string cfgFilePath = Path.Combine(AssemblyDirectory, @"SnapDriveConfiguration.xml");
                // A missing file is not created. It is logged and reported as false, which
                // ProcessRecord turns into a terminating error.
                if (File.Exists(cfgFilePath))
                {
                    // The comparison tests whether the switch is present.
                    // -EnableUnsupportedCommands gives "1", while its absence or
                    // -EnableUnsupportedCommands:$false gives "0".
                    XMLHelper.SetXMLValue(cfgFilePath, "EnableStandAloneCommand", EnableUnsupportedCommands == (SwitchParameter)true ? "1" : "0");
                    return true;
                }
                else
                {
                    PelnetiaLogger.LogError(string.Format(resources.CMDLET_SMS_SNAPDRIVECONFIGURATION_ERROR_WRITING, resources.CMDLET_SMS_SNAPDRIVECONFIGURATION_FILE_NOT_FOUND));
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any exception from the write is logged with its message and folded into the same
                // false result as a missing file.
                PelnetiaLogger.LogError(string.Format(resources.CMDLET_SMS_SNAPDRIVECONFIGURATION_ERROR_WRITING, ex.Message));
                return false;
            }
            finally
            {
                // Runs on every return path, pairing with LogBeginFunction above.
                PelnetiaLogger.LogEndFunction();
            }
        }
    }
}
