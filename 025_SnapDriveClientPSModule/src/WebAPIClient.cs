/*
 * Wraps HttpClient calls to a web API whose base address and media type come from a
 * WebApiUrlConfiguration, in GET and POST forms that each build and dispose their own client per
 * call, so no state is shared between calls. The POST helpers append "/" + controller + "/" to the
 * base address, resolve requestUri against it, and send the request body as JSON or XML. The GET
 * helpers return default(TResponse) on a non-success status, while the POST helpers throw on one.
 * Post and PostXML block on .Result, add a configured timeout and a Token header, and turn every
 * failure into a logged ApplicationException.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;
using SnapDrive.Pelnetia.Common.Logging;
using System.Threading.Tasks;
using SnapDrive.Resources;
using SnapDrive.Pelnetia.Common.Configuration;

namespace SnapDrive.Client.PSModule
    {
    class WebAPIClient
        {
        /// <summary>
        /// Returns default(TResponse), which is null for reference types, when the status is not
        /// 2xx, so callers must check the result rather than catch an exception. The request
        /// argument is not sent.
        /// </summary>
        public async static Task<TResponse> GetAsync<TRequest, TResponse>(TRequest request, WebApiUrlConfiguration webUriConfiguration, string requestUri)
            {
            TResponse jsonResult;
            using (HttpClient httpClient = new HttpClient())
                {
                // requestUri is resolved relative to this address, so a base without a trailing
                // slash has its last path segment replaced rather than extended.
                httpClient.BaseAddress = webUriConfiguration.BaseAddress;
                //Add an Accept header for JSON format.
                httpClient.DefaultRequestHeaders.Accept.Clear();
                httpClient.DefaultRequestHeaders.Accept.Add(webUriConfiguration.MediaType);
                jsonResult = default(TResponse);
                var response = await httpClient.GetAsync(requestUri);

                if (response.IsSuccessStatusCode)
                    {
                    // Parse the response body.
                    jsonResult = await response.Content.ReadAsAsync<TResponse>();

                    }
                }

            return jsonResult;
            }

        /// <summary>
        /// Blocking twin of GetAsync with the same null-on-failure result. The Accept header is
        /// added to a new client, whose default headers start empty, so no Clear is needed.
        /// </summary>
        public static TResponse Get<TRequest, TResponse>(TRequest request, WebApiUrlConfiguration webUriConfiguration, string requestUri)
            {
            TResponse jsonResult;
            using (HttpClient httpClient = new HttpClient())
                {
                httpClient.BaseAddress = webUriConfiguration.BaseAddress;
                //Add an Accept header for JSON format.
                httpClient.DefaultRequestHeaders.Accept.Add(webUriConfiguration.MediaType);
                // .Result waits for the response, and any transport error surfaces wrapped in an
                // AggregateException instead of being caught here.
                var response = httpClient.GetAsync(requestUri).Result;    //make a get request
                jsonResult = default(TResponse);
                if (response.IsSuccessStatusCode)
                    {
                    jsonResult = response.Content.ReadAsAsync<TResponse>().Result;    // Parse the response body. Blocking!
                    }
                }

            return jsonResult;
            }

        // Async method support for making POST requests
        public async static Task<TResponse> PostAsync<TRequest, TResponse>
                (TRequest request, WebApiUrlConfiguration webUriConfiguration, string controller, string requestUri)
            {
            using (HttpClient httpClient = new HttpClient(new HttpClientHandler { AutomaticDecompression = DecompressionMethods.GZip }))
                {
                httpClient.BaseAddress = new Uri(webUriConfiguration.BaseAddress.ToString() + "/" + controller + "/");
                //Add an Accept header for JSON format.
                httpClient.DefaultRequestHeaders.Accept.Clear();
                httpClient.DefaultRequestHeaders.Accept.Add(webUriConfiguration.MediaType);
                httpClient.DefaultRequestHeaders.AcceptEncoding.Add(StringWithQualityHeaderValue.Parse("gzip"));
                httpClient.DefaultRequestHeaders.AcceptEncoding.Add(StringWithQualityHeaderValue.Parse("defalte"));
                httpClient.DefaultRequestHeaders.UserAgent.Add(new ProductInfoHeaderValue(new ProductHeaderValue("SnapDrive_HttpClient", "1.0")));
                TResponse jsonResult = default(TResponse);
                HttpResponseMessage response = await httpClient.PostAsJsonAsync(requestUri, request);
                // The response Content-Type is overwritten before reading so that ReadAsAsync
                // picks the formatter for the configured media type whatever the server declared.
                response.Content.Headers.ContentType = webUriConfiguration.MediaType;
                // Throws HttpRequestException for any non-2xx status, so the result is read only
                // after a successful call.
                response.EnsureSuccessStatusCode();
                if (response.IsSuccessStatusCode)
                    {
                    // Parse the response body.
                    jsonResult = await response.Content.ReadAsAsync<TResponse>();
                    }
                return jsonResult;
                }
            }

        /// <summary>
        /// Synchronous JSON POST used with a session value; every error inside the try is replaced
        /// by one resource message, so callers see neither the status code nor the original
        /// exception type.
        /// </summary>
        public static TResponse Post<TRequest, TResponse>(TRequest request, WebApiUrlConfiguration webUriConfiguration, string controller, string requestUri, string SMSession)
            {
            try
                {
                using (HttpClient httpClient = new HttpClient(new HttpClientHandler { AutomaticDecompression = DecompressionMethods.GZip }))
                    {
                    httpClient.BaseAddress = new Uri(webUriConfiguration.BaseAddress.ToString() + "/" + controller + "/");
                    //Add an Accept header for JSON format.
                    httpClient.DefaultRequestHeaders.Accept.Clear();
                    httpClient.DefaultRequestHeaders.Accept.Add(webUriConfiguration.MediaType);
                    httpClient.DefaultRequestHeaders.AcceptEncoding.Add(StringWithQualityHeaderValue.Parse("gzip"));
                    httpClient.DefaultRequestHeaders.AcceptEncoding.Add(StringWithQualityHeaderValue.Parse("defalte"));
                    httpClient.DefaultRequestHeaders.UserAgent.Add(new ProductInfoHeaderValue(new ProductHeaderValue("SnapDrive_HttpClient", "1.0")));
                    // TimeSpan(hours, minutes, seconds) takes the configured value as minutes, so
                    // 5 gives a five-minute timeout. A value of zero or less makes the Timeout
                    // setter throw, which the catch below turns into the same
                    // ApplicationException.
                    httpClient.Timeout = new TimeSpan(0, SdCmdlet.SnapDriveConfig.Items.SMSCmdLetConfiguration.SMWebCallTimeOutMinute, 0);
                    // The session value travels as a custom "Token" header on this request only,
                    // since the client is disposed afterwards.
                    httpClient.DefaultRequestHeaders.Add("Token", SMSession);
                    TResponse jsonResult = default(TResponse);

                    HttpResponseMessage response = httpClient.PostAsJsonAsync(requestUri, request).Result;    //make a post request
                    response.Content.Headers.ContentType = webUriConfiguration.MediaType;
                    response.EnsureSuccessStatusCode();
                    if (response.IsSuccessStatusCode)
                        {
                        jsonResult = response.Content.ReadAsAsync<TResponse>().Result;    // Parse the response body. Blocking!
                        }

                    return jsonResult;
                    }
                }
            catch(Exception ex)
                {
                // Only the top-level message is logged, and with .Result that is often the generic
                // AggregateException text.
                PelnetiaLogger.LogError(string.Format("Error processing request:{0}", ex.Message));
                throw new ApplicationException(SDResources.CMDLET_SMS_REQUEST_PROCESS_ERROR);
                }
            }

        /// <summary>
        /// Same flow as Post, but the body is serialized as XML and the response is read as XML.
        /// </summary>
        public static TResponse PostXML<TRequest, TResponse>(TRequest request, WebApiUrlConfiguration webUriConfiguration, string controller, string requestUri, string SMSession)
            {
            try
                {
                using (HttpClient httpClient = new HttpClient(new HttpClientHandler { AutomaticDecompression = DecompressionMethods.GZip }))
                    {
                    // Builds the same controller base address as Post, here through string.Format.
                    httpClient.BaseAddress = new Uri(string.Format("{0}{1}{2}{3}", webUriConfiguration.BaseAddress.ToString(), "/", controller, "/"));
                    //Add an Accept header for XML format.
                    httpClient.DefaultRequestHeaders.Accept.Clear();
                    httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/xml"));
                    httpClient.DefaultRequestHeaders.AcceptEncoding.Add(StringWithQualityHeaderValue.Parse("gzip"));
                    httpClient.DefaultRequestHeaders.AcceptEncoding.Add(StringWithQualityHeaderValue.Parse("defalte"));
                    httpClient.DefaultRequestHeaders.UserAgent.Add(new ProductInfoHeaderValue(new ProductHeaderValue("SnapDrive_HttpClient", "1.0")));
                    httpClient.Timeout = new TimeSpan(0, SdCmdlet.SnapDriveConfig.Items.SMSCmdLetConfiguration.SMWebCallTimeOutMinute, 0);
                    httpClient.DefaultRequestHeaders.Add("Token", SMSession);
                    TResponse jsonResult = default(TResponse);

                    HttpResponseMessage response = httpClient.PostAsXmlAsync(requestUri, request).Result;    //make a post request
                    // Forcing application/xml makes ReadAsAsync deserialize with the XML
                    // formatter.
                    response.Content.Headers.ContentType = new MediaTypeWithQualityHeaderValue("application/xml");
                    response.EnsureSuccessStatusCode();
                    if (response.IsSuccessStatusCode)
                        {
                        jsonResult = response.Content.ReadAsAsync<TResponse>().Result;    // Parse the response body. Blocking!
                        }

                    return jsonResult;
                    }
                }
            catch (Exception ex)
                {
                PelnetiaLogger.LogError(string.Format("Error processing request:{0}", ex.Message));
                // The inner exception usually holds the real HTTP or serialization error hidden
                // behind the AggregateException from .Result, so it is logged separately.
                if (ex.InnerException != null)
                    {
                    PelnetiaLogger.LogError(string.Format("Error processing request (inner exception):{0}", ex.InnerException.Message));
                    }

                throw new ApplicationException(SDResources.CMDLET_SMS_REQUEST_PROCESS_ERROR);
                }
            }

        /// <summary>
        /// Wraps a value as HTTP content that is serialized to JSON by JsonMediaTypeFormatter when
        /// the content is sent or read, not when it is created.
        /// </summary>
        public static ObjectContent CreateJsonObjectContent<TRequest>(TRequest request)
            {
            var content = new ObjectContent<TRequest>(request, new JsonMediaTypeFormatter());
            return content;
            }
        }
    }
