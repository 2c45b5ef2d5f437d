/*
 * WebClient subclass used by RestClient; each HTTP request it creates gets its timeout from the
 * RESTTimeout app setting, and any other request type passes through unchanged.
 */
using System;
using System.Net;
using System.Configuration;
namespace SnapDrive.Pelnetia.Common.Infrastructure {
    public class SDWebClient:WebClient {
        protected override WebRequest GetWebRequest(Uri address) {
            WebRequest webRequest = base.GetWebRequest(address);
            HttpWebRequest httpWebRequest = webRequest as HttpWebRequest;
            if(httpWebRequest == null) {
                return webRequest;
            }

            String ConfigTimeout = ConfigurationManager.AppSettings["RESTTimeout"];
            // The value is in milliseconds: 600000 is ten minutes, and a non-numeric setting makes
            // Convert.ToInt32 throw.
            httpWebRequest.Timeout = String.IsNullOrEmpty(ConfigTimeout) ? 600000 : Convert.ToInt32(ConfigTimeout);
            return httpWebRequest;
        }

    }
}
