using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace SMCoreContracts
{
    /// <summary>
    /// Base of the configurations of plug-ins, datasets and operations.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    [KnownType(typeof(SmRestoreConfiguration))]
    [KnownType(typeof(SmSqlRestoreConfiguration))]
    [KnownType(typeof(SmSqlConfiguration))]
    [KnownType(typeof(SmCloneConfiguration))]
    [XmlInclude(typeof(SmRestoreConfiguration))]
    [XmlInclude(typeof(SmSqlRestoreConfiguration))]
    [XmlInclude(typeof(SmSqlConfiguration))]
    [XmlInclude(typeof(SmCloneConfiguration))]
    public class SmConfiguration : SmObject
    {
        [DataMember(Order = 0)]
        public SmConfigurationType ConfigurationType { get; set; }
    }

    /// <summary>
    /// The log folder configured for a host or a clustered instance.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmSqlLogConfiguration
    {
        [DataMember(Order = 0)]
        public SmObject AppObject { get; set; }

        [DataMember(Order = 1)]
        public SDStorageResource HostResource { get; set; }
    }

    /// <summary>
    /// SQL plug-in configuration: the log folders of the hosts and of the clustered instances.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmSqlConfiguration : SmConfiguration
    {
        public SmSqlConfiguration()
        {
            HostLogFolderCollection = new List<SmSqlLogConfiguration>();
            FCIInstanceLogFolderCollection = new List<SmSqlLogConfiguration>();
        }

        [DataMember(Order = 0)]
        public List<SmSqlLogConfiguration> HostLogFolderCollection { get; set; }

        [DataMember(Order = 1)]
        public List<SmSqlLogConfiguration> FCIInstanceLogFolderCollection { get; set; }
    }

    /// <summary>
    /// SQL side of a clone: the instance the clone goes to, the resources cloned and the logs
    /// applied.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    [KnownType(typeof(SmSQLServerInstance))]
    [XmlInclude(typeof(SmSQLServerInstance))]
    public class SmSqlCloneConfiguration : SmConfiguration
    {
        [DataMember(Order = 0)]
        public SmObject CloneToInstance { get; set; }

        [DataMember(Order = 1)]
        public List<SmHostResourceMapping> Resources { get; set; }

        [DataMember(Order = 2)]
        public SmSqlLogRestoreType LogRestoreType { get; set; }

        [DataMember(Order = 3)]
        public DateTime? LogCutOffDateTime { get; set; }

        [DataMember(Order = 4)]
        public int LogCount { get; set; }
    }

    /// <summary>
    /// File system side of a clone: where the cloned storage is mounted.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmFileSystemCloneConfiguration : SmConfiguration
    {
        [DataMember(Order = 0)]
        public bool AutoAssignMountPoint { get; set; }

        [DataMember(Order = 1)]
        public string AssignMountPointUnderPath { get; set; }
    }

    /// <summary>
    /// Configuration of a clone or clone dataset.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmCloneConfiguration : SmConfiguration
    {
        public SmCloneConfiguration()
        {
            ArchivedLocators = new List<SmArchivedLocator>();
            CloneConfigurationFileSystem = new SmFileSystemCloneConfiguration();
        }

        [DataMember(Order = 0)]
        public SmSqlCloneConfiguration CloneConfigurationApplication { get; set; }

        [DataMember(Order = 1)]
        public SmFileSystemCloneConfiguration CloneConfigurationFileSystem { get; set; }

        [DataMember(Order = 2)]
        public string Suffix { get; set; }

        [DataMember(Order = 3)]
        public List<SmArchivedLocator> ArchivedLocators { get; set; }
    }
}
