/*
 * Sends serialized requests to HTTP services, turns the replies back into typed objects, and
 * builds the service URLs those calls target. Invoke posts a JSON body and reads an XML reply.
 * InvokeXML posts an XML body or issues a GET, and InvokeUrl wraps InvokeXML with a port looked up
 * for a plugin. The send paths pass outgoing and incoming bodies through Log, which blanks
 * passphrase and token values before writing, and they install ValidateSmCertificate as the
 * process-wide certificate callback when the URL contains "https:". The ConfigureURL overload on a
 * request falls back from the request's TargetServerUrl, to ServerBaseUrl (set through
 * SetSMSBaseUrl), to app settings, and then to the static defaults.
 */
using System;
using System.IO;
using System.Net;
using System.Runtime.Serialization;
using SMCoreContracts;
using System.Xml.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using SnapMgrContracts;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Formatting;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Configuration;
using System.Management.Automation.Runspaces;
using System.Management.Automation;
using System.Runtime.Serialization.Json;

namespace SnapMgrHelper
{
    public static class RestAdapter
    {
        /// <summary>
        /// Timeout in milliseconds (600000 ms is 10 minutes), used when the RESTTimeout app setting
        /// is absent, and in CreateClient also when it is not a valid integer.
        /// </summary>
        public const int DefaultRestTimeout = 600000;

        /// <summary>
        /// Writes a request or response body to the log after removing secret values. xml chooses
        /// XML tag patterns, otherwise JSON key patterns are used, and request only chooses the
        /// "Request" or "Response" heading.
        /// </summary>
        private static void Log(string text, bool xml, bool request)
        {
            var responseData = text;

            // Scrub sensitive data based on Xml or JSON content
            if (xml)
            {
                // Each whole element, tags included, is removed. The lazy (.+?) stops at the first
                // closing tag, so several elements on one line match separately; for example
                // <Passphrase>a</Passphrase> becomes an empty string.
                var pattern = string.Format("<{0}>(.+?)</{0}>", "Passpharse");
                var matches = Regex.Matches(responseData, pattern);
                foreach (var match in matches)
                {
                    responseData = responseData.Replace(match.ToString(), string.Empty);
                }

                // The second element spelling is scrubbed the same way, so either name is removed
                // from the payload.
                pattern = string.Format("<{0}>(.+?)</{0}>", "Passphrase");
                matches = Regex.Matches(responseData, pattern);
                foreach (var match in matches)
                {
                    responseData = responseData.Replace(match.ToString(), string.Empty);
                }

                // For the token, only the inner value of the first match is taken, and every
                // occurrence of that value anywhere in the text is replaced while the tags stay;
                // for example <Token>abc</Token> becomes <Token></Token>. With no match,
                // Groups[1].Value is empty and nothing is replaced.
                pattern = string.Format("<{0}>(.+?)</{0}>", "Token");
                var token = Regex.Match(responseData, pattern).Groups[1].Value;
                if (!string.IsNullOrEmpty(token))
                {
                    responseData = responseData.Replace(token, string.Empty);
                }
            }
            else
            {
                // In JSON the match runs from the quoted key up to, but not including, the next
                // comma, so "Passphrase":"x", becomes a lone comma. A key with no later comma in
                // the text is left as is.
                var pattern = string.Format("\"{0}\"(.+?)(?=,)", "Passpharse");
                var matches = Regex.Matches(responseData, pattern);
                foreach (var match in matches)
                {
                    responseData = responseData.Replace(match.ToString(), string.Empty);
                }

                pattern = string.Format("\"{0}\"(.+?)(?=,)", "Passphrase");
                matches = Regex.Matches(responseData, pattern);
                foreach (var match in matches)
                {
                    responseData = responseData.Replace(match.ToString(), string.Empty);
                }

                // The captured text after the Token key includes the colon and quotes (for example
                // :"abc"), and each occurrence of that exact text is removed.
                pattern = string.Format("\"{0}\"(.+?)(?=,)", "Token");
                var token = Regex.Match(responseData, pattern).Groups[1].Value;
                if (!string.IsNullOrEmpty(token))
                {
                    responseData = responseData.Replace(token, string.Empty);
                }

                //order is important, token can only be scrubbed after passphrase and passpharse.
            }
            // Log message
            var logEntry = request ? "Request" : "Response";
            LogUtility.WriteLog(logEntry + Environment.NewLine + responseData);
        }


