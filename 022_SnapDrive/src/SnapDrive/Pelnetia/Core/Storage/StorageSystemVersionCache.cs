namespace SnapDrive.Pelnetia.Core.Storage
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;

    using SmContracts = global::SMCoreContracts;

    using SnapDrive.Pelnetia.Common.Infrastructure;
    using SnapDrive.Pelnetia.Common.Logging;

    /// <summary>
    /// A simple class to cache GetStorageSystemVersion output.
    /// This class is added to increase performance in Flashray scenarios because calling GetStorageSystemVersion involves a fileler call.
    /// </summary>
    public static class StorageSystemVersionCache
    {
        /// <summary>
        /// A map of <Vserver name, Storage system version>.
        /// As this is a 'Concurrent' collection, one do not have to bother to save/query.
        /// </summary>
        private static ConcurrentDictionary<String, SmContracts.StorageSystemVersion> vserverNameToStorageSystemVersionMap =
            new ConcurrentDictionary<String, SmContracts.StorageSystemVersion>();

        private static Object cacheLock = new Object();

        /// <summary>
        /// Gets the version no from cache. This involves a SDP call if the data is not cached.
        /// </summary>
        /// <param name="filerName">Name of the filer.</param>
        /// <returns>Returns the cached SMCoreContracts.StorageSystemVersion object.</returns>
        public static SmContracts.StorageSystemVersion GetStorageSystemVersion(String filerName)
        {
            //Use default version no
            SmContracts.StorageSystemVersion storageVersion = new SmContracts.StorageSystemVersion();
            
            // Returns null rather than throwing if the lookup or the remote call fails; such a
            // failure is not cached, so the next call tries again.
            try
            {
                lock (cacheLock)
                {
                    // Matches the whole name, ignoring case.
                    var info = from map in vserverNameToStorageSystemVersionMap
                               where map.Key.Equals(filerName, StringComparison.OrdinalIgnoreCase) == true
                               select map;

                    // Returns the first match found; which one comes first among several matching
                    // keys is not fixed by the dictionary.
                    foreach (var map in info)
                    {
                        storageVersion = map.Value;
                        return storageVersion;
                    }
                    
                    //No cached data, so make SDP call to the filer, DONT HOLD "lock" when making SDP call
                    
                    //For Ontap(Storage-Sdwin), we will make the SDP call GetStorageSystemVersion
                }
            
                // The remote call runs outside the lock so a slow storage system does not block
                // other readers. Two threads can both miss and both call; TryAdd then keeps the
                // first value stored.
                SmContracts.GetStorageSystemVersionRequest smContractSdpRequest = 
                    new SmContracts.GetStorageSystemVersionRequest(filerName); /* Passing vserver name to same as Filer name, however filerName could be FQDN/DomainName, Ip address*/
                SmContracts.GetStorageSystemVersionResponse smContractSdpResponse =
                    StorageServiceProviderFactory.SystemManagementServiceProvider.GetStorageSystemVersion(smContractSdpRequest);
                storageVersion.MajorVersion = smContractSdpResponse.MajorVersion;
                storageVersion.MinorVersion = smContractSdpResponse.MinorVersion;

                lock (cacheLock)
                {
                    // The key is filerName exactly as passed, whether a short name, an FQDN or an
                    // IP, so the same system can be cached under several keys.
                    vserverNameToStorageSystemVersionMap.TryAdd(filerName, storageVersion);


                    PelnetiaLogger.LogTrace(String.Format("Add to CACHE: filerName = '{0}', OntapiMajorVersion = '{1}', OntapiMinorVersion = '{2}'",
                                                                filerName, storageVersion.MajorVersion, storageVersion.MinorVersion));
                    
                }
           }
            catch(Exception ex)
            {
                PelnetiaLogger.LogError("GetStorageSystemVersion failed");
                PelnetiaLogger.LogError(ex);
                return null;
            }

            return storageVersion;

        }

    }
}
