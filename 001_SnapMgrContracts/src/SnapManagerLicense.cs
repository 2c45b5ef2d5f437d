/*
 * Holds one shared license name string.
 */
namespace SnapMgrContracts
{
    public static class SnapManagerLicense
    {
        public static string smhv_licence = "snapmanager_hyperv";
    }
}
