/*
 * Wraps the server's log endpoints in calls that either return a zip stream of logs or get and set
 * log settings. The stream methods block on an HTTP POST, return the body as a stream only when
 * the call succeeds and the content is "application/zip", and otherwise throw an Exception whose
 * message is the response body text. The id-based and host-based overloads build a request object
 * and hand it to the matching request overload. The two settings methods are async and report
 * every failure, HTTP or thrown, inside the response's Result rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

using Newtonsoft.Json;

using GaldaLor.SnapManager.Log;

using SMCoreContracts;
using SMCoreContracts.Logs;

namespace SnapManager.SMSProxy
{
    /// <summary>
    /// Implement Logs API service endpoint calls
    /// </summary>
    public class LogsProxy : ApiControllerProxy
    {
        /// <summary>
        /// Route prefix this proxy gives its base class; the action names passed to Client below
        /// ("GetServerLogs", "GetJobLogs" and so on) are relative strings with no leading slash.
        /// </summary>
        protected override string ServicePath => "services/logs/";

        /// <summary>
        /// Get server logs from Server.
        /// </summary>
        public Stream GetServerLogs()
        {
            // Posts with no body and waits on Result, so the calling thread is held until the
            // server has produced the whole response.
            var responseMessage = Client.PostAsync("GetServerLogs", null).Result;
            if (responseMessage.IsSuccessStatusCode)
            {
                // A success status alone is not enough: a 2xx reply with any other media type,
                // such as a JSON error object, falls through to the throw below.
                if (responseMessage.Content.Headers.ContentType.MediaType == "application/zip")
                {
                    return responseMessage.Content.ReadAsStreamAsync().Result;
                }
            }
            // Shared failure path for non-success status and wrong content type; the raw body text
            // becomes the exception message, so callers see the server's own error wording.
            var contentData = responseMessage.Content.ReadAsStringAsync().Result;
            throw new Exception(contentData);
        }

        /// <summary>
        /// Get both server and plugin logs from Server.
        /// </summary>
        public Stream GetAllLogs()
        {
            // Same contract as GetServerLogs, but the server-side action also gathers plugin logs
            // into the zip.
            var responseMessage = Client.PostAsync("GetAllLogs", null).Result;
            if (responseMessage.IsSuccessStatusCode)
            {
                if (responseMessage.Content.Headers.ContentType.MediaType == "application/zip")
                {
                    return responseMessage.Content.ReadAsStreamAsync().Result;
                }
            }
            var contentData = responseMessage.Content.ReadAsStringAsync().Result;
            throw new Exception(contentData);
        }

        /// <summary>
        ///     Get plugin logs from Server.
        /// </summary>
        public Stream GetPluginLogs(long pluginId)
        {
            // Identifies the plugin by id alone: the long is written as its decimal string, so 42
            // becomes PluginInfoId "42", inside a host holding a single plugin entry.
            var request = new SmGetPluginLogsRequest();
            request.HostEx = new SmHost
            {
                HostPluginInfos =
                    new List<SmPluginInfo>
                    {
                        new SmPluginInfo {PluginInfoId = pluginId.ToString()}
                    }
            };
            return GetPluginLogs(request);
        }

        /// <summary>
        /// Identifies the plugin by host name and plugin code instead of an id, using the same
        /// one-entry host shape as the id overload.
        /// </summary>
        public Stream GetPluginLogs(string hostname, SmPluginCode pluginCode)
        {
            var request = new SmGetPluginLogsRequest();
            request.HostEx = new SmHost
            {
                HostPluginInfos =
                    new List<SmPluginInfo>
                    {
                        new SmPluginInfo
                        {
                            HostName = hostname,
                            PluginCode = pluginCode
                        }
                    }
            };
            return GetPluginLogs(request);
        }

        /// <summary>
        /// Common path for both overloads above; the request is serialized as JSON in the POST
        /// body, and the zip check and throw match GetServerLogs.
        /// </summary>
        public Stream GetPluginLogs(SmGetPluginLogsRequest request)
        {
            var responseMessage = Client.PostAsJsonAsync("GetPluginLogs", request).Result;
            if (responseMessage.IsSuccessStatusCode)
            {
                if (responseMessage.Content.Headers.ContentType.MediaType == "application/zip")
                {
                    return responseMessage.Content.ReadAsStreamAsync().Result;
                }
            }
            var contentData = responseMessage.Content.ReadAsStringAsync().Result;
            throw new Exception(contentData);
        }

        /// <summary>
        ///     Get job logs with given job id.
        /// </summary>
        public Stream GetJobLogs(long jobId)
        {
            // Only the job's Id is set; every other SmJob field keeps its default.
            var request = new SmGetJobLogsRequest
            {
                Job = new SmJob
                {
                    Id = jobId
                }
            };
            return GetJobLogs(request);
        }

        public Stream GetJobLogs(SmGetJobLogsRequest request)
        {
            // Same zip-or-throw handling as GetPluginLogs, posted to the GetJobLogs action.
            var responseMessage = Client.PostAsJsonAsync("GetJobLogs", request).Result;
            if (responseMessage.IsSuccessStatusCode)
            {
                if (responseMessage.Content.Headers.ContentType.MediaType == "application/zip")
                {
                    return responseMessage.Content.ReadAsStreamAsync().Result;
                }
            }
            var contentData = responseMessage.Content.ReadAsStringAsync().Result;
            throw new Exception(contentData);
        }

        /// <summary>
        ///     Get log settings.
        /// </summary>
        public async Task<SmGetLogSettingsResponse> GetLogSettingsAsync(SmGetLogSettingsRequest request)
        {
            SmGetLogSettingsResponse response;

            // Anything thrown inside this block, including connection failures, cancellation and
            // body deserialization errors, lands in the catch and is returned, not rethrown.
            try
            {
                var responseMessage = await Client.PostAsJsonAsync("GetLogSettings", request);

                if (responseMessage.IsSuccessStatusCode)
                {
                    // Only a success status is deserialized into the typed response; the server's
                    // Result is passed through as sent.
                    response = await responseMessage.Content.ReadAsAsync<SmGetLogSettingsResponse>();
                }
                else
                {
                    var error = await responseMessage.Content.ReadAsStringAsync();

                    this.Log().Error("Error calling GetLogSettings: {0}", error);
                    // A non-success status produces a locally built response whose Result carries
                    // the error body text, so callers check Result instead of catching.
                    response = new SmGetLogSettingsResponse {Result = new SMResult(error)};
                }
            }
            catch (Exception ex)
            {
                this.Log().Error(() => "Exception calling GetLogSettings", ex);
                // The exception itself goes into Result, keeping the details that the string-based
                // error path lacks.
                response = new SmGetLogSettingsResponse {Result = new SMResult(ex)};
            }

            return response;
        }

        /// <summary>
        ///     Set log settings.
        /// </summary>
        public async Task<SmSetLogSettingsResponse> SetLogSettingsAsync(SmSetLogSettingsRequest request)
        {
            SmSetLogSettingsResponse response;

            try
            {
                // Mirrors GetLogSettingsAsync step for step, posting to the SetLogSettings action.
                var responseMessage = await Client.PostAsJsonAsync("SetLogSettings", request);

                if (responseMessage.IsSuccessStatusCode)
                {
                    response = await responseMessage.Content.ReadAsAsync<SmSetLogSettingsResponse>();
                }
                else
                {
                    var error = await responseMessage.Content.ReadAsStringAsync();

                    this.Log().Error("Error calling SetLogSettings: {0}", error);
                    // Built the same way as the failure result in GetLogSettingsAsync, with the
                    // error body as the Result.
                    response = new SmSetLogSettingsResponse
                    {
                        Result = new SMResult(error)
                    };
                }
            }
            catch (Exception ex)
            {
                this.Log().Error(() => "Exception calling SetLogSettings", ex);
                // Exceptions are logged and returned inside Result, never rethrown to the caller.
                response = new SmSetLogSettingsResponse {Result = new SMResult(ex)};
            }

            return response;
        }
    }
}
