using System.IO;
using System.Threading.Tasks;
using SMCoreContracts.Logs;

namespace SnapMgrCore.Log
{
    /// <summary>
    /// Log retrieval and configuration for plugins. Each fetch returns a zip as a Stream, which the
    /// caller owns and should dispose once read. The plugin is reached through the supplied
    /// endpoint URI. Setting log settings returns a LogSettings value rather than completing with
    /// nothing.
    /// </summary>
    public interface ILogCore
    {
        /// <summary>
        ///     Get all logs of all jobs related to given plugin
        /// </summary>
        /// <param name="pluginName"> Name of plugin </param>
        /// <param name="endpointUri">Plugin endpoint Uri for client pluginProxy</param>
        /// <returns>A Zip stream with all Logs</returns>
        Task<Stream> GetPluginLogsZipAsync(string pluginName, string endpointUri);

        /// <summary>
        ///     Get all logs of specific job in plugin
        /// </summary>
        /// <param name="pluginName"> Name of plugin </param>
        /// <param name="jobId">Id of Job</param>
        /// <param name="endpointUri">Plugin endpoint Uri for client plugInProxy</param>
        /// <returns>A Zip stream with all logs of the specific plugin's job </returns>
        Task<Stream> GetJobLogsZipAsync(string pluginName, long jobId, string endpointUri);

        /// <summary>
        ///     Set log settings
        /// </summary>
        /// <param name="logSettings">Log settings</param>
        Task<LogSettings> SetLogSettingsAsync(LogSettings logSettings);
    }
}
