// Stand-in for the VMware ESX server class of VirtualizationAPI (IVirtualServer talking to vCenter/ESX).
// It answers as CVirtualServer does, from the configured vCenters.
namespace VirtualizationAPI
{
    public class CEsxServer : CVirtualServer
    {
    }
}
