namespace SnapDrive.HostUtilities.Vds
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.IO;

    /// <summary>
    /// VDS provider for virtual disks. Every wrapper it creates shares the same IVdsVdProvider.
    /// </summary>
    public class VdsVDiskProvider : VdsProvider
    {
        internal VdsVDiskProvider(IVdsVdProvider provider)
            : base((IVdsProvider)provider) { }

        /// <summary>
        /// Gets a list of VDisks from the Virtual Disk service provider.
        /// The returned VDisks represent each VDisk that is attached
        /// or those that are able to be attached 
        /// </summary>
        public IEnumerable<VdsVDisk> GetVDisks()
        {
            VdsEnumHelper<IVdsVDisk> helper = new VdsEnumHelper<IVdsVDisk>();
            ((IVdsVdProvider)Instance).QueryVDisks(out helper.Enumerator);
            // The query is lazy. Each enumeration creates new wrappers, and each wrapper refreshes
            // its properties.
            return helper.Enumerate().Select(item => new VdsVDisk(item, (IVdsVdProvider)this.Instance));
        }

        /// <summary>
        /// Attached a VDisk from the given path.
        /// If the VDisk has been expanded, this method will return when
        /// the disk has been successfully attached and it can be accessed.
        /// This means that this method is 'asynchronous'.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="TimeoutMilliseconds">
        /// how long to wait for the device before giving up
        /// </param>
        public VdsVDisk AttachVDisk(string path, int TimeoutMilliseconds)
        {
            // Paths are compared later against the absolute paths that VDS reports, so a relative
            // path could never match.
            if (!System.IO.Path.IsPathRooted(path))
            {
                throw new Exception("You must supply an absolute path to a VHD");
            }

            VdsVDisk.Attach(path);

            // In some cases (e.g. expanded SVHD), the attached state is set before the
            // disk is actually usable. This code will wait until this is so.
            DateTime timeout = DateTime.Now.AddMilliseconds(TimeoutMilliseconds);

            // This polls every 200 ms until the deadline. With the default 5000 ms that is about
            // 25 checks. A zero or negative timeout skips the loop and throws at once, even though
            // the disk is already attached.
            while (DateTime.Now < timeout)
            {
                // sleep for a little; let the VDS service catchup a little...
                Thread.Sleep(200);

                foreach (VdsVDisk item in GetVDisks())
                {
                    // The match ignores case, because Windows paths are case-insensitive.
                    if (item.Path.ToLower() == path.ToLower() &&
                        (item.State == VDiskState.Attached || item.State == VDiskState.AttachedNotOpen))
                    {
                        if (!IsVDiskLoaded(item))
                        {
                            // Once the matching disk is found but not yet usable, the rest of the
                            // list is skipped until the next poll.
                            break;
                        }
                        return item;
                    }
                }
            }

            // When this is thrown the disk is still attached. The caller has to detach it.
            throw new Exception("VDisk successfully attached, but cannot be located");
        }

        public VdsVDisk AttachVDisk(string path)
        {
            // The default is to wait up to five seconds for the disk to become usable.
            return AttachVDisk(path, 5000);
        }

        /// <summary>
        /// Returns a <see cref="VdsDisk"/> object from a given <see cref="VdsVDisk"/>
        /// <para>
        /// Returns null if the Disk is not attached
        /// </para>
        /// </summary>
        public VdsDisk GetDiskFromVDisk(VdsVDisk vDisk)
        {
            IVdsDisk disk = null;
            try
            {
                ((IVdsVdProvider)Instance).GetDiskFromVDisk(vDisk.Instance, out disk);
                return new VdsDisk(disk);
            }
            catch
            {
                // throws an exception if the disk is not attached
            }
            return null;
        }

        /// <summary>
        /// Returns a <see cref="VdsVDisk"/> object from a given <see cref="VdsDisk"/>
        /// <para>
        /// Returns null if the Disk is not attached, or if the disk was not
        /// attached by the Virtual Disk Service Provider 
        /// </para>
        /// </summary>
        public VdsVDisk GetVDiskFromDisk(VdsDisk disk)
        {
            IVdsVDisk vdisk = null;
            try
            {
                ((IVdsVdProvider)Instance).GetVDiskFromDisk(disk.Instance, out vdisk);
                return new VdsVDisk(vdisk, (IVdsVdProvider)Instance);
            }
            catch
            {
                // throws an exception if the VDisk is not attached
            }
            return null;
        }

        /// <summary>
        /// A disk counts as loaded when it can be resolved and every volume on it is known to its
        /// pack. A disk with no partition style, or with no volumes, is loaded as it stands.
        /// </summary>
        private bool IsVDiskLoaded(VdsVDisk vdisk)
        {
            VdsDisk disk;

            try
            {
                disk = vdisk.ToDisk();
            }
            catch
            {
                return false;
            }

            if (disk == null)
            {
                return false;
            }

            if (disk.PartitionStyle == PartitionStyle.Unknown)
            {
                return true;
            }

            var extents = disk.GetExtents();
            // A partitioned disk that shows no extents yet is treated as not ready.
            if (extents.Count == 0)
            {
                return false;
            }

            // Data extents are counted even when their volume id is empty. All such extents
            // collapse into one entry under Distinct.
            var volumes = from e in extents
                          where (e.VolumeId != Guid.Empty || e.Type == DiskExtentType.Data)
                          select e.VolumeId;

            volumes = volumes.Distinct();
            var numVol = volumes.Count();

            if (numVol == 0)
            {
                // No volumes means no signature
                return true;
            }

            //
            // A readable signature will have identified all volumes
            //
            VdsPack pack = disk.GetPack();
            if (pack == null)
            {
                return false;
            }

            var packVolumes = pack.GetVolumes();
            var numPackVol = packVolumes.Count();

            // The pack may list more volumes than this disk carries, so the check is at-least
            // rather than equal.
            if (numPackVol >= numVol)
            {
                return true;
            }

            return false;
        }
    }
}
