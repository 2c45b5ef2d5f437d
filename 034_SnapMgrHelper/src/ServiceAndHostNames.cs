namespace SnapMgrHelper
{
    using System;
    using System.Net;
    using SMCoreContracts;
    using SnapMgrContracts;

    /// <summary>
    /// The names of the SQL plug-in's services, as they appear in its URLs
    /// (http://host:port/Service/Method).
    /// </summary>
    public static class SMIDs
    {
        public const string SqlManagementService = "SqlManagementService";
        public const string SqlProtectionService = "SqlProtectionService";
    }

    /// <summary>
    /// The operation names of the plug-in and SMCore services, as they appear in their URLs.
    /// </summary>
    public static class SMAPIMethods
    {
        public const string PreRestore = "PreRestore";
        public const string Restore = "Restore";
        public const string PostRestore = "PostRestore";
        public const string GetSchedulers = "GetSchedulers";
    }

    /// <summary>
    /// The HTTP methods that RestAdapter.Invoke takes.
    /// </summary>
    public static class RestMethod
    {
        public const string POST = "POST";
    }

    /// <summary>
    /// Names of the hosts that SnapManager manages.
    /// </summary>
    public static class RemoteHostMgmtHelper
    {
        /// <summary>
        /// The full DNS name of the host ("localhost" is this machine). When the name cannot be
        /// resolved, result (created when null) fails with the reason and the given name is
        /// returned. sWebServicePort (the port of the host's SMCore service) is only logged.
        /// </summary>
        public static string GetHostName(string hostName, ref SMResult result, bool logEnabled, string sWebServicePort)
        {
            if (result == null)
            {
                result = new SMResult();
            }
            try
            {
                string name = string.IsNullOrEmpty(hostName) || hostName.Equals("localhost", StringComparison.OrdinalIgnoreCase)
                    ? Dns.GetHostName()
                    : hostName;
                string fullName = Dns.GetHostEntry(name).HostName;
                if (logEnabled)
                {
                    LogUtility.WriteLog(string.Format("Host name of {0} (SMCore port {1}): {2}", hostName, sWebServicePort, fullName));
                }
                return fullName;
            }
            catch (Exception ex)
            {
                result.Set(-1, ex.Message);
                if (logEnabled)
                {
                    LogUtility.WriteLog(eLogLevel.Error, string.Format("Failed to get the host name of {0}: {1}", hostName, ex.Message));
                }
                return hostName;
            }
        }
    }
}
