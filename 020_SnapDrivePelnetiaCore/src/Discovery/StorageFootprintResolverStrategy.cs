using SMCoreContracts;

namespace SnapDrive.Pelnetia.Core.Discovery
{
    /// <summary>
    /// Strategy class to get the storage footprint resolver object
    /// based on various data ontap vendors.
    /// </summary>
    public static class StorageFootprintResolverStrategy
    {
        /// <summary>
        /// Both resolvers are shared single instances, so they must hold no per-call state.
        /// </summary>
        private static DataOntapStorageFootprintResolver ontapResolver = new DataOntapStorageFootprintResolver();
        private static FlashrayStorageFootprintResolver flashrayResolver = new FlashrayStorageFootprintResolver();
        /// <summary>
        /// Gets the data ontap vendor specific storage footprint resolver object. Used to get the storage footprint info for the volumes.
        /// </summary>
        /// <param name="storageSystemOSType">Storage system OS type</param>
        /// <returns>Returns instances of IStorageFootprintResolver</returns>
        public static IStorageFootprintResolver GetStorageFootprintResolver(StorageSystemOSType storageSystemOSType)
        {
            // Default and any unrecognised OS type map to the ontap resolver; only
            // GaldalorFlashblade gets the other one.
            if (storageSystemOSType == StorageSystemOSType.DataOntap)
            {
                return ontapResolver;
            }
            else if (storageSystemOSType == StorageSystemOSType.Flashray)
            {
                return flashrayResolver;
            }

            return ontapResolver;
        }
    }
}
