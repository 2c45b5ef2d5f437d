using System;
using System.Collections;
using SMCoreContracts;

namespace SnapMgrHelper
{
    /// <summary>
    /// Turns the resource tables of the Sm* commands into host-to-resource mappings.
    /// </summary>
    public static class SmPsHostResourceHelper
    {
        /// <summary>
        /// @{Host='h1'; Type='SQL_Database'; Names='inst\db1,inst\db2'} gives host h1 with one
        /// app object per name, each of that type. The callers pass isRunAs when the dataset runs
        /// under a scheduler account; the mapping itself is the same either way.
        /// </summary>
        public static SmHostResourceMapping AddToHostResourceMapping(Hashtable resource, bool isRunAs)
        {
            SmHostResourceMapping mapping = new SmHostResourceMapping();
            mapping.HostName = resource.GetStringValue("Host");
            string type = resource.GetStringValue("Type");
            foreach (string name in resource.GetStringValue("Names").Split(','))
            {
                mapping.AppObjects.Add(new SmObject(name.Trim(), type));
            }
            return mapping;
        }
    }

    public static partial class UtilityHelper
    {
        /// <summary>
        /// "system:volume" (or "system:/vol/volume") gives the locator of that storage volume.
        /// </summary>
        public static SnapshotLocator GetSnapshotLocator(string location)
        {
            string storage;
            string volume;
            ParseFilerAndLunPath(location, out storage, out volume);
            string volumeName = GetVolumeNameFromLunPath(volume);
            return new SnapshotLocator
            {
                StorageSystemName = storage,
                StorageVolumeName = string.IsNullOrEmpty(volumeName) ? volume : volumeName
            };
        }

        /// <summary>
        /// The SQL plug-in's log folders: each host table @{HostName='node1'; LogFolder='L:\log'}
        /// and, on a cluster, each instance table @{FCIInstance='vs\inst'; LogFolder='L:\log'}.
        /// A host that is not a cluster has one log folder, its own, so its tables need no
        /// HostName. Null when no table is given.
        /// </summary>
        public static SmSqlConfiguration GetSqlConfiguration(string hostName, bool isCluster, Hashtable[] hostLogFolders, Hashtable[] fciInstanceLogFolders)
        {
            if ((hostLogFolders == null || hostLogFolders.Length == 0) && (fciInstanceLogFolders == null || fciInstanceLogFolders.Length == 0))
            {
                return null;
            }
            SmSqlConfiguration configuration = new SmSqlConfiguration();
            if (hostLogFolders != null)
            {
                foreach (Hashtable folder in hostLogFolders)
                {
                    string name = isCluster ? folder.GetStringValue("HostName") : hostName;
                    configuration.HostLogFolderCollection.Add(LogConfiguration(name, folder.GetStringValue("LogFolder")));
                }
            }
            if (isCluster && fciInstanceLogFolders != null)
            {
                foreach (Hashtable folder in fciInstanceLogFolders)
                {
                    configuration.FCIInstanceLogFolderCollection.Add(LogConfiguration(folder.GetStringValue("FCIInstance"), folder.GetStringValue("LogFolder")));
                }
            }
            return configuration;
        }

        private static SmSqlLogConfiguration LogConfiguration(string objectName, string logFolder)
        {
            return new SmSqlLogConfiguration
            {
                AppObject = new SmObject { Name = objectName },
                HostResource = new SDStorageResource { ResourceName = logFolder }
            };
        }
    }
}
