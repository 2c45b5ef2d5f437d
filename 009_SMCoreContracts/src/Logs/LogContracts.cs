/*
 * Defines the message shapes for fetching logs. Two marker requests for job and plugin logs add
 * nothing to SmRequest. A general request's answer lists each log as an SmLogInfo that holds a
 * path.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;

namespace SMCoreContracts.Logs
{
    #region GetJobLogs

    [DataContract(Namespace = "")]
    public class SmGetJobLogsRequest : SmRequest
    {
    }


    #endregion GetJobLogs

    #region GetPluginLogs

    [DataContract(Namespace = "")]
    public class SmGetPluginLogsRequest : SmRequest
    {
    }

    #endregion GetPluginLogs

    #region SmLogInfo

    [DataContract(Namespace = "")]
    public class SmLogInfo : SmObject
    {
        [DataMember(Order = 0)]
        public string Path { get; set; }
    }
    #endregion SmLogInfo

    [DataContract(Namespace = "")]
    public class SmGetLogsRequest : SmRequest
    {
        /// <summary>
        /// The flag is nullable, so it has three states: true, false and not set.
        /// </summary>
        [DataMember(Order = 0)]
        public bool? IsAllLogsRequest { get; set; }
    }

    [DataContract(Namespace = "")]
    public class SmGetLogsResponse : SmResponse
    {
        [DataMember(Order = 0)]
        public List<SmLogInfo> LogInfos { get; set; }
    }

}
