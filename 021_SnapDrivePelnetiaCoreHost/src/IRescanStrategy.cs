/*
 * Contract for three rescan operations: two take a host name, one takes a disk number.
 */
namespace SnapDrive.Pelnetia.Core.Host
{
    public interface IRescanStrategy
    {
        void Rescan(string host);

        void RescanDisk(uint diskNumber);

        void RescanEx(string host);

    }
}
