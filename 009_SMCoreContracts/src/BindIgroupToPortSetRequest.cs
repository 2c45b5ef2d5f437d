/*
 * Names an igroup, a portset and the storage system that holds them, as the input for binding that
 * igroup to that portset.
 */
namespace SMCoreContracts
{
    public class BindIgroupToPortSetRequest : SmRequestBase
    {
        public string Igroup { get; set; }

        public string Portset { get; set; }

        public string StorageSystem { get; set; }

        /// <summary>
        /// Leaves all three names null for the caller to set.
        /// </summary>
        public BindIgroupToPortSetRequest() { }

        public BindIgroupToPortSetRequest(string iGroup, string portset, string storageSystem)
        {
            this.Igroup = iGroup;
            this.Portset = portset;
            this.StorageSystem = storageSystem;
        }

    }
}
