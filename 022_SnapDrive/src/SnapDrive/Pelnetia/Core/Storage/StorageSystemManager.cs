/*
 * Keeps a process-wide cache of storage system ids built from configured storage connection
 * settings, and answers lookups and type, protocol and version queries over it. Initialize loads
 * every setting and processes them in parallel through ProcessStorageConnectionSetting, which
 * resolves the network address, generates an SDStorageSystemId, queries vserver info and adds the
 * id to the cache. After that, Initialize subscribes SettingStorageConnectionChangeListener to
 * configuration changes. That listener later removes, re-adds or modifies cached ids and raises
 * the two change events so the connection pool and CIFS cache can follow. The lookup methods call
 * Initialize first when the cache is not yet built, and cache additions, removals and the lookups
 * in GetStorageSystemId take cacheLock.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Linq;
using System.Threading.Tasks;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Configuration;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Resources;

namespace SnapDrive.Pelnetia.Core.Storage
{

    public static class StorageSystemManager
    {
        #region Private Members
        /// <summary>
        /// Mode string that GetStorageSystemMode falls back to, and that IsStorageSystemCMode and
        /// IsStorageSystemONTAP803OrLater turn into a false result; the comparison uses string ==,
        /// so it is ordinal and case-sensitive.
        /// </summary>
        private const string STORAGESYSTEM_MODE_CLASSIC = "Classic";
        /// <summary>
        /// Maps each cached id to itself, so a lookup with a freshly built probe id that compares
        /// equal returns the instance already stored, with the aliases added to it during
        /// processing. Additions and removals happen under cacheLock, and the reference itself is
        /// never replaced in this class.
        /// </summary>
        private static volatile Dictionary<SDStorageSystemId, SDStorageSystemId> storageSystemIdCache = new Dictionary<SDStorageSystemId, SDStorageSystemId>();
        /// <summary>
        /// Guards the dictionary and both event fields. The event accessors and the listener both
        /// take it, and the listener raises the events while holding it, so no handler can be added
        /// or removed while the handlers are running. Monitor locks are reentrant, so the
        /// listener's calls into GetStorageSystemId, ModifyStorageSystem and RemoveStorageSystem
        /// take it again without deadlock.
        /// </summary>
        private static volatile object cacheLock = new object();
        /// <summary>
        /// Serializes Initialize so only one thread loads and processes the configuration.
        /// Initialize cannot use cacheLock for this, because the Parallel.ForEach workers take
        /// cacheLock to add ids and would block forever while Initialize held it.
        /// </summary>
        private static volatile object parallelProcessingLock = new object();
        /// <summary>
        /// Read without a lock by Initialize, the lookups and the listener. It becomes true only
        /// after the parallel processing has finished, so false means either nothing has run yet or
        /// the last attempt threw.
        /// </summary>
        private static volatile bool isCacheInitialized = false;
        /// <summary>
        /// Set once, before subscribing, so that later passes through Initialize never register the
        /// listener a second time.
        /// </summary>
        private static volatile bool isChangedEventRegistered = false;
        /// <summary>
        /// Invoked with the id, the setting and the change kind. The bool the listener reads back
        /// is the value returned by the last handler in the invocation list, as with any multicast
        /// delegate that has a return value.
        /// </summary>
        private static event StorageSystemManagerChangeEvent notifyStorageConnectionPoolOfSettingChange;
        private static event StorageSystemManagerChangeEvent notifyCifsCacheOfSettingChange;
        #endregion

        #region Public Events
        /// <summary>
        /// The custom accessors take cacheLock, so subscription cannot race with the listener,
        /// which reads and invokes the field under the same lock.
        /// </summary>
        public static event StorageSystemManagerChangeEvent NotifyCifsCacheOfSettingChange
        {
            add
            {
                lock (cacheLock)
                {
                    notifyCifsCacheOfSettingChange += value;
                }
            }
            remove
            {
                lock (cacheLock)
                {
                    notifyCifsCacheOfSettingChange -= value;
                }
            }
        }
        /// <summary>
        /// Uses the same locking as the CIFS event. Handlers here are told of every change kind,
        /// and on Add their result decides whether the CIFS cache is notified at all.
        /// </summary>
        public static event StorageSystemManagerChangeEvent NotifyStorageConnectionPoolOfSettingChange
        {
            add
            {
                lock (cacheLock)
                {
                    notifyStorageConnectionPoolOfSettingChange += value;
                }
            }
            remove
            {
                lock (cacheLock)
                {
                    notifyStorageConnectionPoolOfSettingChange -= value;
                }
            }
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Returns an enumerable of all storage systems from the cache.
        /// </summary>
        public static IEnumerable<SDStorageSystemId> StorageSystems
        {
            // Returns the dictionary's live key collection, not a copy. The LINQ filters below are
            // lazy, so they see the cache contents at the moment they are enumerated, not when the
            // property was read.
            get { return storageSystemIdCache.Keys; }
        }

        /// <summary>
        /// Returns an enumerable of cMode storage systems from the cache.
        /// </summary>
        public static IEnumerable<SDStorageSystemId> CModeStorageSystems
        {
            // Keeps ids whose two ONTAPI version parts are both set and at least the configured
            // threshold, comparing the major part first. With a threshold of 1.21, for example,
            // 1.30 and 2.0 pass, 1.20 fails, and an id missing either part is dropped.
            get { return (StorageSystems == null) ? null :
                        StorageSystems.Where(storageSystemId => (null != storageSystemId.OntapiMajorVersion
                                 && null != storageSystemId.OntapiMinorVersion
                                 && ((storageSystemId.OntapiMajorVersion > SiConfigSettings.OntapMajorVersion)
                                 || (storageSystemId.OntapiMajorVersion == SiConfigSettings.OntapMajorVersion
                                 && storageSystemId.OntapiMinorVersion >= SiConfigSettings.OntapMinorVersion)))); }
        }

        /// <summary>
        /// Matches on the nullable OS type value, so an id whose OS type was never learned appears
        /// in none of the three per-type lists below.
        /// </summary>
        private static IEnumerable<SDStorageSystemId> GetStorageSystemByType(StorageSystemOSType sostype)
        {
            return (StorageSystems == null) ? null :
				StorageSystems.Where(storageSystemId => (null != storageSystemId.StorageSystemOSType && storageSystemId.StorageSystemOSType.Value == sostype));
        }

        public static IEnumerable<SDStorageSystemId> FlashrayStorageSystems
        {
            get { return GetStorageSystemByType(StorageSystemOSType.Flashray); }
        }

        public static IEnumerable<SDStorageSystemId> ONTAPStorageSystems
        {
            get { return GetStorageSystemByType(StorageSystemOSType.DataOntap); }
        }

        public static IEnumerable<SDStorageSystemId> ESeriesStorageSystems
        {
            get { return GetStorageSystemByType(StorageSystemOSType.Eseries); }
        }

        /// <summary>
        /// Uses the same pattern as the OS type filter, applied to the nullable transport type.
        /// </summary>
        private static IEnumerable<SDStorageSystemId> storageSystemByProtocol(ConnectProtocol connectProtocol)
        {
            return (StorageSystems == null) ? null :
                StorageSystems.Where(storageSystemId =>
                    (null != storageSystemId.TransportType && 
                     storageSystemId.TransportType.Value == connectProtocol));
        }
        /// <summary>
        /// Count() walks the whole filtered sequence; the result is true when at least one cached
        /// id uses HTTPS.
        /// </summary>
        public static bool HasHttpS()
        {
            var httpsStorageSystems = storageSystemByProtocol(ConnectProtocol.Https);
            return (httpsStorageSystems != null && httpsStorageSystems.Count() > 0);
        }
        /// <summary>
        /// Counterpart for plain HTTP. A cached id with no transport type counts for neither this
        /// method nor HasHttpS.
        /// </summary>
        public static bool HasHttp()
        {
            var httpStorageSystems = storageSystemByProtocol(ConnectProtocol.Http);
            return (httpStorageSystems != null && httpStorageSystems.Count() > 0);
        }
        /// <summary>
        /// Returns an enumerable of all supported storage systems from the cache.
        /// Supported means CMode and especially Flashray.
        /// </summary>
        public static IEnumerable<SDStorageSystemId> SupportedStorageSystems
        {
            get
            {
                // A cached id qualifies either through the same version threshold as
                // CModeStorageSystems or by being Flashray, whatever its version. Unlike
                // IsStorageSystemSupported, this filter does not look at Mode, so a Classic-mode
                // id with qualifying versions is listed here.
                return (StorageSystems == null) ? null :
                    StorageSystems.Where(storageSystemId =>
                        ((null != storageSystemId.OntapiMajorVersion
                          && null != storageSystemId.OntapiMinorVersion
                          && ((storageSystemId.OntapiMajorVersion > SiConfigSettings.OntapMajorVersion)
                              || (storageSystemId.OntapiMajorVersion == SiConfigSettings.OntapMajorVersion
                                  && storageSystemId.OntapiMinorVersion >= SiConfigSettings.OntapMinorVersion)))
                        || 
                        (null != storageSystemId.StorageSystemOSType && storageSystemId.StorageSystemOSType.Value == StorageSystemOSType.Flashray)));
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Initialize all storage system setting cache from configure storage, then register for change events.
        /// This methods is the main entry point for methods in the StorageSystemManager namespace.
        /// </summary>
        public static void Initialize()
        {
            PelnetiaLogger.LogBeginFunction();
            // Double-checked locking: the unlocked test keeps the common already-initialized path
            // cheap. The repeated test under parallelProcessingLock stops a thread that waited on
            // the lock from loading the configuration a second time.
            try
            {
                // initialize storage system cache if it is not initialized
                if (isCacheInitialized)
                {
                    PelnetiaLogger.LogTrace("isCacheInitialized is true");
                    return;
                }
                lock (parallelProcessingLock)
                {
                    if (isCacheInitialized)
                    {
                        PelnetiaLogger.LogTrace("isCacheInitialized is true");
                        return;
                    }

                    try
                    {
                        //  Load all storage system conection settings from configuration.
                        var allStorageSystemConnectionSetting = LoadStorageSystemSettingsFromConfig();

                        // Check if configuration has storage systems defined.
                        if (allStorageSystemConnectionSetting == null || allStorageSystemConnectionSetting.Count() == 0)
                        {
                            // An empty configuration still counts as initialized and still
                            // registers the change listener, so settings added later arrive only
                            // through SettingStorageConnectionChangeListener.
                            PelnetiaLogger.LogTrace(String.Format("INFO: Storage connection settings are not configured."));
                        }
                        else
                        {
                            //  For each storage system in connection setting, validate their connection, then 
                            //  generate storage system id from the system setting and cache them for fast access in the future.
                        // updates to cache are now performed in parallel
                        // when committing this code, make sure that all the functions called by delegate
                        // below are thread safe

                            foreach (var setting in allStorageSystemConnectionSetting)
                            {
                                // default setting used during discover cmd, need the behavior to match the 
                                // standard command line used for fast/live operations
                                setting.SdwMode = SnapDriveMode.CommandLine;
                            }

                            // Each worker runs ProcessStorageConnectionSetting, which catches and
                            // logs its own exceptions, so one unreachable storage system does not
                            // keep the others out of the cache.
                            var processSetting = new Action<SettingStorageConnection>((storageConnectionSetting) =>
                            {
                                // Process the storage connection setting
                                ProcessStorageConnectionSetting(storageConnectionSetting);
                            });

                            // Workers may each set their own thread-local request context and
                            // share cacheLock only for the dictionary write, so settings are
                            // processed concurrently while cache additions stay serialized.
                            var result = Parallel.ForEach(allStorageSystemConnectionSetting, processSetting);

                            if (result.IsCompleted)
                            {
                                PelnetiaLogger.LogTrace(String.Format("Processed {0} storage connection settings.", allStorageSystemConnectionSetting.Count()));
                            }
                            else
                            {
                                PelnetiaLogger.LogWarning(String.Format("Parallel processing halted at index {0} in set of storage connection settings", result.LowestBreakIteration));
                            }
                        }

                        // Set the initialized flag to true
                        isCacheInitialized = true;

                        // Only the first pass that reaches this point subscribes; the flag
                        // prevents a duplicate listener if this block is reached again.
                        if (!isChangedEventRegistered)
                        {
                            PelnetiaLogger.LogTrace("SubscribeToChangeNotification: StorageSystemManager.SettingStorageConnectionChangeListener()");

                            // register the change event
                            isChangedEventRegistered = true;
                            ConfigStorageConnectionChangeEvent configSettingChangeEvent = new ConfigStorageConnectionChangeEvent(SettingStorageConnectionChangeListener);

                            // The listener is wrapped in the provider's delegate type and handed
                            // to the provider instance, which calls it with each changed setting
                            // and the kind of change.
                            ConfigurationFactory.GetStorageConnectionProvider().Instance.SubscribeToChangeNotification(configSettingChangeEvent);
                        }
                    }
                    catch (Exception e)
                    {
                        PelnetiaLogger.LogCriticalError(string.Format("Caught an exception: {0}", e.Message));
                        // Any failure, including an AggregateException from Parallel.ForEach,
                        // reaches callers as PelnetiaException. isCacheInitialized stays false in that
                        // case, so the next call tries again.
                        throw new PelnetiaException(e);
                    }
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        #region queries
        /// <summary>
        /// Return the storage system id instance if it is existing in the cache for a specified hostname.
        /// The function build the storage system id instance if it is not existing in the cache, and then
        /// add it to cache.
        /// Return null if failing to build storage system id instance or fined storage system id instance in the cache.
        /// </summary>
        public static SDStorageSystemId GetStorageSystemId(string hostName)
        {
            PelnetiaLogger.LogBeginFunction();
            try
            {
                PelnetiaLogger.LogTrace(string.Format("hostName: {0}", hostName));

                // The first lookup triggers the full configuration load, and a failure there
                // surfaces from this call as the PelnetiaException that Initialize throws.
                if (!isCacheInitialized)
                {
                    Initialize();
                }

                // The thread-local user name becomes part of the probe id. Whether a hit also
                // needs the same user name depends on how SDStorageSystemId compares, which is why
                // the miss log below prints every key's context.
                var userOperationContext = ThreadLocalStorage.UserName;

                if (!String.IsNullOrEmpty(userOperationContext))
                {
                    PelnetiaLogger.LogTrace(string.Format("UserOperationContext: {0}", userOperationContext));
                }
                else
                {
                    PelnetiaLogger.LogTrace("UserOperationContext is not set");
                }

                lock (cacheLock)
                {
                    // Find the network id for the hostname
                    var networkResourceId = new SDStorageSystemId(new SDNetworkResourceId(hostName), userOperationContext);

                    SDStorageSystemId foundSystemId = null;
                    // TryGetValue hands back the stored instance, not the probe, so callers get
                    // the id that carries the aliases and data gathered when it was cached.
                    if (storageSystemIdCache.TryGetValue(networkResourceId, out foundSystemId) && null != foundSystemId)
                    {
                        PelnetiaLogger.LogTrace(string.Format("Result for GetStorageSystemId for HostName '{0}' with UserOperationContext '{1}' is",hostName,string.IsNullOrEmpty(userOperationContext) ? "<none>" : userOperationContext));
                        PelnetiaLogger.LogTrace(foundSystemId.ToString());

                        return foundSystemId;
                    }
                }// end of cacheLock

                // On a miss nothing is added to the cache: every cached key is logged with its
                // operation context and null is returned. This enumeration of the keys runs
                // outside cacheLock.
                PelnetiaLogger.LogTrace(string.Format("The hostname '{0}' with userOperationContext '{1}' is not in the storage system id cache :", hostName, string.IsNullOrEmpty(userOperationContext) ? "<none>" : userOperationContext));
                foreach (var id in storageSystemIdCache.Keys)
                {
                    if (!string.IsNullOrEmpty(id.OperationContext))
                    {
                        PelnetiaLogger.LogTrace(string.Format("OperationContext: {0}, {1}", id.OperationContext, id.ToString()));
                    }
                    else
                    {
                        PelnetiaLogger.LogTrace(string.Format("OperationContext: <empty>, {0}", id.ToString()));
                    }
                }
                return null;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }        
       
        /// <summary>
        /// Return the storage system id instance if it is existing in the cache for a specified ip address.
        /// The function build the storage system id instance if it is not existing in the cache, and then
        /// add it to cache.
        /// Return null if failing to build storage system id instance or fined storage system id instance in the cache.
        /// </summary>
        public static SDStorageSystemId GetStorageSystemId(IPAddress ipAddress)
        {
            PelnetiaLogger.LogBeginFunction();
            try
            {
                PelnetiaLogger.LogTrace(string.Format("IP address: {0}", ipAddress));

                // The IP overload differs from the host-name overload only in building the probe
                // from the address. Initialization, the thread-local context and hit handling work
                // the same way.
                if (!isCacheInitialized)
                {
                    Initialize();
                }

                var userOperationContext = ThreadLocalStorage.UserName;
                if (!String.IsNullOrEmpty(userOperationContext))
                {
                    PelnetiaLogger.LogTrace(string.Format("UserOperationContext: {0}", userOperationContext));
                }
                else
                {
                    PelnetiaLogger.LogTrace("UserOperationContext is not set");
                }

                lock (cacheLock)
                {
                    // Find the network id for the ip address
                    var networkResourceId = new SDStorageSystemId(new SDNetworkResourceId(ipAddress), userOperationContext);

                    SDStorageSystemId foundSystemId = null;
                    if (storageSystemIdCache.TryGetValue(networkResourceId, out foundSystemId) && null != foundSystemId)
                    {
                        PelnetiaLogger.LogTrace(string.Format("Result for GetStorageSystemId for IPAddress: {0} is {1}", ipAddress.ToString(), foundSystemId.ToString()));

                        return foundSystemId;
                    }
                }// end of cacheLock

                // The miss path matches the host-name overload: nothing is cached, all keys are
                // logged and null is returned.
                PelnetiaLogger.LogTrace("The hostname is not in the storage system id cache:");
                foreach (var id in storageSystemIdCache.Keys)
                {
                    if (!string.IsNullOrEmpty(id.OperationContext))
                    {
                        PelnetiaLogger.LogTrace(string.Format("OperationContext: {0}, {1}", id.OperationContext, id.ToString()));
                    }
                    else
                    {
                        PelnetiaLogger.LogTrace(string.Format("OperationContext: <empty>, {0}", id.ToString()));
                    }
                }
                return null;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
        #endregion queries

        /// <summary>
        /// Initialize Connections For SnapStar
        /// </summary>
        public static void InitializeConnectionsForSnapStar()
        {
            PelnetiaLogger.LogBeginFunction();
            try
            {
                var smGetStorageConnectionRequest = new SmAddStorageConnectionRequest();
                SmGetStorageConnectionResponse smGetStorageConnectionResponse = null;

                if (null == smGetStorageConnectionResponse || smGetStorageConnectionResponse.Result._errorCode != 0)
                {
                    // continue with the existing code
                    PelnetiaLogger.LogTrace("There is no connection from RBAC");
                    return;
                }

                // need to process the SmGetStorageConnectionRequest instead using the silent user with RBAC
                var allStorageSystemConnectionSettings = new List<SettingStorageConnection>();
                // Each storage context becomes a SettingStorageConnection carrying that context's
                // request base. ProcessStorageConnectionSetting then generates the id under that
                // context's user.
                foreach (var smStorageContext in smGetStorageConnectionResponse.StorageContext)
                {
                    SDStorageSystemId storageConnection = smStorageContext.StorageConnection;
                    string storageSystemName = storageConnection.Name;
                    string userName = storageConnection.UserName;
                    System.Security.SecureString password = storageConnection.Password;
                    // Missing values fall back to HTTPS, port 443, DataOntap and a 60000 timeout.
                    // The probe id below uses all of them, while the setting built later takes
                    // only the name, credentials, port, protocol and preferred address.
                    ConnectProtocol connectProtocol = storageConnection.TransportType ?? ConnectProtocol.Https;
                    int port = storageConnection.Port ?? 443;
                    StorageSystemOSType storageSystemOSType = storageConnection.StorageSystemOSType ?? StorageSystemOSType.DataOntap;
                    int timeout = storageConnection.Timeout ?? 60000;
                    string preferredIpAddress = storageConnection.PreferredIpAddress;
                    string uuid = storageConnection.Uuid;
                    var networkResourceId = new SDNetworkResourceId(storageSystemName);
                    string ownerName = null;
                    // The owner name is the operation-context user, read only when both the
                    // context and its user are present. It is passed last to the constructor, in
                    // the position GenerateStorageSystem uses for the operation context.
                    if ((null != smStorageContext.UserOperationContext) && (null != smStorageContext.UserOperationContext.User))
                    {
                        ownerName = ((SmObject)smStorageContext.UserOperationContext.User).Name;
                    }
                    SDStorageSystemId storageSystemId = new SDStorageSystemId(networkResourceId, userName, password, connectProtocol, port, storageSystemOSType, preferredIpAddress, timeout, uuid, ownerName);

                    SDStorageSystemId foundSystemId = null;
                    if (storageSystemIdCache.TryGetValue(storageSystemId, out foundSystemId) && (null != foundSystemId))
                    {
                        PelnetiaLogger.LogTrace(string.Format("Result for GetStorageSystemId for storageSytemName: {0} is {1}", storageSystemName, foundSystemId.ToString()));
                        return;
                    }

                    var requestBase = new SmRequestBase();
                    requestBase.UserOperationContext = smStorageContext.UserOperationContext;
                    // The SnapDriveMode given here differs from the CommandLine mode that
                    // Initialize forces on configured settings. The mode later reaches the vserver
                    // query in ProcessStorageConnectionSetting.
                    var storageSystemConnectionSetting = new SettingStorageConnection(storageSystemName, userName, password, (ushort)port, connectProtocol, 0, SnapDriveMode.Service, requestBase);
                    // GenerateStorageSystem reads the preferred address from Data, so it must be
                    // set here for the generated id to carry it.
                    storageSystemConnectionSetting.Data.PreferredIpAddress = preferredIpAddress;
                    allStorageSystemConnectionSettings.Add(storageSystemConnectionSetting);
                }

                {
                    // For each storage system in connection setting, validate their connection, then 
                    // generate storage system id from the system setting and cache them for fast access in the future.
                    var processSetting = new Action<SettingStorageConnection>((storageConnectionSetting) =>
                    {
                        // Process the storage connection setting
                        ProcessStorageConnectionSetting(storageConnectionSetting);
                    });

                    // Uses the same parallel processing as Initialize, but nothing here marks the
                    // cache initialized or registers the listener.
                    var result = Parallel.ForEach(allStorageSystemConnectionSettings, processSetting);

                    if (result.IsCompleted)
                    {
                        PelnetiaLogger.LogTrace(String.Format("Processed {0} storage connection settings.", allStorageSystemConnectionSettings.Count()));
                    }
                    else
                    {
                        PelnetiaLogger.LogWarning(String.Format("Parallel processing halted at index {0} in set of storage connection settings", result.LowestBreakIteration));
                    }
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Add a new SDStorageSystem if the storagecontype dont exist between SnapDrive and Storage system
        /// </summary>
        /// <param name="storageSystemConnectionSetting">The storage Connection setting.</param>
        /// <returns>Return new sdstoragesystem else return null.</returns>
        public static SDStorageSystemId AddStorageSystem(SettingStorageConnection storageSystemConnectionSetting)
        {
            PelnetiaLogger.LogBeginFunction();
            SDStorageSystemId returnValue = null;
            try
            {
                if (null == storageSystemConnectionSetting)
                {
                    throw new ArgumentNullException(SDResources.STORAGES_STORAGESYS_222);
                }
                // Returns null for a default setting or when generating the id fails. When an
                // equal id is already cached, the returned instance is the newly generated one,
                // while the cache keeps the older instance.
                returnValue = ProcessStorageConnectionSetting(storageSystemConnectionSetting);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return returnValue;
        }

        /// <summary>
        /// Modify the storagecontype if storagecontype dont exist between SnapDrive and Storage system
        /// </summary>
        /// <param name="storageConnectionSetting">The storage Connection setting.</param>
        /// <returns>If matches with existing storage system ,update the modify type</returns>
        public static SDStorageSystemId ModifyStorageSystem(SettingStorageConnection storageConnectionSetting)
        {
            PelnetiaLogger.LogBeginFunction();
            SDStorageSystemId sDStorageSystemId = null;
            try
            {
                if (null == storageConnectionSetting)
                {
                    throw new ArgumentNullException(SDResources.STORAGES_STORAGESYS_223);
                }
                lock (cacheLock)
                {
                    // The lookup is by name under the calling thread's operation context and may
                    // trigger Initialize. The cached instance is changed in place, so every holder
                    // of that reference sees the new credentials, port, timeout and transport.
                    sDStorageSystemId = GetStorageSystemId(storageConnectionSetting.StorageSystemName);
                    if (null != sDStorageSystemId)
                    {
                        sDStorageSystemId.UserName = storageConnectionSetting.UserName;
                        sDStorageSystemId.Password = storageConnectionSetting.Password;
                        sDStorageSystemId.Port = ((int)storageConnectionSetting.Port);
                        sDStorageSystemId.Timeout = ((int)storageConnectionSetting.Timeout);
                        // Any protocol other than Http is stored as Https, the same mapping
                        // GenerateStorageSystem applies.
                        sDStorageSystemId.TransportType = (storageConnectionSetting.Protocol == ConnectProtocol.Http) ? ConnectProtocol.Http : ConnectProtocol.Https;
                        sDStorageSystemId.ModifyTime = System.DateTime.Now;
                    }
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            // When the name is not cached, nothing is changed and null comes back; the listener's
            // Modify branch then falls back to AddStorageSystem.
            return sDStorageSystemId;
        }

        /// <summary>
        /// Generates a storage system based on the connection setting.
        /// </summary>
        /// <param name="storageConnectionSetting"></param>
        /// <returns>Return the new storage system id</returns>
        public static SDStorageSystemId GenerateStorageSystem(SettingStorageConnection storageConnectionSetting)
        {
            SDStorageSystemId storageSystemId = null;
            PelnetiaLogger.LogBeginFunction();
            try
            {
                if (null == storageConnectionSetting)
                {
                    throw new ArgumentNullException(SDResources.STORAGES_SETTINGSTO_224);
                }
                var userOperationContext = ThreadLocalStorage.UserName;
                // A user name on the setting's request base takes precedence over the thread-local
                // one. For example, a setting whose request user is A yields an id with context A
                // even when the calling thread has user B set.
                if ((storageConnectionSetting.RequestBase != null) &&
                    (storageConnectionSetting.RequestBase.UserOperationContext != null) &&
                    (!String.IsNullOrEmpty(storageConnectionSetting.RequestBase.UserOperationContext.User.Name)))
                {
                    userOperationContext = storageConnectionSetting.RequestBase.UserOperationContext.User.Name;
                    PelnetiaLogger.LogTrace(string.Format("The UserOperationContext from request is used - {0}.", userOperationContext));
                }

                if (!String.IsNullOrEmpty(userOperationContext))
                {
                    PelnetiaLogger.LogTrace(string.Format("UserOperationContext: {0}", userOperationContext));
                }
                else
                {
                    PelnetiaLogger.LogTrace("UserOperationContext is not set");
                }

                // The OS type stays null unless Data carries a value. The preferred address is
                // empty when Data is absent; otherwise Data's value is taken as is, null included.
                StorageSystemOSType? storageSystemOSType = null;
                string preferredIpAddress = string.Empty;
                if (null != storageConnectionSetting.Data)
                {
                    PelnetiaLogger.LogTrace("storageConnectionSetting.Data != null");
                    if (null != storageConnectionSetting.Data.StorageSystemOSType)
                    {
                        if (storageConnectionSetting.Data.StorageSystemOSType.HasValue)
                        {
                            storageSystemOSType = storageConnectionSetting.Data.StorageSystemOSType.Value;
                        }
                    }
                    preferredIpAddress = storageConnectionSetting.Data.PreferredIpAddress;
                }
                PelnetiaLogger.LogTrace("Creating SDStorageSystemId");
                //  Generate storage system id from conneciton setting.
                storageSystemId = new SDStorageSystemId(storageConnectionSetting.NetworkResourceId, storageConnectionSetting.UserName, storageConnectionSetting.Password, (storageConnectionSetting.Protocol == ConnectProtocol.Http) ? ConnectProtocol.Http : ConnectProtocol.Https, (int)storageConnectionSetting.Port, storageSystemOSType, preferredIpAddress, (int)storageConnectionSetting.Timeout, null, userOperationContext);
                PelnetiaLogger.LogTrace(string.Format("PreferredIP: <{0}>, StorageSystemOSType: <{1}>",
                    string.IsNullOrEmpty(preferredIpAddress) ? "empty" : preferredIpAddress,
                    (!storageSystemOSType.HasValue || storageSystemOSType == null) ? "empty" : storageSystemOSType.Value.ToString()
                ));
            }
            catch (Exception ex)
            {
                // Failures are logged and rethrown; ProcessStorageConnectionSetting catches them
                // and returns null for that setting.
                PelnetiaLogger.LogError(ex);
                throw;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return storageSystemId;
        }

        /// <summary>
        /// Finds the storage system by name and removes it from the cache.
        /// This method is accessible from outside the library by calling RemoveStorageSystem.
        /// </summary>
        public static SDStorageSystemId RemoveStorageSystem(SDStorageSystemId toRemoveId)
        {
            PelnetiaLogger.LogBeginFunction();
            try
            {
                lock (cacheLock)
                {
                    SDStorageSystemId foundSystemId = null;
                    // Matching uses dictionary key equality, so the argument may be a different
                    // but equal instance; the stored instance is returned, or null when nothing
                    // matched. A null argument makes TryGetValue throw ArgumentNullException.
                    if (storageSystemIdCache.TryGetValue(toRemoveId, out foundSystemId) && null != foundSystemId)
                    {
                        PelnetiaLogger.LogTrace(string.Format("Result for RemoveStorageSystem for id: {0}", toRemoveId.ToString()));

                        storageSystemIdCache.Remove(toRemoveId);
                        return foundSystemId;
                    }
                }// end of cache lock
                return null;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Falls back to Classic for an empty name, an uncached name or any exception, including a
        /// failed Initialize triggered by the lookup, so callers get Classic instead of an
        /// exception.
        /// </summary>
        public static String GetStorageSystemMode(string storageSystemName)
        {
            PelnetiaLogger.LogBeginFunction();
            try
            {
                if (String.IsNullOrEmpty(storageSystemName))
                {
                    return STORAGESYSTEM_MODE_CLASSIC;
                }

                var storageSystemId = StorageSystemManager.GetStorageSystemId(storageSystemName);
                if (null == storageSystemId)
                {
                    return STORAGESYSTEM_MODE_CLASSIC;
                }

                return storageSystemId.Mode;
            }
            catch (Exception e)
            {
                PelnetiaLogger.LogTrace("Caught an exception", e);
                return STORAGESYSTEM_MODE_CLASSIC;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
        public static Boolean IsStorageSystemCMode(SDStorageSystemId storageSystemId)
        {
            PelnetiaLogger.LogBeginFunction();
            try
            {
                // A null or Classic-mode id is rejected before its versions are read.
                if ((null == storageSystemId) || (storageSystemId.Mode == STORAGESYSTEM_MODE_CLASSIC))
                {
                    return false;
                }

                // Applies the same threshold as CModeStorageSystems. With a threshold of 1.21, an
                // id at exactly 1.21 passes because the minor part is compared with >=.
                return (null != storageSystemId.OntapiMajorVersion
                     && null != storageSystemId.OntapiMinorVersion
                     && ((storageSystemId.OntapiMajorVersion > SiConfigSettings.OntapMajorVersion)
                         || (storageSystemId.OntapiMajorVersion == SiConfigSettings.OntapMajorVersion
                             && storageSystemId.OntapiMinorVersion >= SiConfigSettings.OntapMinorVersion)));
            }
            catch (Exception e)
            {
                PelnetiaLogger.LogTrace("Caught an exception", e);
                return false;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Resolves the name through GetStorageSystemId under the current thread's operation
        /// context, and returns false for an empty name, a miss or any exception.
        /// </summary>
        public static Boolean IsStorageSystemONTAP803OrLater(string storageSystemName)
        {
            PelnetiaLogger.LogBeginFunction();
            try
            {
                if (String.IsNullOrEmpty(storageSystemName))
                {
                    return false;
                }

                var storageSystemId = StorageSystemManager.GetStorageSystemId(storageSystemName);
                if (null == storageSystemId)
                {
                    return false;
                }

                return StorageSystemManager.IsStorageSystemONTAP803OrLater(storageSystemId);
            }
            catch (Exception e)
            {
                PelnetiaLogger.LogTrace("Caught an exception", e);
                return false;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
        public static Boolean IsStorageSystemONTAP803OrLater(SDStorageSystemId storageSystemId)
        {
            PelnetiaLogger.LogBeginFunction();
            try
            {
                // Classic-mode or null ids are rejected before anything else is read.
                if ((null == storageSystemId) || (storageSystemId.Mode == STORAGESYSTEM_MODE_CLASSIC))
                {
                    PelnetiaLogger.LogTrace("7 Mode");
                    return false;
                }
                // This trace reads .Value of both nullable version parts, so an id without them
                // throws InvalidOperationException here, and the catch below returns false.
                PelnetiaLogger.LogTrace(string.Format("StorageSystem={0}, OntapiMajorVersion={1}, OntapiMinorVersion={2}, Version={3}",
                       storageSystemId.Identity,
                       storageSystemId.OntapiMajorVersion.Value,
                       storageSystemId.OntapiMinorVersion.Value,
                       storageSystemId.Version));

                if (!StorageSystemManager.IsStorageSystemCMode(storageSystemId))
                {
                    PelnetiaLogger.LogTrace("Not CMode - RR");
                    return false;
                }

                // True only when Version is non-empty and does not contain the substring "8.2.".
                // For example, "8.2.1" gives false, "8.3.0" and "9.1" give true, and an empty
                // version gives false.
                Boolean ontap82 = (!String.IsNullOrEmpty(storageSystemId.Version) && !storageSystemId.Version.Contains("8.2."));
                PelnetiaLogger.LogTrace(string.Format("ONTAP 8.3 or later: {0}", (ontap82) ? "yes" : "no"));

                return ontap82;
            }
            catch (Exception e)
            {
                PelnetiaLogger.LogTrace("Caught an exception", e);
                return false;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
        /// <summary>
        /// An id counts as supported when it passes IsStorageSystemCMode or its OS type is
        /// Flashray; null and any exception yield false.
        /// </summary>
        public static Boolean IsStorageSystemSupported(SDStorageSystemId storageSystemId)
        {
            PelnetiaLogger.LogBeginFunction();

            try
            {
                if (null == storageSystemId)
                {
                    return false;
                }

                if (StorageSystemManager.IsStorageSystemCMode(storageSystemId))
                {
                    return true;
                }

                if (storageSystemId.StorageSystemOSType != null)
                {
                    if (storageSystemId.StorageSystemOSType.Value == StorageSystemOSType.Flashray)
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (Exception e)
            {
                PelnetiaLogger.LogTrace("Caught an exception", e);
                return false;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Call back function to process storage connection setting change event
        /// </summary>
        /// <param name="setting">Updated storage connection setting</param>
        /// <param name="change">Setting change type</param>
        private static void SettingStorageConnectionChangeListener(SettingStorageConnection setting, ConfigSettingChange change)
        {
            PelnetiaLogger.LogBeginFunction();
            // Changes that arrive before the first successful Initialize are dropped; the cache is
            // built from the configuration when Initialize runs.
            if (!isCacheInitialized)
            {
                PelnetiaLogger.LogTrace("SystemManager cache is not yet initialized, listener has nothing to update");
                return;
            }

            // Starts as true so that, when no pool handler is subscribed, the Add path still goes
            // on to notify the CIFS cache.
            bool cacheUpdated = true;

            //  Aquire the lock.
            lock (cacheLock)
            {
                // The whole switch runs under cacheLock, including the vserver query inside
                // AddStorageSystem. Event subscriptions therefore stay fixed while handlers run,
                // and the lookup, removal and addition for one setting do not interleave with
                // other cache writes.
                SDStorageSystemId newStorageSystemId = null;
                switch (change)
                {
                    case ConfigSettingChange.Remove:
                        {
                            // remove entry in storageSystemIdCache - it is not an error condition if it wasnt found there
                            newStorageSystemId = GetStorageSystemId(setting.StorageSystemName);

                            if (null != newStorageSystemId)
                            {
                                // The id is looked up under the listener thread's context. When it
                                // is found, it is stored on the setting as its network resource
                                // id, so handlers receive the resolved identity.
                                setting.NetworkResourceId = newStorageSystemId;
                            }
                            // The name's entry in NetworkResourceIdCache is dropped whether or not
                            // an id was cached.
                            NetworkResourceIdCache.Remove(setting.StorageSystemName);
                            // Pool handlers are told even when no id was found, in which case they
                            // receive null as the id.
                            if (notifyStorageConnectionPoolOfSettingChange != null)
                            {
                                notifyStorageConnectionPoolOfSettingChange(newStorageSystemId, setting, change);
                            }
                            if (notifyCifsCacheOfSettingChange != null)
                            {
                                // CIFS handlers are told only about a cached DataOntap id;
                                // Flashray, E-Series and ids of unknown OS type skip them.
                                if (null != newStorageSystemId && newStorageSystemId.StorageSystemOSType == StorageSystemOSType.DataOntap)
                                {
                                    notifyCifsCacheOfSettingChange(newStorageSystemId, setting, change);
                                }
                            }
                            // The id leaves the cache only after the handlers have run, so they
                            // are invoked while it is still cached.
                            if (null != newStorageSystemId)
                            {
                                RemoveStorageSystem(newStorageSystemId);
                            }
                        }
                        break;

                    case ConfigSettingChange.Add:
                        {
                            // remove entry in storageIdcache if alread exists
                            newStorageSystemId = GetStorageSystemId(setting.StorageSystemName);

                            if (null != newStorageSystemId)
                            {
                                setting.NetworkResourceId = newStorageSystemId;
                            }
                            // Dropping the name from NetworkResourceIdCache before resolving
                            // forces a fresh resolution, so an address change in the new setting
                            // is picked up instead of an earlier cached result.
                            NetworkResourceIdCache.Remove(setting.StorageSystemName);
                            SDNetworkResourceId resourceId = NetworkResourceIdCache.Resolve(setting.StorageSystemName);
                            // If resolution fails, the method returns with both caches and the old
                            // cached id untouched, and no handler is told.
                            if (!resourceId.IsValidId() || !resourceId.IsResolved)
                            {
                                PelnetiaLogger.LogCriticalError(String.Format("Failed to find network address when updating cache. Caches will not be modified for:{0}", setting.StorageSystemName));
                                return;
                            }
                            // remove existing item
                            if (null != newStorageSystemId)
                            {
                                // The old id is removed before re-adding because
                                // ProcessStorageConnectionSetting keeps an existing equal key,
                                // which would otherwise leave the stale instance in place.
                                RemoveStorageSystem(newStorageSystemId);
                            }

                            // AddStorageSystem resolves the name, generates the id, queries
                            // vserver info and caches the id. Null here means the setting was a
                            // default one or generation failed, and by then the old id is already
                            // gone.
                            newStorageSystemId = AddStorageSystem(setting);

                            if (null == newStorageSystemId)
                            {
                                PelnetiaLogger.LogWarning(String.Format("Failed to find network address or add to system manager cache. Caches will not be modified for: {0}", setting.StorageSystemName));
                                return;
                            }

                            // if the cache was not updated for reasons we dont care about, log it and return
                            if (notifyStorageConnectionPoolOfSettingChange != null)
                            {
                                // With several pool handlers, only the last one's result lands in
                                // cacheUpdated.
                                cacheUpdated = notifyStorageConnectionPoolOfSettingChange(newStorageSystemId, setting, change);
                            }
                            // A false result stops the Add before the CIFS cache is told, leaving
                            // the new id cached here but not passed to the CIFS handlers.
                            if (!cacheUpdated)
                            {
                                PelnetiaLogger.LogWarning(String.Format("UpdateCache, Failed to add to storage connection pool. All caches will not be modified for: {0}", setting.StorageSystemName));
                                return;
                            }

                            if (notifyCifsCacheOfSettingChange != null)
                            {
                                // The nullable OS type is compared with a constant, so an id of
                                // unknown OS type compares false and is skipped.
                                if (newStorageSystemId.StorageSystemOSType == StorageSystemOSType.DataOntap)
                                {
                                    cacheUpdated = notifyCifsCacheOfSettingChange(newStorageSystemId, setting, change);
                                }
                            }
                        }
                        break;
                    case ConfigSettingChange.Modify:
                        {
                            // Modify first tries the in-place update of a cached id. It falls back
                            // to a full add when no id is cached under this name and the thread's
                            // context.
                            newStorageSystemId = ModifyStorageSystem(setting);

                            if( null == newStorageSystemId )
                            {
                                newStorageSystemId = AddStorageSystem( setting );
                            }
                            if (null != newStorageSystemId)
                            {
                                setting.NetworkResourceId = newStorageSystemId;
                            }
                            // if the cache was not updated for reasons we dont care about, log it and return
                            if (notifyStorageConnectionPoolOfSettingChange != null)
                            {
                                // Only the pool is told about a modification; CIFS handlers are
                                // not invoked in this branch, and the pool receives null when the
                                // add also failed. Change kinds other than the three handled here
                                // do nothing.
                                cacheUpdated = notifyStorageConnectionPoolOfSettingChange(newStorageSystemId, setting, change);
                            }
                        }
                        break;
                }

            } //end of lock
            PelnetiaLogger.LogEndFunction();
        }

        /// <summary>
        /// Load all storage connection setting from configuration.
        /// </summary>
        /// <returns>An enumerbable collection of all storage Collection</returns>
        private static IEnumerable<SettingStorageConnection> LoadStorageSystemSettingsFromConfig()
        {
            PelnetiaLogger.LogBeginFunction();
            try
            {
                // The provider is disposed when the using block ends, after LoadAllSettings has
                // returned its result.
                using (var storageConnectionProvider = ConfigurationFactory.GetStorageConnectionProvider())
                {
                    var allStorageSystemConnectionSetting = storageConnectionProvider.Instance.LoadAllSettings();

                    // Check if configuration has storage systems defined.
                    if (allStorageSystemConnectionSetting == null || allStorageSystemConnectionSetting.Count() == 0)
                    {
                        PelnetiaLogger.LogTrace(String.Format("INFO: Storage connection settings are not configured."));
                    }

                    return allStorageSystemConnectionSetting;
                }
            }
            catch (Exception e)
            {
                PelnetiaLogger.LogError(string.Format("Failed to load storage system settings from configure file - {0}", e.Message));
                // The exception is rethrown, and Initialize wraps it into PelnetiaException.
                throw e;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// process all storage connection setting from configuration.
        /// </summary>
        private static SDStorageSystemId ProcessStorageConnectionSetting(SettingStorageConnection storageConnectionSetting)
        {
            PelnetiaLogger.LogBeginFunction();
            SDStorageSystemId storageSystemId = null;
            try
            {
                // Runs on Parallel.ForEach workers during Initialize and
                // InitializeConnectionsForSnapStar, and on the listener thread for Add and Modify;
                // only the final dictionary write takes cacheLock.
                if (null == storageConnectionSetting)
                {
                    throw new ArgumentNullException(SDResources.STORAGES_STORAGECON_225);
                }

                // Default settings are never cached, and AddStorageSystem returns null for them.
                if (storageConnectionSetting.DefaultSetting)
                {
                    PelnetiaLogger.LogTrace(String.Format("Skipping the addition of the default setting to the system manager cache: {0}",
                                                     storageConnectionSetting.StorageSystemName));
                    return null;
                }

                if (null != storageConnectionSetting.RequestBase)
                {
                    PelnetiaLogger.LogTrace("Set UserOperationContext");
                    // The request base goes into thread-local storage so that
                    // GenerateStorageSystem reads its user as the operation context when the
                    // setting does not supply one itself.
                    ThreadLocalStorage.SetSmRequestBase(storageConnectionSetting.RequestBase);

                    if (!String.IsNullOrEmpty(ThreadLocalStorage.UserName))
                    {
                        PelnetiaLogger.LogTrace(string.Format("UserOperationContext: {0}", ThreadLocalStorage.UserName));
                    }
                    else
                    {
                        PelnetiaLogger.LogTrace("UserOperationContext is not set");
                    }
                }
                else
                {
                    PelnetiaLogger.LogTrace("storageConnectionSetting.RequestBase is null");
                }

                PelnetiaLogger.LogTrace(string.Format("Resolving network resource id for Storage System : {0}", storageConnectionSetting.StorageSystemName));
                // Resolves through NetworkResourceIdCache, which the listener's Add path has just
                // cleared for this name. The result is stored on the setting because
                // GenerateStorageSystem reads it from there.
                storageConnectionSetting.NetworkResourceId = NetworkResourceIdCache.Resolve(storageConnectionSetting.StorageSystemName);

                {
                    storageSystemId = GenerateStorageSystem(storageConnectionSetting);
                    PelnetiaLogger.LogTrace(string.Format("Resolved network resource id for Storage System : {0} is : {1}", storageConnectionSetting.StorageSystemName, storageSystemId.ToString()));
                    PelnetiaLogger.LogTrace(string.Format("OperationContext: {0}", storageSystemId.OperationContext));

                    try
                    {
                        PelnetiaLogger.LogTrace(string.Format("SdwMode: {0}", storageConnectionSetting.SdwMode.ToString()));
                        // The vserver query runs with the setting's SnapDrive mode, which is
                        // CommandLine for configured settings at startup. Failures are caught by
                        // this inner try, so the id is still cached when the query fails.
                        GetVserverInfoResponse vserverInfoResponse = VserverManagementHelper.GetVserverInfo(storageSystemId, storageConnectionSetting.SdwMode);
                        if (null != vserverInfoResponse && null != vserverInfoResponse.VserverInfo && vserverInfoResponse.VserverInfo.Count() > 0)
                        {
                            // Only the first vserver entry is used, and its name becomes an extra
                            // alias for the storage system.
                            Vserver vserver = vserverInfoResponse.VserverInfo[0];
                            if (!String.IsNullOrEmpty(vserver.VserverName))
                            {
                                storageSystemId.AddAlias(vserver.VserverName);
                                PelnetiaLogger.LogTrace(string.Format("Adding alias '{0}' for Storage System name '{1}'", vserver.VserverName, storageConnectionSetting.StorageSystemName));
                            }
                        }

                        // Copies the id's OS type and version back into the setting's Data, so
                        // callers holding the setting see what was learned.
                        if (null != storageConnectionSetting.Data)
                        {
                            storageConnectionSetting.Data.StorageSystemOSType = storageSystemId.StorageSystemOSType;
                            storageConnectionSetting.Data.StorageSystemOSVersion = storageSystemId.Version;
                            PelnetiaLogger.LogTrace(string.Format("OSType: {0}, version: {1}", storageSystemId.StorageSystemOSType, storageSystemId.Version));
                        }
                    }
                    catch (Exception ex)
                    {
                        PelnetiaLogger.LogError(ex);
                    }

                    lock (cacheLock)
                    {
                        // When an equal key is already cached, the existing instance stays and the
                        // new one is not stored, yet the new one is still what this method
                        // returns.
                        if (!storageSystemIdCache.ContainsKey(storageSystemId))
                        {
                            PelnetiaLogger.LogTrace(string.Format("Add '{0} - {1}' to storage systemId cache", storageSystemId.Identity, storageSystemId.OperationContext));
                            storageSystemIdCache.Add(storageSystemId, storageSystemId);
                        }
                        else
                        {
                            PelnetiaLogger.LogTrace(string.Format("'{0} - {1}' is in storage systemId cache", storageSystemId.Identity, storageSystemId.OperationContext));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // A failure in resolution, generation or the cache write is logged as a warning
                // and not rethrown. The method then returns null if generation had not completed.
                PelnetiaLogger.LogWarning(String.Format("Failed to process storage system connection setting : {0}", storageConnectionSetting.StorageSystemName), e);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return storageSystemId;
        }
        #endregion
    }
}
