/*
 * Maps a datastore record from the virtualization API onto the SMCoreContracts.Datastore contract
 * as an extension method. It copies capacity, free space, name and URL, and translates the file
 * system type by its enum name.
 */
using System;
using System.Linq;
using VirtualizationAPI;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Resources;

namespace SnapDrive.Pelnetia.Core.Hypervisor.VMWare
{
    /// <summary>
    /// Helper methods for hypervisor object
    /// </summary>
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public static class VMWareHelper
    {
        /// <summary>
        /// Converting to native Datastore from v_vs_DataStores v
        /// </summary>
        /// <param name="vmfsDataStore">DataStore to convert from</param>
        /// <returns>DataStore</returns>
        public static SMCoreContracts.Datastore ConvertToDataStore(this v_vs_DataStores vmfsDataStore)
        {
            SMCoreContracts.Datastore datastore = new SMCoreContracts.Datastore();
            datastore.Capacity = vmfsDataStore.nTotalCapacity;
            VMWareFileSystemType fileSystemType = default(VMWareFileSystemType);
            // The source value is turned into text and parsed into VMWareFileSystemType; when
            // TryParse fails, fileSystemType is left at the enum's default value rather than
            // throwing.
            Enum.TryParse<VMWareFileSystemType>((vmfsDataStore.eVMFileSystemType).ToString(), out fileSystemType);
            datastore.FileSystemType = fileSystemType;
            datastore.Name = vmfsDataStore.strDsName;
            datastore.FreeSpace = vmfsDataStore.nFreeSpace;
            datastore.Url = vmfsDataStore.strDsUrl;
            return datastore;
        }
    }
}
