/*
 * Wraps one native cluster resource handle and exposes queries and changes on it through the
 * cluster API. Most queries go through InvokeControlCode, which passes caller-owned SafeBuffer or
 * PropertyList buffers, grows the output buffer and retries once on ERROR_MORE_DATA, records the
 * bytes written and throws Win32Exception on failure. Callers then parse the returned buffer,
 * either as a property list or as a wide string. Open is the way in: it opens the handle, reads
 * the resource type once and caches it in TypeName, and the disk and CSV methods check that value.
 * The instance owns the handle and closes it in DisposeUnManaged, while owner-node and dependency
 * listings use the nested ResourceEnumerator lazily through iterators.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.HostUtilities.DiskDiscovery;

namespace SnapDrive.HostUtilities.ClusApi
{
    public class Resource : PelnetiaDisposableBase
    {
        /// <summary>
        /// Native handle owned by this instance; other instances read it directly when adding or
        /// removing dependencies, and it is zeroed after disposal.
        /// </summary>
        internal IntPtr hResource;

        public string Name { get; set; }
        public string TypeName { get; set; }


        /// <summary>
        /// Takes ownership of hRes, which is closed on dispose, so callers must not close it
        /// themselves.
        /// </summary>
        internal Resource(IntPtr hRes, string ResourceName, string typeName)
        {
            this.hResource = hRes;
            this.Name = ResourceName;
            this.TypeName = typeName;
        }

        /// <summary>
        /// Gets the resource's id.
        /// </summary>
        /// <returns>The resource's id.</returns>
        /// <exception cref="System.ComponentModel.Win32Exception">An exception occured
        /// in the Win32 ClusterResourceControl() function.</exception>
        public Guid GetId()
        {
            // The 160-byte starting size is only a first guess; if the result is larger,
            // InvokeControlCode reallocates the buffer and repeats the call.
            using (SafeBuffer idRawBuffer = new SafeBuffer(160))
            {
                InvokeControlCode(0x01000039u, null, idRawBuffer);
                string id = idRawBuffer.ToWStringValue();
                // The output is parsed as GUID text, so an empty or malformed string makes the
                // Guid constructor throw FormatException.
                return new Guid(id);
            }
        }

        public void SetPrivateProperty(ClusterProperty property)
        {
            // Wraps the single property in a one-element array so that every setter shares the
            // same serialization path.
            SetPrivateProperties(new ClusterProperty[] { property });
        }

        public void SetPrivateProperty(string Name, string Value)
        {
            // Strings are sent as FormatSz list values and numbers as Dword, which decides how
            // PropertyList encodes the value.
            ClusterProperty p = new ClusterProperty
            {
                Name = Name,
                PropertyFormat = CLUSTER_PROPERTY_FORMAT.FormatSz,
                PropertyType = CLUSTER_PROPERTY_TYPE.CLUSPROP_TYPE_LIST_VALUE,
                Value = Value
            };

            SetPrivateProperty(p);
        }

        public void SetPrivateProperty(string Name, UInt32 Value)
        {
            ClusterProperty p = new ClusterProperty
            {
                Name = Name,
                PropertyFormat = CLUSTER_PROPERTY_FORMAT.Dword,
                PropertyType = CLUSTER_PROPERTY_TYPE.CLUSPROP_TYPE_LIST_VALUE,
                Value = Value
            };

            SetPrivateProperty(p);
        }

        public void SetPrivateProperties(System.Collections.Generic.IList<ClusterProperty> properties)
        {
            // Properties are serialized into a 4096-byte list, and UsedSize is passed as the input
            // length, so only the bytes actually written are sent.
            var pl = new PropertyList(4096);
            pl.SetProperties(properties);
            UInt32 bytesReturned;
            // Calls the native function directly rather than InvokeControlCode, with no output
            // buffer and a zero output size.
            ClusterInvoke.ClusterResourceControl(hResource, IntPtr.Zero, (uint)ControlCodes.CLUSCTL_RESOURCE_SET_PRIVATE_PROPERTIES,
                                        pl.Buffer, pl.UsedSize, IntPtr.Zero, 0, out bytesReturned);
        }

        public System.Collections.Generic.IList<ClusterProperty> GetPrivateProperties()
        {
            return GetProperties(ControlCodes.CLUSCTL_RESOURCE_GET_PRIVATE_PROPERTIES);
        }

        public System.Collections.Generic.IList<ClusterProperty> GetReadOnlyPrivateProperties()
        {
            return GetProperties(ControlCodes.CLUSCTL_RESOURCE_GET_RO_PRIVATE_PROPERTIES);
        }

        public System.Collections.Generic.IList<ClusterProperty> GetCommonProperties()
        {
            return GetProperties(ControlCodes.CLUSCTL_RESOURCE_GET_COMMON_PROPERTIES);
        }

        public System.Collections.Generic.IList<ClusterProperty> GetReadOnlyCommonProperties()
        {
            return GetProperties(ControlCodes.CLUSCTL_RESOURCE_GET_RO_COMMON_PROPERTIES);
        }

        private System.Collections.Generic.IList<ClusterProperty> GetProperties(uint controlCode)
        {
            // Starts at 16384 bytes; a larger result reaches InvokeControlCode as ERROR_MORE_DATA
            // and the list is grown before it is parsed.
            using (PropertyList pl = new PropertyList(16384))
            {
                InvokeControlCode(controlCode, null, pl);
                return pl.GetProperties();
            }
        }

        /// <summary>
        /// Performs an IOCTL on the cluster resource.
        /// </summary>
        /// <param name="ControlCode">The control code to perform.</param>
        /// <param name="inBuffer">The buffer to pass as input.</param>
        /// <param name="outBuffer">The buffer to receive the output from the operation.</param>
        /// <exception cref="System.ComponentModel.Win32Exception">An exception occured
        /// in the Win32 ClusterResourceControl() function.</exception>
        public void InvokeControlCode(uint ControlCode, SafeBuffer inBuffer, SafeBuffer outBuffer)
        {
            // A null buffer maps to size zero and IntPtr.Zero, so control codes that take no input
            // or give no output can be called with null.
            UInt32 cbInBufferSize = (UInt32)(inBuffer != null ? inBuffer.BufferSize : 0);
            IntPtr inBufferPtr = (inBuffer != null ? inBuffer.Buffer : IntPtr.Zero);
            UInt32 cbOutBufferSize = (UInt32)(outBuffer != null ? outBuffer.BufferSize : 0);
            IntPtr outBufferPtr = (outBuffer != null ? outBuffer.Buffer : IntPtr.Zero);
            UInt32 BytesReturned = 0;

            UInt32 result = ClusterInvoke.ClusterResourceControl(hResource, IntPtr.Zero, (uint)ControlCode,
                                inBufferPtr, cbInBufferSize, outBufferPtr, cbOutBufferSize, out BytesReturned);

            // Example: a 160-byte output buffer for a 300-byte result makes the first call report
            // 300 in BytesReturned; the buffer is reallocated to 300 and the call is repeated
            // once. If the second call also fails, the code falls through to the throw below.
            if (result == (UInt32)ErrorCode.ERROR_MORE_DATA && outBuffer != null)
            {
                outBuffer.Reallocate(BytesReturned, false);
                cbOutBufferSize = (UInt32)outBuffer.BufferSize;
                outBufferPtr = outBuffer.Buffer;
                result = ClusterInvoke.ClusterResourceControl(hResource, IntPtr.Zero, (uint)ControlCode,
                    inBufferPtr, cbInBufferSize, outBufferPtr, cbOutBufferSize, out BytesReturned);
            }

            // UsedSize is set even when the call failed, so it always reflects the byte count of
            // the last call.
            if (outBuffer != null)
            {
                outBuffer.UsedSize = BytesReturned;
            }

            // Any non-success code, including a second ERROR_MORE_DATA, becomes a Win32Exception
            // that carries the native code.
            if (result != (UInt32)ErrorCode.ERROR_SUCCESS)
            {
                throw new System.ComponentModel.Win32Exception((int)result);
            }
        }

        /// <summary>
        /// Uses the StringBuilder form of the control call with a 256-character capacity, and any
        /// non-success result, such as a type name that does not fit, raises a plain Exception
        /// rather than a Win32Exception.
        /// </summary>
        static string getTypeName(IntPtr hResource)
        {
            UInt32 nameLength = 256;
            StringBuilder name = new StringBuilder((int)nameLength);
            UInt32 requiredLength;
            UInt32 result = ClusterInvoke.ClusterResourceControl_StringOut(hResource, IntPtr.Zero,
                            ControlCodes.CLUSCTL_RESOURCE_GET_RESOURCE_TYPE,
                            IntPtr.Zero, 0, name, nameLength, out requiredLength);
            if (result != (uint)ErrorCode.ERROR_SUCCESS)
            {
                throw new Exception(string.Format("Unexpected return from ClusterResourceControl ({0} - {0:X}", result));
            }
            return name.ToString();
        }

        protected override void DisposeManaged()
        {
        }

        /// <summary>
        /// Checking for zero before closing and zeroing afterwards mean a second dispose does not
        /// close the handle again.
        /// </summary>
        protected override void DisposeUnManaged()
        {
            if (hResource != IntPtr.Zero)
                ClusterInvoke.CloseClusterResource(hResource);
            hResource = IntPtr.Zero;
        }

        /// <summary>
        /// Returns null for resources that are not physical disks, for any failure of the control
        /// call and for an empty result. Otherwise it returns the wide string written for the given
        /// partition.
        /// </summary>
        public String GetVMPPathInfo(uint partitionNumber)
        {
            if (this.TypeName != "Physical Disk")
                return null;

            using (SafeBuffer buffer = new SafeBuffer(512))
            {
                // The partition number is sent as a 4-byte input buffer.
                using (SafeBuffer inBuffer = SafeBuffer.FromUInt32(partitionNumber))
                {
                    try
                    {
                        InvokeControlCode(0x01000211u, inBuffer, buffer);
                    }
                    catch (Exception)
                    {
                        // The exception is swallowed, so for the caller a failed query looks the
                        // same as no path.
                        return null;
                    }
                    string vmpPath = buffer.ToWStringValue();
                    if (string.IsNullOrEmpty(vmpPath))
                        return null;
                    return vmpPath;
                }
            }
        }

        /// <summary>
        /// Looks only at the first partition and only when its device name is not a drive letter.
        /// hostDisk is changed only when a non-empty path comes back, so in every other case its
        /// IsVMP and HostDrivePath keep their earlier values.
        /// </summary>
        public void SetVMPAttributes(DiskInfo diskInfo, DiskResource hostDisk)
        {
            if ((diskInfo.partitionInfo != null) &&
                (diskInfo.partitionInfo.Count() > 0) &&
                (!SnapDrive.Pelnetia.Common.Infrastructure.Utils.SANMountUtils.IsItADriveLetter(diskInfo.partitionInfo[0].szDeviceName)))
            {
                string deviceVmpPath = GetVMPPathInfo(diskInfo.partitionInfo[0].PartitionNumber);
                if (String.IsNullOrEmpty(deviceVmpPath) == false)
                {
                    hostDisk.IsVMP = true;
                    hostDisk.HostDrivePath = deviceVmpPath;
                }
            }
        }
        /// <summary>
        /// Gets the disk info for this resource.
        /// </summary>
        /// <returns>The disk info at the time the call is made.</returns>
        /// <exception cref="System.ComponentModel.Win32Exception">An exception occured
        /// in the Win32 ClusterResourceControl() function.</exception>
        public DiskInfo GetDiskInfo()
        {
            // Non-disk resources get null rather than an empty DiskInfo, so callers must check for
            // null.
            if (TypeName != "Physical Disk")
                return null;

            DiskInfo info = new DiskInfo();
            using (PropertyList pl = new PropertyList(
                4 * 1024))
            {
                // make the ioctl request
                InvokeControlCode(ControlCodes.CLUSCTL_RESOURCE_STORAGE_GET_DISK_INFO_EX, null, pl);

                // parse
                pl.Reset();
                // Walks the list entry by entry, and each entry's type picks the field it fills.
                // Unknown types are skipped by MoveNext. A repeated scalar type overwrites the
                // earlier value, while partition entries build up in list order. Fields with no
                // entry keep their defaults, for example GptGuid null and MbrSignature 0.
                while (pl.IsEndmarker == false)
                {
                    switch (pl.PropertyType)
                    {
                        case CLUSTER_PROPERTY_TYPE.CLUSPROP_TYPE_DISK_GUID:
                            info.GptGuid = new Guid((string)pl.GetValue());
                            break;

                        case CLUSTER_PROPERTY_TYPE.CLUSPROP_TYPE_SIGNATURE:
                            info.MbrSignature = (UInt32)pl.GetValue();
                            break;

                        case CLUSTER_PROPERTY_TYPE.CLUSPROP_TYPE_SCSI_ADDRESS:
                            info.ScsiAddress = (UInt32)pl.GetValue();
                            break;

                        case CLUSTER_PROPERTY_TYPE.CLUSPROP_TYPE_DISK_NUMBER:
                            info.DiskNumber = (UInt32)pl.GetValue();
                            break;

                        case CLUSTER_PROPERTY_TYPE.CLUSPROP_TYPE_DISK_SIZE:
                            info.Size = (UInt64)pl.GetValue();
                            break;

                        case CLUSTER_PROPERTY_TYPE.CLUSPROP_TYPE_PARTITION_INFO_EX:
                            info.partitionInfo.Add(pl.GetValueStruct<CLUS_PARTITION_INFO_EX>());
                            break;
                    };
                    pl.MoveNext();
                }
            }
            return info;
        }

        /// <summary>
        /// Gets the CSV info for this resource.
        /// </summary>
        /// <returns>The CSV info at the time the call is made.</returns>
        /// <exception cref="System.ComponentModel.Win32Exception">An exception occured
        /// in the Win32 ClusterResourceControl() function.</exception>
        public System.Collections.Generic.IList<CLUS_CSV_VOLUME_INFO> GetCsvInfo()
        {
            // Non-disk resources get null. Disk resources always get a list, which may be empty.
            if (TypeName != "Physical Disk")
                return null; 

            System.Collections.Generic.IList<CLUS_CSV_VOLUME_INFO> volumeInfoList = new System.Collections.Generic.List<CLUS_CSV_VOLUME_INFO>();

            using (PropertyList pl = new PropertyList(4 * 1024))
            {
                // make the ioctl request
                UInt32 result = ClusterInvoke.ClusterResourceControl(hResource, IntPtr.Zero,
                    (UInt32)ControlCodes.CLUSCTL_RESOURCE_STORAGE_GET_SHARED_VOLUME_INFO, IntPtr.Zero, 0,
                    pl.Buffer, pl.BufferSize, out pl.UsedSize);

                // Any failure returns the still-empty list instead of throwing.
                if (result != (UInt32)ErrorCode.ERROR_SUCCESS)
                    return volumeInfoList;

                // parse
                pl.Reset();
                while (pl.IsEndmarker == false)
                {
                    // Each entry is read as one CLUS_CSV_VOLUME_INFO structure and added in list
                    // order.
                    var volumeInfo = pl.GetValueStruct<CLUS_CSV_VOLUME_INFO>();
                    volumeInfoList.Add(volumeInfo);
                    pl.MoveNext();
                };
            }
            return volumeInfoList;
        }

        /// <summary>
        /// Opens the resource's registry key
        /// </summary>
        /// <returns>The resource's registry key.</returns>
        /// <exception cref="System.ComponentModel.Win32Exception">An exception occured
        /// in the Win32 ClusterResourceControl() function.</exception>
        public ClusterRegistryKey OpenRegistryKey()
        {
            // Opens the key with full access. The returned ClusterRegistryKey takes the handle, so
            // the caller is responsible for it.
            IntPtr hKey = ClusterInvoke.GetClusterResourceKey(hResource, (uint)ClusterRegistrySam.KEY_ALL_ACCESS);
            if (hKey == IntPtr.Zero)
            {
                // The parameterless Win32Exception picks up the last Win32 error, which keeps the
                // native reason as the inner exception.
                throw new Exception("Unable to open cluster resource registry key",
                    new System.ComponentModel.Win32Exception());
            }
            return new ClusterRegistryKey(hKey);
        }

        /// <summary>
        /// Returns null when the resource cannot be opened. Otherwise it reads the type once here,
        /// and exceptions from getTypeName propagate to the caller.
        /// </summary>
        public static Resource Open(IntPtr hCluster, string ResourceName)
        {
            IntPtr hRes = ClusterInvoke.OpenClusterResource(hCluster, ResourceName);
            if (hRes == IntPtr.Zero)
            {
                return null;
            }

            string typeName = getTypeName(hRes);

            return new Resource(hRes, ResourceName, typeName);
        }

        public void Online()
        {
            ClusterInvoke.OnlineClusterResource(hResource);
        }

        public void Offline()
        {
            ClusterInvoke.OfflineClusterResource(hResource);
        }

        /// <summary>
        /// Snapshot of the resource's state and its current node and group at the time GetStatus is
        /// called.
        /// </summary>
        public class Status
        {
            public string NodeName;
            public string GroupName;
            public CLUSTER_RESOURCE_STATE State;
        }

        public Status GetStatus()
        {
            Status ret = new Status();
            // Both name buffers hold 256 characters and are passed by reference with their
            // lengths. The state comes from the return value and the names come from whatever the
            // native call wrote.
            UInt32 nodeLength = 256;
            UInt32 groupLength = 256;
            StringBuilder nodeName = new StringBuilder((int)nodeLength);
            StringBuilder groupName = new StringBuilder((int)groupLength);
            ret.State = ClusterInvoke.GetClusterResourceState(hResource, nodeName, ref nodeLength, groupName, ref groupLength);
            ret.GroupName = groupName.ToString();
            ret.NodeName = nodeName.ToString();

            return ret;
        }

        /// <summary>
        /// Adapts the resource enumeration functions to EnumeratorBase, which opens the enumeration
        /// in its constructor and stores it in hEnumerator. Enumerate, GetCount and Close pass that
        /// handle through.
        /// </summary>
        public class ResourceEnumerator : EnumeratorBase
        {
            public ResourceEnumerator(IntPtr hResource, CLUSTER_RESOURCE_ENUM objectType)
                : base(ClusterInvoke.ClusterResourceOpenEnum(hResource, objectType))
            {
            }

            protected override UInt32 Enumerate(ref UInt32 nameLength, StringBuilder objName, UInt32 index, out int objType)
            {
                return ClusterInvoke.ClusterResourceEnum(hEnumerator, index, out objType, objName, ref nameLength);
            }

            protected override UInt32 GetCount()
            {
                return ClusterInvoke.ClusterResourceGetEnumCount(hEnumerator);
            }

            protected override UInt32 Close()
            {
                return ClusterInvoke.ClusterResourceCloseEnum(hEnumerator);
            }
        }

        /// <summary>
        /// Filled by GetDiskInfo. Scalar fields default to zero and GptGuid to null, and
        /// partitionInfo starts as an empty list so that entries can be added without a null check.
        /// </summary>
        public class DiskInfo
        {
            public UInt32 MbrSignature;
            public Guid? GptGuid;
            public UInt32 ScsiAddress;
            public UInt32 DiskNumber;
            public UInt64 Size;
            public System.Collections.Generic.IList<CLUS_PARTITION_INFO_EX> partitionInfo = new System.Collections.Generic.List<CLUS_PARTITION_INFO_EX>();
        }


        /// <summary>
        /// Runs as an iterator, so the enumeration is opened only when iteration starts. It is
        /// closed when the loop ends or when the consumer disposes the enumerator early, and each
        /// new iteration opens a fresh enumeration.
        /// </summary>
        public System.Collections.Generic.IEnumerable<string> GetOwnerNodes()
        {
            using (ResourceEnumerator enumerator =
                new ResourceEnumerator(hResource,
                    CLUSTER_RESOURCE_ENUM.CLUSTER_RESOURCE_ENUM_NODES))
            {
                foreach (EnumeratorBase.Item item in enumerator.GetItems())
                {
                    yield return item.Name;
                }
            }
        }

        /// <summary>
        /// Passes the node's own native handle, so the node must still be open.
        /// </summary>
        public void AddOwnerNode(ClusterNode node)
        {
            ClusterInvoke.AddClusterResourceNode(hResource, node.hNode);
        }

        public void RemoveOwnerNode(ClusterNode node)
        {
            ClusterInvoke.RemoveClusterResourceNode(hResource, node.hNode);
        }

        /// <summary>
        /// Makes this resource depend on provider; both handles must still be open.
        /// </summary>
        public void AddResourceThisDependsOn(Resource provider)
        {
            ClusterInvoke.AddClusterResourceDependency(hResource, provider.hResource);
        }

        public void RemoveResourceThisDependsOn(Resource provider)
        {
            ClusterInvoke.RemoveClusterResourceDependency(hResource, provider.hResource);
        }

        public void MoveResourceToGroup(Group destination)
        {
            ClusterInvoke.ChangeClusterResourceGroup(hResource, destination.hGroup);
        }

        /// <summary>
        /// Same lazy pattern as GetOwnerNodes, listing the resources this one depends on.
        /// </summary>
        public System.Collections.Generic.IEnumerable<string> GetResourcesThisDependsOn()
        {
            using (ResourceEnumerator enumerator =
                new ResourceEnumerator(hResource,
                    CLUSTER_RESOURCE_ENUM.CLUSTER_RESOURCE_ENUM_DEPENDS))
            {
                foreach (EnumeratorBase.Item item in enumerator.GetItems())
                {
                    yield return item.Name;
                }
            }
        }

        /// <summary>
        /// Same lazy pattern, listing the resources that depend on this one.
        /// </summary>
        public System.Collections.Generic.IEnumerable<string> GetResourcesThatDependOnThis()
        {
            using (ResourceEnumerator enumerator =
                new ResourceEnumerator(hResource,
                       CLUSTER_RESOURCE_ENUM.CLUSTER_RESOURCE_ENUM_PROVIDES))
            {
                foreach (EnumeratorBase.Item item in enumerator.GetItems())
                {
                    yield return item.Name;
                }
            }
        }

        public void Delete()
        {
            ClusterInvoke.DeleteClusterResource(this.hResource);
        }

        /// <summary>
        /// The explicit numbers are what SetVmNextOfflineAction sends, cast to uint, so the values
        /// must stay as they are.
        /// </summary>
        public enum VmOfflineAction : uint
        {
            TurnOff = 0,
            Save = 1,
            Shutdown = 2,
            ForceShutdown = 3
        }

#pragma warning disable 108

        public void SetVmNextOfflineAction(VmOfflineAction action)
#pragma warning restore 108
        {
            // The action is sent as a 4-byte input with no output buffer.
            using (SafeBuffer inBuffer = SafeBuffer.FromUInt32((uint)action))
            {
                InvokeControlCode(
                    0x01600014u,
                    inBuffer,
                    null);
            }
        }

        /// <summary>
        /// Disable the direct IO on the CSV if it is not disabled already.
        /// </summary>
        /// <returns>Volume name of the CSV.</returns>
        public string DisableCsvDirectIo()
        {
            // Works on the first CSV volume only. Null (not a disk) and an empty list (query
            // failed or no volumes) both end in InvalidOperationException.
            IList<CLUS_CSV_VOLUME_INFO> csvInfo = GetCsvInfo();

            if (csvInfo == null || csvInfo.Count == 0)
            {
                throw new InvalidOperationException("Resource '" + Name + "' is not a CSV");
            }

            // The volume name is sent as a wide-string input.
            using (SafeBuffer inBuffer = SafeBuffer.FromWString(csvInfo[0].szVolumeName))
            {
                using (SafeBuffer outBuffer = new SafeBuffer(256))
                {
                    // The 256-byte output grows on demand, and its wide-string content is returned
                    // as the volume name.
                    InvokeControlCode(0x0140028Eu, inBuffer, outBuffer);
                    return outBuffer.ToWStringValue();
                }
            }
        }


        /// <summary>
        /// Enable the direct IO on the CSV.
        /// </summary>
        public void EnableCsvDirectIo()
        {
            // Applies the same first-volume rule and the same exceptions as DisableCsvDirectIo.
            IList<CLUS_CSV_VOLUME_INFO> csvInfo = GetCsvInfo();

            if (csvInfo == null || csvInfo.Count == 0)
            {
                throw new InvalidOperationException("Resource '" + Name + "' is not a CSV");
            }

            using (SafeBuffer inBuffer = SafeBuffer.FromWString(csvInfo[0].szVolumeName))
            {
                using (SafeBuffer outBuffer = new SafeBuffer(256))
                {
                    InvokeControlCode(0x0140028Au, inBuffer, outBuffer);
                }
            }
        }
        /// <summary>
        /// Starts the migration on the VM.
        /// </summary>
        public void VmStartMigration(string destinationNode)
        {
            // The destination node name is sent as a wide-string input with no output buffer.
            using (SafeBuffer inBuffer = SafeBuffer.FromWString(destinationNode))
            {
                InvokeControlCode(
                    0x01600004u,
                    inBuffer,
                    null);
            }
        }

        /// <summary>
        /// Cancels the migration on the VM.
        /// </summary>
        public void VmCancelMigration()
        {
            // Sends the control code with no input and no output, and failures still throw
            // Win32Exception.
            InvokeControlCode(
                0x01600008u,
                null,
                null);
        }
    }
}
