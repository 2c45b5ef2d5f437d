/*
 * Wraps an open cluster group handle, from Open or passed to the constructor, and forwards each
 * operation to a ClusterInvoke call on that handle. State changes such as online, offline, move,
 * rename and preferred nodes throw Win32Exception on a nonzero result; online, offline and move
 * also accept the pending code. Resource and preferred-node names are streamed lazily through
 * GroupEnumerator. The four property getters fill a PropertyList through ClusterGroupControl and
 * cache the parsed list on the instance. Disposing the Group closes its handle, so calls that use
 * the handle must come first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using SnapDrive.Pelnetia.Common.Infrastructure;

namespace SnapDrive.HostUtilities.ClusApi
{
    public class Group : PelnetiaDisposableBase
    {
        const int ERROR_IO_PENDING = 997;


        /// <summary>
        /// Handle used by every cluster call here and handed to GroupEnumerator; it is closed on
        /// disposal when nonzero.
        /// </summary>
        internal IntPtr hGroup;

        string _name;
        public string Name { get { return _name; } }

        /// <summary>
        /// The Group takes over the handle: disposing it closes hGroup, so the caller should not
        /// close the handle separately.
        /// </summary>
        public Group(IntPtr hGroup, string groupName)
        {
            this.hGroup = hGroup;
            this._name = groupName;
        }

        public static Group Open(IntPtr hCluster, string groupName)
        {
            IntPtr hGroup = ClusterInvoke.OpenClusterGroup(hCluster, groupName);
            if (hGroup == IntPtr.Zero)
            {
                throw new System.ComponentModel.Win32Exception("Unable to open Cluster Group: " + groupName);
            }
            return new Group(hGroup, groupName);
        }

        public class Status
        {
            public string NodeName;
            public CLUSTER_GROUP_STATE State;
        }
        public Group.Status GetStatus()
        {
            Group.Status status = new Group.Status();
            // Capacity in characters, passed by reference together with a builder of the same
            // capacity.
            uint NodeNameLength = 256;
            StringBuilder NodeName = new StringBuilder((int)NodeNameLength);
            status.State = ClusterInvoke.GetClusterGroupState(hGroup, NodeName, ref NodeNameLength);
            status.NodeName = NodeName.ToString();
            return status;
        }

        public void Online()
        {
            uint result = ClusterInvoke.OnlineClusterGroup(hGroup, IntPtr.Zero);
            // Treat ERROR_IO_PENDING(997) as success as the method will be asynchronous
            if (result != ERROR_IO_PENDING && result != 0)
            {
                // Any other nonzero code is raised with that code as its native error.
                throw new Win32Exception((int)result);
            }
        }

        public void Offline()
        {
            uint result = ClusterInvoke.OfflineClusterGroup(hGroup);
            // Treat ERROR_IO_PENDING(997) as success as the method will be asynchronous
            if (result != ERROR_IO_PENDING && result != 0)
            {
                throw new Win32Exception((int)result);
            }
        }

        public void Move(ClusterNode destination)
        {
            // A null destination sends a zero handle rather than throwing.
            IntPtr hDestinationNode = (destination != null) ? destination.hNode : IntPtr.Zero;
            uint result = ClusterInvoke.MoveClusterGroup(hGroup, hDestinationNode);
            // Treat ERROR_IO_PENDING(997) as success as the method will be asynchronous
            if(result != ERROR_IO_PENDING && result != 0)
            {
                throw new Win32Exception((int)result);
            }
        }

        public void SetName(string newName)
        {
            uint result = ClusterInvoke.SetClusterGroupName(hGroup, newName);
            if (result != 0)
            {
                throw new Win32Exception((int)result);
            }
            // The cached name changes only after the call succeeds, so Name keeps the old value on
            // failure.
            _name = newName;
        }

        public void SetPreferredNodes(IList<ClusterNode> preferredNodes)
        {
            // The array keeps the list's order. An empty list sends a count of 0, and a null list
            // throws from Select before any call is made.
            IntPtr[] hPreferredNodes = preferredNodes.Select(n => n.hNode).ToArray();
            uint result = ClusterInvoke.SetClusterGroupNodeList(
                this.hGroup,
                (uint)hPreferredNodes.Length,
                hPreferredNodes
            );
            if (result != 0)
            {
                throw new Win32Exception((int)result);
            }
        }

        /// <summary>
        /// Iterator method: the enumerator is opened on the first MoveNext and closed when the
        /// foreach ends or is disposed early, so iteration must happen before the Group is
        /// disposed.
        /// </summary>
        public IEnumerable<string> GetResourceNames()
        {
            using (var enumerator = new GroupEnumerator(this.hGroup, CLUSTER_GROUP_ENUM.CLUSTER_GROUP_ENUM_CONTAINS))
            {
                foreach (var item in enumerator.GetItems())
                {
                    yield return item.Name;
                }
            }
        }

        public IEnumerable<string> GetPreferredNodes()
        {
            using (var enumerator = new GroupEnumerator(this.hGroup, CLUSTER_GROUP_ENUM.CLUSTER_GROUP_ENUM_NODES))
            {
                foreach (var item in enumerator.GetItems())
                {
                    yield return item.Name;
                }
            }
        }

        /// <summary>
        /// Caches on first success only; a failed read returns null, which is not cached, so the
        /// next call tries again. A cached list is not refreshed after later changes.
        /// </summary>
        public IList<ClusterProperty> GetPrivateProperties()
        {
            if (privateProps == null)
            {
                privateProps = GetProperties(ControlCodes.CLUSCTL_GROUP_GET_PRIVATE_PROPERTIES);
            }
            return privateProps;
        }

        public IList<ClusterProperty> GetReadOnlyPrivateProperties()
        {
            if (readonlyPrivateProps == null)
            {
                readonlyPrivateProps = GetProperties(ControlCodes.CLUSCTL_GROUP_GET_RO_PRIVATE_PROPERTIES);
            }
            return readonlyPrivateProps;
        }

        public IList<ClusterProperty> GetCommonProperties()
        {
            if (commonProps == null)
            {
                commonProps = GetProperties(ControlCodes.CLUSCTL_GROUP_GET_COMMON_PROPERTIES);
            }
            return commonProps;
        }

        public IList<ClusterProperty> GetReadOnlyCommonProperties()
        {
            if (readonlyCommonProps == null)
            {
                readonlyCommonProps = GetProperties(ControlCodes.CLUSCTL_GROUP_GET_RO_COMMON_PROPERTIES);
            }
            return readonlyCommonProps;
        }

        public Resource CreateResource(string ResourceName, string ResourceType)
        {
            IntPtr hResouce = ClusterInvoke.CreateClusterResource(hGroup, ResourceName, ResourceType, CLUSTER_RESOURCE_CREATE_FLAGS.CLUSTER_RESOURCE_DEFAULT_MONITOR);
            if (hResouce == IntPtr.Zero)
            {
                // A zero handle raises ApplicationException naming both the resource and its type.
                throw new ApplicationException("Unable to create resource " + ResourceName + " - " + ResourceType);
            }
            var resourceQuorum = new Resource(hResouce, ResourceName, ResourceType);
            
            return resourceQuorum;
        }

        /// <summary>
        /// Per-instance caches for the four property getters; null means not yet read or last read
        /// failed.
        /// </summary>
        private IList<ClusterProperty> privateProps;
        private IList<ClusterProperty> readonlyPrivateProps;
        private IList<ClusterProperty> commonProps;
        private IList<ClusterProperty> readonlyCommonProps;

        public unsafe bool IsCoreGroup()
        {
            uint flags = 0;
            uint cbBytesReturned = 0;

            // The output buffer points at the local flags through an unsafe pointer, so exactly
            // one 4-byte value can come back.
            uint rc = ClusterInvoke.ClusterGroupControl(
                hGroup,
                IntPtr.Zero,
                50331657u,
                IntPtr.Zero,
                0,
                new IntPtr(&flags),
                sizeof(uint),
                out cbBytesReturned
            );
            if (rc != 0)
            {
                throw new Win32Exception((int)rc);
            }
            // flags starts at 0, so only a returned value of exactly 1 gives true.
            return flags == 1u;
        }

        private IList<ClusterProperty> GetProperties(uint controlCode)
        {
            // A 16384-byte buffer is freed on leaving the using block. PropertyList.GetProperties
            // copies each value into new managed objects first, so the returned list outlives the
            // buffer.
            using (var PropertyList = new PropertyList(16384))
            {
                uint rc = getPropertyBuffer(PropertyList, controlCode);
                // Any nonzero code gives null instead of throwing; the caching getters depend on
                // this.
                if (rc != 0)
                {
                    return null;
                }
                return PropertyList.GetProperties();
            }
        }
        private uint getPropertyBuffer(PropertyList propList, uint ControlCode)
        {
            // The byte count written back goes into propList.UsedSize; parsing instead walks from
            // the leading count to the end marker.
            uint rc = ClusterInvoke.ClusterGroupControl(
                hGroup,
                IntPtr.Zero,
                ControlCode,
                IntPtr.Zero,
                0,
                propList.Buffer,
                propList.BufferSize,
                out propList.UsedSize
            );
            return rc;
        }
        protected override void DisposeManaged() { }
        protected override void DisposeUnManaged()
        {
            if (hGroup != IntPtr.Zero)
            {
                ClusterInvoke.CloseClusterGroup(hGroup);
            }
        }
    }
}
