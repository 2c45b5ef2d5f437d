/*
 * Exposes one static string naming a hypervisor type; instances hold no state.
 */
namespace SnapDrive.Pelnetia.Common.Infrastructure
{
    public class HypervisorTypes
    {
        public HypervisorTypes()
        {
        }

        public static string vmware = "vmware";
    }
}
