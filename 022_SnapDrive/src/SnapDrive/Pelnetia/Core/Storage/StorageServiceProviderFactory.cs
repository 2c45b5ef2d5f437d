/*
 * Holds one shared instance of each storage service provider, created together in the static
 * constructor and handed out through read-only static properties. Callers never create providers;
 * each property always returns the same object. LUN and igroup work are the exception: each has
 * two implementations, and GetLunManagementManager or GetIgroupManager picks one from the
 * StorageSystemOSType cached on the named system's SDStorageSystemId. That pick only works after
 * the system's id and OS type are known, for instance once a connection has filled them in, and
 * otherwise it throws.
 */
using System;

using SMCoreContracts;
using SMCoreContracts.Network;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Resources;

namespace SnapDrive.Pelnetia.Core.Storage
{
    public static class StorageServiceProviderFactory
    {
        private const String unitySectionName = "unity";

        /// <summary>
        /// Each field is assigned once in the static constructor and never reassigned here, so
        /// every caller shares the same provider object.
        /// </summary>
        private static SDSnapshotManagement         snapshotMgmtServiceProvider;
        private static SDCIFSServerManagement       cifsServerMgmtServiceProvider;
        private static SDVolumeManagement           volumeMgmtServiceProvider;
        private static SDNetworkInterfacesManagement networkMgmtServiceProvider;
        private static SDCIFSShadowCopyManagement   cifsShadowCopyManagementProvider;
        private static SDSnapMirrorManagement       snapMirrorManagementProvider;
        private static SDVserverManagement          vserverManagementProvider;
        private static SDEmsAutoSupportManagement   emsManagementProvider;
        private static SDLicenseManagement          licenseManagementServiceProvider;
        /// <summary>
        /// LUN and igroup each keep one provider for DataOntap and one for Flashray, chosen per
        /// call by the target system's OS type rather than exposed as a fixed property.
        /// </summary>
        private static LunManagement                lunManager;
        private static LunManagement                flashrayLunManager;
        private static IgroupManagement             igroupManagement;
        private static IgroupManagement             flashrayIgroupManagement;
        private static SDPortSetManagement          sdPortSetManagementServiceProvider;
        private static SDVolumeSplitManagement      volumeSplitServiceProvider;
        private static SDSystemManagement           systemManagementServiceProvider;

        /// <summary>
        /// Like the other provider properties, this getter only returns the shared instance; it
        /// creates nothing and does no per-system dispatch.
        /// </summary>
        public static SDSnapshotManagement SnapshotMgmtServiceProvider
        {
            get
            {
                return snapshotMgmtServiceProvider;
            }
        }

        public static SDCIFSServerManagement CIFSServerMgmtServiceProvider
        {
            get
            {
                return cifsServerMgmtServiceProvider;
            }
        }

        public static SDVolumeManagement VolumeManagementServiceProvider
        {
            get
            {
                return volumeMgmtServiceProvider;
            }
        }

        public static SDNetworkInterfacesManagement NetworkInterfacesManagementServiceProvider
        {
            get
            {
                return networkMgmtServiceProvider; 
            }
        }

        public static SDCIFSShadowCopyManagement CIFSShadowCopyManagementServiceProvider
        {
            get
            {
                return cifsShadowCopyManagementProvider;
            }
        }

        public static SDSnapMirrorManagement SnapMirrorManagementServiceProvider
        {
            get
            {
                return snapMirrorManagementProvider;
            }
        }

        public static SDVserverManagement VserverManagementServiceProvider
        {
            get
            {
                return vserverManagementProvider;
            }
        }

        public static SDEmsAutoSupportManagement EmsAsupManagementServiceProvider
        {
            get
            {
                return emsManagementProvider;
            }
        }

        public static SDLicenseManagement LicenseManagementServiceProvider
        {
            get
            {
                return licenseManagementServiceProvider;
            }
        }

