namespace SnapDrive.HostUtilities.Vds
{
    using System;
    using System.ComponentModel;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Managed wrapper over a VDS virtual disk. The property getters read a snapshot taken by
    /// Refresh, so they go stale until Refresh is called again.
    /// </summary>
    public class VdsVDisk
    {
        private VDiskProperties _properties;
        internal IVdsVDisk Instance;
        private IVdsVdProvider _provider;

        // Initialises this instance (called by VdsVDiskProvider)
        internal VdsVDisk(IVdsVDisk instance, IVdsVdProvider provider)
        {
            // Instance must be set before Refresh, which reads properties through it.
            Instance = instance;
            _provider = provider;
            Refresh();
        }

        /// <summary>
        /// The VirtDisk entry points return a Win32 error code, where zero means success. The
        /// callers turn any other value into a Win32Exception.
        /// </summary>
        [DllImport("VirtDisk.dll")]
        internal static extern uint OpenVirtualDisk(
            ref VirtualStorageType VirtualStorageType,
            [MarshalAs(UnmanagedType.LPWStr)] string Path,
            VDiskAccessMask VirtualDiskAccessMask,
            OpenVDiskFlags Flags,
            ref OpenVDiskParameters Parameters,
            out IntPtr Handle);

        [DllImport("VirtDisk.dll")]
        internal static extern uint DetachVirtualDisk(
            IntPtr VirtualDiskHandle,
            DetachVDiskFlags Flags,
            uint ProviderSpecificFlags);

        [DllImport("VirtDisk.dll")]
        internal static extern uint AttachVirtualDisk(
            IntPtr VirtualDiskHandle,
            IntPtr SecurityDescriptor,
            AttachVDiskFlags Flags,
            uint ProviderFlags,
            ref AttachVDiskParameters Parameters,
            IntPtr Overlapped);

        /// <summary>
        /// The UUID of the VDisk
        /// </summary>
        public Guid Id
        {
            get { return _properties.Id; }
        }

        /// <summary>
        /// The <see cref="VDiskState"/> of this VDisk
        /// </summary>
        public VDiskState State
        {
            get { return _properties.State; }
        }

        /// <summary>
        /// The <see cref="VirtualStorageType"/> of the Device
        /// </summary>
        public VirtualStorageType DeviceType
        {
            get { return _properties.VirtualDeviceType; }
        }

        /// <summary>
        /// The virtual size of the disk
        /// (ie in the size that it will appear to the host)
        /// </summary>
        public ulong VirtualSize
        {
            get { return _properties.VirtualSize; }
        }

        /// <summary>
        /// The physical size of the disk
        /// (ie the physical size of the VHD file)
        /// </summary>
        public ulong PhysicalSize
        {
            get { return _properties.PhysicalSize; }
        }

        /// <summary>
        /// The path to the VHD file
        /// </summary>
        public string Path
        {
            get { return _properties.Path; }
        }

        /// <summary>
        /// Only valid if the Disk is attached
        /// </summary>
        public string DeviceName
        {
            get { return _properties.DeviceName; }
        }

        /// <summary>
        /// The DiskFlags of this VDisk
        /// </summary>
        public DependentDiskFlags DiskFlag
        {
            get { return _properties.DiskFlag; }
        }
        
        /// <summary>
        /// True if it is a differencing VHD (ie has a different parent)
        /// </summary>
        public bool IsChild
        {
            get { return _properties.IsChild; }
        }

        /// <summary>
        /// If this is a differencing VHD (<see cref="IsChild"/>), this property
        /// will give the path to the parent disk
        /// </summary>
        public string ParentPath
        {
            get { return _properties.ParentPath; }
        }


        /* ================== */

        /// <summary>
        /// Sets _properties to the current value of <see cref="Instance"/>
        /// </summary>
        public void Refresh()
        {
            // This overwrites the whole cached property block. Every getter on this class reads
            // from that block.
            Instance.GetProperties(out _properties);
        }

        /// <summary>
        /// This asks the COM object directly rather than reading the cached DeviceName, so it
        /// reflects the current attach state.
        /// </summary>
        public string GetHostDevicename()
        {
            string name;
            Instance.GetDeviceName(out name);
            return name;
        }

