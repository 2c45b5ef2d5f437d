/*
 * Both log fetches build a GetLogs request and send it through one private helper, which posts it
 * as XML to the plug-in's endpoint and returns the reply body as a stream. A non-success status
 * becomes a faulted task. Settings are applied synchronously and handed back as an already
 * completed task.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using SMCoreContracts.Logs;
using SnapMgrContracts;
using SnapMgrCore.Log;
using SnapMgrHelper;

namespace SnapMgrCoreService.Logs
{
    /// <summary>
    /// Fetches a plug-in's logs from its GetLogs operation at the plug-in's endpoint, and applies
    /// log settings to this service.
    /// </summary>
    public class LogCore : ILogCore
    {
        public Task<Stream> GetPluginLogsZipAsync(string pluginName, string endpointUri)
        {
            // With IsAllLogsRequest true no Job is set, and HostManagementService.GetLogs zips
            // every file in its log folder.
            return GetLogsAsync(pluginName, endpointUri, new SmGetLogsRequest { IsAllLogsRequest = true });
        }

        public Task<Stream> GetJobLogsZipAsync(string pluginName, long jobId, string endpointUri)
        {
            // With IsAllLogsRequest false, HostManagementService.GetLogs zips only that job's log
            // and refuses a null Job or an Id of -1.
            var request = new SmGetLogsRequest { IsAllLogsRequest = false };
            request.Job.Id = jobId;
            return GetLogsAsync(pluginName, endpointUri, request);
        }

        /// <summary>
        /// Only the level and the sizes are taken over; the settings applied are returned.
        /// </summary>
        public Task<LogSettings> SetLogSettingsAsync(LogSettings logSettings)
        {
            var applied = new LogSettings
            {
                LogLevel = logSettings.LogLevel,
                MaxFileSize = logSettings.MaxFileSize,
                MaxSizeRollBackups = logSettings.MaxSizeRollBackups,
                JobLogsMaxFileSize = logSettings.JobLogsMaxFileSize
            };
            // The reload gets the copy, so any field outside those four stays at its LogSettings
            // default.
            LogUtility.ReloadLogSettings(applied);
            return Task.FromResult(applied);
        }

        private static async Task<Stream> GetLogsAsync(string pluginName, string endpointUri, SmGetLogsRequest request)
        {
            // TrimEnd leaves exactly one slash before the operation name: both "base" and "base/"
            // give "base/GetLogs".
            string url = endpointUri.TrimEnd('/') + "/GetLogs";
            LogUtility.WriteLog(string.Format("Getting the logs of {0} from {1}", pluginName, url));
            HttpClient client = RestAdapter.CreateClient(new Uri(url));
            HttpResponseMessage response = await client.PostAsXmlAsync(url, request);
            // Throws HttpRequestException for a status outside 200–299, so the caller sees a
            // faulted task instead of an error body read as a zip.
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStreamAsync();
        }
    }
}
