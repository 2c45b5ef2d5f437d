/*
 * Carries one license lookup's inputs: a storage system list for Classic mode, otherwise a single
 * storage system id.
 */
namespace SnapDrive.Pelnetia.Core
{
    using System.Collections.Generic;

    using SMCoreContracts;

    public class GetSDLicenseInputData
    {
        public IEnumerable<string> StorageSystemList { get; set; }

        public SDStorageSystemId storageSystemId { get; set; }

        public string Mode { get; set; }

        public string HostName { get; set; }
    }
}
