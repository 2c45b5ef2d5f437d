using System;
using SnapDrive.Pelnetia.Common.Infrastructure;

namespace SnapDrive.HostUtilities.ClusApi
{
    /// <summary>
    /// Provides methods for managing individual nodes in a cluster.
    /// </summary>
    public class ClusterNode : PelnetiaDisposableBase
    {
        internal IntPtr hNode;

        /// <summary>
        /// The instance takes over the handle and closes it on dispose, so the caller must not
        /// close it too.
        /// </summary>
        public ClusterNode(IntPtr hNode, string name)
        {
            this.hNode = hNode;
            this.Name = name;
        }

        public string Name { get; set; }

        /// <summary>
        /// Releases all managed resources used by this instance.
        /// </summary>
        protected override void DisposeManaged()
        {
        }

        /// <summary>
        /// Releases all unmanaged resources used by this instance.
        /// </summary>
        protected override void DisposeUnManaged()
        {
            // A zero handle is skipped, and the field is cleared afterwards so a second dispose
            // never closes it twice.
            if (this.hNode != IntPtr.Zero)
            {
                ClusterInvoke.CloseClusterNode(this.hNode);
            }

            this.hNode = IntPtr.Zero;
        }
    }
}
