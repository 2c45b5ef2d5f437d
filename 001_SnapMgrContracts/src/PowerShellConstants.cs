/*
 * Holds command-line format strings; the first two take a {0} placeholder, while the fallback
 * names the console file without a directory.
 */
namespace SnapMgrContracts
{
    public static class PowerShellConstants
    {
        public static string POWERSHELL = "{0}\\smjoblauncher.exe";
        public static string PS_PREFIX = " -PSConsoleFile \"{0}smeshell.psc1\" -Command ";
        public static string FALLBACK_PS_PREFIX = " -PSConsoleFile smeshell.psc1 -Command ";
    }
}
