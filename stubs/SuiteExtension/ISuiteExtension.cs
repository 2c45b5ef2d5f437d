// Stand-in for the installer suite's extension interface (the installer is the host that
// hands this object to EsxServerClass.IsGuestOS). Only the members 002 calls.
namespace SWInstallerHelper
{
    public interface ISuiteExtension
    {
        void LogInfo(string message);

        void set_Property(string name, string value);
    }
}
