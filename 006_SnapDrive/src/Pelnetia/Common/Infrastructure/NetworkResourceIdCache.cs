/*
 * Resolves host names and IP addresses into SDNetworkResourceId objects through DNS and keeps each
 * result in a process-wide static cache, so later lookups for an equal id get the stored instance
 * back. Both Resolve overloads first check the cache under cacheLock, then resolve outside the
 * lock through the matching ResolveWithDns overload, and then pass the result to AddToCache.
 * AddToCache either inserts the result or merges it into an equal entry that is already present.
 * The dictionary is used as a set: the keys carry the data and every value is null. Remove drops
 * entries by host name, and nothing here limits the cache's size.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;

namespace SnapDrive.Pelnetia.Common.Infrastructure
{
    using System.Net;
    using System.Net.Sockets;

    using SMCoreContracts;

    using SnapDrive.Pelnetia.Common.Logging;
    using SnapDrive.Resources;

    /// <summary>
    /// Provides a thread safe limitless cache of network resource id objects 
    /// </summary>
    public static class NetworkResourceIdCache
    {
        #region Constants and Fields

        /// <summary>
        /// Stores the network resource id objects.
        /// </summary>
        private static ConcurrentDictionary<SDNetworkResourceId, SDNetworkResourceId> cache =
            new ConcurrentDictionary<SDNetworkResourceId, SDNetworkResourceId>();

        /// <summary>
        /// The lock used while accessing the network resource id of cache object.
        /// </summary>
        private static object cacheLock = new object();

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the count of the elements in the cache.
        /// </summary>
        public static int Count
        {
            get
            {
                // Counts entries by enumerating the dictionary through LINQ without taking
                // cacheLock, so the number can already be out of date when read while other
                // threads resolve or remove entries.
                return cache.Count();
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Adds network resource id to the cache.
        /// </summary>
        /// <param name="hostName">Takes the host name as input.</param>
        /// <returns>Returns the network resource id that was added.</returns>
        public static SDNetworkResourceId Resolve(string hostName)
        {
            PelnetiaLogger.LogBeginFunction();
            try
            {
                // Both null and empty names are rejected here, whereas Remove rejects only null.
                if (string.IsNullOrEmpty(hostName)) 
                {
                    throw new ArgumentNullException(SDResources.NETWORKR_HOSTNAMEIS_200);
                }

                // The id built from the bare name serves only as a search key; equality and
                // hashing of SDNetworkResourceId decide whether it matches a cached entry.
                SDNetworkResourceId searchId = new SDNetworkResourceId(hostName);
                SDNetworkResourceId networkResourceId = null;
                // Holding cacheLock joins the presence check and the fetch of the stored key into
                // one step, so Remove, which also locks, cannot drop the entry between them.
                lock (cacheLock)
                {
                    
                    if (cache.ContainsKey(searchId))
                    {
                        PelnetiaLogger.LogTrace(string.Format("Found {0} in cache", hostName), null);
                        // Returns the instance stored as a key, picked with the == operator,
                        // rather than searchId, so callers share the object that AddToCache may
                        // later update.
                        return cache.Keys.Select((id) => id).Where(id => id == searchId).First();
                    }
                }

                // DNS is queried outside the lock, so slow lookups do not block other callers. Two
                // threads that miss the cache for the same name may both resolve it; AddToCache
                // then merges the second result into the first.
                networkResourceId = ResolveWithDns(hostName);
                if (networkResourceId == null)
                {
                    // A null result is turned into a PelnetiaException carrying the host name, so
                    // callers get an exception rather than null.
                    throw new PelnetiaException(string.Format(SDResources.NETWORKR_UNABLETORE_201, hostName));
                }

                // The freshly resolved object is returned even when AddToCache merged it into an
                // equal entry already cached, so in that case the caller holds a different
                // instance from the cached one.
                AddToCache(networkResourceId);
                return networkResourceId;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Adds network resource id to the cache.
        /// </summary>
        /// <param name="ipAddress">Takes the ip address as input.</param>
        /// <returns>Returns the network resource id that was added.</returns>
        public static SDNetworkResourceId Resolve(IPAddress ipAddress)
        {
            PelnetiaLogger.LogBeginFunction();
            try
            {
                if (ipAddress == null)
                {
                    throw new ArgumentNullException(SDResources.NETWORKR_IPADDRESSI_202);
                }

                // Same flow as the host name overload: a search key from the address, a locked
                // lookup, DNS outside the lock, then AddToCache.
                SDNetworkResourceId searchId = new SDNetworkResourceId(ipAddress);
                SDNetworkResourceId networkResourceId = null;

                lock (cacheLock)
                {
                    if (cache.ContainsKey(searchId))
                    {
                        return cache.Keys.Select((id) => id).Where(id => id == searchId).First();
                    }
                }

                // Reverse lookup through the address overload of ResolveWithDns, which falls back
                // to a bare id for the address when DNS yields nothing.
                networkResourceId = ResolveWithDns(ipAddress);
                if (networkResourceId == null)
                {
                    throw new PelnetiaException(string.Format(SDResources.NETWORKR_UNABLETORE_203, ipAddress.ToString()));
                }

                AddToCache(networkResourceId);
                return networkResourceId;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Removes network resource id from the cache.
        /// </summary>
        /// <param name="hostName">Takes the host name as input.</param>
        /// <returns>Returns the network resource id that was removed.</returns>
        public static SDNetworkResourceId Remove(string hostName)
        {
            PelnetiaLogger.LogBeginFunction();
            try
            {
                SDNetworkResourceId networkResourceId = null;
                // Only null is rejected; an empty name still builds a search key and is looked up
                // like any other.
                if (hostName == null)
                {
                    throw new ArgumentNullException(SDResources.NETWORKR_HOSTNAMEIS_204);
                }

                SDNetworkResourceId searchId = new SDNetworkResourceId(hostName);
                SDNetworkResourceId removedId = null;
                lock (cacheLock)
                {
                    if (cache.ContainsKey(searchId))
                    {
                        // Every cached key that == the search key is removed; when several match,
                        // the one removed last is returned.
                        var ids = cache.Keys.Select((id) => id).Where(id => id == searchId);
                        foreach (var id in ids)
                        {
                            if (cache.TryRemove(id, out removedId))
                            {
                                networkResourceId = id;
                            }
                        }
                    }
                }

                // Null when no cached entry matched, so callers can tell a miss from a removal
                // without an exception.
                return networkResourceId;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Adds friendly names and IP address for the network resource id. 
        /// </summary>
        /// <param name="networkResourceId">Takes the network resource id as input.</param>
        private static void AddToCache(SDNetworkResourceId networkResourceId)
        {
            // Both Resolve overloads turn a null result into an exception before calling, so this
            // check guards only other calls.
            if (networkResourceId == null)
            {
                throw new ArgumentNullException(SDResources.NETWORKR_NETWORKRES_205);
            }

            // The lock makes check-then-insert one step with respect to the Resolve and Remove
            // blocks, which also take cacheLock.
            lock (cacheLock)
            {
                if (!cache.ContainsKey(networkResourceId))
                {
                    // The value is never read and stays null; the key object itself is the cached
                    // data.
                    cache[networkResourceId] = null;
                    PelnetiaLogger.LogTrace(string.Format("Added network resource id to cache : {0}", networkResourceId.ToString()), null);
                }
                else
                {
                    // Equal keys already stored are matched with Equals and updated in place
                    // through Update instead of being replaced, so instances already handed out by
                    // Resolve remain the ones stored in the cache.
                    var ids = cache.Keys.Where(netResID => netResID.Equals(networkResourceId));
                    foreach (var id in ids)
                    {
                        id.Update(networkResourceId);
                        PelnetiaLogger.LogTrace(string.Format("Updated network resource id to cache : {0}", networkResourceId.ToString()), null);
                    }
                }
            }
        }

        /// <summary>
        /// Resolves all the alias and ip addrresses of ipAddress using DNS.
        /// </summary>
        /// <param name="ipAddress">Takes network resource id as input.</param>
        /// <returns>Returns all the alias and ip addresses of a network resource id.</returns>
        private static SDNetworkResourceId ResolveWithDns(IPAddress ipAddress)
        {
            PelnetiaLogger.LogBeginFunction();
            try
            {
                // The only caller, Resolve, already rejects null, so this check is a guard for the
                // method itself.
                if (ipAddress == null)
                {
                    return null;
                }

                PelnetiaLogger.LogTrace(string.Format("Resolving Network Resource : {0}", ipAddress.ToString()), null);
                SDNetworkResourceId resource = null;
                IPHostEntry hostEntry = null;
                try
                {
                    // Reverse lookup of the address. An exception is logged as a warning below and
                    // leaves hostEntry null.
                    hostEntry = Dns.GetHostEntry(ipAddress);
                    if (hostEntry == null)
                    {
                        PelnetiaLogger.LogTrace(string.Format("Dns.GetHostEntry({0}) returns null.", ipAddress.ToString()), null);
                        return new SDNetworkResourceId(ipAddress);
                    }
                    
                    resource = new SDNetworkResourceId(ipAddress, hostEntry);
                }
                catch (Exception e)
                {
                    PelnetiaLogger.LogWarning(string.Format("Failed to resolve {0}", ipAddress.ToString()), e);
                }

                // Reached when GetHostEntry threw. The address alone becomes the id, so an
                // unresolvable address still yields a non-null result.
                if (hostEntry == null)
                {
                    PelnetiaLogger.LogTrace(string.Format("Dns.GetHostEntry({0}) returns null.", ipAddress.ToString()), null);
                    return new SDNetworkResourceId(ipAddress);
                }

                PelnetiaLogger.LogTrace(string.Format("hostEntry({0}).Aliases.Length = {1}", ipAddress.ToString(), hostEntry.Aliases.Length), null);

                //// Add all alias and IP addresses of all alias in the network resource.
                for (int index = 0; index < hostEntry.Aliases.Length; index++)
                {
                    // Each alias gets its own forward lookup inside its own try, so one failing
                    // alias is logged and skipped without losing the aliases and addresses already
                    // gathered.
                    try
                    {
                        var hEntry = Dns.GetHostEntry(hostEntry.Aliases[index]);
                        if (hEntry != null)
                        {
                            resource.AddAlias(hEntry.HostName);
                            // The first label of the name is added as well as the full name; for
                            // example, host1.example.com adds both host1.example.com and host1.
                            resource.AddAlias(GetHostNameFromFQDN(hEntry.HostName));
                            foreach (IPAddress ip in hEntry.AddressList)
                            {
                                resource.AddIPAdress(ip);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        PelnetiaLogger.LogWarning(string.Format("Failed to resolve {0}", hostEntry.Aliases[index]), e);
                    }
                }

                return resource;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Resolves all the alias and ip addrresses of hostName using DNS.
        /// </summary>
        /// <param name="hostName">Takes network resource id as input.</param>
        /// <returns>Returns all the alias and ip addresses of a network resource id.</returns>
        private static SDNetworkResourceId ResolveWithDns(string hostName)
        {
            PelnetiaLogger.LogBeginFunction();
            try
            {
                PelnetiaLogger.LogTrace(string.Format("Resolving Network Resource : {0}", hostName), null);
                SDNetworkResourceId resource = null;
                // The check comes after the trace, so a null or empty name is still logged before
                // null is returned.
                if (string.IsNullOrEmpty(hostName))
                {
                    return null;
                }

                IPHostEntry hostEntry = null;
                try
                {
                    // Forward lookup first; on failure GetHostByName below gets a second try, and
                    // each failure is only logged.
                    hostEntry = Dns.GetHostEntry(hostName);
                    if (hostEntry == null)
                    {
                        throw new Exception(SDResources.NETWORKR_FAILEDTOGE_206);
                    }
                    
                    resource = new SDNetworkResourceId(hostName, hostEntry);
                }
                catch (Exception e)
                {
                    PelnetiaLogger.LogWarning(string.Format("Failed to resolve {0} byHostEntry", hostName), e);
                }

                // hostEntry stays null only when GetHostEntry threw or returned null; only then is
                // GetHostByName tried.
                if (hostEntry == null)
                {
                    try
                    {
                        hostEntry = Dns.GetHostByName(hostName);
                        if (hostEntry == null)
                        {
                            throw new Exception(SDResources.NETWORKR_FAILEDTOGE_207);
                        }
                        
                        resource = new SDNetworkResourceId(hostName, hostEntry);
                    }
                    catch (Exception e)
                    {
                        PelnetiaLogger.LogWarning(string.Format("Failed to resolve {0} by HostByName", hostName), e);
                    }
                }

                string hostNameFromFqdn = hostName;
                // Both lookups failed, so the result holds only the given name plus its short
                // form. For example, host1.example.com also gets the alias host1. It is returned
                // without further DNS work.
                if (resource == null)
                {
                    resource = new SDNetworkResourceId(hostName);
                    hostNameFromFqdn = GetHostNameFromFQDN(hostName);
                    if (!string.IsNullOrEmpty(hostNameFromFqdn))
                    {
                        resource.AddAlias(hostNameFromFqdn);
                        PelnetiaLogger.LogTrace(string.Format("Add alias: {0}", hostNameFromFqdn), null);
                    }

                    return resource;
                }

                // For input that parses as an IP address, GetHostNameFromFQDN returns empty, so no
                // short alias is added in that case.
                hostNameFromFqdn = GetHostNameFromFQDN(hostName);
                if (!string.IsNullOrEmpty(hostNameFromFqdn))
                {
                    resource.AddAlias(hostNameFromFqdn);
                    PelnetiaLogger.LogTrace(string.Format("Add alias: {0}", hostNameFromFqdn), null);
                }

                PelnetiaLogger.LogTrace(string.Format("hostEntry({0}).Aliases.Length = {1}", hostName, hostEntry.Aliases.Length), null);
                // Add all alias and IP addresses of all alias in the network resource.
                foreach (var alias in hostEntry.Aliases)
                {
                    try
                    {
                        // Each alias from the first lookup is resolved forward again to collect
                        // its canonical name, short name and addresses; failures are logged per
                        // alias.
                        IPHostEntry hEntry = Dns.GetHostEntry(alias);
                        if (hEntry != null)
                        {
                            if (!string.IsNullOrEmpty(hEntry.HostName))
                            {
                               resource.AddAlias(hEntry.HostName);
                                PelnetiaLogger.LogTrace(string.Format("Add alias: {0}", hEntry.HostName), null);
                            }

                            hostNameFromFqdn = GetHostNameFromFQDN(hEntry.HostName);
                            if (!string.IsNullOrEmpty(hostNameFromFqdn))
                            {
                                resource.AddAlias(hostNameFromFqdn);
                                PelnetiaLogger.LogTrace(string.Format("Add alias: {0}", hostNameFromFqdn), null);
                            }

                            foreach (IPAddress ip in hEntry.AddressList)
                            {
                                resource.AddIPAdress(ip);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        PelnetiaLogger.LogWarning(string.Format("Failed to resolve {0}", alias), e);
                    }
                }

                PelnetiaLogger.LogTrace(string.Format("hostEntry({0}).AddressList.Length = {1}", hostName, hostEntry.AddressList.Length), null);
                foreach (var ipAddress in hostEntry.AddressList)
                {
                    try
                    {
                        // Each address is reverse-resolved through its string form to collect host
                        // names and aliases; unlike the alias loop, the addresses of these entries
                        // are not added.
                        IPHostEntry hEntry = Dns.GetHostEntry(ipAddress.ToString());
                        if (hEntry != null)
                        {
                            if (!string.IsNullOrEmpty(hEntry.HostName))
                            {
                                resource.AddAlias(hEntry.HostName);
                                PelnetiaLogger.LogTrace(string.Format("Add alias: {0}", hEntry.HostName), null);
                            }

                            hostNameFromFqdn = GetHostNameFromFQDN(hEntry.HostName);
                            if (!string.IsNullOrEmpty(hostNameFromFqdn))
                            {
                                resource.AddAlias(hostNameFromFqdn);
                                PelnetiaLogger.LogTrace(string.Format("Add alias: {0}", hostNameFromFqdn), null);
                            }

                            foreach (var alias in hEntry.Aliases)
                            {
                                if (!string.IsNullOrEmpty(alias))
                                {
                                    resource.AddAlias(alias);
                                    PelnetiaLogger.LogTrace(string.Format("Add alias: {0}", alias), null);
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        PelnetiaLogger.LogWarning(string.Format("Failed to resolve {0}", ipAddress.ToString()), e);
                    }
                }

                // Past the empty-name check, every path returns a non-null id, because the
                // fallback above builds a bare id when DNS fails.
                return resource;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Gets the host name from fully qualified domain name
        /// </summary>
        /// <param name="hostFqdn">fully qualified domain name</param>
        /// <returns>host name</returns>
        private static string GetHostNameFromFQDN(string hostFqdn)
        {
            IPAddress ipAdd = null;
            if (IPAddress.TryParse(hostFqdn, out ipAdd))
            {
                return string.Empty;
            }

            if (!string.IsNullOrEmpty(hostFqdn))
            {
                // Everything before the first dot is the short name, so host1.example.com becomes
                // host1.
                int index = hostFqdn.IndexOf(".");
                if (-1 != index)
                {
                    string hostName = hostFqdn.Substring(0, index);
                    return hostName;
                }

                // A name with no dot, such as host1, is returned unchanged.
                return hostFqdn;
            }

            // Null or empty input ends here with an empty string; IPAddress.TryParse returns false
            // for null, so the call above does not throw.
            return string.Empty;
        }

        #endregion
    }
}
