/*
 * Wraps one VDS disk COM object. A cached properties snapshot, filled by Refresh at construction,
 * backs most of the read-only properties, while the other members call the COM interface directly
 * or through casts to its other disk interfaces. Free space is worked out from the extent list:
 * GetContiguousFreeSpace sums the trailing run of free extents, and GetAlignedStartingOffset
 * rounds the last free extent's offset up to a 1 MB boundary. CreatePartition uses both to carve a
 * partition out of that space and waits for the asynchronous result. Snapshot values go stale
 * until Refresh is called again.
 */
using System;
using System.Collections.Generic;
using SnapDrive.Pelnetia.Common.Logging;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace SnapDrive.HostUtilities.Vds
{
    public class VdsDisk
    {
        /// <summary>
        /// Snapshot filled by Refresh; every pass-through property below reads from it, not from
        /// the live disk.
        /// </summary>
        internal DiskProperties Properties;

        public System.Guid Id
        {
            get
            {
                return Properties.Id;
            }
        }

        public DiskStatus Status
        {
            get
            {
                return Properties.Status;
            }
        }

        public LunReserveMode ReserveMode
        {
            get
            {
                return Properties.ReserveMode;
            }
        }

        public Health Health
        {
            get
            {
                return Properties.Health;
            }
        }

        public uint DeviceType
        {
            get
            {
                return Properties.DeviceType;
            }
        }

        public uint MediaType
        {
            get
            {
                return Properties.MediaType;
            }
        }

        public ulong Size
        {
            get
            {
                return Properties.Size;
            }
        }

        public uint BytesPerSector
        {
            get
            {
                return Properties.BytesPerSector;
            }
        }

        public uint SectorsPerTrack
        {
            get
            {
                return Properties.SectorsPerTrack;
            }
        }

        public uint TracksPerCylinder
        {
            get
            {
                return Properties.TracksPerCylinder;
            }
        }

        public DiskFlags Flags
        {
            get
            {
                return Properties.Flags;
            }
        }

        public StorageBusType BusType
        {
            get
            {
                return Properties.BusType;
            }
        }

        public PartitionStyle PartitionStyle
        {
            get
            {
                return Properties.PartitionStyle;
            }
        }

        /// <summary>
        /// Holds both the GPT disk GUID and the MBR signature; GptGuid and MbrSignature return the
        /// one that matches PartitionStyle.
        /// </summary>
        internal DiskSignature Signature
        {
            get
            {
                return Properties.Signature;
            }
        }

        public string DiskAddress
        {
            get
            {
                return Properties.DiskAddress;
            }
        }

        public string Name
        {
            get
            {
                return Properties.Name;
            }
        }

        public string FriendlyName
        {
            get
            {
                return Properties.FriendlyName;
            }
        }

        public string AdaptorName
        {
            get
            {
                return Properties.AdaptorName;
            }
        }

        public string DevicePath
        {
            get
            {
                return Properties.DevicePath;
            }
        }

        internal IVdsDisk Instance { get; set; }

        /// <summary>
        /// Properties are read straight away, so a new wrapper is usable at once, and an exception
        /// from GetProperties propagates out of the constructor.
        /// </summary>
        internal VdsDisk(IVdsDisk instance)
        {
            this.Instance = instance;
            this.Refresh();
        }

        /// <summary>
        /// Replaces the whole snapshot, so a FriendlyName set by IsGaldaLorDisk is lost here.
        /// </summary>
        public void Refresh()
        {
            DiskProperties tempVar;
            tempVar = new DiskProperties();
            // GetProperties fills a local first, so Properties is replaced only after the call
            // returns; if the call throws, the previous snapshot stays in place.
            this.Instance.GetProperties(out tempVar);
            this.Properties = tempVar;
        }

        public IList<DiskExtent> GetExtents()
        {
            // QueryExtents is passed as a method group, and DiskExtent.GetExtents makes the call
            // and builds the list.
            return DiskExtent.GetExtents(this.Instance.QueryExtents);
        }

        public Guid? GptGuid
        {
            get
            {
                // Any style other than GPT gives null instead of reading the GPT part of the
                // signature.
                if (this.PartitionStyle != PartitionStyle.Gpt)
                {
                    return default(System.Nullable<Guid>);
                }
                return this.Signature.GptDiskGuid;
            }
        }

        public uint? MbrSignature
        {
            get
            {
                if (this.PartitionStyle != PartitionStyle.Mbr)
                {
                    return null;
                }

                return this.Signature.MbrSignature;
            }
        }

        public uint? Index
        {
            get
            {
                // Takes the drive number from a name such as "\\?\PhysicalDrive3", giving 3, and
                // matches in any letter case; a name without a backslash-PHYSICALDRIVE-digits part
                // gives null.
                var match = _indexRegex.Match(this.Name);
                if (match.Success)
                {
                    return uint.Parse(match.Groups[1].Value);
                }
                return null;
            }
        }

        public bool IsGaldaLorDisk
        {
            get
            {
                // A friendly name that starts with GALDALOR in any letter case, e.g. "GaldaLor
                // LUN", counts at once.
                if (FriendlyName != null && FriendlyName.ToUpper().StartsWith("GALDALOR"))
                {
                    return true;
                }
                // Only a missing or blank friendly name falls back to the SCSI query by Name; a
                // non-blank name that does not start with GALDALOR returns false without that
                // query.
                if (FriendlyName == null || FriendlyName.Trim() == string.Empty)
                {
                    if (SnapDrive.HostUtilities.Scsi.ScsiService.IsGaldaLorLun(this.Name))
                    {
                        //update FriendlyName to GALDALOR LUN
                        this.Properties.FriendlyName = "GALDALOR LUN";
                        // After the cached name is written, later reads take the first branch and
                        // skip the SCSI query until Refresh replaces the snapshot.
                        return true;
                    }
                }
                return false;
            }
        }

        public VdsPack GetPack()
        {
            // Each call asks the disk for its pack and returns a new wrapper, which reads the pack
            // properties when it is built.
            IVdsPack nativePack;
            this.Instance.GetPack(out nativePack);
            return new VdsPack(nativePack);
        }

        /// <summary>
        /// HRESULT that GetLunInformation treats as a usable partial result instead of an error.
        /// </summary>
        private const int ERROR_DATA_SIZE_TOO_SMALL = unchecked((int)0x8007007A);
        /// <summary>
        /// Matches "\\", any text, then "\PHYSICALDRIVE" and digits, capturing the digits for
        /// Index.
        /// </summary>
        private static Regex _indexRegex = new Regex(@"\\\\.*\\PHYSICALDRIVE(\d+)", RegexOptions.IgnoreCase);

        public ulong GetContiguousFreeSpace()
        {
            // Free extents are summed, but each non-free extent resets the total, so only the free
            // run after the last used extent in list order counts. For example, Free 1 MB, Data,
            // Free 4 MB, Free 2 MB gives 6 MB, and a list that ends in Data gives 0.
            ulong freeSpace = 0;
            foreach (var extent in this.GetExtents())
            {
                if (extent.Type == DiskExtentType.Free)
                {
                    freeSpace = freeSpace + extent.Size;
                }
                else
                {
                    freeSpace = 0;
                }
            }
            return freeSpace;
        }

        const int MB = 1048576;
        private ulong GetAlignedStartingOffset()
        {
            // Keeps the offset of the last free extent in the list, or 0 if there is none, and
            // rounds it up to the next 1 MB boundary. For example, 32,256 becomes 1,048,576, while
            // 2,097,152 stays as it is. The checked cast throws OverflowException instead of
            // wrapping.
            long freeSpaceOffset = 0;
            foreach (var extent in this.GetExtents())
            {
                if (extent.Type == DiskExtentType.Free)
                {
                    freeSpaceOffset = (long)extent.Offset;
                }
            }

            ulong alignedFreeSpaceOffset = checked((ulong)(Math.Ceiling(freeSpaceOffset / ((double) 1 * MB)) * MB));
            return alignedFreeSpaceOffset;
        }

        public void ConvertStyle(SnapDrive.HostUtilities.Vds.PartitionStyle newStyle)
        {
            this.Instance.ConvertStyle((SnapDrive.HostUtilities.Vds.PartitionStyle)newStyle);
        }

        /// <summary>
        /// Casts to the online interface; an object that lacks it throws InvalidCastException.
        /// </summary>
        public void Online()
        {
            ((IVdsDiskOnline)this.Instance).Online();
        }

        public void Offline()
        {
            ((IVdsDiskOnline)this.Instance).Offline();
        }

        public void SetFlags(SnapDrive.HostUtilities.Vds.DiskFlags flags)
        {
            this.Instance.SetFlags(flags);
        }

        public void ClearFlags(SnapDrive.HostUtilities.Vds.DiskFlags flags)
        {
            this.Instance.ClearFlags(flags);
        }

        public unsafe SnapDrive.HostUtilities.Vds.PartitionProperties[] GetPartitions()
        {
            // QueryPartitions returns a COM-allocated array and its count. Each element is copied
            // into a managed array, and the native block is freed in finally, so the result does
            // not depend on native memory. A count of zero gives an empty array.
            SnapDrive.HostUtilities.Vds.PartitionProperties* p;
            int size = 0;
            SnapDrive.HostUtilities.Vds.PartitionProperties[] partitions = new SnapDrive.HostUtilities.Vds.PartitionProperties[0];

            ((SnapDrive.HostUtilities.Vds.IVdsAdvancedDisk)this.Instance).QueryPartitions(out p, out size);
            try
            {
                partitions = new SnapDrive.HostUtilities.Vds.PartitionProperties[size];
                SnapDrive.HostUtilities.Vds.PartitionProperties* a = p;

                for (int i = 0; i < size; i++)
                {
                    partitions[i] = *a;
                    a++;
                }
            }
            finally
            {
                Marshal.FreeCoTaskMem((IntPtr)p);
            }

            return partitions;
        }

        public Guid CreatePartition()
        {
            checked
            {
                long partitionSize = (long)this.GetContiguousFreeSpace() - (2 * 1048576); // leave 2 megs for Windows Disk Manager to delete the partition
                // In the checked block, an overflow throws instead of wrapping. For example, 10 MB
                // of trailing free space gives an 8 MB request, but 2.5 MB gives 0.5 MB, which is
                // below 1 MB, so it throws.
                if (partitionSize < 1048576)
                {
                    throw new ApplicationException("There is not enough free space on the disk");
                }
                return this.CreatePartition(partitionSize);
            }
        }

        public Guid CreatePartition(long size)
        {
            checked
            {
                // The start is the last free extent rounded up to 1 MB, so the partition goes into
                // the final free region.
                ulong offset = this.GetAlignedStartingOffset();
                uint alignment = (uint)(1 * MB);//Partitions should be aligned on a MB boundary to improve performance. This allows for a 
                //common block size that is a factor of tracks per cylinder on disks found in the real world, 


                if (size < 1048576)
                {
                    throw new InvalidOperationException("The partition size is too small");
                }
                // The size is checked against the whole disk size minus the start offset; e.g. a
                // 100 MB disk with a 1 MB offset accepts at most 99 MB.
                if ((ulong)size > (this.Size - offset))
                {
                    throw new InvalidOperationException("The specified partition size is larger than the free space available on the disk");
                }

                CreatePartitionParameters creationParameters = new CreatePartitionParameters();
                creationParameters.Style = this.PartitionStyle;

                // MBR gets the IFS partition type byte. Every other style is handled as GPT, with
                // an empty partition id and the basic data type GUID.
                if (this.PartitionStyle == PartitionStyle.Mbr)
                {
                    creationParameters.PartitionInfo.Mbr.PartitionType = (byte)(CreatePartitionType.IfsMbr);
                }
                else // GPT
                {
                    creationParameters.PartitionInfo.Gpt.PartitionId = Guid.Empty;
                    creationParameters.PartitionInfo.Gpt.PartitionType = Guid.Parse("EBD0A0A2-B9E5-4433-87C0-68B6B72699C7"); // basic data guid
                    creationParameters.PartitionInfo.Gpt.Name = "Basic GPT Partition";
                }

                // The creation runs asynchronously: the call returns an IVdsAsync whose Wait
                // blocks until the work finishes and supplies the final HRESULT and output.
                IVdsAsync async = null;
                ((IVdsCreatePartitionEx)this.Instance).CreatePartitionEx(offset, (ulong)size, alignment, ref creationParameters, out async);
                var output = new VDS_ASYNC_OUTPUT();
                try
                {
                    uint hr;
                    async.Wait(out hr, out output);
                    // A non-zero HRESULT becomes a COMException that carries that code; output is
                    // still released in finally.
                    if (hr != 0)
                    {
                        throw new COMException("Unable to create alignment partition", unchecked((int)hr));
                    }
                    // Return the VolumeId that has just been created
                    return output.Info.VolumeId;
                }
                finally
                {
                    output.Release();
                }
            }
        }


        public VdsLunInformation GetLunInformation()
        {
            VdsLunInformation lunInfo = new VdsLunInformation();
            // lunInfo is created first so that a value exists to return when the call fails with
            // ERROR_DATA_SIZE_TOO_SMALL. Any other COM error is rethrown with its stack trace
            // kept.
            try
            {
                this.Instance.GetIdentificationData(out lunInfo);
            }
            catch (COMException e)
            {
                if (e.ErrorCode == ERROR_DATA_SIZE_TOO_SMALL)
                {
                    return lunInfo;
                }
                throw;
            }

            return lunInfo;
        }
    }
}
