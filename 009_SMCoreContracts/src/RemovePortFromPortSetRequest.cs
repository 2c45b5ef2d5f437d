/*
 * Request naming a port set, the port to take out of it, and its storage system.
 */
namespace SMCoreContracts
{
    public class RemovePortFromPortSetRequest : SmRequestBase
    {
        public string PortSetName { get; set; }
        public string Port { get; set; }
        public string StorageSystem { get; set; }
    }
}
