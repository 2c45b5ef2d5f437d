/*
 * Wraps one VDS pack: a properties snapshot read at construction, plus lazy queries that wrap each
 * member disk or volume as it is enumerated. Two helpers act on the pack's first disk. One finds
 * the volume that owns the disk's last data extent, and the other creates a simple volume across
 * the disk's trailing free space.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using SnapDrive.Pelnetia.Common.Logging;

namespace SnapDrive.HostUtilities.Vds
{
    public class VdsPack
    {
        internal PackProperties Properties;

        public System.Guid Id
        {
            get
            {
                return Properties.Id;
            }
        }

        public string Name
        {
            get
            {
                return Properties.Name;
            }
        }

        public PackStatus Status
        {
            get
            {
                return Properties.Status;
            }
        }

        public PackFlags Flags
        {
            get
            {
                return Properties.Flags;
            }
        }

        internal IVdsPack Instance { get; set; }

        internal VdsPack(IVdsPack instance)
        {
            this.Instance = instance;
            this.Refresh();
        }

        public void Refresh()
        {
            PackProperties tempVar;
            tempVar = new PackProperties();
            this.Instance.GetProperties(out tempVar);
            this.Properties = tempVar;
        }

        public IEnumerable<VdsDisk> GetDisks()
        {
            var helper = new VdsEnumHelper<IVdsDisk>();
            this.Instance.QueryDisks(out helper.Enumerator);
            // Disks are wrapped, and their properties read, only as the result is enumerated.
            return helper.Enumerate().Select<IVdsDisk, VdsDisk>(iDisk => new VdsDisk(iDisk));
        }

        public IEnumerable<VdsVolume> GetVolumes()
        {
            var helper = new VdsEnumHelper<IVdsVolume>();
            this.Instance.QueryVolumes(out helper.Enumerator);
            return helper.Enumerate().Select<IVdsVolume, VdsVolume>(iVolume => new VdsVolume(iVolume));
        }

        public void AddDisk(VdsDisk disk, PartitionStyle partStyle)
        {
            this.Instance.AddDisk(disk.Id, partStyle, false);
        }

        public VdsVolume GetLastVolumeOnDisk()
        {
            // Only the first disk of the pack is inspected.
            var disk = GetDisks().FirstOrDefault();
            var extents = disk.GetExtents();
            var lastVolumeId = Guid.Empty;
            // The loop walks back to index 0, so a data extent in first place is picked up too.
            for(int i = (extents.Count - 1); i >= 0; i--)
            {
                if (extents[i].Type == SnapDrive.HostUtilities.Vds.DiskExtentType.Data)
                {
                    // This VolumeId is matched against the pack's volumes below; no data extent,
                    // or no volume with that id, gives null.
                    lastVolumeId = extents[i].VolumeId;
                    break;
                }
            }
            if (lastVolumeId == Guid.Empty)
            {
                return null;
            }

            foreach(VdsVolume vol in GetVolumes())
            {
                if (vol.Id == lastVolumeId)
                {
                    return vol;
                }
            }
            return null;
        }

        public VdsVolume CreateSimpleVolume()
        {
            IVdsAsync async;
            var disk = GetDisks().FirstOrDefault();
            if (disk == null)
            {
                throw new Exception("There are no disks to create the volume on");
            }
            SnapDrive.HostUtilities.Vds.InputDisk[] inputDisks = new SnapDrive.HostUtilities.Vds.InputDisk[1];
            // Requests one simple volume sized to the first disk's trailing free run, as computed
            // by GetContiguousFreeSpace, with a count of 1 for the single input disk.
            inputDisks[0].DiskId = disk.Id;
            inputDisks[0].Size = disk.GetContiguousFreeSpace();
            this.Instance.CreateVolume(SnapDrive.HostUtilities.Vds.VolumeType.Simple, inputDisks, 1, 0, out async);
            var output = new VDS_ASYNC_OUTPUT();
            try
            {
                uint hr;
                async.Wait(out hr, out output);
                if (hr != 0)
                {
                    throw new COMException("Unable to create volume", unchecked((int)hr));
                }
                // The async output carries the new volume as an IUnknown pointer, which is turned
                // into a runtime callable wrapper and cast to IVdsVolume.
                return new VdsVolume((IVdsVolume)Marshal.GetObjectForIUnknown(output.Info.VolumeUnknown));
            }
            finally
            {
                output.Release();
            }
        }


        public bool HasFileDeviceDisk()
        {
            // True when any disk in the pack has the file device type; VdsService.GetVdsVolumes
            // uses this to filter packs.
            return this.GetDisks().Any(d => d.DeviceType == (uint)HostUtilities.Storage.DeviceType.FileAdrDevice);
        }

    }
}
