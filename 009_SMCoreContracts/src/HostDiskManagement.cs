/*
 * Declares one request/response disk query, with no WCF contract attributes.
 */
using System.ServiceModel;

namespace SMCoreContracts
{
    public interface HostDiskManagement
    {
        GetDisksResponse GetDisks(GetDisksRequest request);
    }
}
