/*
 * Groups the views of one host file system: the host volume, its partition and disk, plus optional
 * storage LUN and virtual disk details. The constructor fills only the first three; LunInfo and
 * VirtualDisk stay null until they are set.
 */
using SMCoreContracts.Virtualization;

namespace SMCoreContracts
{
    public class HostFileSystem
    {
        public HostFileSystem(HostVolume volume, Partition partition, Disk disk)
        {
            this.HostVolume = volume;
            this.Partition = partition;
            this.Disk = disk;
        }

        public HostVolume HostVolume
        {
            get;
            set;
        }

        public Partition Partition
        {
            get;
            set;
        }

        public Disk Disk
        {
            get;
            set;
        }

        public Lun LunInfo
        {
            get;
            set;
        }

        public SdVirtualDisk VirtualDisk
        {
            get;
            set;
        }
    }
}
