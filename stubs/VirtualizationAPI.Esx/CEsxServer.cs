// Stand-in for the VMware ESX server class of VirtualizationAPI (IVirtualServer talking to vCenter/ESX).
// No vCenter or ESX server is reachable from here: it answers as CVirtualServer does.
namespace VirtualizationAPI
{
    public class CEsxServer : CVirtualServer
    {
    }
}
