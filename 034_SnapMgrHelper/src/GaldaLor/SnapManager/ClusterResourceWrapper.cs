/*
 * Wraps the Windows failover cluster API in clusapi.dll to detect a cluster and its nodes, find
 * the owner of the core cluster group, list resources of a given type with their state, and bring
 * a named resource online or offline. Each public method opens its own cluster handle, where a
 * null name means the local cluster. Every handle a method opens is closed in finally blocks, so
 * no handle outlives a call. API failures become Win32Exception, except that IsClusterSystem
 * returns false when the library is missing or the cluster cannot be opened.
 */
namespace GaldaLor.SnapManager
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using System.Text;
    using SnapMgrContracts;

    /// <summary>
    /// The failover cluster of a host (the local one when no name is given), read and changed
    /// through the Windows cluster API (clusapi.dll) as the current user. A host whose cluster
    /// cannot be opened (no cluster service) is not a cluster.
    /// </summary>
    public class ClusterResourceWrapper
    {
        /// <summary>
        /// Enumeration type flags passed to ClusterOpenEnum: the node flag lists cluster nodes and
        /// the resource flag lists resources.
        /// </summary>
        private const uint CLUSTER_ENUM_NODE = 0x00000001;
        private const uint CLUSTER_ENUM_RESOURCE = 0x00000004;
        private const uint CLUSCTL_RESOURCE_GET_RESOURCE_TYPE = 0x0100002D;
        private const int ERROR_SUCCESS = 0;
        /// <summary>
        /// ERROR_NO_MORE_ITEMS ends the loop in Enumerate, and ChangeResource accepts
        /// ERROR_IO_PENDING from online and offline requests instead of throwing.
        /// </summary>
        private const int ERROR_NO_MORE_ITEMS = 259;
        private const int ERROR_IO_PENDING = 997;
        /// <summary>
        /// Name of the group that GetClusterNameOwner opens to find the node that currently holds
        /// it.
        /// </summary>
        private const string CoreClusterGroup = "Cluster Group";

        /// <summary>
        /// Null selects the local cluster; it is used by every public method except
        /// GetClusterNameOwner, which takes its own name.
        /// </summary>
        private readonly string m_clusterName;

        public ClusterResourceWrapper()
            : this(null)
        {
        }

        public ClusterResourceWrapper(string clusterName)
        {
            // An empty name is stored as null so that OpenCluster receives null and opens the
            // local cluster.
            m_clusterName = string.IsNullOrEmpty(clusterName) ? null : clusterName;
        }

        /// <summary>
        /// Returns true with the cluster name and node names when the cluster opens. Both out
        /// values are set before any call, so a false result still gives an empty name and an empty
        /// list.
        /// </summary>
        public bool IsClusterSystem(out string clusterName, out List<string> lstNodes)
        {
            clusterName = string.Empty;
            lstNodes = new List<string>();
            IntPtr hCluster;
            // A missing clusapi.dll surfaces as DllNotFoundException at the first call; it is
            // reported as no cluster instead of being thrown.
            try
            {
                hCluster = OpenCluster(m_clusterName);
            }
            catch (DllNotFoundException)
            {
                return false;
            }
            // A zero handle means the cluster could not be opened; unlike Open, this path returns
            // false without reading the error.
            if (hCluster == IntPtr.Zero)
            {
                return false;
            }
            try
            {
                // The length is in characters and is passed by reference. Once the cluster is
                // open, errors from this call or from the node enumeration throw rather than
                // return false.
                uint length = 256;
                var name = new StringBuilder((int)length);
                CheckError(GetClusterInformation(hCluster, name, ref length, IntPtr.Zero));
                clusterName = name.ToString();
                lstNodes = Enumerate(hCluster, CLUSTER_ENUM_NODE);
                return true;
            }
            finally
            {
                CloseCluster(hCluster);
            }
        }

        /// <summary>
        /// The node that owns the core cluster group, which holds the cluster name.
        /// </summary>
        public string GetClusterNameOwner(string clusterName)
        {
            // Uses the argument rather than m_clusterName; Open turns null or empty into the local
            // cluster.
            IntPtr hCluster = Open(clusterName);
            try
            {
                IntPtr hGroup = OpenClusterGroup(hCluster, CoreClusterGroup);
                if (hGroup == IntPtr.Zero)
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }
                try
                {
                    uint length = 256;
                    var node = new StringBuilder((int)length);
                    // The returned group state is ignored; only the owner node name written into
                    // the buffer is used.
                    GetClusterGroupState(hGroup, node, ref length);
                    return node.ToString();
                }
                finally
                {
                    CloseClusterGroup(hGroup);
                }
            }
            finally
            {
                CloseCluster(hCluster);
            }
        }

        /// <summary>
        /// The resources of the given type (e.g. "Network Name") with their group, owner node and state.
        /// </summary>
        public void GetResourceData(string resourceType, string domainUser, string password, out List<SMClusterResource> lstResources)
        {
            lstResources = new List<SMClusterResource>();
            IntPtr hCluster = Open(m_clusterName);
            try
            {
                // Enumerate collects every name and closes its enumeration handle before any
                // resource is opened here.
                foreach (string name in Enumerate(hCluster, CLUSTER_ENUM_RESOURCE))
                {
                    IntPtr hResource = OpenResource(hCluster, name);
                    try
                    {
                        // The type comparison ignores case. A skipped resource still passes
                        // through the finally block, so its handle is closed.
                        if (!string.Equals(GetResourceType(hResource), resourceType, StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }
                        uint nodeLength = 256;
                        uint groupLength = 256;
                        var node = new StringBuilder((int)nodeLength);
                        var group = new StringBuilder((int)groupLength);
                        // The integer state from the API is cast straight to
                        // SMClusterResourceState, so the two must share numbering.
                        int state = GetClusterResourceState(hResource, node, ref nodeLength, group, ref groupLength);
                        lstResources.Add(new SMClusterResource
                        {
                            strName = name,
                            strResGroup = group.ToString(),
                            strOwner = node.ToString(),
                            state = (SMClusterResourceState)state
                        });
                    }
                    finally
                    {
                        CloseClusterResource(hResource);
                    }
                }
            }
            finally
            {
                CloseCluster(hCluster);
            }
        }

        /// <summary>
        /// Both online and offline pass the matching clusapi function to ChangeResource, which
        /// opens and closes the handles around it.
        /// </summary>
        public void OnlineResource(string resourceName, string resourceType, string domainUser, string password)
        {
            ChangeResource(resourceName, OnlineClusterResource);
        }

        public void OfflineResource(string resourceName, string resourceType, string domainUser, string password)
        {
            ChangeResource(resourceName, OfflineClusterResource);
        }

        private void ChangeResource(string resourceName, Func<IntPtr, int> change)
        {
            IntPtr hCluster = Open(m_clusterName);
            try
            {
                IntPtr hResource = OpenResource(hCluster, resourceName);
                try
                {
                    int error = change(hResource);
                    // ERROR_IO_PENDING means the change was started and is still running, so it is
                    // not treated as a failure. The caller is not told when the change completes.
                    if (error != ERROR_IO_PENDING)
                    {
                        CheckError(error);
                    }
                }
                finally
                {
                    CloseClusterResource(hResource);
                }
            }
            finally
            {
                CloseCluster(hCluster);
            }
        }

        /// <summary>
        /// OpenCluster is declared with SetLastError, so the last Win32 error explains a zero
        /// handle.
        /// </summary>
        private static IntPtr Open(string clusterName)
        {
            IntPtr hCluster = OpenCluster(string.IsNullOrEmpty(clusterName) ? null : clusterName);
            if (hCluster == IntPtr.Zero)
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }
            return hCluster;
        }

        private static IntPtr OpenResource(IntPtr hCluster, string name)
        {
            IntPtr hResource = OpenClusterResource(hCluster, name);
            if (hResource == IntPtr.Zero)
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }
            return hResource;
        }

        /// <summary>
        /// Asks for indices from 0 upward until ERROR_NO_MORE_ITEMS. For example, with three nodes,
        /// indices 0, 1 and 2 add names and index 3 ends the loop. Any other error throws.
        /// </summary>
        private static List<string> Enumerate(IntPtr hCluster, uint type)
        {
            var names = new List<string>();
            IntPtr hEnum = ClusterOpenEnum(hCluster, type);
            if (hEnum == IntPtr.Zero)
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }
            try
            {
                for (uint index = 0; ; index++)
                {
                    // Reset on every pass because ClusterEnum overwrites the length with the size
                    // of the name it returned.
                    uint length = 256;
                    var name = new StringBuilder((int)length);
                    uint objectType;
                    int error = ClusterEnum(hEnum, index, out objectType, name, ref length);
                    if (error == ERROR_NO_MORE_ITEMS)
                    {
                        break;
                    }
                    CheckError(error);
                    names.Add(name.ToString());
                }
            }
            finally
            {
                ClusterCloseEnum(hEnum);
            }
            return names;
        }

        /// <summary>
        /// The control call writes the type name as UTF-16 with a terminating null. Only the
        /// returned byte count is decoded, and TrimEnd removes the terminator; 512 bytes hold 256
        /// characters.
        /// </summary>
        private static string GetResourceType(IntPtr hResource)
        {
            byte[] buffer = new byte[512];
            uint returned;
            CheckError(ClusterResourceControl(hResource, IntPtr.Zero, CLUSCTL_RESOURCE_GET_RESOURCE_TYPE, IntPtr.Zero, 0,
                buffer, (uint)buffer.Length, out returned));
            return Encoding.Unicode.GetString(buffer, 0, (int)returned).TrimEnd('\0');
        }

        /// <summary>
        /// Turns a returned Win32 status into Win32Exception, so every nonzero code, including
        /// ERROR_MORE_DATA from a short buffer, throws.
        /// </summary>
        private static void CheckError(int error)
        {
            if (error != ERROR_SUCCESS)
            {
                throw new Win32Exception(error);
            }
        }

        /// <summary>
        /// Only the entries that return handles set the last error, since a zero handle carries no
        /// reason; the others return their error code directly, which CheckError reads.
        /// </summary>
        [DllImport("clusapi.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr OpenCluster(string lpszClusterName);

        [DllImport("clusapi.dll")]
        private static extern bool CloseCluster(IntPtr hCluster);

        [DllImport("clusapi.dll", CharSet = CharSet.Unicode)]
        private static extern int GetClusterInformation(IntPtr hCluster, StringBuilder lpszClusterName, ref uint lpcchClusterName, IntPtr lpClusterInfo);

        [DllImport("clusapi.dll", SetLastError = true)]
        private static extern IntPtr ClusterOpenEnum(IntPtr hCluster, uint dwType);

        [DllImport("clusapi.dll", CharSet = CharSet.Unicode)]
        private static extern int ClusterEnum(IntPtr hEnum, uint dwIndex, out uint lpdwType, StringBuilder lpszName, ref uint lpcchName);

        [DllImport("clusapi.dll")]
        private static extern int ClusterCloseEnum(IntPtr hEnum);

        [DllImport("clusapi.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr OpenClusterGroup(IntPtr hCluster, string lpszGroupName);

        [DllImport("clusapi.dll")]
        private static extern bool CloseClusterGroup(IntPtr hGroup);

        [DllImport("clusapi.dll", CharSet = CharSet.Unicode)]
        private static extern int GetClusterGroupState(IntPtr hGroup, StringBuilder lpszNodeName, ref uint lpcchNodeName);

        [DllImport("clusapi.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr OpenClusterResource(IntPtr hCluster, string lpszResourceName);

        [DllImport("clusapi.dll")]
        private static extern bool CloseClusterResource(IntPtr hResource);

        [DllImport("clusapi.dll", CharSet = CharSet.Unicode)]
        private static extern int GetClusterResourceState(IntPtr hResource, StringBuilder lpszNodeName, ref uint lpcchNodeName,
            StringBuilder lpszGroupName, ref uint lpcchGroupName);

        [DllImport("clusapi.dll")]
        private static extern int OnlineClusterResource(IntPtr hResource);

        [DllImport("clusapi.dll")]
        private static extern int OfflineClusterResource(IntPtr hResource);

        [DllImport("clusapi.dll")]
        private static extern int ClusterResourceControl(IntPtr hResource, IntPtr hHostNode, uint dwControlCode, IntPtr lpInBuffer,
            uint cbInBufferSize, byte[] lpOutBuffer, uint cbOutBufferSize, out uint lpBytesReturned);
    }
}
