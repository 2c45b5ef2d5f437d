using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace SMCoreContracts.Logs
{
    /// <summary>
    /// Log settings of the server, an agent or a plug-in. A value left null keeps the current
    /// setting. Load and Save keep them in a JSON file.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class LogSettings
    {
        [DataMember(Order = 0)]
        public LogSettingsType LogSettingsType { get; set; }

        [DataMember(Order = 1)]
        public string HostName { get; set; }

        [DataMember(Order = 2)]
        public SmPluginCode PluginCode { get; set; }

        [DataMember(Order = 3)]
        public LogLevel? LogLevel { get; set; }

        /// <summary>
        /// Size in bytes at which the log file rolls over.
        /// </summary>
        [DataMember(Order = 4)]
        public long? MaxFileSize { get; set; }

        [DataMember(Order = 5)]
        public int? MaxSizeRollBackups { get; set; }

        /// <summary>
        /// Total size in bytes that the job logs may take.
        /// </summary>
        [DataMember(Order = 6)]
        public long? JobLogsMaxFileSize { get; set; }

        public static LogSettings Load(string fileName)
        {
            using (FileStream stream = File.OpenRead(fileName))
            {
                return (LogSettings)new DataContractJsonSerializer(typeof(LogSettings)).ReadObject(stream);
            }
        }

        public void Save(string fileName)
        {
            using (FileStream stream = File.Create(fileName))
            {
                new DataContractJsonSerializer(typeof(LogSettings)).WriteObject(stream, this);
            }
        }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmGetLogSettingsRequest : SmRequest
    {
        [DataMember(Order = 0)]
        public LogSettings LogSettings { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmGetLogSettingsResponse : SmResponse
    {
        [DataMember(Order = 0)]
        public List<LogSettings> LogSettingsList { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmSetLogSettingsRequest : SmRequest
    {
        [DataMember(Order = 0)]
        public LogSettings LogSettings { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmSetLogSettingsResponse : SmResponse
    {
        [DataMember(Order = 0)]
        public LogSettings LogSettings { get; set; }
    }
}
