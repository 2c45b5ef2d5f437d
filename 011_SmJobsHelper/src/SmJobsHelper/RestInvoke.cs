/*
 * Sends a request object as JSON to a REST endpoint, reads the reply as XML into a response type,
 * and builds that endpoint's URL from application settings. ConfigureUrl produces the address that
 * a caller then passes to Invoke as remoteUrl; the two methods share no state. Invoke catches
 * exceptions and records their message on the response it returns.
 */
using SMCoreContracts;
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Xml.Serialization;

namespace SmJobsHelper
{
    public static class RestInvoke
    {
        private const string DEFAULT_PORT = "8145";
        private const string DEFAULT_PROTOCOL = "http";
        private const string DEFAULT_HOST = "localhost";
        private const string DEFAULT_METHOD_NAME = "UpdateJobStatus";

        /// <summary>
        /// Only a methodType of POST, in any letter case, sends anything; any other value returns a
        /// fresh TRes untouched. The request is serialized by its runtime type, so a derived
        /// request type is written with its own members.
        /// </summary>
        public static TRes Invoke<TReq, TRes>(TReq request, string remoteUrl, string methodType = "POST", bool dataContractSerializer = false)
            where TRes : SmResponse, new()
        {
            var response = new TRes();

            try
            {
                SmRequest smRequest = request as SmRequest;
                var serializer = new DataContractJsonSerializer(request.GetType());
                var ms = new MemoryStream();
                serializer.WriteObject(ms, request);
                var jsonText = Encoding.UTF8.GetString(ms.ToArray(), 0, (int)ms.Length);

                var client = new WebClient();
                client.Headers["Content-type"] = "application/json";
                // The reply is expected as XML, which is why both branches below parse it with XML
                // serializers.
                client.Headers["Accept"] = "application/xml";
                // Only requests deriving from SmRequest carry the caller's Token header.
                if (smRequest != null)
                {
                    client.Headers["Token"] = smRequest.UserOperationContext.User.Token;
                }
                client.Encoding = System.Text.Encoding.UTF8;
                string httpResponse;
                if (methodType.ToLower() == "post")
                {
                    httpResponse = client.UploadString(remoteUrl, "POST", jsonText);
                    // With dataContractSerializer set, the body is read by DataContractSerializer,
                    // and the cast yields null if the object read is not a TRes.
                    if (dataContractSerializer)
                    {
                        var xmlSerializer = new XmlSerializer(typeof(TRes));
                        var stream = new MemoryStream(Encoding.UTF8.GetBytes(httpResponse));
                        var djs = new DataContractSerializer(typeof(TRes));
                        return djs.ReadObject(stream) as TRes;
                    }
                    // An empty reply falls through and returns the default new TRes.
                    if (!string.IsNullOrEmpty(httpResponse))
                    {
                        var xmlSerializer = new XmlSerializer(typeof(TRes));
                        var stream = new MemoryStream(Encoding.UTF8.GetBytes(httpResponse));
                        return (TRes)xmlSerializer.Deserialize(stream);
                    }
                }
            }
            catch (Exception e)
            {
                // A failure in serialization, in the HTTP call or in parsing is reported through
                // the message of the returned response.
                response.Result._message = e.Message;
                return response;
            }
            return response;
        }

        /// <summary>
        /// When neither setting is present, protocol http and port 8145 are used. The result is
        /// protocol, host and port followed by the service and method names, each joined with
        /// doubled slashes.
        /// </summary>
        public static string ConfigureUrl(this SmRequest request, string serviceName, string methodName, string hostName = DEFAULT_HOST)
        {
            var protocol = ConfigurationManager.AppSettings["smcoreprotocol"];
            if (string.IsNullOrEmpty(protocol))
            {
                protocol = DEFAULT_PROTOCOL;
            }
            var port = ConfigurationManager.AppSettings["smcoreport"];
            if (string.IsNullOrEmpty(port))
            {
                port = DEFAULT_PORT;
            }
            var url = string.Format("{0}://{1}:{2}//{3}//{4}", protocol, hostName, port, serviceName, methodName);
            return url;
        }
    }
}
