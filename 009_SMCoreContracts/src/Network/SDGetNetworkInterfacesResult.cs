/*
 * Wraps a single network interface as a message and renders it for logs as one labelled line,
 * printing "null" when no interface was supplied.
 */
namespace SMCoreContracts.Network
{
    public class SDGetNetworkInterfacesResult : SDMessage
    {
        public SDNetworkInterface Interface { get; set; }

        public SDGetNetworkInterfacesResult(SDNetworkInterface networkInterface) 
        {
            Interface = networkInterface;
        }

        public override string ToString()
        {
            return string.Format("SDGetNetworkInterfacesResult : {0}",Interface != null ? Interface.ToString() : "null");
        }
    }
}
