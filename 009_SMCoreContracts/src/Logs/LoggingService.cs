namespace SMCoreContracts.Logs
{
    using System;
    using System.Xml.Schema;
    using System.IO;
    using System.ServiceModel;
    using System.ServiceModel.Web;

    #region logging services contracts

    /// <summary>
    /// GetLogs interface
    /// </summary>
    [ServiceContract]
    public interface IGetLogs
    {
        /// <summary>
        /// Gets the logs.
        /// </summary>
        /// <param name="request">The request.</param>
        [WebInvoke(UriTemplate = "GetLogs", Method = "POST")]
        [OperationContract]
        Stream GetLogs(SmGetLogsRequest request);
    }

    /// <summary>
    /// Setlogsettings interface
    /// </summary>
    [ServiceContract]
    public interface ISetLogSettings
    {
        /// <summary>
        /// Sets the log settings.
        /// </summary>
        /// <param name="request">The request.</param>
        [WebInvoke(UriTemplate = "SetLogSettings", Method = "POST")]
        [OperationContract]
        SmSetLogSettingsResponse SetLogSettings(SmSetLogSettingsRequest request);        
    }

    /// <summary>
    /// Numbered from 1, so a default (zero) value of this type matches no named member.
    /// </summary>
    public enum LogSettingsType
    {
        SERVER = 1,
        AGENT = 2,
        PLUGIN = 3
    }

    /// <summary>
    /// Ordered from most to least verbose, so a numeric comparison can select a threshold; Off is
    /// the highest value.
    /// </summary>
    public enum LogLevel
    {
        All = 0,
        Debug = 1,
        Info = 2,
        Warn = 3,
        Error = 4,
        Fatal = 5,
        Off = 6
    }
    #endregion
}
