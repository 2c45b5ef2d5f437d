using System;
using System.Net;
using System.Net.Http;

namespace SnapMgrCoreService.Logs
{
    /// <summary>
    /// Error replies of the log controller. Mono's Web API (System.Web.Http 4.0) has
    /// CreateResponse but not CreateErrorResponse; the error's message is the reply's content.
    /// </summary>
    internal static class HttpRequestMessageExtensions
    {
        public static HttpResponseMessage CreateErrorResponse(this HttpRequestMessage request, HttpStatusCode statusCode, string message)
        {
            return request.CreateResponse(statusCode, message);
        }

        public static HttpResponseMessage CreateErrorResponse(this HttpRequestMessage request, HttpStatusCode statusCode, Exception exception)
        {
            return request.CreateResponse(statusCode, exception.Message);
        }
    }
}
