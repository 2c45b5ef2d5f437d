using System.Runtime.Serialization;
using System;

namespace SMCoreContracts
{
    /// <summary>
    /// Contract class for storing information about the SnapDrive Plugin Install.
    /// </summary>
    [DataContract, Serializable]
    public class SnapDrivePlugin
    {
        /// <summary>
        /// All members are plain strings and may be null when the install details could not be
        /// read.
        /// </summary>
        [DataMember]
        public string PluginName { get; set; }

        [DataMember]
        public string InstallPath { get; set; }

        [DataMember]
        public string PluginVersion { get; set; }

        [DataMember]
        public string WindowsVersion { get; set; }
    }
}
