/*
 * Probes once per process, through the virtualization API, whether this machine is physical or a
 * guest and whether its hypervisor is ESX, and caches the answer in static fields. The getters and
 * EsxHost first call Initialize, which runs the probe under a lock and then sets the initialized
 * flag, so later calls return cached values without probing. SetHostType and SetHypervisorType
 * overwrite the cache, but a value set before the first probe is replaced when the probe runs.
 * Setting Initialized to false makes the next getter probe again.
 */
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Logging;
using System;
using VirtualizationAPI;

namespace SnapDrive.Pelnetia.Common.Infrastructure
{
    public static class SdHostInfo
    {
        /// <summary>
        /// Created by the first probe and reused afterwards; EsxHost hands out this same instance.
        /// </summary>
        static IVirtualServer virtualServer = null;

        private static HostType? hostType = null;

        private static HyperVisorType? hyperVisor = null;

        private static bool initialized = false;

        static object lockHostInfo = new object();

        public static bool Initialized
        {
            set { initialized = value; }
            get { return initialized; }
        }

        /// <summary>
        /// Gets the host type for the host where this assembly resides.
        /// Possible return values: physical, guest.
        /// </summary>
        /// <returns></returns>
        public static HostType GetHostType()
        {
            Initialize();
            // hostType is null only if Initialized was set to true before any probe ran; that case
            // reports unknown.
            if (hostType.HasValue)
                return hostType.Value;
            return SMCoreContracts.HostType.unknown;
        }

        /// <summary>
        /// The value lasts only if Initialize has already run; before that, the next probe
        /// overwrites it.
        /// </summary>
        public static void SetHostType(HostType hostType)
        {
            SdHostInfo.hostType = hostType;
        }

        /// <summary>
        /// Gets the hypervisor vendor type of the hypervisor that constitutes this host.
        /// </summary>
        /// <returns></returns>
        public static HyperVisorType GetHypervisorType()
        {
            Initialize();
            if (hyperVisor.HasValue)
                return hyperVisor.Value;
            return SMCoreContracts.HyperVisorType.unknown;
        }

        public static void SetHypervisorType(HyperVisorType hyperVisorType)
        {
            hyperVisor = hyperVisorType;
        }

    /// <summary>
    ///  Initializes host type information.
    /// </summary>
    public static void Initialize()
        {
            using (LogScope scope = new LogScope())
            {
                lock (lockHostInfo)
                {
                    // Checked inside the lock, so concurrent first callers run the probe once; the
                    // others wait, then return here.
                    if (initialized)
                        return;

                    PelnetiaLogger.LogTrace("initializing..");

                    // The hypervisor stays unknown unless every ESX check below succeeds; hostType
                    // is always replaced at the end.
                    hostType = HostType.unknown;
                    hyperVisor = HyperVisorType.unknown;

                    bool IsInGuestOS = false, IsEsxEnabled = false;
                    VIR_API_STATUS ret;

                    if (virtualServer == null)
                        virtualServer = new CVirtualServer();

                    // If IsGuestOS fails or reports false, no ESX call is made; IsEsxEnabled is
                    // asked only for guests.
                    if ((ret = virtualServer.IsGuestOS(out IsInGuestOS)) == VIR_API_STATUS.eSuccess)
                    {
                        if (IsInGuestOS)
                        {
                            PelnetiaLogger.LogTrace("guest=true");
                            if ((ret = virtualServer.IsEsxEnabled(out IsEsxEnabled)) == VIR_API_STATUS.eSuccess)
                            {
                                if (IsEsxEnabled)
                                {
                                    PelnetiaLogger.LogTrace("esxenabled=true");
                                    // ESX counts as enabled only if the virtualization API also
                                    // initializes; otherwise the host is reported as guest with
                                    // an unknown hypervisor.
                                    ret = virtualServer.Initialize();
                                    if (ret != VIR_API_STATUS.eSuccess)
                                    {
                                        PelnetiaLogger.LogTrace("init failed, esxenabled=false");
                                        IsEsxEnabled = false;
                                    }
                                }
                            }
                        }
                    }

                    // A failed IsGuestOS call leaves IsInGuestOS false, so the host is then
                    // reported as physical, not unknown.
                    if (IsInGuestOS)
                    {
                        hostType = HostType.guest;

                        if (IsEsxEnabled)
                            hyperVisor = HyperVisorType.esx;
                    }
                    else
                        hostType = HostType.physical;

                    // Set after both fields are final; later calls return at the check above
                    // without touching the API.
                    initialized = true;
                }
            }
        }

        public static HostInfo GetInfo()
        {
            Initialize();
            return new HostInfo()
            {
                Host = System.Environment.MachineName,
                HostType = hostType.HasValue ? hostType.Value : HostType.unknown,
                HypervisorType = hyperVisor.HasValue ? hyperVisor.Value : HyperVisorType.unknown
            };
        }

        /// <summary>
        /// Callers get the instance the probe used, on which Initialize may already have been
        /// called; it is null if Initialized was set to true before any probe ran.
        /// </summary>
        public static IVirtualServer EsxHost
        {
            get
            {
                Initialize();
                return virtualServer;
            }
        }

        /// <summary>
        /// True only when the cached result is a guest on ESX; a physical host, or a guest whose
        /// hypervisor is unknown, gives false.
        /// </summary>
        public static Boolean IsGuestBasedOnEsx()
        {
            HostInfo hostInfo = SdHostInfo.GetInfo();
            if (hostInfo != null)
            {
                if (hostInfo.HostType != null && (hostInfo.HostType == HostType.guest))
                {
                    if (hostInfo.HypervisorType!= null)
                    {
                        if (hostInfo.HypervisorType == HyperVisorType.esx)  
                        {
                          return true;
                        }
                    }
                }
            }
            return false; 
        }
    }
}
