/*
 * Holds an id supplied through the only constructor plus free-form domain, organizational unit,
 * site, workgroup and auth style strings, all settable later.
 */
using System.ServiceModel;

namespace SMCoreContracts
{
    public class SDCifsServer
    {
        public SDCifsServerId Id { get; set; }
        public string Domain { get; set; }
        public string OrganizationalUnit { get; set; }
        public string DefaultSite { get; set; }
        public string DomainWorkGroup { get; set; }
        public string AuthStyle { get; set; }

        public SDCifsServer(SDCifsServerId id)
        {
            Id = id;
        }
    }
}
