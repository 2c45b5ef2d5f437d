/*
 * Logs in through a REST call. Login builds the URL from the request, the service file name in
 * RbacSVC and the operation name "Login", then posts the request there and returns the response
 * that RestClient hands back. A trace line is logged before and after the call.
 */
namespace SnapDrive.Client.PSModule
{
    using SMCoreContracts;
    using SnapDrive.Pelnetia.Common.Infrastructure;
    using SnapDrive.Pelnetia.Common.Logging;

    internal class RbacProxy
    {
        /// <summary>
        /// Specify the sevice to be called
        /// </summary>
        private readonly string RbacSVC = "RbacService.svc";

        public SmLoginResponse Login(SmLoginRequest request)
        {
            string url = string.Empty;
            if (request != null)
            {
                url = RestClient.ConfigureURL(request, this.RbacSVC, "Login");
            }

            SmLoginResponse responseSecured = null;
            PelnetiaLogger.LogTrace("Invoking Service with : " + url);
            responseSecured = RestClient.Invoke<SmLoginRequest, SmLoginResponse>(request, "POST", url, false);
            PelnetiaLogger.LogTrace("Invoking Service successfully : " + url);
            return responseSecured;
        }
    }
}