        /// <summary>
        /// Serializes the request to JSON with DataContractJsonSerializer, posts it, and reads the
        /// reply as XML. DataContractSerializer is used when dataContractSerializer is true;
        /// otherwise XmlSerializer is used, but only for a non-empty reply. A method type other
        /// than "post" (compared after ToLower) sends nothing and returns default(TRes). Exceptions
        /// are passed to SmExceptionHandler and then rethrown.
        /// </summary>
        public static TRes Invoke<TReq, TRes>(TReq request, string methodType, string remoteUrl, bool dataContractSerializer = false, bool isAuthorized = false) where TRes : new()
        {
            try
            {
                // A request that is not an SmRequest is still sent, but it gets no Token header.
                var smRequest = request as SmRequest;
                var reqSerializer = new DataContractJsonSerializer(request.GetType());
                var msReq = new MemoryStream();
                reqSerializer.WriteObject(msReq, request);
                var reqData = Encoding.UTF8.GetString(msReq.ToArray(), 0, (int)msReq.Length);

                // Log http request
                Log(reqData, false, true);

                var client = new SmWebClient();

                // Building our Http headers.
                client.Headers["Content-type"] = "application/json";
                client.Headers["Accept"] = "application/xml";
                if (isAuthorized)
                {
                    // The header is set only when the flag is true, so when present it always
                    // carries the text "True".
                    client.Headers["isAuthorized"] = isAuthorized.ToString();
                }
                if (smRequest != null)
                {
                    // The chain UserOperationContext.User must be non-null here; otherwise the
                    // resulting exception goes to the catch blocks below and is rethrown.
                    client.Headers["Token"] = smRequest.UserOperationContext.User.Token;
                }

                client.Encoding = Encoding.UTF8;
                if (methodType.ToLower() == "post")
                {
                    var resData = string.Empty;

                    // ServicePointManager holds the callback process-wide, so it stays in force
                    // for every later HTTPS call, not just this one.
                    if (remoteUrl.Contains("https:"))
                    {
                        ServicePointManager.ServerCertificateValidationCallback = ValidateSmCertificate;
                    }
                    resData = client.UploadString(remoteUrl, "POST", reqData);

                    // Log http response
                    Log(resData, true, false);

                    if (dataContractSerializer)
                    {
                        var resSerialzer = new XmlSerializer(typeof(TRes));

                        var ms = new MemoryStream(Encoding.UTF8.GetBytes(resData));
                        // This branch deserializes without the empty-reply check used in the
                        // XmlSerializer branch below.
                        var ser = new DataContractSerializer(typeof(TRes));
                        return (TRes)ser.ReadObject(ms);
                    }
                    if (!string.IsNullOrEmpty(resData))
                    {
                        var serializer = new XmlSerializer(typeof(TRes));

                        var ms = new MemoryStream(Encoding.UTF8.GetBytes(resData));
                        return (TRes)serializer.Deserialize(ms);
                    }

                }
            }
            catch (WebException webex)
            {
                // Both catch blocks report with the "Invoke" label, and the bare throw rethrows
                // the original exception with its stack trace.
                SmExceptionHandler.HandleException(webex, "Invoke");
                throw;
            }
            catch (Exception e)
            {
                SmExceptionHandler.HandleException(e, "Invoke");
                throw;
            }
            // Reached when the method is not POST, or when the reply is empty on the XmlSerializer
            // path.
            return default(TRes);
        }

