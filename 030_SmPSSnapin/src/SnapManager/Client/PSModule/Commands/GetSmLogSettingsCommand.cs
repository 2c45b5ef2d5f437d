/*
 * Reads log settings for the server, for an agent host or for a plugin on a host. The parameter
 * set the caller picks decides which LogSettingsType goes into the request and whether HostName
 * and the plugin code are filled in. The request then goes through LogsProxy, and the returned
 * list is written to the pipeline.
 */
using System.Management.Automation;
using SMCoreContracts.Logs;
using SnapManager.PSModule;
using SnapManager.SMSProxy;

namespace SnapManager.Client.PSModule.Commands
{
    /// <summary>
    /// With no arguments the Server set is used, because its switch is optional and it is the
    /// default set.
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "SmLogSettings", DefaultParameterSetName = "Server")]
    public class GetSmLogSettingsCommand : PSCmdLetBase
    {
        private readonly LogsProxy _proxy = new LogsProxy();

        [Parameter(Position = 0, Mandatory = false, ParameterSetName = "Server", HelpMessage = "Get the server log settings")]
        public SwitchParameter Server { get; set; }

        [Parameter(Position = 0, Mandatory = true, ParameterSetName = "Agent", HelpMessage = "Get the agent log settings")]
        public SwitchParameter Agent { get; set; }

        [Parameter(Position = 0, Mandatory = true, ParameterSetName = "Plugin", HelpMessage = "Get the plugin log settings")]
        public SwitchParameter Plugin { get; set; }

        /// <summary>
        /// HostName belongs to both the Agent and Plugin sets, so it is mandatory in each of them
        /// and absent from Server.
        /// </summary>
        [Parameter(Position = 1, Mandatory = true, ParameterSetName = "Plugin", HelpMessage = "Plugin hostname to get log settings for")]
        [Parameter(Position = 1, Mandatory = true, ParameterSetName = "Agent", HelpMessage = "Agent hostname to get log settings for")]
        public string HostName { get; set; }

        [Parameter(Position = 2, Mandatory = true, ParameterSetName = "Plugin", HelpMessage = "Plugin code to get log settings for")]
        [ValidateSet("MSFT_SQL", "VSC", "SCW")]
        public PluginCode PluginCode { get; set; }

        protected override void ProcessRecord()
        {
            // Check for errors
            base.ProcessRecord();

            // LogSettings is created up front so each switch branch only has to fill in its own
            // fields.
            var smrequest = new SmGetLogSettingsRequest { LogSettings = new LogSettings() };

            switch (ParameterSetName)
            {
                case "Server":
                    smrequest.LogSettings.LogSettingsType = LogSettingsType.SERVER;
                    break;
                case "Agent":
                    smrequest.LogSettings.LogSettingsType = LogSettingsType.AGENT;
                    smrequest.LogSettings.HostName = HostName;
                    break;
                case "Plugin":
                    {
                        smrequest.LogSettings.LogSettingsType = LogSettingsType.PLUGIN;
                        smrequest.LogSettings.HostName = HostName;
                        smrequest.LogSettings.PluginCode = PluginCode.SmCode;
                        break;
                    }
            }

            WriteVerbose("Before calling GetLogSettings");

            // Result blocks until the async proxy call finishes. A faulted task surfaces here as
            // an AggregateException, which this method does not catch.
            var response = _proxy.GetLogSettingsAsync(smrequest).Result;

            WriteVerbose("After calling GetLogSettings");

            // check result
            if (response.Result.Failed())
            {
                // A failed result becomes a non-terminating error with the response as its target,
                // and nothing is written to the output.
                WriteError(new ErrorRecord(new System.Exception(response.Result._message), "GetLogSettings failed on server", ErrorCategory.InvalidResult, response));
                return;
            }

            // Only an empty, non-null list gives the warning; a null list falls through to
            // WriteObject.
            if (response.LogSettingsList != null && response.LogSettingsList.Count == 0)
            {
                WriteWarning("No log settings found");
                return;
            }

            WriteObject(response.LogSettingsList);
        }
    }
}
