/*
 * Carries the storage resources that the SMB share property and ACL checks inspect.
 */
using System.Collections.Generic;
using SMCoreContracts;

namespace GaldaLor.Pelnetia.Core
{
    public class BestPracticeInputData
    {
        /// <summary>
        /// Must not be null; only SDCIFSShare items are checked, others are skipped.
        /// </summary>
        public IEnumerable<SDStorageResource> StorageResourceList { get; set; }
    }
}