        /// <summary>
        /// Chooses the igroup provider by the cached OS type of the named system. Throws
        /// PelnetiaException when the system is unknown or its OS type is not yet set; any type other
        /// than FLASHRAY gets the DATAONTAP provider.
        /// </summary>
        public static IgroupManagement GetIgroupManager(String storageSystemName)
        {
            // The OS type comes from the id registered with StorageSystemManager, not from a call
            // to the storage system.
            SDStorageSystemId storageSystemId = StorageSystemManager.GetStorageSystemId(storageSystemName);
            if (storageSystemId == null || !storageSystemId.StorageSystemOSType.HasValue)
            {
                throw new PelnetiaException(
                    String.Format(SDResources.STORAGESYSTEM_NOT_CONNECTED, storageSystemName));
            }
            
            // Once past the guard, HasValue is always true here, so only the enum comparison
            // decides the result.
            if (storageSystemId.StorageSystemOSType.HasValue &&
                storageSystemId.StorageSystemOSType == StorageSystemOSType.DataOntap)
            {
                return igroupManagement;
            }
            
            if (storageSystemId.StorageSystemOSType.HasValue &&
                storageSystemId.StorageSystemOSType == StorageSystemOSType.Flashray)
            {
                return flashrayIgroupManagement;
            }

            // This fallback is reached only by OS types other than DataOntap and Flashray, which
            // get the DataOntap provider.
            return igroupManagement;        
        }

        /// <summary>
        /// Chooses the LUN provider with the same rules as GetIgroupManager: an unknown name or
        /// unset OS type throws, Flashray gets the Flashray provider, and every other type gets the
        /// DataOntap one.
        /// </summary>
        public static LunManagement GetLunManagementManager(String storageSystemName)
        {
            SDStorageSystemId storageSystemId = StorageSystemManager.GetStorageSystemId(storageSystemName);
            // The throw message comes from the STORAGESYSTEM_NOT_CONNECTED resource, formatted
            // with the requested name.
            if (storageSystemId == null || !storageSystemId.StorageSystemOSType.HasValue)
            {
                    throw new PelnetiaException(
                        String.Format(SDResources.STORAGESYSTEM_NOT_CONNECTED, storageSystemName));
            }

            if (storageSystemId.StorageSystemOSType.HasValue &&
                storageSystemId.StorageSystemOSType == StorageSystemOSType.DataOntap)
            {
                return lunManager;      
            }
            
            if (storageSystemId.StorageSystemOSType.HasValue &&
                storageSystemId.StorageSystemOSType == StorageSystemOSType.Flashray)
            {
                return flashrayLunManager;
            }

            // Types other than DataOntap and Flashray fall back to the DataOntap LUN provider.
            return lunManager;
        }

        public static SDPortSetManagement PortSetManagementProvider
        {
            get
            {
                return sdPortSetManagementServiceProvider;
            }
        }

        public static SDVolumeSplitManagement VolumeSplitServiceProvider
        {
            get
            {
                return volumeSplitServiceProvider;
            }
        }

        public static SDSystemManagement SystemManagementServiceProvider
        {
            get
            {
                return systemManagementServiceProvider;
            }
        }

        /// <summary>
        /// The runtime runs this once, on first use of the type and before any member is read, so
        /// the getters never see an unset field. If any provider constructor throws, type
        /// initialization fails and every later access to this class throws
        /// TypeInitializationException.
        /// </summary>
        static StorageServiceProviderFactory()
        {
                snapshotMgmtServiceProvider             = new SnapshotManagementServiceProvider();
                cifsServerMgmtServiceProvider           = new CIFSServerManagementServiceProvider();
                volumeMgmtServiceProvider               = new VolumeManagementServiceProvider();
                networkMgmtServiceProvider              = new NetworkInterfacesManagementServiceProvider();
                cifsShadowCopyManagementProvider        = new CIFSShadowCopyMgmntServiceProvider();
                snapMirrorManagementProvider            = new SnapMirrorManager();
                vserverManagementProvider               = new VserverManagementServiceProvider();
                emsManagementProvider                   = new EmsAutosupportServiceProvider();
                licenseManagementServiceProvider        = new LicenseManagementServiceProvider();
                
                // Both LUN and igroup pairs are built eagerly, even if only one OS type is ever
                // used.
                lunManager                              = new LUNManagementServiceProvider();
                flashrayLunManager                      = new FlashRayLUNManagementServiceProvider();
                igroupManagement                        = new IgroupManagementServiceProvider();
                flashrayIgroupManagement                = new FlashRayIgroupManagementServiceProvider();
                sdPortSetManagementServiceProvider      = new SDPortSetManagementServiceProvider();
                volumeSplitServiceProvider              = new VolumeSplitServiceProvider();
                systemManagementServiceProvider         = new SystemManagementServiceProvider();
        }
    }
}
