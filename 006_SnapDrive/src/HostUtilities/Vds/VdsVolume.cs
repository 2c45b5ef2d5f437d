namespace SnapDrive.HostUtilities.Vds
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Text;


    /// <summary>
    /// An exception to indicate that the device is already in use
    /// </summary>
    public class VdsDeviceInUseException : COMException
    {
        /// <summary>
        /// These two constants are the same HRESULT. The unsigned form matches async status codes
        /// and the signed form matches COMException.ErrorCode.
        /// </summary>
        public const uint InUseErrorCodeU = 0x80042413;
        public const int InUseErrorCode = -2147212269;

        public VdsDeviceInUseException()
            : base("The storage device is already in use", InUseErrorCode)
        {
        }
    }

    /// <summary>
    /// Represents a VDS volume
    /// </summary>
    public class VdsVolume
    {
        internal VolumeProperties Properties;


        /* ========================= */

        /// <summary>
        /// Returns the volume's UUID
        /// </summary>
        public Guid Id
        {
            get { return Properties.Id; }
        }

        /// <summary>
        /// Returns the volume's type
        /// </summary>
        public VolumeType Type
        {
            get { return Properties.Type; }
        }

        /// <summary>
        /// Returns the volume's status
        /// </summary>
        public VolumeStatus Status
        {
            get { return Properties.Status; }
        }

        /// <summary>
        /// Returns the current health of the volume
        /// </summary>
        public Health Health
        {
            get { return Properties.Health; }
        }

        public TransitionState TransitionState
        {
            get { return Properties.TransitionState; }
        }

        /// <summary>
        /// Returns the volume's size in bytes
        /// </summary>
        public ulong Size
        {
            get { return Properties.Size; }
        }

        public VolumeFlags Flags
        {
            get { return Properties.Flags; }
        }

        public FileSystemType RecommendedFileSystemType
        {
            get { return Properties.RecommendedFileSystemType; }
        }

        /// <summary>
        /// Returns the volume name
        /// </summary>
        public string Name
        {
            get { return Properties.Name; }
        }

        internal IVdsVolume Instance { get; set; }

        internal IVdsVolumeMF InstanceMF
        {
            // This cast throws InvalidCastException if the underlying object does not implement
            // IVdsVolumeMF.
            get { return (IVdsVolumeMF)Instance; }
        }

        /* ================= */

        internal VdsVolume(IVdsVolume instance)
        {
            Instance = instance;
            Refresh();
        }

        /// <summary>
        /// Refreshes the volume's properties (eg Status)
        /// </summary>
        public void Refresh()
        {
            VolumeProperties properties = new VolumeProperties();
            Instance.GetProperties(out properties);

            Properties = properties;
        }

        /// <summary>
        /// Returns the file system properties for this volume
        /// </summary>
        public FileSystemProperties GetFileSystemProperties()
        {
            FileSystemProperties props = new FileSystemProperties();
            InstanceMF.GetFileSystemProperties(out props);
            return props;
        }

        /// <summary>
        /// Returns all the <see cref="VdsVolumePlex"/> members of this volume
        /// </summary>
        public IEnumerable<VdsVolumePlex> GetPlexes()
        {
            VdsEnumHelper<IVdsVolumePlex> helper = new VdsEnumHelper<IVdsVolumePlex>();
            Instance.QueryPlexes(out helper.Enumerator);
            return helper.Enumerate().Select(item => new VdsVolumePlex(item));
        }

        /// <summary>
        /// Returns a list of all access paths this volume has
        /// </summary>
        public string[] GetAccessPaths()
        {
            IntPtr ptrPaths;
            int numPaths;

            InstanceMF.QueryAccessPaths(out ptrPaths, out numPaths);

            try
            {
                unsafe
                {
                    // Each string and the array that holds them are COM-allocated. Both levels are
                    // freed here, and the array is freed even if marshalling throws.
                    var strArr = new string[numPaths];
                    IntPtr* ptrStrArr = (IntPtr*)(void*)ptrPaths;
                    for (var i = 0; i < numPaths; ++i)
                    {
                        strArr[i] = Marshal.PtrToStringUni((IntPtr)ptrStrArr[i]);
                        Marshal.FreeCoTaskMem(ptrStrArr[i]);
                    }

                    return strArr;
                }
            }
            finally
            {
                Marshal.FreeCoTaskMem(ptrPaths);
            }
        }

        /// <summary>
        /// Returns an array of all reparse points for this volume
        /// </summary>
        public IList<ReparsePointProperties> GetReparsePoints()
        {
            int numReparsePoints;
            IntPtr ptrReparsePoints;

            InstanceMF.QueryReparsePoints(out ptrReparsePoints, out numReparsePoints);
            try
            {
                unsafe
                {
                    var list = new List<ReparsePointProperties>();
                    IntPtr ptr = ptrReparsePoints;
                    for (int i = 0; i < numReparsePoints; ++i)
                    {
                        var rppProps = (ReparsePointProperties)
                            Marshal.PtrToStructure(ptr, typeof(ReparsePointProperties));
                        Marshal.DestroyStructure(ptr, typeof(ReparsePointProperties));
                        
                        list.Add(rppProps);
                        // The pointer advances by the size of the structure per entry.
                        ptr = (IntPtr)((long)ptr + Marshal.SizeOf(typeof(ReparsePointProperties)));
                    }
                    return list;
                }
            }
            finally
            {
                Marshal.FreeCoTaskMem(ptrReparsePoints);
            }
        }

        /// <summary>
        /// Returns the Pack that this volume belongs to
        /// </summary>
        public VdsPack GetPack()
        {
            IVdsPack pack;
            Instance.GetPack(out pack);
            return new VdsPack(pack);
        }


        /// <summary>
        /// Gets the maximum number of bytes that this volume can be shrunk
        /// </summary>
        public ulong GetReclaimableBytes()
        {
            ulong bytes;
            ((IVdsVolumeShrink)Instance).QueryMaxReclaimableBytes(out bytes);
            return bytes;
        }

        /// <summary>
        /// Shrinks this volume
        /// </summary>
        /// <param name="maxBytesToReclaim"></param>
        /// <param name="minBytesToReclaim"></param>
        public void Shrink(ulong maxBytesToReclaim, ulong minBytesToReclaim)
        {
            IVdsAsync async;

            ((IVdsVolumeShrink)Instance).Shrink(
                maxBytesToReclaim, minBytesToReclaim, out async);

            VDS_ASYNC_OUTPUT output;
            uint hrStatus;
            // Wait blocks until the shrink finishes. The output is released only on success.
            async.Wait(out hrStatus, out output);
            if (hrStatus != 0)
            {
                throw new COMException("Error shrinking VDS volume", (int)hrStatus);
            }

            output.Release();
            Refresh();
        }

        /// <summary>
        /// Returns the maximum number of bytes that this volume can be extended by
        /// </summary>
        public ulong GetExtendableBytes()
        {
            // Zero stands for any failure, including no free space directly after the volume.
            try
            {
                InputDisk parms = GetExtendParameters();
                return parms.Size;
            }
            catch
            {
                // generates exception if no enough free space
            }
            return 0;
        }

        /// <summary>
        /// Extends the size of this volume based on the available free space
        /// proceeding from this volume
        /// </summary>
        public void Extend()
        {
            InternalExtend(GetExtendParameters());
        }

        /// <summary>
        /// Extends the volume by the requested number of bytes
        /// </summary>
        /// <param name="BytesToExtend"></param>
        public void Extend(ulong BytesToExtend)
        {
            InputDisk parms = GetExtendParameters();
            // The requested size is not checked against the free extent found, so VDS decides
            // whether it fits.
            parms.Size = BytesToExtend;
            InternalExtend(parms);
        }

        public void Format(bool force, string Label)
        {
            // The cluster size is derived from the cached Size. Call Refresh first if the volume
            // has changed.
            Format(force, Label, GetDefaultClusterSize(Size));
        }

        public void Format(bool force, string label, uint clusterSize)
        {
            // The volume is mounted before formatting. The format call is fixed to NTFS.
            Mount();

            IVdsAsync async;
            InstanceMF.Format(FileSystemType.Ntfs, label, clusterSize, force, true, false, out async);
            
            VDS_ASYNC_OUTPUT output = new VDS_ASYNC_OUTPUT();
            try
            {
                uint hrStatus;
                async.Wait(out hrStatus, out output);
                // The in-use status is mapped to VdsDeviceInUseException so callers can tell it
                // apart from other format failures.
                if (hrStatus == VdsDeviceInUseException.InUseErrorCodeU)
                {
                    throw new VdsDeviceInUseException();
                }
                if (hrStatus != 0)
                {
                    throw new COMException("Unable to format volume", (int)hrStatus);
                }
            }
            finally
            {
                // Output is released even when the status is a failure.
                output.Release();
            }
        }

        /// <summary>
        /// Mounts the volume
        /// </summary>
        public void Mount()
        {
            InstanceMF.Mount();
        }

        /// <summary>
        /// Dismounts the volume
        /// <note type="attention">
        /// If you are dismounting volumes,
        /// you should preceed your call with <see cref="VdsProvider.CleanupStaleObjects()"/>.
        /// </note>
        /// </summary>
        /// <param name="force"></param>
        /// <param name="permanent"></param>
        public void Dismount(bool force, bool permanent)
        {
            try
            {
                InstanceMF.Dismount(force, permanent);
            }
            catch (COMException ex)
            {
                // Only the in-use code is rewrapped. Every other COM error is rethrown unchanged.
                if (ex.ErrorCode == VdsDeviceInUseException.InUseErrorCode)
                {
                    throw new VdsDeviceInUseException();
                }
                throw;
            }
        }

        /// <summary>
        /// Adds an access path to this volume
        /// </summary>
        /// <param name="path"></param>
        public void AddAccessPath(string path)
        {
            InstanceMF.AddAccessPath(path);
        }

        /// <summary>
        /// Deletes an access path from this volume
        /// </summary>
        /// <param name="path"></param>
        /// <param name="force"></param>
        public void DeleteAccessPath(string path, bool force)
        {
            try
            {
                InstanceMF.DeleteAccessPath(path, force);
            }
            catch (COMException ex)
            {
                if (ex.ErrorCode == VdsDeviceInUseException.InUseErrorCode)
                {
                    throw new VdsDeviceInUseException();
                }
                throw;
            }
        }

        /// <summary>
        /// This flag is static, so a single failed cast switches every later call in the process to
        /// the legacy path.
        /// </summary>
        static bool _useLegacyGuidResolver = false;

        /// <summary>
        /// Returns the volume GUID paths
        /// </summary>
        public string[] GetVolumeGuidPaths()
        {
            IVdsVolumeMF3 volume3 = null;

            // Use the legacy mechanism for 2003
            if (!_useLegacyGuidResolver)
            {
                try
                {
                    volume3 = (IVdsVolumeMF3)this.Instance;
                    return QueryGuidPaths(volume3);
                }
                catch (InvalidCastException)
                {
                    _useLegacyGuidResolver = true;
                }
            }

            return GetLegacyGuidPaths();
        }

        private string[] GetLegacyGuidPaths()
        {
            // mount point (ie "X:\")
            string driveLetter = this.Name;
            // GetVolumeNameForVolumeMountPoint needs a trailing backslash on the mount point, so
            // "X:" becomes "X:\".
            if (!driveLetter.EndsWith("\\"))
            {
                driveLetter += "\\";
            }

            // used to store GUID path
            StringBuilder guidPath = new StringBuilder(1024);

            // Retrieve the volume's GUID name
            if (!DllImports.GetVolumeNameForVolumeMountPoint(driveLetter, guidPath, (uint)guidPath.Capacity))
            {
                // Win32Exception with no arguments picks up the last Win32 error left by the
                // P/Invoke call.
                throw new Exception("Failed to get volume GUID.", new Win32Exception());
            }

            return new string[] { guidPath.ToString() };
        }

        private static string[] QueryGuidPaths(IVdsVolumeMF3 mf3)
        {
            unsafe
            {
                IntPtr* paths;
                uint numPaths;
                mf3.QueryVolumeGuidPathnames(out paths, out numPaths);

                string[] strs = new string[numPaths];
                for (int i = 0; i < numPaths; ++i)
                {
                    strs[i] = Marshal.PtrToStringUni(paths[i]);
                    Marshal.FreeCoTaskMem(paths[i]);
                }
                // The array is freed after each of its strings has been freed. If marshalling
                // throws, the remaining entries are not freed.
                Marshal.FreeCoTaskMem((IntPtr)paths);
                return strs;
            }
        }

        /// <summary>
        /// Deletes the volume
        /// </summary>
        /// <param name="force"></param>
        public void Delete(bool force)
        {
            try
            {
                Instance.Delete(force);
            }
            catch(COMException ex)
            {
                if (ex.ErrorCode == VdsDeviceInUseException.InUseErrorCode)
                {
                    throw new VdsDeviceInUseException();
                }
                throw;
            }
        }

        /// <summary>
        /// The size maps to a cluster size in bytes. For example, 1.5 GiB is at most 2048 M, so it
        /// gets 2048, and 20 TiB gets 8192.
        /// </summary>
        private uint GetDefaultClusterSize(ulong sizeInBytes)
        {
            const ulong M = 1024 * 1024;
            const ulong T = 1024 * 1024 * M;
            if (sizeInBytes <= 512 * M)
            {
                return 512;
            }
            if (sizeInBytes <= 1024 * M)
            {
                return 1024;
            }
            if (sizeInBytes <= 2048 * M)
            {
                return 2048;
            }
            if (sizeInBytes <= 16 * T)
            {
                return 4096;
            }
            if (sizeInBytes <= 32 * T)
            {
                return 8192;
            }
            if (sizeInBytes <= 64 * T)
            {
                return 16384;
            }
            if (sizeInBytes <= 128 * T)
            {
                return 32768;
            }
            return 65536;
        }

        private InputDisk GetExtendParameters()
        {
            InputDisk parms = new InputDisk();
            VdsPack pack = GetPack();
            // Only the first disk in the pack is searched. If the pack has no disks, disk is null
            // and the next line throws.
            VdsDisk disk = pack.GetDisks().FirstOrDefault();
            var extents = disk.GetExtents();

            parms.DiskId = disk.Id;

            //
            // Find space directly after volume with enough space for new volume
            //
            for (var i = extents.Count - 1; i > 0; --i)
            {
                if (extents[i].Type == DiskExtentType.Free &&
                    extents[i - 1].VolumeId == this.Id)
                {
                    parms.Size = extents[i].Size;
                    parms.PlexId = extents[i - 1].PlexId;
                    return parms;
                }
            }

            throw new Exception("There is no room for volume " + Id + " to grow");
        }

        private void InternalExtend(InputDisk parms)
        {
            IVdsAsync async;
            // Exactly one input disk is passed, which matches the count argument of 1.
            InputDisk[] arr = { parms };

            Instance.Extend(arr, 1, out async);
            VDS_ASYNC_OUTPUT output;
            uint hrStatus;
            async.Wait(out hrStatus, out output);
            if (hrStatus != 0)
            {
                throw new COMException("Error extending VDS volume", (int)hrStatus);
            }
            output.Release();
            Refresh();
        }
    }
}
