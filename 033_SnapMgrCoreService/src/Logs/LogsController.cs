/*
 * Serves plugin log archives and log-setting updates over Web API, passing the real work to an
 * ILogCore. Both log actions check the posted SmGetLogsRequest step by step, answering 400 at the
 * first failed check. They then await a zip stream from the core and wrap it in a download
 * response through CreateZipResponse. An exception from the core becomes a 500 response instead.
 * SetLogSettingsAsync returns a typed response, so it reports bad input by throwing and reports
 * core failures inside the response body.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Web.Http;
using GaldaLor.SnapManager.Log;
using SMCoreContracts;
using SnapMgrCore.Log;
using SMCClient = SMCoreContracts.Logs;

namespace SnapMgrCoreService.Logs
{
    public class LogsController : ApiController
    {
        /// <summary>
        /// Set once in the constructor and never null afterwards, because the constructor rejects
        /// null; every action depends on it.
        /// </summary>
        private readonly ILogCore _logCore;

        /// <summary>
        /// Constructs LogsController
        /// </summary>
        public LogsController() :
            this(new LogCore())
        {
            // do nothing
        }

        /// <summary>
        /// Constructs LogsController
        /// </summary>
        /// <param name="logCore">Log interface</param>
        public LogsController(ILogCore logCore)
        {
            // note: these asserts are (also) designed to stop trouble shooters of NullReferenceExceptions
            if (null == logCore)
            {
                // Rejecting null here makes a missing dependency fail when the controller is built
                // instead of with a NullReferenceException on the first request.
                throw new ArgumentNullException("logCore");
            }
            _logCore = logCore;
        }

        /// <summary>
        /// Gets plugins logs for all jobs
        /// </summary>
        /// <param name="request">SmGetLogsRequest</param>
        /// <returns>Response Message - zip archive</returns>
        [HttpPost]
        [ActionName("GetPluginLogs")]
        public async Task<HttpResponseMessage> GetPluginLogsAsync(
            [FromBody] SMCClient.SmGetLogsRequest request)  // use explicit name of namespace because the name 'PluginLog' gets compilation error
        {
            this.Log().Info("GetPluginLogsAsync called");

            #region request validation

            // Each check logs and returns the same text with a 400, so the order of the checks
            // decides which message a caller sees when several fields are wrong.
            if (null == request)
            {
                this.Log().Error("GetPluginLogsAsync: {0}", "request must not be null");
                return Request.CreateErrorResponse(
                    HttpStatusCode.BadRequest,
                    "request must not be null");
            }

            // A null IsAllLogsRequest is rejected just like false; only an explicit true gets past
            // this check.
            if (!(request.IsAllLogsRequest != null && (bool)request.IsAllLogsRequest))
            {
                this.Log().Error("GetPluginLogsAsync: {0}", "request.IsAllLogsRequest must be true");
                return Request.CreateErrorResponse(
                    HttpStatusCode.BadRequest,
                    "request.IsAllLogsRequest must be true");
            }

            if (null == request.HostEx)
            {
                this.Log().Error("GetPluginLogsAsync: {0}", "request.HostEx must not be null");
                return Request.CreateErrorResponse(
                    HttpStatusCode.BadRequest,
                    "request.HostEx must not be null");
            }

            if (null == request.HostEx.HostPluginInfos)
            {
                this.Log().Error("GetPluginLogsAsync: {0}", "request.HostEx.HostPluginInfos must not be null");
                return Request.CreateErrorResponse(
                    HttpStatusCode.BadRequest,
                    "request.HostEx.HostPluginInfos must not be null");
            }

            // Only the first entry is used and any further entries are ignored; an empty
            // collection gives null here and is rejected below.
            SmPluginInfo pluginInfo = request.HostEx.HostPluginInfos.FirstOrDefault();
            if (null == pluginInfo)
            {
                this.Log().Error(
                    "GetPluginLogsAsync: {0}",
                    "request.HostEx.HostPluginInfos must contain one record");
                return Request.CreateErrorResponse(
                    HttpStatusCode.BadRequest,
                    "request.HostEx.HostPluginInfos must contain one record");
            }
            // HostName is not checked in this action; String.Format writes a null host as empty
            // text, so host null and code X give "pluginLogs__X.zip".
            if (string.IsNullOrEmpty(pluginInfo.EndpointURI))
            {
                this.Log().Error("GetPluginLogsAsync: {0}", "invalid EndpointURI");
                return Request.CreateErrorResponse(
                    HttpStatusCode.BadRequest,
                    "invalid EndpointURI");
            }

            #endregion

            try
            {
                string pluginCode = pluginInfo.PluginCode.ToString();
                // The core builds the whole archive and hands back the stream; it is awaited
                // before any response exists, so a failure here goes to the catch below.
                Stream zipStream = await _logCore.GetPluginLogsZipAsync(pluginCode, pluginInfo.EndpointURI);
                // http://www.asp.net/web-api/overview/working-with-http/http-cache-file-headers
                string zipFilename = String.Format("pluginLogs_{0}_{1}.zip", pluginInfo.HostName, pluginCode);
                // The stream now belongs to the response content and is not disposed here.
                HttpResponseMessage response = CreateZipResponse(zipStream, zipFilename);
                return response;
            }
            catch (Exception ex)
            {
                // Any failure from the core or from building the response turns into a 500 that is
                // built from the exception.
                this.Log().Error(() => "GetPluginLogsAsync exception", ex);
                return Request.CreateErrorResponse(
                    HttpStatusCode.InternalServerError,
                    ex);
            }
        }

        /// <summary>
        /// Gets plugins logs for specific job
        /// </summary>
        /// <param name="request">GetLogsRequest</param>
        /// <returns>Response Message - zip archive</returns>
        [HttpPost]
        [ActionName("GetJobLogs")]
        public async Task<HttpResponseMessage> GetJobLogsAsync(
            [FromBody] SMCClient.SmGetLogsRequest request)  // use explicit name of namespace because the name 'ServiceLog' gets compilation error
        {
            this.Log().Info("GetJobLogsAsync called");

            #region request validation

            if (null == request)
            {
                this.Log().Error("GetJobLogsAsync: {0}", "request must not be null");
                return Request.CreateErrorResponse(
                    HttpStatusCode.BadRequest,
                    "request must not be null");
            }

            // This mirrors the check in GetPluginLogsAsync: null is rejected, and only an explicit
            // false lets a job request through.
            if (request.IsAllLogsRequest == null || (bool)request.IsAllLogsRequest)
            {
                this.Log().Error("GetJobLogsAsync: {0}", "request.IsAllLogsRequest must be false");
                return Request.CreateErrorResponse(
                    HttpStatusCode.BadRequest,
                    "request.IsAllLogsRequest must be false");
            }

            if (null == request.Job)
            {
                this.Log().Error("GetJobLogsAsync: {0}", "request.Job must not be null");
                return Request.CreateErrorResponse(
                    HttpStatusCode.BadRequest,
                    "request.Job must not be null");
            }
            // Only negative ids are rejected, so a job id of 0 passes.
            if (request.Job.Id < 0)
            {
                this.Log().Error("GetJobLogsAsync: {0}", "request.Job.Id must be valid");
                return Request.CreateErrorResponse(
                    HttpStatusCode.BadRequest,
                    "request.Job.Id must be valid");
            }
            long jobId = request.Job.Id;

            if (null == request.HostEx)
            {
                this.Log().Error("GetJobLogsAsync: {0}", "request.HostEx must not be null");
                return Request.CreateErrorResponse(
                    HttpStatusCode.BadRequest,
                    "request.HostEx must not be null");
            }

            if (null == request.HostEx.HostPluginInfos)
            {
                this.Log().Error("GetJobLogsAsync: {0}", "request.HostEx.HostPluginInfos must not be null");
                return Request.CreateErrorResponse(
                    HttpStatusCode.BadRequest,
                    "request.HostEx.HostPluginInfos must not be null");
            }

            SmPluginInfo pluginInfo = request.HostEx.HostPluginInfos.FirstOrDefault();
            if (null == pluginInfo)
            {
                this.Log().Error(
                    "GetJobLogsAsync: {0}",
                    "request.HostEx.HostPluginInfos must contain one record");
                return Request.CreateErrorResponse(
                    HttpStatusCode.BadRequest,
                    "request.HostEx.HostPluginInfos must contain one record");
            }
            if (string.IsNullOrEmpty(pluginInfo.EndpointURI))
            {
                this.Log().Error("GetJobLogsAsync: {0}", "invalid EndpointURI");
                return Request.CreateErrorResponse(
                    HttpStatusCode.BadRequest,
                    "invalid EndpointURI");
            }
            // Unlike the plugin-wide action, the host name is required here, and it becomes part
            // of the archive filename.
            if (string.IsNullOrEmpty(pluginInfo.HostName))
            {
                this.Log().Error("GetJobLogsAsync: {0}", "invalid HostName");
                return Request.CreateErrorResponse(
                    HttpStatusCode.BadRequest,
                    "invalid HostName");
            }

            #endregion

            try
            {
                string pluginCode = pluginInfo.PluginCode.ToString();
                Stream zipStream = await _logCore.GetJobLogsZipAsync(pluginCode, jobId, pluginInfo.EndpointURI);
                // http://www.asp.net/web-api/overview/working-with-http/http-cache-file-headers
                string zipFilename = String.Format("jobLogs_{0}_{1}_{2}.zip", jobId, pluginInfo.HostName, pluginCode);
                HttpResponseMessage response = CreateZipResponse(zipStream, zipFilename);
                return response;
            }
            catch (Exception ex)
            {
                this.Log().Error(() => "GetJobLogsAsync exception", ex);
                return Request.CreateErrorResponse(
                    HttpStatusCode.InternalServerError,
                    ex);
            }
        }

        /// <summary>
        /// Wraps an already produced zip stream in a 200 response. StreamContent disposes the
        /// stream when the response is disposed, so callers must not reuse it.
        /// </summary>
        private static HttpResponseMessage CreateZipResponse(Stream zipStream, string filename)
        {
            HttpResponseMessage response = new HttpResponseMessage(HttpStatusCode.OK)
            {
                Content = new StreamContent(zipStream),
            };
            // Typing the body as application/zip together with an attachment disposition makes
            // clients save the body as a file named after the given filename.
            response.Content.Headers.ContentType = new MediaTypeHeaderValue("application/zip");
            response.Content.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment")
            {
                FileName = filename
            };

            return response;
        }

        /// <summary>
        /// SetLogSettingsAsync
        /// </summary>
        /// <param name="request">SmSetLogSettingsRequest</param>
        /// <returns>SmSetLogSettingsResponse</returns>
        [HttpPost()]
        [ActionName("SetLogSettings")]
        public async Task<SMCClient.SmSetLogSettingsResponse> SetLogSettingsAsync(
            [FromBody] SMCClient.SmSetLogSettingsRequest request)
        {
            this.Log().Info("SetLogSettingsAsync called");

            #region request validation

            // The typed return value cannot carry a status code, so validation failures throw
            // HttpResponseException, which Web API turns into the 400 response with this text.
            if (null == request)
            {
                this.Log().Error("SetLogSettingsAsync: {0}", "request must not be null");
                HttpResponseMessage responseError = new HttpResponseMessage(HttpStatusCode.BadRequest)
                {
                    Content = new StringContent("request must not be null")
                };
                throw new HttpResponseException(responseError);
            }

            if (null == request.LogSettings)
            {
                this.Log().Error("SetLogSettingsAsync: {0}", "request.LogSettings must not be null");
                HttpResponseMessage responseError = new HttpResponseMessage(HttpStatusCode.BadRequest)
                {
                    Content = new StringContent("request.LogSettings must not be null")
                };
                throw new HttpResponseException(responseError);
            }

            #endregion

            // A failure in the core does not change the HTTP status: the caller gets a normal
            // response with Result built from the exception and LogSettings left unset.
            SMCClient.SmSetLogSettingsResponse response;
            try
            {
                SMCClient.LogSettings updatedLogSettings = await _logCore.SetLogSettingsAsync(request.LogSettings);
                response = new SMCClient.SmSetLogSettingsResponse();
                response.LogSettings = updatedLogSettings;
            }
            catch (Exception ex)
            {
                response = new SMCClient.SmSetLogSettingsResponse();
                response.Result = new SMResult(ex);
            }
            return response;
        }
    }
}
