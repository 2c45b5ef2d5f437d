using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using SMCoreContracts;
using SMCoreContracts.Cifs;
using SnapDrive.Pelnetia.Common.Configuration;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Logging;

namespace SnapDrive.Pelnetia.Core.Storage
{
    /// <summary>
    /// Maps a CIFS server name (short or fully qualified) to the storage system (vserver) that
    /// serves it. The map is filled by asking each configured storage system for its CIFS server
    /// and is dropped whenever a storage connection setting changes.
    /// </summary>
    public static class CifsServerCache
    {
        private static readonly ConcurrentDictionary<string, SDStorageSystemId> cache =
            new ConcurrentDictionary<string, SDStorageSystemId>(StringComparer.OrdinalIgnoreCase);
        private static readonly object loadLock = new object();

        public static SDStorageSystemId GetStorageSystem(string cifsServer)
        {
            return GetStorageSystem(new SDCifsServerId(cifsServer));
        }

        /// <summary>
        /// Null when no configured storage system serves the CIFS server.
        /// </summary>
        public static SDStorageSystemId GetStorageSystem(SDCifsServerId cifsServerId)
        {
            if (cifsServerId == null || string.IsNullOrEmpty(cifsServerId.Name))
            {
                return null;
            }

            SDStorageSystemId storageSystemId;
            if (TryGet(cifsServerId, out storageSystemId))
            {
                return storageSystemId;
            }

            lock (loadLock)
            {
                if (!TryGet(cifsServerId, out storageSystemId))
                {
                    Load();
                    TryGet(cifsServerId, out storageSystemId);
                }
            }
            return storageSystemId;
        }

        /// <summary>
        /// Drops the map; it is filled again on the next lookup.
        /// </summary>
        public static bool SettingStorageConnectionChangeListener(SDStorageSystemId changeId, SettingStorageConnection setting, ConfigSettingChange change)
        {
            cache.Clear();
            return true;
        }

        private static bool TryGet(SDCifsServerId cifsServerId, out SDStorageSystemId storageSystemId)
        {
            if (cache.TryGetValue(cifsServerId.Name, out storageSystemId))
            {
                return true;
            }
            if (cifsServerId.Aliases != null)
            {
                foreach (string alias in cifsServerId.Aliases)
                {
                    if (!string.IsNullOrEmpty(alias) && cache.TryGetValue(alias, out storageSystemId))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private static void Load()
        {
            // The storage systems with a connection setting, stored or set for this host only.
            foreach (SDStorageSystemId storageSystemId in StorageSystemManager.StorageSystems.ToList())
            {
                try
                {
                    SDGetCifsServerResponse response = StorageServiceProviderFactory.CIFSServerMgmtServiceProvider.GetCifsServer(new SDGetCifsServerRequest(storageSystemId));
                    if (response == null || response.CifsServer == null || response.CifsServer.Id == null)
                    {
                        continue;
                    }
                    string name = response.CifsServer.Id.Name;
                    cache[name] = storageSystemId;
                    int dot = name.IndexOf('.');
                    if (dot > 0)
                    {
                        cache[name.Substring(0, dot)] = storageSystemId;
                    }
                }
                catch (Exception ex)
                {
                    PelnetiaLogger.LogTrace(string.Format("No CIFS server of {0}: {1}", storageSystemId.Name, ex.Message));
                }
            }
        }
    }
}