        /// <summary>
        /// Sends XML as an extension on the request. For POST, the request is serialized with
        /// SmSerializer when xmlSerializer is true and with DataContractSerializer otherwise. GET
        /// downloads with no body. A non-empty reply is read with DataContractSerializer or
        /// XmlSerializer, according to dataContractDeserializer. Other method types return
        /// default(TRes).
        /// </summary>
        public static TRes InvokeXML<TReq, TRes>(this TReq request, string methodType, string remoteURL, bool xmlSerializer = false, bool removeXMLNamespace = false, bool dataContractDeserializer = false)
        {
            try
            {
                // An empty method type fails before any network work, and that exception is logged
                // and rethrown like any other.
                if (string.IsNullOrEmpty(methodType))
                {
                    throw new Exception("Please specify method type (GET, POST, PUT...)");
                }
                string resData = string.Empty;
                SmRequest smRequest = request as SmRequest;

                // The process-wide callback is installed here for GET as well as POST.
                if (remoteURL.Contains("https:"))
                {
                    ServicePointManager.ServerCertificateValidationCallback = ValidateSmCertificate;
                }

                if (methodType.ToLower() == "post")
                {
                    var client = new SmWebClient();
                    client.Headers[HttpRequestHeader.ContentType] = "application/xml";
                    client.Headers[HttpRequestHeader.Accept] = "application/xml";
                    if (smRequest != null)
                    {
                        client.Headers["Token"] = smRequest.UserOperationContext.User.Token;
                    }

                    client.Encoding = Encoding.UTF8;


                    string data;

                    if (xmlSerializer)
                    {
                        data = SmSerializer.Serialize(request, true);
                    }
                    else
                    {
                        data = DataContractSerializeObject(request);
                    }


                    Log(data, true, true);
                    resData = client.UploadString(remoteURL, "POST", data);
                    if (removeXMLNamespace)
                    {
                        if (resData.Contains("xmlns=\"http://tempuri.org/\""))
                        {
                            resData = resData.Replace("xmlns=\"http://tempuri.org/\"", string.Empty);
                        }
                    }
                    // The reply is logged after the namespace removal, so the log shows the text
                    // that is actually deserialized.
                    Log(resData, true, false);

                }
                else if (methodType.ToLower() == "get")
                {
                    // GET sends no Content-Type and no body, and its reply is written straight to
                    // the log without the scrubbing done in Log.
                    var client = new SmWebClient();
                    client.Headers[HttpRequestHeader.Accept] = "application/xml";
                    if (smRequest != null)
                    {
                        client.Headers["Token"] = smRequest.UserOperationContext.User.Token;
                    }
                    byte[] dd = client.DownloadData(remoteURL);
                    // The bytes are decoded as UTF-8, whatever charset the server declares.
                    resData = Encoding.UTF8.GetString(dd);
                    LogUtility.WriteLog("Response Data:**************************** " + Environment.NewLine + resData);
                }
                if (!string.IsNullOrEmpty(resData))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(TRes));
                    var ms = new MemoryStream(Encoding.UTF8.GetBytes(resData));
                    if (dataContractDeserializer)
                    {
                        var ser = new DataContractSerializer(typeof(TRes));
                        return (TRes)ser.ReadObject(ms);
                    }
                    else
                    {
                        return (TRes)serializer.Deserialize(ms);
                    }
                }

            }
            catch (WebException webex)
            {
                SmExceptionHandler.HandleException(webex, "InvokeXML");
                throw;
            }
            catch (Exception e)
            {
                SmExceptionHandler.HandleException(e, "InvokeXML");
                throw;
            }
            return default(TRes);
        }
        public static string VirtualDirectory = "NextGen";

        /// <summary>
        /// Fallback scheme used by ConfigureURL on a request and by the SmRequestBase overload of
        /// ConfigureURLSmCore when their app setting is empty.
        /// </summary>
        public static string Protocol = "https";

        /// <summary>
        /// Fallback port, held as text, used by ConfigureURL on a request when the smsport setting
        /// is empty.
        /// </summary>
        public static string Port = "8146";

        /// <summary>
        /// Base URL set through SetSMSBaseUrl. When non-empty it takes precedence over app settings
        /// in ConfigureURL on a request, but the request's own TargetServerUrl still comes first.
        /// As a public static field it is shared by all callers.
        /// </summary>
        public static string ServerBaseUrl = string.Empty;

        /// <summary>
        /// Certificate callback installed by Invoke and InvokeXML. It accepts a server certificate
        /// only when the platform reports no policy errors, so a name mismatch, a chain error or a
        /// missing certificate rejects the connection. Entry and exit are logged in both cases.
        /// </summary>
        public static bool ValidateSmCertificate(object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            LogUtility.WriteLog("Entering ValidateSmCertificate");
            try
            {
                // Only certificates that pass the platform's chain and name checks are accepted.
                if (sslPolicyErrors == SslPolicyErrors.None)
                {
                    LogUtility.WriteLog("Accepting certificates");
                    return true;
                }

                return false;
            }
            finally
            {
                LogUtility.WriteLog("Finished ValidateSmCertificate");
            }
        }

        /// <summary>
        /// Writes the object into memory with a DataContractSerializer built for the static type T,
        /// rewinds, and reads the stream back as text. The rewind is needed because WriteObject
        /// leaves the position at the end, and reading from there would return an empty string.
        /// </summary>
        private static string DataContractSerializeObject<T>(T objectToSerialize)
        {
            using (MemoryStream memStm = new MemoryStream())
            {
                var serializer = new DataContractSerializer(typeof(T));
                serializer.WriteObject(memStm, objectToSerialize);

                memStm.Seek(0, SeekOrigin.Begin);

                using (var streamReader = new StreamReader(memStm))
                {
                    string result = streamReader.ReadToEnd();
                    return result;
                }
            }
        }

        public static string ConfigureURL(string TargetServerURL, string svcName, string MethodName, string host = "localhost")
        {
            string svcURI = string.Empty;
            if (!string.IsNullOrEmpty(TargetServerURL))
            {
                svcURI = string.Format("{0}//{1}//{2}", TargetServerURL, svcName, MethodName);
                return svcURI;
            }
            svcURI = string.Format("{0}://{1}:{2}//{3}//{4}", ConfigurationManager.AppSettings["smsprotocol"], host, ConfigurationManager.AppSettings["smsport"], svcName, MethodName);
            return svcURI;
        }

        public static string ConfigureURL(this SmRequestBase request, string svcName, string MethodName)
        {
            string svcURI;
            if (!string.IsNullOrEmpty(request.TargetServerUrl))
            {
                svcURI = string.Format("{0}//{1}//{2}", request.TargetServerUrl, svcName, MethodName);
                return svcURI;
            }

            if (!string.IsNullOrEmpty(ServerBaseUrl))
            {
                svcURI = string.Format("{0}//{1}//{2}", ServerBaseUrl, svcName, MethodName);
                return svcURI;
            }

            var protocol = ConfigurationManager.AppSettings["smsprotocol"];
            if (string.IsNullOrEmpty(protocol))
            {
                protocol = Protocol;
            }

            var smsPort = ConfigurationManager.AppSettings["smsport"];
            if (string.IsNullOrEmpty(smsPort))
            {
                smsPort = Port;
            }

            string hostName;
            if (request.HostEx == null || (request.HostEx != null && string.IsNullOrEmpty(request.HostEx.Host)))
            {
                hostName = "localhost";
            }
            else
            {
                hostName = request.HostEx.Host;
            }

            svcURI = string.Format("{0}://{1}:{2}//{3}//{4}", protocol,
                                                              hostName, smsPort,
                                                              svcName, MethodName);
            LogUtility.WriteLog("REST URL: " + svcURI);
            return svcURI;
        }

        public static TRes InvokeUrl<TReq, TRes>(this TReq request,SmPluginCode pluginCode ,string service, string method, string protocol = "http", string hostName = "localhost",bool xmlSerializer = false, bool dataContractDeserializer = true)
        {
            if (string.IsNullOrEmpty(service) || string.IsNullOrEmpty(method))
            {
                return default(TRes);
            }

            var port = PluginHelper.GetPort(pluginCode);
            try
            {          
                var url = String.Format("{0}://{1}:{2}/{3}/{4}", protocol, hostName, port, service, method);
                LogUtility.WriteLog("Invoking URL: " + url);
                // The last argument is passed by name so it reaches the dataContractDeserializer
                // parameter.
                var retValue = InvokeXML<TReq, TRes>(request, "POST", url, xmlSerializer, dataContractDeserializer: dataContractDeserializer);
                return retValue;
            }
            catch (Exception e)
            {
                SmExceptionHandler.HandleException(e, "InvokeUrl");                
            }
            return default(TRes);
        }

        /// <summary>
        /// Sets the process-wide ServerBaseUrl. Passing null or empty turns the override off,
        /// because ConfigureURL tests it with IsNullOrEmpty.
        /// </summary>
        public static void SetSMSBaseUrl(string Url)
        {
            ServerBaseUrl = Url;
        }

        /// <summary>
        /// Maps a plugin code to the path segment that GetUrl places after the port.
        /// </summary>
        public static string GetPluginEndPoint(SmPluginCode pluginCode)
        {
            switch (pluginCode)
            {
                case SmPluginCode.SDW:
                    return "SnapDrivePlugIn";
                case SmPluginCode.SMCore:
                    // The double slash is part of the returned segment and appears in the URL
                    // unchanged.
                    return "scbr//smcoreplugin";
                case SmPluginCode.SMSQL:
                    return "SqlManagementService";
                default:
                    // Any plugin code other than SDW, SMCore or SMSQL throws, and GetUrl catches
                    // that and returns an empty string.
                    throw new NotImplementedException();
            }
        }
        public static string GetUrl(SmPluginCode pluginCode, string method = "", string protocol = "http", string hostName = "localhost", int defaultPort = 809)
        {
            try
            {
                // get end point associated with plugin
                var endPoint = GetPluginEndPoint(pluginCode);

                // get port of SnapDrive installed
                var port = PluginHelper.GetPort(pluginCode);
                // append passed in port or default port if port is null
                var appendPort = string.IsNullOrEmpty(port) ? defaultPort.ToString() : port;


                var url = String.Format("{0}://{1}:{2}/{3}/{4}", protocol, hostName, appendPort, endPoint, method);

                LogUtility.WriteLog(eLogLevel.Verbose, "Invoking URL: " + url);
                return url;
            }
            catch (Exception e)
            {
                LogUtility.WriteLog(eLogLevel.Error, "InvokeUrl Failed: " + e.Message);
            }
            return string.Empty;
        }

        /// <summary>
        /// Builds an SmCore URL. The protocol comes from smcoreprotocol, else "http". The port
        /// comes from HostEx.Port, then PluginHelper.GetSmCorePort, then
        /// ApplicationTypeConstants.DEFAULT_PORT_HTTP_SMCORE. The host comes from the hostname
        /// argument, else HostEx.HostName, unless HostEx is missing, is ColoHost or has no
        /// HostName, in which case it is localhost.
        /// </summary>
        public static string ConfigureURLSmCore(this SmRequest request, string ServiceName, string MethodName, string hostname = "")
        {
            string svcURI;

            var protocol = ConfigurationManager.AppSettings["smcoreprotocol"];
            if (string.IsNullOrEmpty(protocol))
            {
                protocol = "http";
            }

            var port = string.Empty;
            if (request.HostEx != null && !string.IsNullOrEmpty(request.HostEx.Port))
            {
                port = request.HostEx.Port;
            }
            if (string.IsNullOrEmpty(port))
            {
                LogUtility.WriteLog("Reading Smcore port from registry");
                port = PluginHelper.GetSmCorePort();
                if (string.IsNullOrEmpty(port))
                {
                    LogUtility.WriteLog("Setting default port of Smcore as : 8145");
                    port = ApplicationTypeConstants.DEFAULT_PORT_HTTP_SMCORE;
                }
            }

            if (string.IsNullOrEmpty(hostname))
            {
                // When no hostname argument is given, a ColoHost request goes to localhost even if
                // HostName is set.
                if (request.HostEx == null || request.HostEx.ColoHost || (request.HostEx != null && string.IsNullOrEmpty(request.HostEx.HostName)))
                {
                    hostname = "localhost";
                }
                else
                {
                    hostname = request.HostEx.HostName;
                }
            }


            svcURI = string.Format("{0}://{1}:{2}//{3}//{4}", protocol,
                                                              hostname,
                                                              port,
                                                              ServiceName, MethodName);
            LogUtility.WriteLog("REST URL: " + svcURI);
            return svcURI;
        }

        /// <summary>
        /// Follows the same steps as the SmRequest overload, except that an empty smcoreprotocol
        /// falls back to the static Protocol ("https" unless changed) instead of "http".
        /// </summary>
        public static string ConfigureURLSmCore(this SmRequestBase request, string ServiceName, string MethodName, string hostname = "")
        {
            string svcURI;

            var protocol = ConfigurationManager.AppSettings["smcoreprotocol"];
            if (string.IsNullOrEmpty(protocol))
            {
                protocol = Protocol;
            }

            var port = string.Empty;
            if (request.HostEx != null && !string.IsNullOrEmpty(request.HostEx.Port))
            {
                port = request.HostEx.Port;
            }
            if (string.IsNullOrEmpty(port))
            {
                LogUtility.WriteLog("Reading Smcore port from registry");
                port = PluginHelper.GetSmCorePort();
                if (string.IsNullOrEmpty(port))
                {
                    LogUtility.WriteLog("Setting default port of Smcore as : 8145");
                    port = ApplicationTypeConstants.DEFAULT_PORT_HTTP_SMCORE;
                }
            }

            if (string.IsNullOrEmpty(hostname))
            {
                if (request.HostEx == null || request.HostEx.ColoHost || (request.HostEx != null && string.IsNullOrEmpty(request.HostEx.HostName)))
                {
                    hostname = "localhost";
                }
                else
                {
                    hostname = request.HostEx.HostName;
                }
            }


            svcURI = string.Format("{0}://{1}:{2}//{3}//{4}", protocol,
                                                              hostname,
                                                              port,
                                                              ServiceName, MethodName);
            LogUtility.WriteLog("REST URL: " + svcURI);
            return svcURI;
        }

        /// <summary>
        /// Creates an HttpClient bound to uri, with a timeout in milliseconds taken from the
        /// RESTTimeout setting. A missing or non-numeric setting gives DefaultRestTimeout; "30000"
        /// gives 30 seconds. The returned client is the caller's to dispose.
        /// </summary>
        public static HttpClient CreateClient(Uri uri)
        {
            int timeout;

            if (!Int32.TryParse(ConfigurationManager.AppSettings["RESTTimeout"], out timeout))
            {
                timeout = DefaultRestTimeout;
            }
            var client = new HttpClient { BaseAddress = uri, Timeout = new TimeSpan(0, 0, 0, 0, timeout) };           
            return client;
        }
        
    }

    /// <summary>
    /// WebClient that applies the RESTTimeout app setting, or DefaultRestTimeout when the setting
    /// is empty, to each HTTP request it creates. Requests that are not HTTP are returned
    /// unchanged.
    /// </summary>
    public class SmWebClient : WebClient
    {
        protected override WebRequest GetWebRequest(Uri address)
        {
            try
            {
                WebRequest request = base.GetWebRequest(address);

                var httpRequest = request as HttpWebRequest;

                if (httpRequest == null)
                {
                    return request;
                }

                var timeout = ConfigurationManager.AppSettings["RESTTimeout"];
                // A non-numeric setting throws at this point and is reported through the catch
                // below.
                httpRequest.Timeout = string.IsNullOrEmpty(timeout) ? RestAdapter.DefaultRestTimeout : Convert.ToInt32(timeout);
                return httpRequest;
            }
            catch (Exception ex)
            {
                // The failure is logged and rethrown as a plain Exception that carries only the
                // original message.
                LogUtility.WriteLog("URL not found" + ex.Message);
                throw new Exception("URL not found" + ex.Message);
            }
        }
    }
}
