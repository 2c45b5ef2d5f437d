using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Resources;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Web.Script.Serialization;
using System.Xml.Serialization;

namespace SnapDrive.Pelnetia.Common.Infrastructure
{
    /// <summary>
    /// Protocol and Port are the fallbacks used by the SmRequest extension overloads when the
    /// matching appSettings key is missing or empty; they are public and mutable, so a change
    /// affects every later call.
    /// </summary>
    public static class RestClient
    {
        public static string Protocol = "http";
        public static string Port = "80";

        /// <summary>
        /// This method provides WEB API execution based on http method type
        /// </summary>
        /// <typeparam name="TReq">Type of the request. This should be one the known request type of server like Device, RDM etc</typeparam>
        /// <typeparam name="TRes">Type of the response. This should be one the known request type of server like Device, RDM etc</typeparam>
        /// <param name="request">Request object</param>
        /// <param name="methodType">Http method of the request. Only POST is handled</param>
        /// <param name="remoteUrl">Url of the method to be invoked</param>
        /// <param name="dataContractSerializer">Whether the response is read with the data contract serializer</param>
        /// <returns>Respective response type</returns>
        public static TRes Invoke<TReq, TRes>(TReq request, string methodType,string remoteUrl
                                             , bool dataContractSerializer = false)
        {       
            try
            {
                // Requests that are not SmRequest get no Token header; a SmRequest with a null
                // UserOperationContext or User throws here and goes through the catch below.
                SmRequest smRequest = request as SmRequest;

                // The request body is written with the runtime type of the request, not TReq, so
                // derived request types serialize their own members.
                System.Runtime.Serialization.Json.DataContractJsonSerializer ser = new
                    System.Runtime.Serialization
                           .Json.DataContractJsonSerializer(request.GetType());

                string strJson = null;

                using (MemoryStream stream = new MemoryStream())
                {
                    ser.WriteObject(stream, request);
                    strJson = Encoding.UTF8.GetString(stream.ToArray(), 0, (int)stream.Length);
                }

                using (SDWebClient webClient = new SDWebClient())
                {
                    webClient.Headers["Content-type"] = "application/json";
                    webClient.Headers["Accept"] = "application/xml";
                    if(smRequest != null)
                    {
                        webClient.Headers["Token"] = smRequest.UserOperationContext.User.Token;
                    }
                    webClient.Encoding = System.Text.Encoding.UTF8;
                    // Only POST sends anything; any other method skips the call and the method
                    // returns default(TRes).
                    if (methodType.ToLower() == "post")
                    {

                        string rawResponse = webClient.UploadString(remoteUrl, "POST", strJson);

                        // Replies are always XML because of the Accept header; this flag only
                        // chooses between DataContractSerializer and XmlSerializer, which map
                        // element names differently.
                        if (dataContractSerializer)
                        {
                            XmlSerializer xmlSerializer = new XmlSerializer(typeof(TRes));
                            using (MemoryStream memoryStreamDC = new MemoryStream(Encoding.UTF8.GetBytes(rawResponse)))
                            {
                                DataContractSerializer serializer = new DataContractSerializer(typeof(TRes));
                                return (TRes)serializer.ReadObject(memoryStreamDC);
                            }
                        }
                        else
                        {
                            // An empty reply on the XmlSerializer path yields default(TRes) rather
                            // than a parse error.
                            if (!string.IsNullOrEmpty(rawResponse))
                            {
                                using (MemoryStream memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(rawResponse)))
                                {
                                    XmlSerializer xmlSerializerDc = new XmlSerializer(typeof(TRes));
                                    return (TRes)xmlSerializerDc.Deserialize(memoryStream);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogTrace(ex.Message);
                // The inner exception, if any, is logged too; every exception is rethrown, and
                // "throw ex" resets the stack trace to this method.
                if (ex.InnerException != null)
                {
                    if (!string.IsNullOrEmpty(ex.InnerException.Message))
                    {
                        PelnetiaLogger.LogTrace(string.Format(ex.InnerException.Message));
                    }
                    if (!string.IsNullOrEmpty(ex.InnerException.StackTrace))
                    {
                        PelnetiaLogger.LogTrace(ex.InnerException.StackTrace);
                    }
                    throw ex;
                }
                else
                {
                    throw ex;
                }

            }
            return default(TRes);
        }


        /// <summary>
        /// Returns the xml string for the serialized input object of type T
        /// </summary>
        /// <typeparam name="T">Type of object to serialize.</typeparam>
        /// <param name="objectToSerialize">Object to serialize.</param>
        /// <returns>Object in string format</returns>
        private static string DataContractSerializeObject<T>(T objectToSerialize)
        {
            using (System.IO.MemoryStream memoryStreamObject = new System.IO.MemoryStream())
            {
                System.Runtime.Serialization.DataContractSerializer serializerObject = new System.Runtime.Serialization.DataContractSerializer(typeof(T));
                serializerObject.WriteObject(memoryStreamObject, objectToSerialize); memoryStreamObject.Seek(0, System.IO.SeekOrigin.Begin);

                using (System.IO.StreamReader reader = new System.IO.StreamReader(memoryStreamObject))
                {
                    string buffer = reader.ReadToEnd();
                    return buffer;
                }

            }
        }
        /// <summary>
        /// Configures the SMS URL based on what has been set o the applicateion configuration file.
        /// </summary>
        /// <param name="TargetServerURL">Base url of the target server, if known</param>
        /// <param name="svcName">Name of the service</param>
        /// <param name="MethodName">Name of the method</param>
        /// <param name="host">Host name used when no target server url is given</param>
        /// <param name="SALInvoke">Whether the SAL path is used</param>
        /// <returns></returns>
        public static string ConfigureURL(string TargetServerURL, string svcName, string MethodName ,string host = "localhost",bool SALInvoke = false)
        {
            String URL = string.Empty;
            if (!string.IsNullOrEmpty(TargetServerURL))
            {
                if (SALInvoke)
                    URL = String.Format("{0}//SAL//{1}//{2}", TargetServerURL, svcName, MethodName);
                else
                    URL = String.Format("{0}//{1}//{2}", TargetServerURL, svcName, MethodName);
                return URL;
            }

            // Unlike the extension overload, missing smsprotocol, smsport or VirtualDirectory
            // settings are not defaulted here and format as empty text.
            if (SALInvoke)
                URL = string.Format("{0}://{1}:{2}//{3}//SAL//{4}//{5}",
                                     System.Configuration.ConfigurationManager.AppSettings["smsprotocol"],
                                     host,
                                    System.Configuration.ConfigurationManager.AppSettings["smsport"],
                                    System.Configuration.ConfigurationManager.AppSettings["VirtualDirectory"],
                                    svcName,
                                    MethodName);

            else
                URL = string.Format("{0}://{1}:{2}//{3}//{4}//{5}",
                                     System.Configuration.ConfigurationManager.AppSettings["smsprotocol"],
                                     host,
                                    System.Configuration.ConfigurationManager.AppSettings["smsport"],
                                    System.Configuration.ConfigurationManager.AppSettings["VirtualDirectory"],
                                    svcName,
                                    MethodName);
            return URL;
        }

        /// <summary>
        /// Base url resolution order: ServerBaseUrl set through SetSMSBaseUrl, then appSettings,
        /// then the static defaults. The request argument is used only for its host.
        /// </summary>
        public static string ConfigureURL(this SmRequest request, string svcName, string MethodName)
        {
            String URL;
            // Figure out base url for rest services. It can be sent by any plugin as a parameter.
            if (!String.IsNullOrEmpty(ServerBaseUrl))
            {
                URL = String.Format("{0}//{1}//{2}", ServerBaseUrl, svcName, MethodName);
                return URL;
            }

            string Protocol = System.Configuration.ConfigurationManager.AppSettings["smsprotocol"];
            if (String.IsNullOrEmpty(Protocol))
            {
                Protocol = RestClient.Protocol;
            }

            string Port = System.Configuration.ConfigurationManager.AppSettings["smsport"];
            if (String.IsNullOrEmpty(Port))
            {
                Port = RestClient.Port;
            }

            // The key here is lower-case "virtualdirectory", while the other overload reads
            // "VirtualDirectory"; appSettings lookups are case-insensitive, so both read the same
            // entry.
            string VirtualDir = System.Configuration.ConfigurationManager.AppSettings["virtualdirectory"];
            string host = "";
            if (request.HostEx == null || (request.HostEx != null && (String.IsNullOrEmpty(request.HostEx.Host))))
            {
                host = "localhost";
            }
            else
            {
                host = request.HostEx.Host;
            }

            if (String.IsNullOrEmpty(VirtualDir))
            {
                VirtualDir = SDResources.SNAP_CENTER_VIRTUAL_DIRECTORY;
            }
            

            URL = String.Format("{0}://{1}:{2}//{3}//{4}//{5}",
                                    Protocol, host,
                                    Port,
                                    VirtualDir,
                                    svcName,
                                    MethodName);
            PelnetiaLogger.LogTrace("REST URL: " + URL);
            return URL;
        }
        /// <summary>
        /// This is a helper function called when service is hosted on SMA. Then base url cannot be read from config.
        /// </summary>
        /// <param name="Url"></param>
        public static void SetSMSBaseUrl(string Url)
        {
            ServerBaseUrl = Url;
        }

        /// <summary>
        /// Shared by all callers in the process; once set, every ConfigureURL(SmRequest, ...) call
        /// uses it until it is reset to empty.
        /// </summary>
        public static string ServerBaseUrl = string.Empty;

        /// <summary>
        /// Returns the url required for invoking service
        /// </summary>
        /// <param name="service"></param>
        /// <param name="method"></param>
        /// <returns></returns>
        public static string GetUrl(string service, string method = "", String protocol = "http", String hostName = "localhost", int port = 809)
        {
            try
            {
                string url = String.Format("{0}://{1}:{2}/{3}/{4}", protocol, hostName, port, service, method);
                PelnetiaLogger.LogTrace("Invoking URL: " + url);
                return url;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogTrace("InvokeUrl Failed: " + ex.Message);
            }
            return string.Empty;
        }

        /// <summary>
        /// Reads the smcore settings but falls back to the same static Protocol and Port as the SMS
        /// builder.
        /// </summary>
        public static string ConfigureURLSmCore(this SmRequest request, string ServiceName, string MethodName, string hostname = "")
        {
            String URL;
            string Protocol = System.Configuration.ConfigurationManager.AppSettings["smcoreprotocol"];
            if (String.IsNullOrEmpty(Protocol))
            {
                Protocol = RestClient.Protocol;
            }

            string Port = System.Configuration.ConfigurationManager.AppSettings["smcoreport"];
            if (String.IsNullOrEmpty(Port))
            {
                Port = RestClient.Port;
            }


            if (String.IsNullOrEmpty(hostname))
            {
                // A non-empty hostname argument overrides the request. Otherwise a colocated host
                // (ColoHost) is reached through localhost even when HostName is set; this also
                // uses HostName rather than Host.
                if (request.HostEx == null || request.HostEx.ColoHost || (request.HostEx != null && (String.IsNullOrEmpty(request.HostEx.HostName))))
                {
                    hostname = "localhost";
                }
                else
                {
                    hostname = request.HostEx.HostName;
                }
            }

            URL = String.Format("{0}://{1}:{2}//{3}//{4}",
                                    Protocol, hostname,
                                    Port,
                                    ServiceName,
                                    MethodName);
            PelnetiaLogger.LogTrace("REST URL: " + URL);
            return URL;
        }

    }
}