        /// <summary>
        /// Gets the <see cref="VdsVolume"/> attached to the host (i.e. Dom 0).
        /// </summary>
        public VdsVolume GetHostVolume()
        {
            IVdsVolume volume;
            Instance.GetHostVolume(out volume);
            // The wrapper refreshes its properties in its constructor, so a failed volume lookup
            // surfaces here as an exception.
            return new VdsVolume(volume);
        }

        /// <summary>
        /// Retrieves the <see cref="VdsDisk"/> that relates to this VDisk.
        /// May return null if the Disk is not attached
        /// </summary>
        public VdsDisk ToDisk()
        {
            IVdsDisk disk = null;
            try
            {
                // Any failure is swallowed and turned into a null return. Callers cannot tell "not
                // attached" apart from any other error.
                _provider.GetDiskFromVDisk(Instance, out disk);
                return new VdsDisk(disk);
            }
            catch
            {
                // throws an exception if the disk is not attached
            }
            return null;
        }

        /// <summary>
        /// Attaches a VDisk from the given path to the host
        /// (ie the Dom 0 guest).
        /// This method will return as soon as the device is attached.
        /// <para>
        /// <note type="attention">If the VDisk is expanded
        /// <see cref="VdsVDiskProvider.AttachVDisk(string,int)"/> should be used instead.
        /// </note>
        /// </para>
        /// </summary>
        public static void Attach(string path)
        {
            uint hr;

            OpenVDiskParameters openVDiskParam = new OpenVDiskParameters();
            AttachVDiskParameters para = new AttachVDiskParameters();

            para.Version = 1;
            openVDiskParam.Version = 1;
            // The read/write depth of 1 covers only this file, not any parent in a differencing
            // chain.
            openVDiskParam.RWDepth = 1;

            IntPtr vhdHandle;

            VirtualStorageType vst = new VirtualStorageType();
            vst.VendorId = VirtualStorageType.VendorMicrosoft;
            // The storage type is fixed to the Vhd device type, whatever the file at the path
            // actually is.
            vst.DeviceId = VirtualDeviceType.Vhd;

            hr = OpenVirtualDisk(ref vst, path, VDiskAccessMask.AttachRW, OpenVDiskFlags.None, ref openVDiskParam, out vhdHandle);
            if (hr != 0)
            {
                throw new Win32Exception((int)hr);
            }
            try
            {
                // With PermanentLifetime the disk stays attached after the handle is closed in the
                // finally block. Without that flag, closing the handle would detach it again.
                hr = AttachVirtualDisk(vhdHandle, IntPtr.Zero, AttachVDiskFlags.PermanentLifetime, 0, ref para, IntPtr.Zero);
                if (hr != 0)
                {
                    throw new Win32Exception((int)hr);
                }
            }
            finally
            {
                // This always runs, so the open handle is released even when the attach fails.
                DllImports.CloseHandle(vhdHandle);
            }
        }

        /// <summary>
        /// Detaches a previously attached VDisk.
        /// <note type="warning">Once called,
        /// this instance of <see cref="VdsVDisk"/> is no longer valid.
        /// </note>
        /// </summary>
        public void Detach()
        {
            uint hr;

            OpenVDiskParameters param = new OpenVDiskParameters();
            param.Version = 1;
            param.RWDepth = 1;

            IntPtr vhdHandle;
            // Detach reuses the cached device type and path. Refresh must not fail beforehand, or
            // these values are stale.
            hr = OpenVirtualDisk(ref _properties.VirtualDeviceType, this.Path, VDiskAccessMask.Detach, OpenVDiskFlags.None, ref param, out vhdHandle);
            if (hr != 0)
            {
                throw new Win32Exception((int)hr);
            }
            try
            {
                // release com object
                Marshal.ReleaseComObject(this.Instance);

                // and detach
                hr = DetachVirtualDisk(vhdHandle, DetachVDiskFlags.None, 0);
                // The COM object has already been released at this point, so even if detaching
                // fails, this instance is unusable.
                if (hr != 0)
                {
                    throw new Win32Exception((int)hr);
                }
            }
            finally
            {
                DllImports.CloseHandle(vhdHandle);
            }
        }
    }
}
