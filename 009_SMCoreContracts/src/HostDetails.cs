using System.Collections.Generic;
using SMCoreContracts;

namespace SMCoreContracts
{
    //
    // Summary:
    //     Details of host which is executing SnapManager operation
    public class HostDetails
    {
        //
        // Summary:
        //     Name of host which is executing SnapManager operation
        public string CurrentHost;
        //
        // Summary:
        //     Indicates whether the host is a cluster
        public bool IsCluster;
        //
        // Summary:
        //     Cluster name, if the host is a cluster
        public string ClusterName;
        //
        // Summary:
        //     Node list, if the host is a cluster
        public List<string> Nodes;
        //
        // Summary:
        //     Target host on which SnapManager operation should be executed
        public string TargetHost;


        /// <summary>
        /// Nodes is never null after construction, even for a host that is not a cluster.
        /// </summary>
        public HostDetails()
        {
            Nodes = new List<string>();
        }


        /// <summary>
        /// TargetHost and ClusterName stay null until set.
        /// </summary>
        public HostDetails(string currentHost)
        {
            CurrentHost = currentHost;
            Nodes = new List<string>();
        }
    }
}
