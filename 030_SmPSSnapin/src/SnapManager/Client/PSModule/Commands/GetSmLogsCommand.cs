/*
 * Implements Get-SmLogs, which downloads a log archive stream from the server through a LogsProxy
 * and saves it to the file named by Path. The parameter set PowerShell binds decides which logs
 * are requested: server logs, all logs, one job's logs, one plugin's logs by ID, or a plugin's
 * logs by host name and plugin code. All logs is the default when only Path is given.
 * ProcessRecord picks the proxy call from ParameterSetName, then SaveStream creates any missing
 * directory and writes the stream to disk.
 */
using System;
using System.IO;
using System.Management.Automation;
using SmPSSnapin;
using SnapManager.Client.PSModule;
using SnapManager.PSModule;
using SnapManager.SMSProxy;

namespace SnapManager.Client.PSModule.Commands
{
    [Cmdlet(VerbsCommon.Get, "SmLogs", DefaultParameterSetName = AllLogsSet)]
    public class GetSmLogsCommand : SnapManager.PSModule.PSCmdLetBase
    {
        /// <summary>
        /// These names must match the ParameterSetName values on the parameters below, since
        /// ProcessRecord switches on them to choose the proxy call.
        /// </summary>
        private const string ServerLogsSet = "ServerLogs";
        private const string AllLogsSet = "AllLogs";
        private const string JobLogsSet = "JobLogs";
        private const string PluginLogsByPluginIdSet = "PluginLogsByPluginId";
        private const string PluginLogsByHostAndPluginCodeSet = "PluginLogsByHostAndPluginCode";

        [Parameter(
            Mandatory = true,
            Position = 0,
            HelpMessage = "Path and filename to write log zip file to."
            )]
        [ValidateNotNullOrEmpty]
        [Alias("File", "ZipFile")]
        public String Path { get; set; }

        [Parameter(
            Mandatory = true,
            Position = 1,
            ParameterSetName = ServerLogsSet,
            HelpMessage = "Collect server logs"
            )]
        public SwitchParameter ServerLogs { get; set; }

        /// <summary>
        /// AllLogs is optional because its set is the default, so running with only -Path selects
        /// this set without the switch.
        /// </summary>
        [Parameter(
            Mandatory = false,
            Position = 1,
            ParameterSetName = AllLogsSet,
            HelpMessage = "Collect all logs from server, and all hosts and plugins."
            )]
        public SwitchParameter AllLogs { get; set; }

        [Parameter(
            Mandatory = true,
            Position = 1,
            ParameterSetName = JobLogsSet,
            HelpMessage = "Job ID to get logs for."
            )]
        [Alias("Job")]
        public long? JobId { get; set; }

        [Parameter(
            Mandatory = true,
            Position = 1,
            ParameterSetName = PluginLogsByPluginIdSet,
            HelpMessage = "Plugin ID to get logs for."
            )]
        [Alias("Plugin")]
        public long? PluginId { get; set; }

        [Parameter(
            Mandatory = true,
            Position = 1,
            ParameterSetName = PluginLogsByHostAndPluginCodeSet,
            HelpMessage = "Plugin Host to get logs from."
            )]
        [Alias("Host")]
        public string HostName { get; set; }

        /// <summary>
        /// ValidateSet limits the accepted names to these three at binding time. Code is then used
        /// for the verbose message and SmCode for the proxy call.
        /// </summary>
        [Parameter(
            Mandatory = true,
            Position = 2,
            ParameterSetName = PluginLogsByHostAndPluginCodeSet,
            HelpMessage = "Plugin code to get logs for."
            )]
        [ValidateSet("MSFT_SQL", "VSC", "SCW") ]
        public PluginCode PluginCode { get; set; }

        /// <summary>
        /// Creates the parent directory when the path names one that does not yet exist. A bare
        /// file name has no directory part and resolves against the process working directory.
        /// FileMode.Create overwrites an existing file.
        /// </summary>
        private static void SaveStream(Stream stream, string path)
        {
            var dir = System.IO.Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            using (var output = new FileStream(path, FileMode.Create))
            {
                stream.CopyTo(output);
            }
        }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            Stream logStream = null; 

            switch (ParameterSetName)
            {
                case ServerLogsSet:
                    WriteVerbose("Getting server logs");
                    logStream = _proxy.GetServerLogs();
                    break;
                case AllLogsSet:
                    WriteVerbose("Getting all logs");
                    logStream = _proxy.GetAllLogs();
                    break;
                case JobLogsSet:
                    WriteVerbose("Getting logs for job " + JobId);
                    // JobId is mandatory in this set, so binding has supplied a value before the
                    // cast.
                    logStream = _proxy.GetJobLogs((long)JobId);
                    break;
                case PluginLogsByPluginIdSet:
                    WriteVerbose("Getting logs for plugin " + PluginId);
                    logStream = _proxy.GetPluginLogs((long)PluginId);
                    break;
                case PluginLogsByHostAndPluginCodeSet:
                    WriteVerbose(string.Format("Getting logs for plugin code {0} on host {1}",
                        PluginCode.Code, HostName));
                    logStream = _proxy.GetPluginLogs(HostName, PluginCode.SmCode);
                    break;
                default:
                    // Reached only when ParameterSetName matches none of the five set names above.
                    ThrowTerminatingError(new ErrorRecord(new Exception("Invalid arguments"), "Error", ErrorCategory.InvalidArgument, this));
                    break;
            }

            // A null stream from the proxy writes no file and raises no error.
            if (logStream != null)
            {
                SaveStream(logStream, Path);
            }
        }

        /// <summary>
        /// One proxy instance per cmdlet object, created when the cmdlet is constructed and shared
        /// by every branch of ProcessRecord.
        /// </summary>
        private readonly LogsProxy _proxy = new LogsProxy();
        
    }
}
