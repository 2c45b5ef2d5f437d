/*
 * Names the igroup, an optional portset and the storage system for unbinding an igroup from a
 * portset.
 */
namespace SMCoreContracts
{
    public class UnBindIgroupFromPortSetRequest : SmRequestBase
    {
        public string Igroup { get; set; }

        public string Portset { get; set; }

        public string StorageSystem { get; set; }

        public UnBindIgroupFromPortSetRequest() { }

        /// <summary>
        /// This overload leaves Portset null, for callers that name only the igroup and the storage
        /// system.
        /// </summary>
        public UnBindIgroupFromPortSetRequest(string iGroup, string storageSystem)
        {
            this.Igroup = iGroup;
            this.StorageSystem = storageSystem;
        }
        public UnBindIgroupFromPortSetRequest(string iGroup, string portset, string storageSystem)
        {
            this.Igroup = iGroup;
            this.Portset = portset;
            this.StorageSystem = storageSystem;
        }
    }
}
