/*
 * Request naming a port set, a port and a storage system; the three-argument constructor fills
 * them, and the parameterless one leaves all three null.
 */
namespace SMCoreContracts
{
    public class AddPortSetRequest : SmRequestBase
    {
        public AddPortSetRequest() { }
        public AddPortSetRequest(string portSetName, string port, string storageSystem)
        {
            this.PortSetName = portSetName;
            this.Port = port;
            this.StorageSystem = storageSystem;
        }

        public string PortSetName { get; set; }
        public string Port { get; set; }
        public string StorageSystem { get; set; }
    }
}
