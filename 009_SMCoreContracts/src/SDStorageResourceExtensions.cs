namespace SMCoreContracts
{
    /// <summary>
    /// Where a storage resource or snapshot lives: storage system (vserver) and volume.
    /// </summary>
    public static class SDStorageResourceExtensions
    {
        /// <summary>
        /// Storage system of a LUN or directory (its id's name) or of a volume (its vserver);
        /// empty for other resources.
        /// </summary>
        public static string GetStorageSystem(this SDStorageResource resource)
        {
            var systemResource = resource as ISDStorageSystemResource;
            if (systemResource != null)
            {
                return systemResource.StorageSystemId == null ? string.Empty : systemResource.StorageSystemId.Name;
            }
            var volume = resource as SDStorageVolume;
            return volume == null ? string.Empty : volume.Vserver;
        }

        /// <summary>
        /// Volume name of a LUN or directory (the volume holding it) or of a volume itself; empty
        /// for other resources.
        /// </summary>
        public static string GetStorageVolume(this SDStorageResource resource)
        {
            var systemResource = resource as ISDStorageSystemResource;
            if (systemResource != null)
            {
                return systemResource.Volume == null ? string.Empty : systemResource.Volume.Name;
            }
            var volume = resource as SDStorageVolume;
            return volume == null ? string.Empty : volume.Name;
        }

        /// <summary>
        /// Storage system id of a LUN or directory; null for other resources.
        /// </summary>
        public static SDStorageSystemId GetStorageSystemId(this SDStorageResource resource)
        {
            var systemResource = resource as ISDStorageSystemResource;
            return systemResource == null ? null : systemResource.StorageSystemId;
        }

        /// <summary>
        /// "system:volume" of the resource.
        /// </summary>
        public static string GetStorageInfo(this SDStorageResource resource)
        {
            return string.Format("{0}:{1}", resource.GetStorageSystem(), resource.GetStorageVolume());
        }

        /// <summary>
        /// "system:volume:snapshot", the same key that SmSnapshotInfo.GetStorageInfo gives.
        /// </summary>
        public static string GetStorageInfo(this SnapshotLocator locator)
        {
            return string.Format("{0}:{1}:{2}", locator.StorageSystemName, locator.StorageVolumeName, locator.SnapshotName);
        }

        /// <summary>
        /// The volume the snapshot is on.
        /// </summary>
        public static SDStorageVolume ToVolume(this SnapshotLocator locator)
        {
            return new SDStorageVolume(locator.StorageVolumeName, locator.StorageSystemName);
        }
    }

    public static class GetVserverInfoResponseExtensions
    {
        /// <summary>
        /// A usable answer: a success result and at least one vserver, the first one set.
        /// </summary>
        public static bool IsValid(this GetVserverInfoResponse response)
        {
            return response != null &&
                response.Result != null && response.Result.SDError == SDError.Success &&
                response.VserverInfo != null && response.VserverInfo.Count > 0 && response.VserverInfo[0] != null;
        }
    }
}
