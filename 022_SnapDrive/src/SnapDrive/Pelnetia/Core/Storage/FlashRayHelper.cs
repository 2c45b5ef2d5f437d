/*
 * Wraps the storage system's webmapi REST interface over HTTPS, building endpoint URLs from the
 * templates and sending GET, POST, PUT and DELETE requests with JSON bodies. Each call through
 * GetResponseContent first opens a new session: GetSessionToken rewrites the target URL to the
 * sessions endpoint, looks up the storage system's credentials by host name, posts them and reads
 * the token from the reply. The actual request is then sent with that token in a header, and no
 * token is kept between calls. GetResponseContentWithToken does the transfer and turns a failure
 * status in the JSON reply into an exception. GetUnusedLunId separately picks a free LUN id from a
 * list of existing mappings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.IO;
using System.Net.Http;
using System.Security;
using System.Text;
using System.Runtime.InteropServices;
using SnapDrive.Pelnetia.Common.Logging;
using System.Web.Script.Serialization;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SMCoreContracts;
using DataONTAP.C.Types.Snapshot;
using SnapDrive.Resources;
namespace SnapDrive.Pelnetia.Core.Storage
{
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class FlashRayHelper
    {
        /// <summary>
        /// Every template takes the storage system as {0}; the BYNAME template also takes a LUN
        /// name as {1}, which ConstructURL fills in only when a name is passed.
        /// </summary>
        public const string MAPI_URL_SESSION = "https://{0}/webmapi/sessions";
        public const string MAPI_URL_LUNS = "https://{0}/webmapi/luns";
        public const string MAPI_URL_LUN_MAPS = "https://{0}/webmapi/luns/maps";
        public const string MAPI_URL_LUN_MAP_BYNAME = "https://{0}/webmapi/luns/{1}/maps";
        public const string MAPI_URL_LUN_ACTION_MAP = "https://{0}/webmapi/luns/action/map";
        public const string MAPI_URL_LUN_ACTION_UNMAP = "https://{0}/webmapi/luns/action/unmap";
        public const string MAPI_URL_LUN_ACTION_RESIZE = "https://{0}/webmapi/luns/action/resize";
        public const string MAPI_URL_IGROUPS = "https://{0}/webmapi/igroups";
        public const string MAPI_URL_IGROUPS_ACTION_RENAME = "https://{0}/webmapi/igroups/action/rename";
        public const string MAPI_URL_IGROUPS_ACTION_ADD_INITIATOR = "https://{0}/webmapi/igroups/action/add";
        public const string MAPI_URL_IGROUPS_ACTION_REMOVE_INITIATOR = "https://{0}/webmapi/igroups/action/remove";
        /// <summary>
        /// Used to tell session URLs apart: GetResponseContent stops after the login step for them,
        /// and GetSessionToken uses them without rewriting.
        /// </summary>
        const string session_url_surfix = @"/webmapi/sessions";


        public static string ConstructURL(string url, string storageSystem, string name = null)
        {
            string httpUrl = url;
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // With a missing template or storage system, the template is returned as it was,
                // without formatting.
                if (string.IsNullOrEmpty(url) || string.IsNullOrEmpty(storageSystem))
                {
                    return httpUrl;
                }

                // Without a name only {0} is filled, so a template that also uses {1} makes
                // string.Format throw, which is rethrown as a PelnetiaException; with a name, {0}
                // gets the storage system and {1} gets the name.
                if (string.IsNullOrEmpty(name))
                {
                    httpUrl = string.Format(url, storageSystem);
                }
                else
                {
                    httpUrl = string.Format(url, storageSystem, name);
                }

                PelnetiaLogger.LogTrace(string.Format("httpURL: {0}", httpUrl));
            }
            catch (Exception ex)
            {
                throw new PelnetiaException(ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return httpUrl;
        }


        /// <summary>
        /// Returns null for an empty URL; otherwise any failure, including a failed login, surfaces
        /// as a PelnetiaException.
        /// </summary>
        public static responseContentType HttpGet(string url)
        {
            responseContentType result = null;

            try
            {
                PelnetiaLogger.LogBeginFunction();

                if (string.IsNullOrEmpty(url))
                {
                    return result;
                }

                result = GetResponseContent(url, HttpMethod.Get);
            }
            catch (Exception exception)
            {
                throw new PelnetiaException(exception);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return result;
        }

        /// <summary>
        /// Sends no body, and the reply is read and checked the same way as a GET reply.
        /// </summary>
        public static responseContentType HttpDelete(string url)
        {
            responseContentType result = null;

            try
            {
                PelnetiaLogger.LogBeginFunction();

                if (string.IsNullOrEmpty(url))
                {
                    return result;
                }

                result = GetResponseContent(url, HttpMethod.Delete);
            }
            catch (Exception exception)
            {
                throw new PelnetiaException(exception);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return result;
        }

        /// <summary>
        /// A null body makes the send step return null without sending anything, though a session
        /// has already been opened by then.
        /// </summary>
        public static responseContentType HttpPost(string url, string data)
        {
            responseContentType result = null;

            try
            {
                PelnetiaLogger.LogBeginFunction();

                if (string.IsNullOrEmpty(url))
                {
                    return result;
                }

                result = GetResponseContent(url, HttpMethod.Post, data);
            }
            catch (Exception exception)
            {
                throw new PelnetiaException(exception);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return result;
        }

        /// <summary>
        /// Same flow as HttpPost: a session is opened first, and a null body makes the send step
        /// return null.
        /// </summary>
        public static responseContentType HttpPut(string url, string data)
        {
            responseContentType result = null;

            try
            {
                PelnetiaLogger.LogBeginFunction();

                if (string.IsNullOrEmpty(url))
                {
                    return result;
                }

                result = GetResponseContent(url, HttpMethod.Put, data);
            }
            catch (Exception exception)
            {
                throw new PelnetiaException(exception);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return result;
        }

        public static responseContentType GetResponseContent(string url, HttpMethod method, string data = null)
        {
            responseContentType result = null;

            try
            {
                PelnetiaLogger.LogBeginFunction();

                if (string.IsNullOrEmpty(url))
                {
                    PelnetiaLogger.LogTrace("URL is null.");
                    return result;
                }

                string mapiAuthorization;
                // A session is requested anew for every call. GetSessionToken throws on its
                // failures, so the empty-token branch below is reached only when it returns early,
                // which happens for a URL that has no webmapi path.
                result = GetSessionToken(url, null, out mapiAuthorization);
                if (string.IsNullOrEmpty(mapiAuthorization))
                {
                    PelnetiaLogger.LogTrace("Session Token is null");
                    return result;
                }

                // For a sessions URL the login reply itself is the result, so the same request is
                // not sent a second time.
                if (url.EndsWith(session_url_surfix))
                {
                    return result;
                }

                result = GetResponseContentWithToken(url, mapiAuthorization, method, data);
            }
            catch (Exception exception)
            {
                PelnetiaLogger.LogError("Error in GetResponseContent.", exception);
                throw new PelnetiaException(exception);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return result;
        }

        public static responseContentType GetSessionToken(string url, SDStorageSystemId storageSystemId, out string mapiAuthorization)
        {
            mapiAuthorization = string.Empty;
            responseContentType result = null;

            try
            {
                PelnetiaLogger.LogBeginFunction();

                if (string.IsNullOrEmpty(url))
                {
                    PelnetiaLogger.LogTrace("URL is null.");
                    return result;
                }

                var index = -1;
                // Any other webmapi URL is cut back to its scheme and host, and the sessions path
                // is appended, so a luns/maps URL on a host becomes the sessions URL on that same
                // host.
                if (!url.EndsWith(session_url_surfix))
                {
                    var str = "/webmapi/";
                    index = url.IndexOf(str);
                    if (index == -1)
                    {
                        PelnetiaLogger.LogTrace(string.Format("The URL({0}) is invalid.", url));
                        return null;
                    }
                    url = url.Substring(0, index) + session_url_surfix;
                }
                PelnetiaLogger.LogTrace(url);
                
                //Get username and password for the session token
                if (storageSystemId == null)
                {
                   int startIndex=  ("https://").Length;
                   index = url.IndexOf('/', startIndex);
                    string storageSystem = url.Substring(startIndex, index - startIndex);
                    PelnetiaLogger.LogTrace(string.Format("Storage System: {0}", storageSystem));
                    storageSystemId = StorageSystemManager.GetStorageSystemId(storageSystem);
                }
                
                // Only the user name has to be non-empty; the password has to be present but may
                // be empty.
                if (storageSystemId == null || string.IsNullOrEmpty(storageSystemId.UserName) || storageSystemId.Password == null)
                {
                    var ex = new PelnetiaException(SDResources.RESTOREB_PLEASECHEC_443);
                    PelnetiaLogger.LogError(ex.ToString());
                    throw ex;
                }

                loginInfoType loginInfo = new loginInfoType();
                loginInfo.username = storageSystemId.UserName;
                // The password is taken out of the SecureString and sent inside the login request
                // as the Base64 form of its UTF-8 bytes.
                var password = SecureStringToString(storageSystemId.Password);
                loginInfo.password = Convert.ToBase64String(Encoding.UTF8.GetBytes(password));
                var mapiRequest = JavaScriptSerializerHelper.GetMapiRequest(loginInfo);

                // The login is posted without a token, and the token is the string found in the
                // reply's result field.
                result = GetResponseContentWithToken(url, null, HttpMethod.Post, mapiRequest);
                mapiAuthorization = JavaScriptSerializerHelper.ConvertToType<string>(result.result);
                if (string.IsNullOrEmpty(mapiAuthorization))
                {
                    var ex = new PelnetiaException(SDResources.SESSION_TOKEN_EMPTY);
                    PelnetiaLogger.LogError(ex.ToString());
                    throw ex;
                }
            }
            catch (Exception exception)
            {
                // Every failure in this method, including the two errors thrown above, is
                // rewrapped with the ERROR_GET_SESSION_TOKEN message, and only the inner message
                // text is kept.
                var ex = new PelnetiaException(string.Format(SDResources.ERROR_GET_SESSION_TOKEN, exception.Message));
                PelnetiaLogger.LogError(ex.ToString());
                throw ex;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return result;
        }

        static responseContentType GetResponseContentWithToken(string url, string mapiAuthorization, HttpMethod method, string data = null)
        {
            responseContentType result = null;

            try
            {
                PelnetiaLogger.LogBeginFunction();

                if (string.IsNullOrEmpty(url))
                {
                    return result;
                }

                var httpWebRequest = WebRequest.Create(url) as HttpWebRequest;
                // Every request carries the webmapi version and user-agent headers; the
                // authorization header is added only when a token is given, and the login request
                // is the one sent without it.
                httpWebRequest.Headers.Add("x-webmapi-version", "1.0");
                httpWebRequest.Headers.Add("x-webmapi-useragent", "webmapi");

                if (!string.IsNullOrEmpty(mapiAuthorization))
                {
                    httpWebRequest.Headers.Add("x-webmapi-authorization", mapiAuthorization);
                }

                httpWebRequest.ContentType = "application/json";
                httpWebRequest.Method = method.ToString();
                // The storage system certificate is accepted for this request only.
                httpWebRequest.ServerCertificateValidationCallback = VerifyCertifications;

                // POST and PUT need a body; without one the method returns null before anything is
                // sent.
                if (method == HttpMethod.Post || method == HttpMethod.Put)
                {
                    if (data == null)
                    {
                        PelnetiaLogger.LogTrace("The data for http request is null.");
                        return result;
                    }

                    // The body is written as ASCII, one byte per character, so ContentLength
                    // matches the character count of the data.
                    httpWebRequest.ContentLength = data.Length;
                    using (var streamWriter = httpWebRequest.GetRequestStream())
                    {
                        using (var writer = new StreamWriter(streamWriter, Encoding.ASCII))
                        {
                            writer.Write(data);
                        }
                    }
                }

                var httpResponse = httpWebRequest.GetResponse() as HttpWebResponse;
                // Error statuses make GetResponse throw, and the catch below wraps that exception;
                // only 200 and 201 are read, so any other success status is just logged and gives
                // null.
                if (httpResponse.StatusCode == HttpStatusCode.OK ||
                    httpResponse.StatusCode == HttpStatusCode.Created)
                {
                    using (var streamReader = httpResponse.GetResponseStream())
                    {
                        using (var reader = new StreamReader(streamReader, Encoding.UTF8))
                        {
                            var jsonStr = reader.ReadToEnd();                           
                            var serializer = new JavaScriptSerializer();
                            result = serializer.Deserialize<responseContentType>(jsonStr);

                            // Check the status code for the response content
                            if (result == null || result.status == null || result.status.statusCode == replyCode.TOTAL_FAILURE
                                || result.status.statusCode == replyCode.BEGIN_UNSPECIFIED_FAILURE)
                            {
                                // An HTTP success can still carry a failed webmapi status. The
                                // message starts as a generic text and is replaced by the error
                                // message text, with the cause text appended; for error text A and
                                // cause text B it reads 'A. B.'
                                var errorMessage = "Mapi error.";
                                if (result.error != null)
                                {
                                    if (result.error.errorMessage != null)
                                    {
                                        errorMessage = string.Format("{0}.", result.error.errorMessage.text);
                                    }

                                    if (result.error.causeMessage != null)
                                    {
                                        errorMessage += string.Format(" {0}.", result.error.causeMessage.text);
                                    }
                                }
                                throw new PelnetiaException(errorMessage);
                            }
                        }
                    }
                }
                else
                {
                    PelnetiaLogger.LogTrace(string.Format("Invalid http response returned by storage system : {0}", httpResponse.StatusDescription));
                }
            }
            catch (Exception exception)
            {
                // Every failure here, including the status exception above, is logged and then
                // rewrapped in a new PelnetiaException.
                PelnetiaLogger.LogError("Error in getting HttpResponse", exception);
                throw new PelnetiaException(exception);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return result;
        }

        static bool VerifyCertifications(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certification,
            System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            return true;
        }

        /// <summary>
        /// Copies the SecureString into unmanaged memory to read it as a string, then zeroes and
        /// frees that memory in the finally block even when reading fails.
        /// </summary>
        static string SecureStringToString(SecureString value)
        {
            var bstr = IntPtr.Zero;
            try
            {
                bstr = Marshal.SecureStringToGlobalAllocUnicode(value);
                return Marshal.PtrToStringUni(bstr);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(bstr);
            }
        }

        /// <summary>
        /// Picks a LUN id that the mappings do not use yet. It takes the value just below the
        /// smallest id when that id is above zero; otherwise it takes the value just past the
        /// largest id when the ids form an unbroken run; failing both, it takes the first gap in
        /// the sequence.
        /// </summary>
        public static int GetUnusedLunId(List<LunMapping> lunMappingInfo)
        {
            // By default, Return 0 as a unused Lun Id.
            int lun_id = 0;
            if (lunMappingInfo == null || lunMappingInfo.Count() == 0)
            {
                return lun_id;
            }

            // The ids are sorted so the gap search below can compare them by position with
            // consecutive values; the lazy query is evaluated again by each Min, Max, Count and
            // ElementAt call.
            var idArr = lunMappingInfo.Select(lunmap => { return lunmap.LunId; }).OrderBy(id => id);
            int id_Min = idArr.Min();
            int id_Max = idArr.Max();

            if (id_Min > 0)
            {
                // Example: ids 3 and 5 give a minimum of 3, so the result is 2.
                lun_id = id_Min - 1;
            }
            else if (idArr.Count() == (id_Max - id_Min + 1))
            {
                // Example: ids 0, 1 and 2 give a count of 3, which equals 2 - 0 + 1, so there is
                // no gap and the result is 3.
                lun_id = id_Max + 1;
            }
            else
            {
                // Walks the sorted ids alongside the expected sequence, starting one above the
                // minimum, and stops at the first expected value that is missing; for example, ids
                // 0, 1 and 4 compare 1 with 1 and then 2 with 4, giving 2.
                for (int index = 1, id = id_Min + 1; index < idArr.Count() && id < id_Max; index++, id++)
                {
                    if (id != idArr.ElementAt(index))
                    {
                        lun_id = id;
                        break;
                    }
                }
            }

            return lun_id;
        }
        
    }
}
