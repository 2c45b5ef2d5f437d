/*
 * Changes log settings for the server, for an agent host or for a plugin on a host. Every
 * parameter set requires the rollover size, backup count, job-log size limit and level.
 * ProcessRecord copies these, together with HostName and the plugin code, into one LogSettings and
 * stamps the type that matches the chosen parameter set. It sends the request through LogsProxy
 * and writes back the settings the service returns.
 */
using System.Management.Automation;
using SMCoreContracts.Logs;
using SnapManager.PSModule;
using SnapManager.SMSProxy;

namespace SnapManager.Client.PSModule.Commands
{
    [Cmdlet(VerbsCommon.Set, "SmLogSettings", DefaultParameterSetName = "Server")]
    public class SetSmLogSettingsCommand : PSCmdLetBase
    {
        private readonly LogsProxy _proxy = new LogsProxy();

        [Parameter(Position = 0, Mandatory = true, ParameterSetName = "Server", HelpMessage = "Set the server log settings")]
        public SwitchParameter Server { get; set; }

        [Parameter(Position = 0, Mandatory = true, ParameterSetName = "Agent", HelpMessage = "Set the agent log settings")]
        public SwitchParameter Agent { get; set; }

        [Parameter(Position = 0, Mandatory = true, ParameterSetName = "Plugin", HelpMessage = "Set the plugin log settings")]
        public SwitchParameter Plugin { get; set; }

        [Parameter(Position = 1, Mandatory = true, ParameterSetName = "Plugin", HelpMessage = "Plugin hostname to set log settings for")]
        [Parameter(Position = 1, Mandatory = true, ParameterSetName = "Agent", HelpMessage = "Agent hostname to set log settings for")]
        public string HostName { get; set; }

        [Parameter(Position = 2, Mandatory = true, ParameterSetName = "Plugin", HelpMessage = "Plugin code to set log settings for")]
        [ValidateSet("MSFT_SQL", "VSC", "SCW")]
        public PluginCode PluginCode { get; set; }

        /// <summary>
        /// These four parameters carry no ParameterSetName, so they belong to every set and are
        /// required even for Server.
        /// </summary>
        [Parameter(Mandatory = true, HelpMessage = "The maximum size in bytes that the log file is allowed to reach before being rolled over to backup files")]
        public long MaxFileSize { get; set; }

        [Parameter(Mandatory = true, HelpMessage = "The maximum number of log files that are kept before the oldest is erased")]
        public int MaxSizeRollBackups { get; set; }

        [Parameter(Mandatory = true, HelpMessage = "The maximum cumulative size in bytes for all of the job log files, additional files above this limit will be erased oldest first")]
        public long JobLogsMaxFileSize { get; set; }

        [Parameter(Mandatory = true, HelpMessage = "Log level value")]
        [Alias("Level")]
        public LogLevel LogLevel { get; set; }

        protected override void ProcessRecord()
        {
            // Check for errors
            base.ProcessRecord();
            // PluginCode is only bound in the Plugin set. For Server and Agent it is replaced with
            // a NONE code, so the SmCode read below has an object to read from.
            if (PluginCode == null)
            {
                PluginCode = new PluginCode("NONE");
            }
            // HostName is copied unconditionally and stays null in the Server set, where it cannot
            // be bound.
            var smrequest = new SmSetLogSettingsRequest()
            {
                LogSettings = new LogSettings
                {
                    MaxFileSize = MaxFileSize,
                    MaxSizeRollBackups = MaxSizeRollBackups,
                    JobLogsMaxFileSize = JobLogsMaxFileSize,
                    LogLevel = LogLevel,
                    HostName = HostName,
                    PluginCode = PluginCode.SmCode
                }
            };

            // Only the type depends on the set here, because the host and plugin fields were
            // already filled from whatever was bound.
            switch (ParameterSetName)
            {
                case "Server":
                    smrequest.LogSettings.LogSettingsType = LogSettingsType.SERVER;
                    break;
                case "Agent":
                    smrequest.LogSettings.LogSettingsType = LogSettingsType.AGENT;
                    break;
                case "Plugin":
                    smrequest.LogSettings.LogSettingsType = LogSettingsType.PLUGIN;
                    break;
            }

            WriteVerbose("Before calling SetLogSettings");

            // Blocks on the async call; an exception from the task is not caught in this method.
            var response = _proxy.SetLogSettingsAsync(smrequest).Result;

            WriteVerbose("After calling SetLogSettings");

            // check result
            if (response.Result.Failed())
            {
                WriteError(new ErrorRecord(new System.Exception(response.Result._message), "SetLogSettings failed on server", ErrorCategory.InvalidResult, response));
                return;
            }

            // A successful call that returns no settings gives a warning instead of output.
            if (response.LogSettings == null)
            {
                WriteWarning("No log settings returned");
                return;
            }

            WriteObject(response.LogSettings);
        }
    }
}
