/*
 * Adapts EnumeratorBase to a cluster group: the constructor opens an enumeration handle on the
 * group for the given object type, and the overrides send count, per-index lookup and close to the
 * group-specific calls on hEnumerator.
 */
using System;
using System.Text;

namespace SnapDrive.HostUtilities.ClusApi
{
    public class GroupEnumerator : EnumeratorBase
    {
        public GroupEnumerator(IntPtr hGroup, CLUSTER_GROUP_ENUM objectType)
            : base(ClusterInvoke.ClusterGroupOpenEnum(hGroup, objectType))
        { }

        /// <summary>
        /// The name length goes in and out by reference with the builder; the raw status code goes
        /// back to the base class.
        /// </summary>
        protected override uint Enumerate(ref uint nameLength, StringBuilder objName, uint index, out int objType)
        {
            return ClusterInvoke.ClusterGroupEnum(
                hEnumerator,
                index,
                out objType,
                objName,
                ref nameLength
            );
        }

        protected override uint GetCount()
        {
            return ClusterInvoke.ClusterGroupGetEnumCount(hEnumerator);
        }

        protected override uint Close()
        {
            return ClusterInvoke.ClusterGroupCloseEnum(hEnumerator);
        }
    }

}
