/*
 * Configures an HttpClient whose base address and timeout come from application settings, falling
 * back to RestAdapter values. The constructor reads the Scheme, Host, Port and TimeOut properties
 * once each. Every property rereads ConfigurationManager.AppSettings on access, so a new instance
 * picks up the settings current at construction.
 */
using System.Configuration;
using System.Net.Http;
using _Newtonsoft = Newtonsoft.Json;
using System;
using System.ServiceModel.Channels;
using SnapMgrHelper;
using SnapMgrContracts;

namespace SnapManager.SMSProxy
{
    public class ServiceProxy : HttpClient
    {

        string Scheme
        {
            get
            {
                string scheme = ConfigurationManager.AppSettings["smsprotocol"];
                if(string.IsNullOrWhiteSpace(scheme))
                {
                    scheme = RestAdapter.Protocol;
                }
                return scheme;
            }
        }

        string Host
        {
            get
            {
                string host = ConfigurationManager.AppSettings["smshost"];

                if (!string.IsNullOrWhiteSpace(host))
                {
                    return host;
                }
                else if (!string.IsNullOrEmpty(RestAdapter.ServerBaseUrl))
                {                   
                    string tempUrl = RestAdapter.ServerBaseUrl.EndsWith("/") ?
                        RestAdapter.ServerBaseUrl : string.Format("{0}/", RestAdapter.ServerBaseUrl);
                    int startIndex = tempUrl.IndexOf("//");
                    // If ServerBaseUrl has no "//", host keeps the blank setting value read above.
                    if (startIndex != -1)
                    {
                        startIndex += 2;
                        int iPortindex = tempUrl.IndexOf('/', startIndex);
                        int iStndPortIndex = tempUrl.IndexOf(':', startIndex);
                        host = tempUrl.Substring(startIndex, iStndPortIndex == -1 ? iPortindex - startIndex : iStndPortIndex - startIndex);
                    }
                }
                else
                {
                    host = "localhost";
                }
                return host;
            }
        }

        int Port
        {
            get
            {
                string strPort = ConfigurationManager.AppSettings["smsport"];

                // RestAdapter.Port is converted before the setting is checked, so a failing
                // conversion of it throws even when smsport is set; a non-numeric smsport throws
                // FormatException.
                int port = Convert.ToInt32(RestAdapter.Port);

                if (!string.IsNullOrWhiteSpace(strPort))
                    port = Convert.ToInt32(strPort);

                return port;
            }
        }

        int TimeOut
        {
            get
            {
                string strTimeout = ConfigurationManager.AppSettings["RESTTimeout"];
                if (!string.IsNullOrEmpty(strTimeout))
                {
                    // The setting is read as milliseconds, matching TimeSpan.FromMilliseconds in
                    // the constructor.
                    return Convert.ToInt32(strTimeout);
                }
                //1Hr = 3600 sec = 3600000 ms
                else
                    return 3600000;               
            }
        }
        static readonly object jobject = new _Newtonsoft.Linq.JObject();

        public ServiceProxy(string path)
        {
            UriBuilder builder = new UriBuilder(Scheme, Host, Port, path);
            BaseAddress = builder.Uri;
            Timeout = TimeSpan.FromMilliseconds(TimeOut);
        }
    }
}
