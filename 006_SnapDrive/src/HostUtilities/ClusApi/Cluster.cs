/*
 * Wraps a native cluster handle from Open and routes every query through it: node, group,
 * resource, shared-volume and resource-type names, property lists, registry keys and resource-type
 * control codes. Name listings are lazy; each opens a ClusterEnumerator for one object kind and
 * releases it when iteration ends or the caller stops early. Groups and resources opened here are
 * kept in a child list and disposed with the cluster, while nodes are left to the caller. Each of
 * the four property lists is fetched through a cluster control code into a 16384-byte buffer on
 * first request and cached from then on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;    
using SnapDrive.Pelnetia.Common.Infrastructure;
using System.ComponentModel;

namespace SnapDrive.HostUtilities.ClusApi
{
    public class Cluster : PelnetiaDisposableBase
    {
        #region Data members
        /// <summary>
        /// Native cluster handle owned by this object; it is set to zero once closed, so a second
        /// dispose does nothing.
        /// </summary>
        private IntPtr hCluster;
        /// <summary>
        /// Holds every non-null group and resource handed out by GetGroup or GetResource (and so
        /// also by GetGroups and GetResources), for disposal in DisposeManaged.
        /// </summary>
        private IList<IDisposable> ChildObjects = new List<IDisposable>();
        /// <summary>
        /// Property caches stay null until the matching getter first runs and are never refreshed
        /// afterwards.
        /// </summary>
        private IList<ClusterProperty> privateProperties;
        private IList<ClusterProperty> readOnlyPrivateProps;
        private IList<ClusterProperty> commonProps;
        private IList<ClusterProperty> readonlyCommonProps;
        #endregion

        #region Constructors
        /// <summary>
        /// Protected, so Open is the public way in; the new object takes ownership of the handle
        /// and closes it on disposal.
        /// </summary>
        protected Cluster(IntPtr hCluster)
        {
            this.hCluster = hCluster;
        }
        #endregion

        #region Public methods
        public static Cluster Open()
        {

            // With a null name the OpenCluster API connects to the cluster the local machine
            // belongs to.
            IntPtr handle = ClusterInvoke.OpenCluster(null);
            if (handle == IntPtr.Zero)
            {
                // Failure to connect yields null rather than an exception, so callers must check
                // the result.
                return null;
            }

            Cluster cluster = new Cluster(handle);
            return cluster;
        }

        public string GetClusterName()
        {
            // The length and the StringBuilder capacity are both 255 characters; the name is read
            // back from the builder after the call.
            uint nameLength = 255;
            StringBuilder sb = new StringBuilder(255);
            CLUSTERVERSIONINFO vInfo = new CLUSTERVERSIONINFO();

            ClusterInvoke.GetClusterInformation(hCluster, sb, ref nameLength, ref vInfo);

            return sb.ToString();
        }

        public IEnumerable<string> GetNodeNames()
        {
            // Nothing is opened until the first MoveNext; because the using sits inside an
            // iterator, the enumeration handle is closed when the loop finishes or the caller
            // disposes the iterator, as foreach does on break.
            using (ClusterEnumerator clusterEnum = new ClusterEnumerator(hCluster, CLUSTER_ENUM.CLUSTER_ENUM_NODE))
            {
                foreach (EnumeratorBase.Item item in clusterEnum.GetItems())
                {
                    yield return item.Name;
                }
            }
        }

        public Group GetGroup(string GroupName)
        {
            // Group.Open gives null when the group can't be opened; only opened groups are tracked
            // for disposal.
            Group grp = Group.Open(hCluster, GroupName);
            if (grp != null)
            {
                ChildObjects.Add(grp);
            }

            return grp;
        }

        public Resource GetResource(string ResourceName)
        {
            Resource res = Resource.Open(hCluster, ResourceName);
            if (res != null)
            {
                ChildObjects.Add(res);
            }
            return res;
        }

        public ClusterNode GetNode(string nodeName)
        {
            // A fresh node handle is opened on every call and is not tracked, so the caller must
            // dispose the returned ClusterNode.
            IntPtr handle = ClusterInvoke.OpenClusterNode(hCluster, nodeName);
            if (handle == IntPtr.Zero)
            {
                return null;
            }
            ClusterNode node = new ClusterNode(handle, nodeName);
            return node;
        }

        public IEnumerable<Group> GetGroups()
        {
            using (ClusterEnumerator clusterEnum = new ClusterEnumerator(hCluster, CLUSTER_ENUM.CLUSTER_ENUM_GROUP))
            {
                foreach (EnumeratorBase.Item item in clusterEnum.GetItems())
                {
                    // Going through GetGroup registers each group for disposal; names that fail to
                    // open are skipped rather than yielded as null.
                    Group group = this.GetGroup(item.Name);

                    if (group != null)
                    {
                        yield return group;
                    }
                }
            }
        }

        public IEnumerable<Resource> GetResources()
        {
            // Each resource is opened and tracked through GetResource; a resource that can't be
            // opened is yielded as null.
            foreach (string resourceName in GetResourceNames())
            {
                yield return this.GetResource(resourceName);
            }
        }

        public IEnumerable<string> GetResourceNames()
        {
            using (ClusterEnumerator clusterEnum = new ClusterEnumerator(hCluster, CLUSTER_ENUM.CLUSTER_ENUM_RESOURCE))
            {
                foreach (EnumeratorBase.Item item in clusterEnum.GetItems())
                {
                    yield return item.Name;
                }
            }
        }

        public IEnumerable<string> GetClusterSharedVolumeNames()
        {
            using (ClusterEnumerator clusterEnum = new ClusterEnumerator(hCluster, CLUSTER_ENUM.CLUSTER_ENUM_SHARED_VOLUME_RESOURCE))
            {
                foreach (EnumeratorBase.Item item in clusterEnum.GetItems())
                {
                    yield return item.Name;
                }
            }
        }

        public IEnumerable<string> GetResourceTypeNames()
        {
            using (ClusterEnumerator clusterEnum = new ClusterEnumerator(hCluster, CLUSTER_ENUM.CLUSTER_ENUM_RESTYPE))
            {
                foreach (EnumeratorBase.Item item in clusterEnum.GetItems())
                {
                    yield return item.Name;
                }
            }
        }

        public IList<ClusterProperty> GetPrivateProperties()
        {
            // Only the first call issues the control code; later calls return the same list
            // instance.
            if (privateProperties == null)
            {
                privateProperties = GetProperties(ControlCodes.CLUSCTL_CLUSTER_GET_PRIVATE_PROPERTIES);
            }

            return privateProperties;
        }

        public IList<ClusterProperty> GetReadOnlyPrivateProperties()
        {
            if (readOnlyPrivateProps == null)
            {
                readOnlyPrivateProps = GetProperties(ControlCodes.CLUSCTL_CLUSTER_GET_RO_PRIVATE_PROPERTIES);
            }
            
            return readOnlyPrivateProps;
        }

        public IList<ClusterProperty> GetCommonProperties()
        {
            if (commonProps == null)
            {
                commonProps = GetProperties(ControlCodes.CLUSCTL_CLUSTER_GET_COMMON_PROPERTIES);
            }
            
            return commonProps;
        }

        public IList<ClusterProperty> GetReadOnlyCommonProperties()
        {
            if (readonlyCommonProps == null)
            {
                readonlyCommonProps = GetProperties(ControlCodes.CLUSCTL_CLUSTER_GET_RO_COMMON_PROPERTIES);
            }

            return readonlyCommonProps;
        }

        #endregion Public methods

        #region Public Cluster Registry methods

        public ClusterRegistryKey OpenRegistryKey()
        {
            IntPtr RegKey = ClusterInvoke.GetClusterKey(hCluster, 0xF003Fu);
            if (RegKey == IntPtr.Zero)
            {
                // The parameterless Win32Exception takes its code and message from the last Win32
                // error.
                throw new Exception("Unable to open cluster registry key", new Win32Exception());
            }

            ClusterRegistryKey registryKey = new ClusterRegistryKey(RegKey);
            return registryKey;
        }

        public ClusterRegistryKey OpenResourceTypeRegistryKey(string resourceTypeName)
        {
            // Uses the same access mask as OpenRegistryKey and fails the same way if the key can't
            // be opened.
            IntPtr RegKey = ClusterInvoke.GetClusterResourceTypeKey(hCluster, resourceTypeName, 0xF003Fu);
            if (RegKey == IntPtr.Zero)
            {
                throw new Exception("Unable to open cluster registry key for " + resourceTypeName, new Win32Exception());
            }

            ClusterRegistryKey registryKey = new ClusterRegistryKey(RegKey);
            return registryKey;
        }

        #endregion Public Cluster Registry methods

        #region Cluster Control Codes

        public uint InvokeResourceTypeControlCode(string resourceTypeName, string nodeName,
            uint ControlCode, SafeBuffer inBuffer, SafeBuffer outBuffer)
        {
            // A null in or out buffer becomes a zero pointer with size 0, so the native call
            // receives no buffer on that side.
            uint inBufferSize = (uint)((inBuffer != null) ? inBuffer.BufferSize : 0);
            IntPtr inBufferPtr = (inBuffer != null) ? inBuffer.Buffer : IntPtr.Zero;
            uint outBufferSize = (uint)((outBuffer != null) ? outBuffer.BufferSize : 0);
            IntPtr outBufferPtr = (outBuffer != null) ? outBuffer.Buffer : IntPtr.Zero;
            uint bytesReturned = 0;
            IntPtr hNode = IntPtr.Zero;
            ClusterNode node = null;

            // A null or empty node name leaves hNode zero, which targets the cluster as a whole; a
            // named node that can't be opened throws instead.
            if (!string.IsNullOrEmpty(nodeName))
            {
                node = GetNode(nodeName);
                if (node == null)
                {
                    throw new InvalidOperationException("Cluster node " + nodeName + " not found");
                }
                hNode = node.hNode;
            }

            // A using on a null reference is allowed in C#, so this releases the node handle
            // opened above only when a node name was given.
            using (node)
            {
                uint ret = ClusterInvoke.ClusterResourceTypeControl(hCluster, resourceTypeName, hNode,
                    ControlCode, inBufferPtr, inBufferSize, outBufferPtr, outBufferSize, out bytesReturned);

                // UsedSize records how many bytes were written; the raw status is returned
                // unchanged for the caller to interpret.
                if (outBuffer != null)
                {
                    outBuffer.UsedSize = bytesReturned;
                }

                return ret;
            }
        }

        #endregion

        public string GetSharedVolumesRoot()
        {
            // First throws InvalidOperationException if no read-only common property is named
            // SharedVolumesRoot.
            return GetReadOnlyCommonProperties().First(prop => prop.Name == "SharedVolumesRoot").Value.ToString();
        }

        #region Private methods

        private IList<ClusterProperty> GetProperties(uint controlCode)
        {
            // The buffer is fixed at 16384 bytes; a non-zero status becomes a Win32Exception
            // carrying that code, and the properties are parsed before the buffer is disposed.
            using (PropertyList propList = new PropertyList(16384u))
            {
                uint ret = getPropertyBuffer(propList, controlCode);
                if (ret != 0)
                {
                    throw new Win32Exception((int)ret, "Unable to retrieve properties");
                }

                return propList.GetProperties();
            }
        }

        private uint getPropertyBuffer(PropertyList propList, uint ControlCode)
        {
            // Sends the control code to the cluster with no node and no input buffer, writing the
            // returned byte count straight into the list's UsedSize field.
            return ClusterInvoke.ClusterControl(hCluster, IntPtr.Zero, ControlCode,
                    IntPtr.Zero, 0, propList.Buffer, propList.BufferSize, out propList.UsedSize);
        }
        #endregion

        #region Base class overrides
        protected override void DisposeManaged()
        {
            // Tolerates a null list, then disposes every tracked group and resource.
            if (ChildObjects == null)
                return;

            foreach (var item in ChildObjects)
            {
                item.Dispose();
            }
        }

        protected override void DisposeUnManaged()
        {
            if (hCluster == IntPtr.Zero)
            {
                return;
            }

            // Zeroing the handle after closing keeps a repeated dispose from closing it twice.
            ClusterInvoke.CloseCluster(hCluster);
            hCluster = IntPtr.Zero;
        }
        #endregion
    }
}
