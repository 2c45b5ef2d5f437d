/*
 * Request for listing port sets on a storage system, with an optional PortSetName and a nullable
 * GetLunMappings flag.
 */
using System;

namespace SMCoreContracts
{
    public class ListInfoPortSetRequest : SmRequestBase
    {
        public ListInfoPortSetRequest() { }
        public ListInfoPortSetRequest(string storageSystem)
        {
            this.StorageSystem = storageSystem;
        }

        public string PortSetName { get; set; }
        public string StorageSystem { get; set; }
        public Nullable<bool> GetLunMappings { get; set; }

        /// <summary>
        /// Sets the flag explicitly; the single-argument constructor leaves GetLunMappings null,
        /// which stays distinct from false.
        /// </summary>
        public ListInfoPortSetRequest(string storageSystem, bool getLunMappings)
        {
            this.StorageSystem = storageSystem;
            this.GetLunMappings = getLunMappings;
        }
    }
}
