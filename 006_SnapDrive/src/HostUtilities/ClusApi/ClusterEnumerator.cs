/*
 * Binds the generic enumerator to cluster object lists: the constructor opens a cluster
 * enumeration for one object kind, and the three overrides forward index lookup, counting and
 * closing to the native calls on that handle.
 */
using System;
using System.Text;

namespace SnapDrive.HostUtilities.ClusApi
{
    public class ClusterEnumerator : EnumeratorBase
    {
        public ClusterEnumerator(IntPtr hCluster, CLUSTER_ENUM objectType)
            : base(ClusterInvoke.ClusterOpenEnum(hCluster, objectType))
        {
        }

        protected override uint Enumerate(ref uint nameLength, StringBuilder objName, uint index, out int objType)
        {
            return ClusterInvoke.ClusterEnum(hEnumerator, index, out objType, objName, ref nameLength);
        }
        protected override uint GetCount()
        {
            return ClusterInvoke.ClusterGetEnumCount(hEnumerator);
        }

        protected override uint Close()
        {
            return ClusterInvoke.ClusterCloseEnum(hEnumerator);
        }
    }
}
