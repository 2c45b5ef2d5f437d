/*
 * Describes one network interface by name, address, Vserver and protocol list, and formats all
 * four into a single log line.
 */
using System.Collections.Generic;
using System.Linq;

namespace SMCoreContracts.Network
{
    public class SDNetworkInterface
    {
        public string Vserver { get; set; }

        public string Address { get; set; }

        public string InterfaceName { get; set; }

        public List<SDNetworkInterfaceProtocol> Protocols { get; set; }

        public override string ToString()
        {
            // Protocols are joined with bare commas, so entries A and B give "A,B" and a single
            // entry prints alone. A null or empty list prints "null", which also keeps the
            // unseeded Aggregate from throwing on an empty sequence.
            return string.Format(
                    "Network Interface : Name - {0}, Address - {1}, StorageSystem - {2}, Protocols - {3}",
                    this.InterfaceName,
                    Address,
                    Vserver,
                    this.Protocols != null && Protocols.Count() != 0 ? Protocols.Select(name => name.ToString()).Aggregate((name, nameappend) => name + "," + nameappend) : "null");

        }
    }
}
