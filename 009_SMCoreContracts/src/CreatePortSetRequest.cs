/*
 * Request for creating a port set, naming it, its type string and the storage system; the
 * constructor copies values into settable properties without checking them.
 */
namespace SMCoreContracts
{
    public class CreatePortSetRequest : SmRequestBase
    {
        public CreatePortSetRequest() { }
        public CreatePortSetRequest(string portSetName, string portSetType, string storageSystem)
        {
            this.PortSetName = portSetName;
            this.PortSetType = portSetType;
            this.StorageSystem = storageSystem;
        }

        public string PortSetName { get; set; }
        public string PortSetType { get; set; }
        public string StorageSystem { get; set; }
    }
}
