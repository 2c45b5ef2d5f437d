/*
 * Base class for proxies that POST JSON to one service and return typed responses. The constructor
 * builds the endpoint once and creates the HttpClient. It uses RestAdapter.ServerBaseUrl joined
 * with the derived ServicePath when that URL is set, and otherwise Scheme, Host and Port, which
 * prefer app settings over fallbacks. Derived classes then call PostRequestAsync with a resource
 * name. HTTP failures and exceptions come back as messages on the response, not as a faulted task.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SMCoreContracts;
using System;
using System.Configuration;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace SnapManager.SMSProxy
{    
    public abstract class ApiControllerProxy
    {
        private static readonly object jobject = new JObject();
        /// <summary>
        /// This is read from the base constructor before any derived constructor body runs, so an
        /// override must not depend on the derived instance's fields.
        /// </summary>
        protected abstract string ServicePath { get; }

        /// <summary>
        /// Scheme can be set in Web.Config if needed
        /// </summary>
        public string Scheme
        {
            get
            {
                string schemeOverride = ConfigurationManager.AppSettings["smsprotocol"];

                // A missing, empty or whitespace-only smsprotocol value falls back to
                // RestAdapter.Protocol.
                if (string.IsNullOrWhiteSpace(schemeOverride))
                {
                    schemeOverride = SnapMgrHelper.RestAdapter.Protocol;
                }
                return schemeOverride;
            }
        }

        /// <summary>
        /// Host can be set in Web.Config if needed
        /// </summary>
        public string Host
        {
            get
            {
                string hostOverride = ConfigurationManager.AppSettings["smshost"];

                if (string.IsNullOrWhiteSpace(hostOverride))
                {
                    hostOverride = "localhost";
                }

                return hostOverride;
            }
        }


        /// <summary>
        /// Port can be set in Web.Config if needed
        /// </summary>
        public int Port
        {
            get
            {
                string portOverride = ConfigurationManager.AppSettings["smsport"];

                // RestAdapter.Port is converted before smsport is checked, so an unparsable
                // fallback throws even when an override exists. A non-numeric smsport throws
                // FormatException.
                int port = Convert.ToInt32(SnapMgrHelper.RestAdapter.Port);
                if (!string.IsNullOrWhiteSpace(portOverride))
                {
                    port = Convert.ToInt32(portOverride);
                }

                return port;
            }
        }

        protected HttpClient Client { get; private set; }

        protected ApiControllerProxy()
        {
            Uri requestUri;
            // When this URL is set, Scheme, Host and Port are not read.
            if (!string.IsNullOrEmpty(SnapMgrHelper.RestAdapter.ServerBaseUrl))
            {
                Uri baseUri;
                if (!Uri.TryCreate(SnapMgrHelper.RestAdapter.ServerBaseUrl, UriKind.Absolute, out baseUri))
                    throw new Exception(string.Format(
                        "Unable to create Uri from RestAdapter.ServerBaseUrl [{0}]",
                        SnapMgrHelper.RestAdapter.ServerBaseUrl));

                if (!Uri.TryCreate(baseUri, ServicePath, out requestUri))
                    throw new Exception(string.Format(
                        "Unable to create Uri from parts [{0},{1}]",
                        SnapMgrHelper.RestAdapter.ServerBaseUrl,
                        ServicePath));
            }
            else
            {
                var builderUri = new UriBuilder(
                    Scheme,
                    Host,
                    Port,
                    ServicePath);

                requestUri = builderUri.Uri;
            }

            Client = SnapMgrHelper.RestAdapter.CreateClient(requestUri);

            // The callback is a process-wide static, so it affects every connection that uses it,
            // not just this client.
            if (requestUri.Scheme == Uri.UriSchemeHttps)
            {
                ServicePointManager.ServerCertificateValidationCallback =
                    SnapMgrHelper.RestAdapter.ValidateSmCertificate;
            }
        }

        public async Task<TResponse> PostRequestAsync<TRequest, TResponse>(string resource, TRequest request)
            where TResponse : SmResponse, new()
        {
            // Created first so that the error and exception paths have an instance to attach
            // messages to. On success it is replaced by the deserialized body.
            TResponse response = new TResponse();
            try
            {
                var webResponse = await Client.PostAsJsonAsync(resource, request);

                if (webResponse.IsSuccessStatusCode)
                {
                    // note: we use .Result because we are already inside an async call chain
                    response = webResponse.Content.ReadAsAsync<TResponse>().Result;
                }
                else
                {
                    // The error body is read only when this delegate is invoked.
                    Func<object> msgLogObjectCreator =
                        () =>
                        {
                            // note: we use .Result because we are already inside an async call chain
                            string content = webResponse.Content.ReadAsStringAsync().Result;
                            return String.Format("PostRequestAsync error: Content = [{0}]", content);
                        };
                    response.AddMessage(ResponseMessageSeverity.ExtendedError,
                                        EventId.SmsPostRequestGenericFailure,
                                        ResponseMessageDefaultText.EventId_SmsPostRequestGenericFailure,
                                        msgLogObjectCreator,
                                        false); // _SnapManager doesn't have a dummy messages file_
                }
            }
            catch (Exception ex)
            {
                Func<object> msgLogObjectCreator = () => { return "PostRequestAsync exception"; };
                // If deserialization throws, response is still the fresh instance, so callers
                // always get a response object.
                response.AddMessage(ex, msgLogObjectCreator, false); // _SnapManager doesn't have a dummy messages file_
            }

            return response;
        }
    }
}
