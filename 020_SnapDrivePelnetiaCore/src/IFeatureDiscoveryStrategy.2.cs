/*
 * Declares yes-or-no checks for transport, multipath, guest platform, protocol and virtual disk
 * features; some take a host name, others take nothing.
 */
namespace SnapDrive.Pelnetia.Core
{
    public interface IFeatureDiscoveryStrategy
    {
        bool isFibreChannel(string host);
        bool isMPIO();
        bool isVMWareGuest();
        bool isHyperVGuest();
        bool isISCSI_Microsoft(string host);
        bool isHttp();
        bool isHttpS();
        bool isCSV(string host);
        bool isPassThru();
        bool isVHD();
        bool isRDM(string host);
        bool isVMDK(string host);
    }
}
